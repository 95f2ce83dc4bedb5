using System;

namespace EvdaFen
{
	/// <summary>
	/// Base of the per-platform settings a scene object carries, such as IosPlatformInfo.
	/// </summary>
	[Serializable]
	public class PlatformInfo
	{
	}
}
