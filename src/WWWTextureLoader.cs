using System;
using System.Collections.Generic;
using System.IO;
using EvdaFen.Net.FileDownloader;
using UnityEngine;

/// <summary>
/// Loads textures from a local file or a URL and shares them by path: each Load adds a user,
/// each Unload drops one, and the texture is destroyed when the last user is gone. The callback
/// hears the texture once it is there; a download that fails is logged and never calls back.
/// </summary>
public class WWWTextureLoader
{
    private static readonly WWWTextureLoader _instance = new WWWTextureLoader();

    public static WWWTextureLoader Instance
    {
        get { return _instance; }
    }

    private class Entry
    {
        public Texture2D Texture;
        public int Users;
    }

    private readonly Dictionary<string, Entry> _textures = new Dictionary<string, Entry>();

    public void Load(string path, Action<Texture2D> callback)
    {
        if (string.IsNullOrEmpty(path))
            return;

        Entry entry;
        if (_textures.TryGetValue(path, out entry))
        {
            entry.Users++;
            if (callback != null)
                callback(entry.Texture);
            return;
        }

        byte[] bytes = ReadLocal(path);
        if (bytes == null)
        {
            using (var stream = new MemoryStream())
            {
                var downloader = new HTTPRequestFileDownloader(path, stream);
                downloader.OnError += (theObj, e) => Debug.LogWarning("Texture download failed: " + path + " " + e.Message);
                downloader.OnComplete += theObj => bytes = stream.ToArray();
                downloader.SyncDownload();
            }
            if (bytes == null)
                return;
        }

        var texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
        if (!texture.LoadImage(bytes))
        {
            Debug.LogWarning("Not an image: " + path);
            UnityEngine.Object.Destroy(texture);
            return;
        }
        _textures[path] = new Entry { Texture = texture, Users = 1 };
        if (callback != null)
            callback(texture);
    }

    public void Unload(string path)
    {
        Entry entry;
        if (string.IsNullOrEmpty(path) || !_textures.TryGetValue(path, out entry))
            return;
        entry.Users--;
        if (entry.Users <= 0)
        {
            _textures.Remove(path);
            UnityEngine.Object.Destroy(entry.Texture);
        }
    }

    private static byte[] ReadLocal(string path)
    {
        var file = path.StartsWith("file://") ? path.Substring("file://".Length) : path;
        return File.Exists(file) ? File.ReadAllBytes(file) : null;
    }
}
