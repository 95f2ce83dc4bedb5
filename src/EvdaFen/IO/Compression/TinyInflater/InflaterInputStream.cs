using System;
using System.IO;
using System.Runtime.InteropServices;

namespace EvdaFen.IO.Compression.TinyInflater
{
	/// <summary>
	/// Inflates compressedSize bytes of the inner stream, from where it stands, with the native
	/// TinyInflater. The native state is made on the first Read and stepped until it hands out
	/// bytes; without the native library that first Read throws DllNotFoundException.
	/// </summary>
	public class InflaterInputStream : Stream
	{
		private const int NativeBufferSize = 32768;

		private readonly Stream inner;
		private readonly long uncompressedSize;
		private readonly bool rawStream;
		private readonly bool closeInner;
		private long compressedRemaining;
		private long position;

		// Held in fields so the native side can call them for as long as the state lives.
		private readonly FillInputBufferCallback fillInput;
		private readonly OutputBufferReadyCallback outputReady;
		private readonly LogCallback log;

		private IntPtr state = IntPtr.Zero;
		private bool finished;
		private byte[] pending = new byte[0];
		private int pendingOffset;
		private int pendingCount;
		private byte[] inputBuffer = new byte[0];

		/// <summary>
		/// rawStream: the data is bare deflate, as in a zip entry, with no zlib header.
		/// closeInner: closing this stream also closes the inner one.
		/// </summary>
		public InflaterInputStream(Stream inner, long compressedSize, long uncompressedSize, bool rawStream, bool closeInner)
		{
			this.inner = inner;
			this.compressedRemaining = compressedSize;
			this.uncompressedSize = uncompressedSize;
			this.rawStream = rawStream;
			this.closeInner = closeInner;

			fillInput = FillInput;
			outputReady = OutputReady;
			log = message => EvdaFenDebugTrace.TaggedWarning("TinyInflater", "{0}", message);
		}

		public override bool CanRead { get { return true; } }
		public override bool CanSeek { get { return false; } }
		public override bool CanWrite { get { return false; } }
		public override long Length { get { return uncompressedSize; } }

		public override long Position
		{
			get { return position; }
			set { throw new NotSupportedException(); }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			while (pendingCount == 0 && !finished)
				Step();

			var n = Math.Min(count, pendingCount);
			Buffer.BlockCopy(pending, pendingOffset, buffer, offset, n);
			pendingOffset += n;
			pendingCount -= n;
			position += n;
			return n;
		}

		private void Step()
		{
			if (state == IntPtr.Zero)
				state = TinyInflaterWrapper.tinfl_decompress_callback_to_callback_state_create(fillInput, NativeBufferSize, outputReady, NativeBufferSize, IntPtr.Zero, rawStream, log);

			var status = TinyInflaterWrapper.tinfl_decompress_callback_to_callback_state_step(state);
			if (status == TinyInflaterStatus.Done)
				finished = true;
			else if (status < TinyInflaterStatus.Done)
				throw new IOException("TinyInflater failed: " + status);
		}

		private int FillInput(IntPtr buffer, int size, IntPtr objectHandle)
		{
			var wanted = (int)Math.Min(size, compressedRemaining);
			if (wanted <= 0)
				return 0;
			if (inputBuffer.Length < wanted)
				inputBuffer = new byte[wanted];
			var read = inner.Read(inputBuffer, 0, wanted);
			Marshal.Copy(inputBuffer, 0, buffer, read);
			compressedRemaining -= read;
			return read;
		}

		private int OutputReady(IntPtr buffer, int size, IntPtr objectHandle)
		{
			// Appended after what is still unread.
			var merged = new byte[pendingCount + size];
			Buffer.BlockCopy(pending, pendingOffset, merged, 0, pendingCount);
			Marshal.Copy(buffer, merged, pendingCount, size);
			pending = merged;
			pendingOffset = 0;
			pendingCount = merged.Length;
			return 1;
		}

		public override void Flush() { }
		public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
		public override void SetLength(long value) { throw new NotSupportedException(); }
		public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }

		protected override void Dispose(bool disposing)
		{
			if (state != IntPtr.Zero)
			{
				TinyInflaterWrapper.tinfl_decompress_callback_to_callback_state_destroy(state);
				state = IntPtr.Zero;
			}
			if (disposing && closeInner)
				inner.Dispose();
			base.Dispose(disposing);
		}
	}
}
