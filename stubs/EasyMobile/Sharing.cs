// Stand-in for EasyMobile's Sharing: the shared picture is written as a PNG into a share folder.
using System.IO;
using UnityEngine;

namespace EasyMobile
{
    public static class Sharing
    {
        /// <summary>Setting: where shared pictures go (default persistentDataPath/Share).</summary>
        public static string ShareFolder;

        /// <summary>Writes ShareFolder/filename.png; the message and subject go to the log.</summary>
        public static void ShareTexture2D(Texture2D texture, string filename, string message = "", string subject = "")
        {
            string folder = ShareFolder ?? Path.Combine(Application.persistentDataPath, "Share");
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, filename + ".png");
            File.WriteAllBytes(path, texture.EncodeToPNG());
            Debug.Log("Shared " + path + " (" + subject + ": " + message + ")");
        }
    }
}
