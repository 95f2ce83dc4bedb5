using System.Runtime.InteropServices;

namespace EvdaFen.IO.Compression.TinyInflater
{
	/// <summary>
	/// Called from native code with a message for the log.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate void LogCallback([MarshalAs(UnmanagedType.LPStr)] string message);
}
