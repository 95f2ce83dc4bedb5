/// <summary>
/// How a load or a server call ended, or that it has not run yet.
/// </summary>
public enum LoadingStatus
{
	IDLE,
	SUCCESS,
	FAIL,
	EMPTY,
}
