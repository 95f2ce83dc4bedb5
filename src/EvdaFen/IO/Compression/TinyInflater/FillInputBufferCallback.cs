using System;
using System.Runtime.InteropServices;

namespace EvdaFen.IO.Compression.TinyInflater
{
	/// <summary>
	/// Called from native code to fill buffer with up to size compressed bytes; returns how many
	/// were written, 0 at the end of the input.
	/// </summary>
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	public delegate int FillInputBufferCallback(IntPtr buffer, int size, IntPtr objectHandle);
}
