using System;
using System.IO;
using UnityEngine;

namespace EvdaFen.Imaging
{
	/// <summary>
	/// Turns encoded image bytes (PNG or JPEG) from a stream into a Texture2D: Create, then Decode
	/// to read the bytes, then CreateTexture.
	/// </summary>
	public class TextureDecoder
	{
		private byte[] encoded;

		private TextureDecoder()
		{
		}

		public static TextureDecoder Create(Stream stream)
		{
			return new TextureDecoder();
		}

		/// <summary>
		/// Reads the stream from its start to its end. progress, if given, hears 1 when done.
		/// </summary>
		public void Decode(Stream stream, Action<float> progress = null)
		{
			using (var buffer = new MemoryStream())
			{
				if (stream.CanSeek)
					stream.Seek(0, SeekOrigin.Begin);
				stream.CopyTo(buffer);
				encoded = buffer.ToArray();
			}
			if (progress != null)
				progress(1f);
		}

		/// <summary>
		/// Throws InvalidOperationException before Decode, and InvalidDataException when the bytes
		/// are not an image. The last three arguments are the native decoder's tuning and change
		/// nothing here.
		/// </summary>
		public Texture2D CreateTexture(bool mipChain = false, bool markNonReadable = false, int anisoLevel = 0, uint maxSize = 0u, int skipMipLevels = 0)
		{
			if (encoded == null)
				throw new InvalidOperationException("Decode has not run");
			var texture = new Texture2D(2, 2, TextureFormat.RGBA32, mipChain);
			if (!texture.LoadImage(encoded, markNonReadable))
			{
				UnityEngine.Object.Destroy(texture);
				throw new InvalidDataException("Not an image");
			}
			return texture;
		}
	}
}
