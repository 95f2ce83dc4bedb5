using System.IO;
using UnityEngine;

/// <summary>
/// Static file names, folder paths and server roots, plus helpers that build paths with forward
/// slashes.
/// </summary>
public class ProjectPath
{
    #region Path Name
    public static readonly string LANGUAGE_DB = "language.db";
    public static readonly string APP_DB = "app.db";
    public static readonly string USER_PREFS = "userPref.db";

    public static readonly string UIVIEW_PREFAB_PATH = "Prefabs/UI/View/";

    public static readonly string FIREBASE_STORAGE_PATH = "gs://sample-prototype.example";
    public static readonly string FIREBASE_DATABASE_PATH = "https://sample-prototype.example/";

    private static readonly string ACP_STORAGE_PATH = "http://acp.example:10001/Projects/game/game/StreamingAssets/";
    private static readonly string ACP_CONTEST_SERVER_PATH = "http://acp.example:3737/";
    private static readonly string AWS_CONTEST_SERVER_PATH = "https://contest-api.example/dev/";
    #endregion

    /// <summary>The contest server's root: the ACP server when content loads from ACP, else the live one.</summary>
    public static string CONTEST_SERVER_PATH
    {
        get { return EvdaFen.Net.HttpRequest.CurrentLoadLocation == EvdaFen.Net.HttpRequest.LoadLocation.EvdaFenACP ? ACP_CONTEST_SERVER_PATH : AWS_CONTEST_SERVER_PATH; }
    }
    /// <summary>
    /// Each read makes sure the Generated folder exists under the persistent data path.
    /// </summary>
    public static string GENERATED_PATH
    {
        get
        {
            string path = SAVE_PATH + "Generated/";
            CreateFolders(path);
            return path;
        }
    }

    public static string SAVE_PATH
    {
        get { return GetSavePath(); }
    }

    private static string GetSavePath()
    {
        // The trailing slash lets callers append a file name directly.
        return Application.persistentDataPath +
               "/"
            ;
    }

    /// <summary>
    /// Each folder is tried on its own: a failure is logged and the remaining folders are still
    /// created. Existing folders are left as they are.
    /// </summary>
    public static void CreateFolders(params string[] Folders)
    {
        foreach (var v in Folders)
        {
            try
            {
                if (!Directory.Exists(v))
                {
                    Directory.CreateDirectory(v);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError("Exception creating folders:" + ex.Message);
            }
        }
    }

    /// <summary>
    /// Combines 2 or more path strings together
    /// </summary>
    /// <param name="basePath">Absolute path to an existing file or directory.</param>
    /// <param name="paths">Relative path to a subdirectory or file to be concatenated with <paramref name="basePath"></paramref>.</param>
    /// <returns>concatenated path</returns>
    public static string PathCombine(string basePath, params string[] paths)
    {
        // A null array returns basePath unchanged, and an empty one does too by skipping the loop.
        if (paths == null)
        {
            return basePath;
        }

        string result = basePath;
        foreach (var path in paths)
        {
            // Backslashes become forward slashes after every step, so "a" and "b" give "a/b" on
            // any platform. A rooted segment replaces everything before it, as Path.Combine does.
            result = Path.Combine(result,path).Replace("\\","/");
        }
        return result;
    }

    /// <summary>
    /// Creates the directories and subdirectories
    /// </summary>
    /// <param name="file">Path of the file</param>
    /// <returns>FileStream Object to write to file</returns>
    public static Stream CreateFile(string file)
    {
        // Parent folders must exist before File.Create. An existing file is truncated, and the
        // caller owns and disposes the returned stream.
        CreateFolders(Path.GetDirectoryName(file));
        return File.Create(file);
    }

    /// <summary>
    /// Get CSV path for build Side
    /// </summary>
    public static string CSVPath
    {
        get
        {
            return PathCombine(Application.dataPath, "Project/Scripts/Model/CSV/");
        }
    }
}
