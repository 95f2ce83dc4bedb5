using System;
using System.Runtime.InteropServices;

/// <summary>
/// The native PVRTC 4bpp compressor library. It is not shipped in this build: every call throws
/// DllNotFoundException, as on a device without the plug-in.
/// </summary>
public static class PVRTCEncoderWrapper
{
    private const string Library = "PVRTCEncoder";

    [DllImport(Library)]
    public static extern void InitLibrary();

    /// <summary>Encodes width x height Color32 pixels into width*height/2 bytes at output.</summary>
    [DllImport(Library)]
    public static extern void EncodeToBuffer(IntPtr pixels, int width, int height, IntPtr output);
}
