using System.IO;

namespace EvdaFen.IO.Compression.TinyInflater
{
	/// <summary>
	/// Passes everything to the inner stream except closing: the caller that handed the stream
	/// in still owns it.
	/// </summary>
	public class KeepOpenStream : Stream
	{
		private readonly Stream inner;

		public KeepOpenStream(Stream inner)
		{
			this.inner = inner;
		}

		public override bool CanRead { get { return inner.CanRead; } }
		public override bool CanSeek { get { return inner.CanSeek; } }
		public override bool CanWrite { get { return inner.CanWrite; } }
		public override long Length { get { return inner.Length; } }

		public override long Position
		{
			get { return inner.Position; }
			set { inner.Position = value; }
		}

		public override void Flush() { inner.Flush(); }
		public override int Read(byte[] buffer, int offset, int count) { return inner.Read(buffer, offset, count); }
		public override long Seek(long offset, SeekOrigin origin) { return inner.Seek(offset, origin); }
		public override void SetLength(long value) { inner.SetLength(value); }
		public override void Write(byte[] buffer, int offset, int count) { inner.Write(buffer, offset, count); }

		protected override void Dispose(bool disposing)
		{
			// The inner stream stays open.
			base.Dispose(disposing);
		}
	}
}
