/*
 * Splits a backslash-separated path into name, extension and folder parts, and keeps load and save
 * paths in PlayerPrefs. Both path setters use PathInfo to replace a folder path with its parent
 * before storing it.
 */
using System;
using System.IO;
using UnityEngine;

public class PathInfo
{
	public enum PathType
	{
		File,
		Directory
	}

	public static string LOAD_PATH
	{
		get
		{
			return PlayerPrefs.GetString("LOAD_PATH");
		}
		set
		{
			PathInfo pathInfo = new PathInfo(value);
			if (pathInfo.Type == PathType.Directory)
			{
				value = pathInfo.StepBack(1);
			}
			Debug.Log("Load path set to: " + value);
			PlayerPrefs.SetString("LOAD_PATH", value);
		}
	}

	public static string SAVE_PATH
	{
		get
		{
			string @string = PlayerPrefs.GetString("SAVE_PATH");
			// PlayerPrefs.GetString returns an empty string for a missing key, so an unset save
			// path falls back to the load path.
			return (!string.IsNullOrEmpty(@string)) ? @string : PathInfo.LOAD_PATH;
		}
		set
		{
			PathInfo pathInfo = new PathInfo(value);
			if (pathInfo.Type == PathType.Directory)
			{
				value = pathInfo.StepBack(1);
			}
			Debug.Log("Save path set to: " + value);
			PlayerPrefs.SetString("SAVE_PATH", value);
		}
	}

	public string FullPath
	{
		get;
		private set;
	}

	public string FileNameWithExt
	{
		get;
		private set;
	}

	public string FileNameNoExt
	{
		get;
		private set;
	}

	public string Directory
	{
		get;
		private set;
	}

	public string Extension
	{
		get;
		private set;
	}

	public PathType Type
	{
		get;
		private set;
	}

	public PathInfo(string path)
	{
		FullPath = path;
		string[] array = path.Split('\\');
		FileNameWithExt = array[array.Length - 1];
		string[] array2 = FileNameWithExt.Split('.');
		// A last segment with no dot counts as a directory. For example, C:\Games\save.dat gives
		// type File, FileNameNoExt save, Directory C:\Games\ and Extension dat.
		Type = ((array2.Length != 1) ? PathType.File : PathType.Directory);
		FileNameNoExt = array2[0];
		if (!string.IsNullOrEmpty(path))
		{
			Directory = path.Substring(0, path.Length - FileNameWithExt.Length);
			Extension = array2[array2.Length - 1].ToLower();
		}
	}

	public string StepBack(int step = 1)
	{
		string text = FullPath;
		for (int i = 0; i < step; i++)
		{
			// Fully qualified because the Directory property hides the System.IO type name inside
			// this class.
			text = System.IO.Directory.GetParent(text).FullName;
		}
		return text;
	}
}
