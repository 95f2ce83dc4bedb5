/*
 * Reads zip archives by letting Ionic.Zip parse the directory and then streaming entry data
 * itself. ZipFile lazily opens the archive stream and an Ionic.Zip.ZipFile, then wraps each Ionic
 * entry in a ZipEntry that holds its data offset, read through a private Ionic property found by
 * reflection. ZipEntry.OpenReader seeks the one shared archive stream to that offset and returns a
 * length-limited view or an InflaterInputStream, so only one entry reader should be used at a
 * time. ExtractAll raises progress events that can stop the loop, and ZipFileFactory picks this
 * reader or the Ionic adapter.
 */
using EvdaFen.IO;
using EvdaFen.IO.Compression.TinyInflater;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EvdaFen.IO.Compression.TinyInflater
{
	/// <summary>
	/// P/Invoke declarations for the native TinyInflater library, all using the Cdecl convention;
	/// the state-based trio shares the IntPtr handle that the create call returns.
	/// </summary>
	public static class TinyInflaterWrapper
	{
		private const string DllName = "TinyInflater";
		
		[DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
		private static extern void InitLibrary_TinyInflater();

		public static void InitLibrary()
		{
			// Forwards to the native initializer, so DllImport resolves and loads the library on
			// this first call.
			InitLibrary_TinyInflater();
		}

		[DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void tinfl_decompress_callback_to_callback(
			FillInputBufferCallback fillBufferPointer, int in_size,
			OutputBufferReadyCallback outReadyPointer, int out_size,
			IntPtr object_handle,
			bool rawStream,
			LogCallback logCallback
			);

		[DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern IntPtr tinfl_decompress_callback_to_callback_state_create(
			FillInputBufferCallback fillBufferPointer, int in_size,
			OutputBufferReadyCallback outReadyPointer, int out_size,
			IntPtr object_handle,
			bool rawStream,
			LogCallback logCallback
			);

		[DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern TinyInflaterStatus tinfl_decompress_callback_to_callback_state_step(
			IntPtr state
			);

		[DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
		public static extern void tinfl_decompress_callback_to_callback_state_destroy(
			IntPtr state
			);
	}
}

namespace EvdaFen.IO.Compression.TinyInflater
{
	/// <summary>
	/// Snapshot of one Ionic entry's metadata plus its absolute data offset, reading through the
	/// archive stream it shares with every other entry of the same ZipFile.
	/// </summary>
	public class ZipEntry : IZipEntry
	{
		public ZipEntry(Stream zipStream, Ionic.Zip.ZipEntry zipEntry, MethodInfo fileDataPositionGetter)
		{
			this.ZipStream = zipStream;
			// The getter comes from ZipFile's static reflection lookup of the non-public
			// FileDataPosition property and is invoked on the Ionic entry to get the byte offset
			// of its data.
			this.DataOffset = (long)fileDataPositionGetter.Invoke(zipEntry, null);

			this.FileName = zipEntry.FileName;
			this.IsDirectory = zipEntry.IsDirectory;
			this.CompressionMethod = zipEntry.CompressionMethod;
			this.CompressedSize = zipEntry.CompressedSize;
			this.UncompressedSize = zipEntry.UncompressedSize;
		}

		private Stream ZipStream { get; set; }

		private long DataOffset { get; set; }

		public string FileName { get; set; }

		public bool IsDirectory { get; set; }

		public Ionic.Zip.CompressionMethod CompressionMethod { get; set; }

		public long CompressedSize { get; set; }

		public long UncompressedSize { get; set; }

		public void Extract(string baseDirectory)
		{
			string outputFileName = null;

			try
			{
				// A true result means the entry was a directory and has already been created, so
				// no file is written.
				if (ValidateOutput(baseDirectory, out outputFileName)) return;

				var parent = Path.GetDirectoryName(outputFileName);
				if (!string.IsNullOrEmpty(parent) && !Directory.Exists(parent)) Directory.CreateDirectory(parent);

				// If it already exists; first make sure that it's write-accessible, then delete it.
				if (File.Exists(outputFileName))
				{
					// A read-only attribute would make the delete fail, so it is reset to Normal
					// first.
					if ((File.GetAttributes(outputFileName) & FileAttributes.ReadOnly) > 0)
						File.SetAttributes(outputFileName, FileAttributes.Normal);

					File.Delete(outputFileName);
				}

				// CreateNew is safe to use here because any existing file was deleted just above.
				using (var outputStream = new FileStream(outputFileName, FileMode.CreateNew))
				{
					Extract(outputStream);
				}
			}
			catch (Exception ex)
			{
				// The error is logged, any partial output file is removed on a best-effort basis,
				// and the original exception is rethrown to the caller.
				EvdaFenDebugTrace.Error("ZipEntry {0}:{1}", FileName, ex.ToString());

				if (outputFileName != null && File.Exists(outputFileName))
				{
					try
					{
						File.Delete(outputFileName);
					}
					catch (Exception)
					{ }
				}
				throw;
			}
		}

		/// <summary>
		/// Strips one leading slash so Path.Combine keeps the entry under baseDirectory, rejects
		/// paths that escape it, and creates directory entries (flagged or ending in "/") in place,
		/// returning true for them.
		/// </summary>
		private bool ValidateOutput(string baseDirectory, out string outputFileName)
		{
			string fileName = FileName;
			if (fileName.StartsWith("/"))
				fileName = FileName.Substring(1);

			string combined = Path.Combine(baseDirectory, fileName);
			// Example: base "out" and entry "../x" combine to "out/../x", which resolves outside
			// "out", so an IOException is thrown.
			if (!IsInsideDirectory(baseDirectory, combined))
				throw new IOException(string.Format("Entry {0} is outside of the extraction directory", FileName));

			outputFileName = combined;

			if (IsDirectory || FileName.EndsWith("/"))
			{
				if (!Directory.Exists(outputFileName))
					Directory.CreateDirectory(outputFileName);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Compares fully resolved paths with trailing separators trimmed; an empty base means the
		/// current directory.
		/// </summary>
		private static bool IsInsideDirectory(string baseDirectory, string path)
		{
			string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory)
				.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			string fullPath = Path.GetFullPath(path)
				.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
			if (fullPath == fullBase) return true;
			// Appending the separator keeps a sibling such as "out2" from passing as inside "out";
			// the ordinal comparison is case-sensitive.
			return fullPath.StartsWith(fullBase + Path.DirectorySeparatorChar, StringComparison.Ordinal);
		}

		/// <summary>
		/// Copies up to UncompressedSize bytes in 32 KB chunks, stopping early if the reader
		/// returns 0; for 70000 bytes the reads are 32768, 32768 and 4464.
		/// </summary>
		public void Extract(Stream stream)
		{
			using (var readStream = OpenReader())
			{
				var buffer = new byte[32768];
				long remaining = UncompressedSize;
				long current = 0L;
				while (remaining > 0L)
				{
					// The cast to int is reached only when remaining fits inside the buffer
					// length.
					int count = (remaining > buffer.Length) ? buffer.Length : (int)remaining;

					int len = readStream.Read(buffer, 0, count);

					stream.Write(buffer, 0, len);

					remaining -= len;
					current += len;

					if (len == 0) // end of zlib inflatestate
						break;
				}
			}
		}

		public Stream OpenReader()
		{
			// Moves the shared archive stream, so any reader opened earlier on another entry is no
			// longer positioned correctly.
			ZipStream.Seek(DataOffset, SeekOrigin.Begin);

			Stream stream;
			if (CompressionMethod == Ionic.Zip.CompressionMethod.None)
			{
				// Stored entries are read as they are, capped at UncompressedSize bytes from the
				// current position.
				stream = new LimitedStream(ZipStream, UncompressedSize);
			}
			else
			{
				var inflaterInputStream = new InflaterInputStream(ZipStream, CompressedSize, UncompressedSize, true, false);

				stream = inflaterInputStream;
			}
			return stream;
		}
	}
}

namespace EvdaFen.IO.Compression.TinyInflater
{
	/// <summary>
	/// Opens the archive lazily on first use; after Dispose every accessor logs an error and
	/// returns null, or in ExtractAll returns without doing anything.
	/// </summary>
	public sealed class ZipFile : IZipFile, IDisposable
	{
		/// <summary>
		/// Set once by the static constructor; it stays null when the property is missing or access
		/// is denied.
		/// </summary>
		private static MethodInfo fileDataPositionGetter;

		public string Name { get; set; }

		public int BufferSize { get; set; }


		private Stream _ZipStream;
		private Stream ZipStream
		{
			get
			{
				if (disposed) {
					EvdaFenDebugTrace.Error("ZipStream after disposed {0}", new System.Diagnostics.StackTrace());
					return null;
				}

				// A BufferSize of zero or less falls back to 32768 bytes for the FileStream.
				if (_ZipStream == null)
					_ZipStream = new FileStream(Name, FileMode.Open, FileAccess.Read, FileShare.Read, BufferSize <= 0 ? 32768 : BufferSize);
				return _ZipStream;
			}
		}

		private Ionic.Zip.ZipFile _ZLibZipFile;
		private Ionic.Zip.ZipFile ZLibZipFile
		{
			get
			{
				if (disposed) {
					EvdaFenDebugTrace.Error("ZLibZipFile after disposed {0}", new System.Diagnostics.StackTrace());
					return null;
				}

				if (_ZLibZipFile == null)
					_ZLibZipFile = Ionic.Zip.ZipFile.Read(ZipStream);
				return _ZLibZipFile;
			}
		}

		static ZipFile()
		{
			InitInflateMethod();
		}

		public ZipFile(string fileName)
		{
			Name = fileName;
		}

		private static void InitInflateMethod()
		{
			var fileDataPositionProperty = typeof(Ionic.Zip.ZipEntry).GetProperty("FileDataPosition", BindingFlags.Instance | BindingFlags.NonPublic);
			// Exits quietly if the property is missing; the getter then stays null.
			if (fileDataPositionProperty == null) return;

			fileDataPositionGetter = null;
			try
			{
				fileDataPositionGetter = fileDataPositionProperty.GetGetMethod(true);
			}
			catch (System.Security.SecurityException)
			{
			}
			if (fileDataPositionGetter == null) return;
		}

		public static ZipFile Read(string fileName)
		{
			return Read(fileName, null);
		}

		public static ZipFile Read(string fileName, Stream zipStream)
		{
			var zipFile = new ZipFile(fileName);

			// A caller-supplied stream is wrapped in KeepOpenStream rather than used directly, and
			// the lazy getter then never opens Name.
			if (zipStream != null)
				zipFile._ZipStream = new KeepOpenStream(zipStream);

			return zipFile;
		}

		public ICollection<IZipEntry> Entries
		{
			get
			{
				if (disposed) {
					EvdaFenDebugTrace.Error("Entries after disposed {0}", new System.Diagnostics.StackTrace());
					return null;
				}

				if (_Entries == null)
				{
					// Built once and cached; every entry gets the same ZipStream instance.
					_Entries = ZLibZipFile.Entries.Select(x => new TinyInflater.ZipEntry(this.ZipStream, x, fileDataPositionGetter)).ToArray();
				}
				return _Entries;
			}
		}
		private IZipEntry[] _Entries;

		/// <summary>
		/// Raises a before-all event, per-entry before/after events carrying progress counts, and
		/// an after-all event, even when the loop is cancelled.
		/// </summary>
		public void ExtractAll(string basePath)
		{
			if (disposed) {
				EvdaFenDebugTrace.Error("ExtractAll after disposed {0}", new System.Diagnostics.StackTrace());
				return;
			}

			OnBeforeExtractAll();

			var count = Entries.Count;
			int n = 0;
			bool cancel = false;
			foreach (var zeZE in Entries)
			{
				// A cancel from the before event does not skip this entry; it is still extracted,
				// and the loop ends after the after event.
				cancel |= !OnBeforeExtractEntry(count, n);
				{
					zeZE.Extract(basePath);
				}
				++n;
				cancel |= !OnAfterExtractEntry(count, n);
				if (cancel) break;
			}

			OnAfterExtractAll();
		}

		public event EventHandler<ExtractProgressEventArgs> ExtractProgress;

		private void OnBeforeExtractAll()
		{
			var saved = ExtractProgress;
			if (saved != null)
				saved.Invoke(this, new ExtractProgressEventArgs { EventType = ZipProgressEventType.Extracting_BeforeExtractAll });
		}
		private void OnAfterExtractAll()
		{
			var saved = ExtractProgress;
			if (saved != null)
				saved.Invoke(this, new ExtractProgressEventArgs { EventType = ZipProgressEventType.Extracting_AfterExtractAll });
		}
		private bool OnBeforeExtractEntry(int count, int n)
		{
			var saved = ExtractProgress;
			if (saved != null)
			{
				var e = new ExtractProgressEventArgs { EventType = ZipProgressEventType.Extracting_BeforeExtractEntry, EntriesExtracted = n, EntriesTotal = count };
				saved.Invoke(this, e);
				if (e.Cancel) return false;
			}
			return true;
		}
		private bool OnAfterExtractEntry(int count, int n)
		{
			var saved = ExtractProgress;
			if (saved != null)
			{
				var e = new ExtractProgressEventArgs { EventType = ZipProgressEventType.Extracting_AfterExtractEntry, EntriesExtracted = n, EntriesTotal = count };
				saved.Invoke(this, e);
				if (e.Cancel) return false;
			}
			return true;
		}



		~ZipFile()
		{
			// Finalizer calls Dispose(false)
			Dispose(false);
		}

		public void Dispose()
		{
			GC.SuppressFinalize(this);
			// Dispose of managed resources.
			Dispose(true);
		}

		/// <summary>
		/// The disposed flag is set first so repeated calls do nothing; only an explicit Dispose
		/// releases the Ionic file and the stream, while the finalizer path just marks the object
		/// disposed.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (disposed) return;
			disposed = true;

			if (disposing)
			{
				if (_ZLibZipFile != null)
				{
					_ZLibZipFile.Dispose();
					_ZLibZipFile = null;
				}

				if (_ZipStream != null)
				{
					_ZipStream.Close();
					_ZipStream = null;
				}
			}
		}
		bool disposed = false;
	}
}

namespace EvdaFen.IO.Compression
{
	public static class ZipFileFactory
	{
		/// <summary>
		/// Dispatches on the enum; any value other than ZLib or TinyInflater throws
		/// ArgumentException with the numeric value.
		/// </summary>
		public static IZipFile Read(InflateMethod inflateMethod, string fileName)
		{
			switch (inflateMethod)
			{
				case InflateMethod.ZLib:
					return EvdaFen.IO.Compression.IonicAdapter.ZipFile.Read(fileName);
				case InflateMethod.TinyInflater:
					return EvdaFen.IO.Compression.TinyInflater.ZipFile.Read(fileName);
				default:
					throw new ArgumentException("Not supported inflate method " + (int)inflateMethod, "inflateMethod");
			}
		}

		public static IZipFile Read(InflateMethod inflateMethod, string fileName, Stream stream)
		{
			switch (inflateMethod)
			{
				case InflateMethod.ZLib:
					return EvdaFen.IO.Compression.IonicAdapter.ZipFile.Read(fileName, stream);
				case InflateMethod.TinyInflater:
					return EvdaFen.IO.Compression.TinyInflater.ZipFile.Read(fileName, stream);
				default:
					throw new ArgumentException("Not supported inflate method " + (int)inflateMethod, "inflateMethod");
			}
		}
	}
}
