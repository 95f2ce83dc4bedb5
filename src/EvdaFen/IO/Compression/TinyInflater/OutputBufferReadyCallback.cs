using System;
using System.Runtime.InteropServices;

namespace EvdaFen.IO.Compression.TinyInflater
{
	/// <summary>
	/// Called from native code with size inflated bytes in buffer; a nonzero return goes on.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate int OutputBufferReadyCallback(IntPtr buffer, int size, IntPtr objectHandle);
}
