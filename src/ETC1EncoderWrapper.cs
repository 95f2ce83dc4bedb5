using System;
using System.Runtime.InteropServices;

/// <summary>
/// The native ETC1 compressor library. It is not shipped in this build: every call throws
/// DllNotFoundException, as on a device without the plug-in.
/// </summary>
public static class ETC1EncoderWrapper
{
    private const string Library = "ETC1Encoder";

    [DllImport(Library)]
    public static extern void InitLibrary();

    /// <summary>A compressor for width x height with mipCount levels of Color32 pixels at mipPixels.</summary>
    [DllImport(Library)]
    public static extern IntPtr GenTextureCompressor(int width, int height, int mipCount, IntPtr[] mipPixels);

    [DllImport(Library)]
    public static extern void CompressTexture(IntPtr textureCompressor);

    [DllImport(Library)]
    public static extern int GetCompressedDataSize(IntPtr textureCompressor);

    [DllImport(Library)]
    public static extern void CopyCompressedData(IntPtr textureCompressor, IntPtr destination);
}
