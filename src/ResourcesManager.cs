/*
 * Loads named resource files, preferring a copy under the streaming-assets folder and otherwise
 * downloading from OnlinePath with BestHTTP. Only one instance is kept: later copies destroy their
 * GameObject, and outside the editor the kept one survives scene loads. A local hit calls back
 * synchronously with an open FileStream. A download calls back later with a MemoryStream and, for
 * plain names, also writes the bytes locally so the next Load finds them there. _DownloadingList
 * tracks the URLs of requests in flight.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BestHTTP;

using UnityEngine;

public class ResourcesManager : MonoBehaviour
{
    public static ResourcesManager Instance = null;

    public string LocalPath
    {
        get
        {
            return EvdaFen.IO.StoragePath.Instance.GetStreamingAssetsPath()+"/";
        }
    }
    public string OnlinePath;

    private Dictionary<string, FileStream> _OpenningStream = new Dictionary<string, FileStream>(); 
    private List<string> _DownloadingList = new List<string>(); 

    public void Awake()
    {
        if (Instance == null)
            Instance = this;
        else if (Instance != this)
            Destroy(gameObject);

        if (!Application.isEditor)
        {
            DontDestroyOnLoad(gameObject);
        }

        // Assigned through Instance, so a duplicate's Awake writes the kept instance's field.
        Instance.OnlinePath = "http://bundles.example/omg/";
    }

    public bool Exists(string name)
    {
        var path = EvdaFen.IO.StoragePath.Instance.GetStreamingAssetsPath(name);
        return File.Exists(path);
    }

    public void Load(string name, Action callback, Action<string, long, long> onProgress = null)
    {
        // Adapts a parameterless callback; the stream handed to the wrapper is ignored.
        Load(name,(stream=> { callback(); }),onProgress);
    }

    public void Load(string name, Action<Stream> callback, Action<string, long, long> onProgress = null)
    {
        var path = LocalPath + name;
        // The local copy always wins; the network is used only when no file exists at LocalPath
        // plus name.
        if (File.Exists(path))
        {
            LoadFromStreamingAsset(path, callback);
        }
        else
        {
            LoadFromNetwork(name, stream =>
            {
                callback(stream);
            },onProgress);
        }
    }

    private void LoadFromNetwork(string name, Action<Stream> callback, Action<string, long, long> onProgress = null)
    {
        var baseUrl = OnlinePath;
        string url = name;
        // Names containing a scheme are used as full URLs; any other name is appended to
        // OnlinePath. PathCombine with a single argument returns it unchanged.
        url = !name.Contains("://") ? ProjectPath.PathCombine(baseUrl + name) : name;

        // The URL leaves this list when the request ends. The callback runs only on a successful
        // download; error, abort and timeout states and unsuccessful responses do not invoke it.
        _DownloadingList.Add(url);

        var request = new HTTPRequest(new Uri(url), (req, resp) =>
        {
            switch (req.State)
            {
                // The request hasn't been started yet.
                case HTTPRequestStates.Initial:
                    break;
                // The request is currently queued.
                case HTTPRequestStates.Queued:
                    break;
                // The request is being processed.
                case HTTPRequestStates.Processing:
                    break;
                // The request finished without any problem.
                case HTTPRequestStates.Finished:
                    if (resp.IsSuccess && resp.Data != null)
                    {
                        var stream = new MemoryStream(resp.Data);
                        // saving on disk
                        if (!name.Contains("http"))
                        {
                            var path = ProjectPath.PathCombine(LocalPath, name);
                            if (!File.Exists(path))
                            {
                                using (var file = ProjectPath.CreateFile(path))
                                {
                                    stream.CopyTo(file);
                                    // Rewinds after the copy so the callback reads the data from
                                    // the start.
                                    stream.Position = 0;
                                }
                            }
                        }
                        _DownloadingList.Remove(url);
                        callback(stream);
                    }
                    else
                    {
                        _DownloadingList.Remove(url);
                    }
                    break;
                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case HTTPRequestStates.Error:
                    _DownloadingList.Remove(url);
                    break;
                // The request aborted, initiated by the user.
                case HTTPRequestStates.Aborted:
                    _DownloadingList.Remove(url);
                    break;
                // Connecting to the server is timed out.
                case HTTPRequestStates.ConnectionTimedOut:
                    _DownloadingList.Remove(url);
                    break;
                // The request didn't finished in the given time.
                case HTTPRequestStates.TimedOut:
                    _DownloadingList.Remove(url);
                    break;
            }
        });

        request.OnProgress += (req, progress, total) =>
        {
            if (onProgress != null)
            {
                // Reports the resolved URL with the downloaded and total byte counts.
                onProgress(url, progress, total);
            }
        };
        request.Send();
    }

    private void LoadFromResources(string name, Action<Stream> callback)
    {
        var localRs = Resources.Load(name) as TextAsset;
        Stream ms = new MemoryStream(localRs.bytes);
        if (callback != null)
        {
            callback(ms);
        }
    }

    private void LoadFromStreamingAsset(string name, Action<Stream> callback)
    {
        // The using block disposes the stream when the callback returns, so the callback must read
        // it synchronously and not keep it.
        using (FileStream localRa = _OpenningStream.ContainsKey(name)? _OpenningStream[name] :File.Open(name, FileMode.Open, FileAccess.Read, FileShare.Read))
        {
            if (callback != null)
            {
                callback(localRa);
            }
        }
    }

    public List<string> DownloadList()
    {
        // Returns the live list, not a copy, so it changes as requests finish.
        return _DownloadingList;
    }

    public Stream GetStream(string name)
    {
        var path = LocalPath + name;
        if (File.Exists(path))
        {
            try
            {
                // The FileStream is rewound to 0 and then belongs to the caller. Null comes back
                // when the file is missing or opening it fails.
                var st = _OpenningStream.ContainsKey(path) ? _OpenningStream[path] : File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                st.Position = 0;
                return st;
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }
        else
        {
            Debug.LogWarning("No file name: " + name + " in local folder");
        }
        return null;
    }

    public byte[] ConvertToByte(Stream input)
    {
        using (var ms = new MemoryStream())
        {
            // Copies from the stream's current position to its end.
            input.CopyTo(ms);
            return ms.ToArray();
        }
    }
}
