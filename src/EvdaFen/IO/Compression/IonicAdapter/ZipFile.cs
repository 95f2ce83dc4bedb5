using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EvdaFen.IO.Compression.IonicAdapter
{
	/// <summary>
	/// IZipFile over DotNetZip, which inflates with its own zlib.
	/// </summary>
	public sealed class ZipFile : IZipFile
	{
		private readonly Ionic.Zip.ZipFile zipFile;
		private IZipEntry[] _Entries;

		private ZipFile(string fileName, Ionic.Zip.ZipFile zipFile)
		{
			Name = fileName;
			this.zipFile = zipFile;
			this.zipFile.ExtractProgress += OnExtractProgress;
		}

		public static ZipFile Read(string fileName)
		{
			return new ZipFile(fileName, Ionic.Zip.ZipFile.Read(fileName));
		}

		/// <summary>
		/// Reads from stream, which stays open after Dispose.
		/// </summary>
		public static ZipFile Read(string fileName, Stream stream)
		{
			return new ZipFile(fileName, Ionic.Zip.ZipFile.Read(stream));
		}

		public string Name { get; set; }

		public int BufferSize
		{
			get { return zipFile.BufferSize; }
			set { zipFile.BufferSize = value; }
		}

		public ICollection<IZipEntry> Entries
		{
			get
			{
				if (_Entries == null)
					_Entries = zipFile.Entries.Select(x => (IZipEntry)new ZipEntry(x)).ToArray();
				return _Entries;
			}
		}

		public void ExtractAll(string basePath)
		{
			zipFile.ExtractAll(basePath, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
		}

		public event EventHandler<ExtractProgressEventArgs> ExtractProgress;

		private void OnExtractProgress(object sender, Ionic.Zip.ExtractProgressEventArgs e)
		{
			var saved = ExtractProgress;
			if (saved == null)
				return;

			ZipProgressEventType eventType;
			switch (e.EventType)
			{
				case Ionic.Zip.ZipProgressEventType.Extracting_BeforeExtractAll: eventType = ZipProgressEventType.Extracting_BeforeExtractAll; break;
				case Ionic.Zip.ZipProgressEventType.Extracting_BeforeExtractEntry: eventType = ZipProgressEventType.Extracting_BeforeExtractEntry; break;
				case Ionic.Zip.ZipProgressEventType.Extracting_AfterExtractEntry: eventType = ZipProgressEventType.Extracting_AfterExtractEntry; break;
				case Ionic.Zip.ZipProgressEventType.Extracting_AfterExtractAll: eventType = ZipProgressEventType.Extracting_AfterExtractAll; break;
				default: return;
			}

			var args = new ExtractProgressEventArgs { EventType = eventType, EntriesExtracted = e.EntriesExtracted, EntriesTotal = e.EntriesTotal };
			saved.Invoke(this, args);
			if (args.Cancel)
				e.Cancel = true;
		}

		public void Dispose()
		{
			zipFile.Dispose();
		}
	}
}
