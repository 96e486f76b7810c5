/*
 * Reads local image files into byte arrays, either on a thread-pool worker that hands the bytes to
 * a callback or through async file streams. It can also turn those bytes into a point-filtered
 * Texture2D. GetImageFromPath and LoadImagesAsyncParallel both build on LoadImageAsync.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace Elronex.ZALVALIN.Core
{
    public static class ImageLoader
    {
        /// <summary>
        /// Use in GL-Thread only or else exception will be thrown. Returns the Texture loaded from the image bytes.
        /// </summary>
        /// <param name="path">Local image path.</param>
        /// <param name="token">Cancellation token.</param>
        public static async Task<Texture2D> GetImageFromPath(string path, CancellationToken token)
        {
            var imageBytes = await LoadImageAsync(path);
            // Cancellation is checked only after the read completes, so a cancelled call skips
            // texture creation but not the file read.
            token.ThrowIfCancellationRequested();

            // The zero size is a placeholder; LoadImage resizes the texture to the decoded image's
            // dimensions.
            var texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
            ImageConversion.LoadImage(texture, imageBytes);
            texture.filterMode = FilterMode.Point;
            return texture;
        }

        public static void LoadImageThreaded(string localPath, ImageType type, Action<byte[], ImageType> resultCallback)
        {
            WaitCallback readImageFile = x =>
            {
                var path = x as string;
                var fileData = File.ReadAllBytes(path);
                // The callback runs on the pool worker thread, not on the caller's thread.
                resultCallback(fileData, type);
            };

            // Returns at once, before the file has been read.
            ThreadPool.QueueUserWorkItem(readImageFile, localPath);
        }

        /// <summary>
        /// Load all the images in parallel,
        /// sequence preserved.
        /// </summary>
        public static async Task<List<byte[]>> LoadImagesAsyncParallel(List<string> paths)
        {
            var tasks = new List<Task<byte[]>>();

            for (var i = 0; i < paths.Count; i++)
                tasks.Add(LoadImageAsync(paths[i]));

            // WhenAll keeps task order, so result i belongs to paths[i].
            return new List<byte[]>(await Task.WhenAll(tasks));
        }

        public static async Task<byte[]> LoadImageAsync(string localPath)
        {
            // FileMode.Open throws if the file is missing.
            using (var stream = new FileStream(localPath, FileMode.Open))
            {
                var bytes = new byte[stream.Length];
                await stream.ReadAsync(bytes, 0, (int)stream.Length);
                return bytes;
            }
        }
    }
}
