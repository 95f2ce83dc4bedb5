/*
 * Screen a contest indicator or requirement panel belongs to.
 */
public enum ContestIndicatorPosition
{
    Boutique,
    Dressup,
    Preview,
}
