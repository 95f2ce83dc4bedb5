/// <summary>
/// Key a sort button sorts an asset list by.
/// </summary>
public enum SortType
{
	Level,
	Cost,
	Recent,
	Time,
	Area,
}
