// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and their formats: an in-memory pixel
// buffer. Nothing renders: ReadPixels leaves the pixels as they are, and the PNG/JPG encodings are
// placeholders (a signature, the size and the raw RGBA pixels) that LoadImage reads back.
using System;

namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5, ETC_RGB4 = 34 }

    public enum RenderTextureFormat { ARGB32 = 0 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
        static readonly byte[] JpgSignature = { 0xFF, 0xD8, 0xFF, 0xE0, 0, 0, 0, 0 };

        Color32[] pixels;
        bool mipChain;

        internal Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            this.mipChain = mipChain;
            Allocate(width, height);
        }

        void Allocate(int w, int h)
        {
            base.width = w;
            base.height = h;
            pixels = new Color32[Math.Max(0, w * h)];
        }

        public TextureFormat format { get; private set; }

        public int mipmapCount
        {
            get { return mipChain ? 1 + (int)Math.Floor(Math.Log(Math.Max(1, Math.Max(width, height)), 2)) : 1; }
        }

        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public Color32[] GetPixels32(int miplevel) { return GetPixels32(); }
        /// <summary>
        /// Copies only the overlap of the two arrays, while Unity reports an error for an array
        /// shorter than width times height.
        /// </summary>
        public void SetPixels32(Color32[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }

        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        public bool Resize(int width, int height) { Allocate(width, height); return true; }

        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>
        /// Every format but RGB24 gives four bytes per pixel in R, G, B, A order, even ARGB32,
        /// which Unity stores as A, R, G, B.
        /// </summary>
        int BytesPerPixel { get { return format == TextureFormat.RGB24 ? 3 : 4; } }

        public byte[] GetRawTextureData()
        {
            int bpp = BytesPerPixel;
            var data = new byte[pixels.Length * bpp];
            for (int i = 0; i < pixels.Length; i++)
            {
                data[i * bpp] = pixels[i].r; data[i * bpp + 1] = pixels[i].g; data[i * bpp + 2] = pixels[i].b;
                if (bpp == 4) data[i * bpp + 3] = pixels[i].a;
            }
            return data;
        }

        public void LoadRawTextureData(byte[] data)
        {
            int bpp = BytesPerPixel;
            // Short data leaves the remaining pixels unchanged, while Unity throws instead.
            for (int i = 0; i < pixels.Length && (i + 1) * bpp <= data.Length; i++)
                pixels[i] = new Color32(data[i * bpp], data[i * bpp + 1], data[i * bpp + 2], bpp == 4 ? data[i * bpp + 3] : (byte)255);
        }

        public byte[] EncodeToPNG() { return Encode(PngSignature); }
        public byte[] EncodeToJPG() { return Encode(JpgSignature); }

        byte[] Encode(byte[] signature)
        {
            var data = new byte[16 + pixels.Length * 4];
            Array.Copy(signature, data, 8);
            WriteInt(data, 8, width);
            WriteInt(data, 12, height);
            for (int i = 0; i < pixels.Length; i++)
            {
                data[16 + i * 4] = pixels[i].r; data[17 + i * 4] = pixels[i].g; data[18 + i * 4] = pixels[i].b; data[19 + i * 4] = pixels[i].a;
            }
            return data;
        }

        /// <summary>Reads the placeholder encoding back; other image bytes fail to load.</summary>
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }

        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length < 16) return false;
            bool png = true, jpg = true;
            for (int i = 0; i < 8; i++) { png &= data[i] == PngSignature[i]; jpg &= data[i] == JpgSignature[i]; }
            if (!png && !jpg) return false;
            int w = ReadInt(data, 8), h = ReadInt(data, 12);
            if (w < 0 || h < 0 || data.Length != 16 + (long)w * h * 4) return false;
            // The format stays as it was, while Unity sets its own format for the loaded image.
            Allocate(w, h);
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = new Color32(data[16 + i * 4], data[17 + i * 4], data[18 + i * 4], data[19 + i * 4]);
            return true;
        }

        static void WriteInt(byte[] d, int at, int v) { d[at] = (byte)(v >> 24); d[at + 1] = (byte)(v >> 16); d[at + 2] = (byte)(v >> 8); d[at + 3] = (byte)v; }
        static int ReadInt(byte[] d, int at) { return (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3]; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }
        public int antiAliasing { get; set; } = 1;

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            // Makes a new texture on every call with nothing pooled, and the depth and format are
            // not kept.
            return new RenderTexture(width, height, depthBuffer, format);
        }

        public static void ReleaseTemporary(RenderTexture temp) { }
    }
}
