/*
 * Developer-only component that tests texture compression from the Inspector context menu or from
 * UI calls. It pins the mip levels of TestTexture so a native ETC1 or PVRTC encoder can read them,
 * times each stage with a Stopwatch and logs the milliseconds. It then wraps the compressed bytes
 * in ETC_RGB4 textures and assigns them to up to three materials. Halved and quartered ETC1 images
 * are made by copying whole 8-byte blocks, with no re-encoding. DestroyAllTextures frees what the
 * tests put on the materials, and DoTest repeats an encode-then-destroy cycle.
 */
using UnityEngine;
using UnityEngine.Rendering;
using System.Runtime.InteropServices;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Object = UnityEngine.Object;


public class NativePluginsDebugger : MonoBehaviour {

   /// <summary>
   /// Source image for every test; its pixels are read with GetPixels32, so the asset must be
   /// readable.
   /// </summary>
   public Texture2D TestTexture;
   /// <summary>
   /// Display targets for the results; DestroyAllTextures dereferences all three materials, so none
   /// may be left unassigned.
   /// </summary>
   public Material TargetMat;
   public Material TargetMat2;
   public Material TargetMat3;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	[ContextMenu("Init ETC1 plugin")]
	public void InitETC1()
	{
		// Only initialises the native ETC1 library; CompressETC1 and CheapETC1Scale call it
		// themselves, so running this first is optional.
		ETC1EncoderWrapper.InitLibrary();
	}

	[ContextMenu("CompressETC1")]
	public void CompressETC1()
	{
		ETC1EncoderWrapper.InitLibrary();
		// Milliseconds spent fetching and pinning the mip pixels, read before native compression
		// starts.
		long SristTime = 0;
		if (TestTexture != null)
		{
			var watch = new System.Diagnostics.Stopwatch();
			watch.Start();
			byte[] texturePixelMemorydata = TestTexture.GetRawTextureData();

			// One pinned Color32 array per mip level; pinning keeps the garbage collector from
			// moving the arrays while native code reads them through the raw pointers in ptrs.
			GCHandle[] handles = new GCHandle[TestTexture.mipmapCount];
			IntPtr[] ptrs = new IntPtr[TestTexture.mipmapCount];
			try
			{
				for (int i = 0; i < TestTexture.mipmapCount; i++)
				{
					Color32[] colors = TestTexture.GetPixels32(i);
					handles[i] = GCHandle.Alloc(colors, GCHandleType.Pinned);
					ptrs[i] = handles[i].AddrOfPinnedObject();
				}
			} catch (Exception e) {
				Debug.LogException(e);
				// If fetching or pinning any level fails, the handles already taken are released
				// so no array stays pinned, and the test stops.
				for (int i = 0; i < TestTexture.mipmapCount; i++) {
					if (handles [i].IsAllocated) {
						handles [i].Free();
					}
				}
				return;
			}

			SristTime = watch.ElapsedMilliseconds;
			// Native calls run in this order: create the compressor from the per-level pointers,
			// compress, query the output size, then copy into a buffer of exactly that size.
			IntPtr textureCompressor = ETC1EncoderWrapper.GenTextureCompressor(TestTexture.width, TestTexture.height, TestTexture.mipmapCount, ptrs);
			ETC1EncoderWrapper.CompressTexture(textureCompressor);
			int compressedSize = ETC1EncoderWrapper.GetCompressedDataSize(textureCompressor);

			watch.Stop();
			Debug.Log("Compressed size:" + compressedSize + ":" + watch.ElapsedMilliseconds);
			watch.Reset();
			watch.Start();
			byte[] ETC1Data = new byte[compressedSize];
			// Pinned so CopyCompressedData can write straight into the managed array.
			GCHandle ETC1Datahandle = GCHandle.Alloc(ETC1Data, GCHandleType.Pinned);
			IntPtr ETC1DataPtr = ETC1Datahandle.AddrOfPinnedObject();
			ETC1EncoderWrapper.CopyCompressedData(textureCompressor, ETC1DataPtr);
			ETC1Datahandle.Free();
			for (int i = 0; i < TestTexture.mipmapCount; i++)
			{
				handles[i].Free();
			}
			watch.Stop();
			Debug.Log("Done copy:" + watch.ElapsedMilliseconds);
			// Wraps the compressed bytes without re-encoding; the byte count must be enough for a
			// mipless ETC_RGB4 texture of this size.
			Texture2D outPutETC1 = new Texture2D(TestTexture.width, TestTexture.height, TextureFormat.ETC_RGB4, false);
			outPutETC1.LoadRawTextureData(ETC1Data);
			outPutETC1.Apply();
			var colorWatch = new System.Diagnostics.Stopwatch();
			colorWatch.Reset();
			colorWatch.Start();
			// Reading the pixels back decodes the ETC1 data on the CPU; the decoded colours are
			// then re-saved as a PNG.
			Color32[] cols = outPutETC1.GetPixels32();
			watch.Stop();
			Debug.Log("Color length:" + cols.Length + ":" + colorWatch.ElapsedMilliseconds);

			Texture2D outPutETC1B = new Texture2D(TestTexture.width, TestTexture.height, TextureFormat.RGBA32, false);
			outPutETC1B.SetPixels32(cols);
			outPutETC1B.Apply();
			byte[] imageBytes = outPutETC1B.EncodeToPNG();
			// Relative path, so the file lands in the process working directory; FileMode.Create
			// overwrites the previous run's file.
			FileStream f = File.Open("testpngWP.png", FileMode.Create);
			f.Write(imageBytes, 0, imageBytes.Length);
			f.Close();

			TargetMat.SetTexture("_MainTex", outPutETC1);
		} 
	}

