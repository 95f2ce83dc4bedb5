/*
 * Loads files either fully into a byte array, updating Progress as chunks arrive, or as an open
 * read-only FileStream, resolving relative paths through FileRequestManager; missing files are
 * logged rather than thrown.
 */
using System;
using System.IO;
using UnityEngine;

namespace EvdaFen.IO
{
	public class FileRequest
	{
		public bool Loaded;
		public float Progress;
		public byte[] Data;

		public FileRequest()
		{

		}

		public void Load(string relativePath)
		{
			string path;
			// The resolved path is still used for the logged exception when resolution fails.
			bool read = FileRequestManager.FilePath(relativePath, out path);

			if (read)
			{
				LoadAbsolute(path);
			}
			else
			{
				FileNotFoundException e = new FileNotFoundException(path);
				Debug.LogException(e);
			}
		}

		public void LoadAbsolute(string absolutePath)
		{
			if (File.Exists(absolutePath))
			{
				using (var fs = File.Open( absolutePath, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					Data = new byte[fs.Length];
					int offset = 0;

					long remain = fs.Length;
					while (remain > 0)
					{
						// Reads at most 32 KB per call, and Progress is the fraction read so far;
						// for a 70000-byte file it rises from about 0.47 to 0.94 and then to 1.0.
						int readCount = fs.Read(Data, offset, Math.Min(32768, (int)remain));
						offset += readCount;
						remain -= readCount;

						Progress = (float)(fs.Length - remain) / fs.Length;
					}
					fs.Close();
				}
				Loaded = true;
			}
			else
			{
				FileNotFoundException e = new FileNotFoundException(absolutePath);
				Debug.LogException(e);
			}
		}

		public System.IO.FileStream LoadAsStream(string relativePath)
		{
			FileStream fs = null;

			string path;
			bool read = FileRequestManager.FilePath(relativePath, out path);

			if (read)
			{
				fs = LoadAbsoluteAsStream(path);
				Loaded = true;
			}
			return fs;
		}

		/// <summary>
		/// Returns null when the file does not exist; otherwise the caller owns the returned stream
		/// and must close it.
		/// </summary>
		public System.IO.FileStream LoadAbsoluteAsStream(string absolutePath)
		{
			System.IO.FileStream fs = null;
			if (File.Exists(absolutePath))
			{
				fs = File.Open(absolutePath, FileMode.Open, FileAccess.Read, FileShare.Read);
				Loaded = true;
			}
			return fs;
		}
	}
}
