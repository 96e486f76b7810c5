// Stand-in for the NativeGallery plugin (device photo gallery): the gallery is a folder.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class NativeGallery
{
    public enum Permission { Granted = 1 }

    public delegate void MediaPickCallback(string path);
    public delegate void MediaSaveCallback(string error);

    /// <summary>Setting: the gallery folder (default persistentDataPath/Gallery).</summary>
    public static string GalleryPath;

    private static string Folder => GalleryPath ?? Path.Combine(Application.persistentDataPath, "Gallery");

    /// <summary>Hands the newest image in the gallery (sub-folders too) to the callback at once, or null.</summary>
    public static Permission GetImageFromGallery(MediaPickCallback callback, string title = "", string mime = "image/*", int maxSize = -1)
    {
        string[] extensions = { ".png", ".jpg", ".jpeg" };
        string newest = !Directory.Exists(Folder) ? null : Directory.GetFiles(Folder, "*", SearchOption.AllDirectories)
            .Where(f => extensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
            .OrderBy(File.GetLastWriteTimeUtc).ThenBy(f => f).LastOrDefault();
        callback(newest);
        return Permission.Granted;
    }

    /// <summary>Null when the file is missing or not an image; scaled down (nearest pixel) to maxSize a side.</summary>
    public static Texture2D LoadImageAtPath(string imagePath, int maxSize = -1, bool markTextureNonReadable = true)
    {
        if (!File.Exists(imagePath))
            return null;
        Texture2D texture = new Texture2D(2, 2);
        if (!texture.LoadImage(File.ReadAllBytes(imagePath)))
            return null;
        int side = Math.Max(texture.width, texture.height);
        if (maxSize <= 0 || side <= maxSize)
            return texture;
        int w = Math.Max(1, texture.width * maxSize / side), h = Math.Max(1, texture.height * maxSize / side);
        Texture2D small = new Texture2D(w, h);
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
                small.SetPixel(x, y, texture.GetPixel(x * texture.width / w, y * texture.height / h));
        small.Apply();
        return small;
    }

    /// <summary>Writes gallery/album/filename ({0} becomes the first free number); callback(null) on success.</summary>
    public static Permission SaveImageToGallery(byte[] mediaBytes, string album, string filenameFormatted, MediaSaveCallback callback = null)
    {
        string folder = Path.Combine(Folder, album);
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, string.Format(filenameFormatted, 1));
        for (int i = 2; filenameFormatted.Contains("{0}") && File.Exists(path); i++)
            path = Path.Combine(folder, string.Format(filenameFormatted, i));
        File.WriteAllBytes(path, mediaBytes);
        callback?.Invoke(null);
        return Permission.Granted;
    }
}