	[ContextMenu("CompressPVRTC")]
	public void CompressPVRTC()
	{
		System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
		watch.Reset();
		watch.Start();
		PvrtcCompress compress = new PvrtcCompress();
		// Managed PVRTC encode, timed separately from the native encode that follows.
		byte[] outBytes = compress.EncodeRgb4Bpp(TestTexture);
		watch.Stop();
		Debug.Log("PVRTC compress:" + watch.ElapsedMilliseconds);
		watch.Reset();
		watch.Start();

		GCHandle textureInGC;
		Color32[] outPut = TestTexture.GetPixels32();
		textureInGC = GCHandle.Alloc( outPut,GCHandleType.Pinned);
		IntPtr texturePtr = textureInGC.AddrOfPinnedObject();

		PVRTCEncoderWrapper.InitLibrary();

		// PVRTC at 4 bits per pixel is half a byte per pixel, so a 256x256 texture needs 65536/2 =
		// 32768 bytes.
		byte[] outputPVR = new byte[TestTexture.width*TestTexture.height/2];
		GCHandle PVROutputHandle = GCHandle.Alloc(outputPVR, GCHandleType.Pinned);
		IntPtr PVROutputPtr = PVROutputHandle.AddrOfPinnedObject();
		PVRTCEncoderWrapper.EncodeToBuffer(texturePtr, TestTexture.width, TestTexture.height, PVROutputPtr);

		textureInGC.Free();
		PVROutputHandle.Free();
		watch.Stop();
		Debug.Log("Native compress:" + watch.ElapsedMilliseconds);
	}

	public void TestTextureEncoding()
	{
		// Managed encode path; the new texture replaces TargetMat's texture without destroying the
		// old one, which DoTest handles by calling DestroyAllTextures.
		Texture2D newTex = ETC1Encoder.Encode(TestTexture);

		TargetMat.SetTexture("_MainTex", newTex);
	}

