/*
 * One section of a filter panel.
 */
public enum FilterSubListType
{
    Name,
    Tattoo,
    Owned,
    Used,
    Brand,
    Category,
    Color,
    Feature,
    Time,
    Quest
}
