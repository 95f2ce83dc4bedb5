/// <summary>
/// Direction a sort button of the order, build, dress-up and decorate lists sorts in.
/// </summary>
public enum SortOrder
{
	Ascending,
	Descending,
}