	public void NewETC1ScaleTestFunction()
	{
		Color32[] argb = TestTexture.GetPixels32(0);
		// Mip 0 is encoded once, and the half and quarter images are derived from the compressed
		// blocks; the quarter step passes half dimensions because its input is already half size.
		byte[] oritexturebyte = ETC1Encoder.EncodeETC1(argb, TestTexture.width, TestTexture.height);
		byte[] halfscale = ETC1Encoder.HalfScaleETC1(oritexturebyte, TestTexture.width, TestTexture.height);
		byte[] quarterScale = ETC1Encoder.HalfScaleETC1(halfscale,TestTexture.width/2, TestTexture.height/2 );


	    Texture2D outPutETC1 = new Texture2D(TestTexture.width, TestTexture.height, TextureFormat.ETC_RGB4, false);
		outPutETC1.LoadRawTextureData(oritexturebyte);
		// Apply(false, true) uploads without mipmaps and drops the CPU copy, so these textures can
		// no longer be read back.
		outPutETC1.Apply(false,true);
		
		TargetMat.SetTexture("_MainTex", outPutETC1);


		Texture2D outPutETC1Half = new Texture2D(TestTexture.width/2, TestTexture.height/2, TextureFormat.ETC_RGB4, false);
		outPutETC1Half.LoadRawTextureData(halfscale);
		outPutETC1Half.Apply(false, true);
		TargetMat2.SetTexture("_MainTex", outPutETC1Half);


		// Quarter size is width/4 by height/4; a 512x512 source gives 128x128, which is 32x32
		// blocks.
		Texture2D outPutETC1Quarter = new Texture2D(TestTexture.width / 4, TestTexture.height / 4, TextureFormat.ETC_RGB4, false);
		outPutETC1Quarter.LoadRawTextureData(quarterScale);
		outPutETC1Quarter.Apply(false, true);
		TargetMat3.SetTexture("_MainTex", outPutETC1Quarter);
	}

	[ContextMenu("Cheap ETC1 scale")]
	public void CheapETC1Scale()
	{
		ETC1EncoderWrapper.InitLibrary();
		byte[] texturePixelMemorydata = TestTexture.GetRawTextureData();
		GCHandle[] handles = new GCHandle[TestTexture.mipmapCount];
		IntPtr[] ptrs = new IntPtr[TestTexture.mipmapCount];
		try
		{
			for (int i = 0; i < TestTexture.mipmapCount; i++)
			{
				Color32[] colors = TestTexture.GetPixels32(i);
				handles[i] = GCHandle.Alloc(colors, GCHandleType.Pinned);
				ptrs[i] = handles[i].AddrOfPinnedObject();
			}


			IntPtr textureCompressor = ETC1EncoderWrapper.GenTextureCompressor(TestTexture.width, TestTexture.height, TestTexture.mipmapCount, ptrs);
			ETC1EncoderWrapper.CompressTexture(textureCompressor);
			int compressedSize = ETC1EncoderWrapper.GetCompressedDataSize(textureCompressor);
			byte[] ETC1Data = new byte[compressedSize];
			GCHandle ETC1Datahandle = GCHandle.Alloc(ETC1Data, GCHandleType.Pinned);
			IntPtr ETC1DataPtr = ETC1Datahandle.AddrOfPinnedObject();
			ETC1EncoderWrapper.CopyCompressedData(textureCompressor, ETC1DataPtr);
			ETC1Datahandle.Free();

			System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
			watch.Reset();
			watch.Start();

			// Only the managed halving step is timed; the native compression above is not.
			byte[] halfscaled = ETC1Encoder.HalfScaleETC1(ETC1Data, TestTexture.width, TestTexture.height);

			watch.Stop();

			Texture2D outPutETC1 = new Texture2D(TestTexture.width/2, TestTexture.height/2, TextureFormat.ETC_RGB4, false);
			Texture2D outPutETC2 = new Texture2D(TestTexture.width, TestTexture.height, TextureFormat.ETC_RGB4, false);
			outPutETC2.LoadRawTextureData(ETC1Data);
			outPutETC2.Apply();
			// The inner try logs a failure to load the half-size data and lets the quarter step
			// still run; the outer catch logs anything else.
			try
			{
				outPutETC1.LoadRawTextureData(halfscaled);
				outPutETC1.Apply();
				TargetMat.SetTexture("_MainTex", outPutETC1);
				TargetMat2.SetTexture("_MainTex", outPutETC2);

			} catch (Exception e) {
				Debug.LogException(e);
			}
			byte[] halfscaled2 = ETC1Encoder.HalfScaleETC1(halfscaled, TestTexture.width/2, TestTexture.height/2);
			Texture2D outPutETC1Quarter = new Texture2D(TestTexture.width / 4, TestTexture.height / 4, TextureFormat.ETC_RGB4, false);
			outPutETC1Quarter.LoadRawTextureData(halfscaled2);
			outPutETC1Quarter.Apply(false, true);
			TargetMat3.SetTexture("_MainTex", outPutETC1Quarter);
		} catch (Exception e) {
			Debug.LogException(e);
		} finally {
			for (int i = 0; i < TestTexture.mipmapCount; i++)
			{
				if (handles[i].IsAllocated)
				{
					handles[i].Free();
				}
			}
		}
	}

	public void DestroyAllTextures()
	{
		// Each material's current texture is destroyed at once and the slot is cleared, so no
		// material points at a destroyed object; materials with no texture are skipped.
		if (TargetMat.GetTexture("_MainTex") != null)
		{
			DestroyImmediate(TargetMat.GetTexture("_MainTex"));
			TargetMat.SetTexture("_MainTex", null);
		}
		if (TargetMat2.GetTexture("_MainTex") != null) {
			DestroyImmediate(TargetMat2.GetTexture("_MainTex"));
			TargetMat2.SetTexture("_MainTex", null);

		}
		if (TargetMat3.GetTexture("_MainTex") != null) {
			DestroyImmediate(TargetMat3.GetTexture("_MainTex"));
			TargetMat3.SetTexture("_MainTex", null);
		}
	}

	/// <summary>
	/// Keeps the top-left 8-byte ETC1 block of every 2x2 group of blocks, giving half width and
	/// half height with no decoding. x steps two blocks at a time, and the extra y++ skips every
	/// odd block row. For a square 16x16 input there are 4x4 blocks: columns 0 and 2 of rows 0 and
	/// 2 are copied, which is 4 blocks or 32 bytes, an 8x8 image.
	/// </summary>
	public static byte[] HalfScaleETC1(byte[] etc1blocks, int width, int height)
	{

		byte[] scaled = null;

		int wInBlocks = width / 4;
		int hInBlocks = height / 4;
		MemoryStream writer = new MemoryStream();
		int readIdY = 0;

		for (int y = 0; y < hInBlocks; y++)
		{
			for (int x = 0; x < wInBlocks; x+=2) {

				writer.Write(etc1blocks, readIdY + (x + 0)*8, 8);
			}
			y++; // skip odd
			readIdY += wInBlocks * 8;
			readIdY += wInBlocks * 8;
		}
		return writer.ToArray();
	}

	[ContextMenu("Search and reduce")]
	public void SearchAndReduce()
	{
		// FindObjectsOfTypeAll returns every loaded Texture2D, including assets not placed in the
		// scene; only ETC_RGB4 ones are resized in place.
		Texture2D[] allTexture = Resources.FindObjectsOfTypeAll<Texture2D>();
		for (int i = 0; i < allTexture.Length; i++) {
			if (allTexture[i].format == TextureFormat.ETC_RGB4)
			{
				// A failure on one texture is swallowed so the loop goes on to the rest.
				try
				{
					byte[] texturePixelMemorydata = allTexture[i].GetRawTextureData();
					int Newwidth = allTexture[i].width / 2;
					int Newheight = allTexture[i].height / 2;
					texturePixelMemorydata = HalfScaleETC1(texturePixelMemorydata, allTexture[i].width, allTexture[i].height);
					allTexture[i].Resize(Newwidth, Newheight);
					allTexture[i].LoadRawTextureData(texturePixelMemorydata);
					allTexture[i].Apply(false, false);
				}
				catch (Exception e) {
				}
			}
		}
	}

	IEnumerator DoTest()
	{
		// 500 rounds with a 0.5 s wait each, about 250 s in all; each round's texture stays on
		// TargetMat during the wait and is then destroyed.
		for (int i = 0; i < 500; i++) {
			TestTextureEncoding();
			yield return new WaitForSeconds(0.5f);
			DestroyAllTextures();
			Debug.Log( "Done:" + i);
		}
	}

	public void DoManyTimesStart()
	{
		// The coroutine belongs to this component, so it stops if the GameObject is deactivated or
		// the component is destroyed.
		StartCoroutine(DoTest());
	}
}
