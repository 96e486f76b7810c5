/*
 * Singleton that loads local image files through a ThreadQueue and turns their bytes into
 * textures. LoadLocalImage enqueues a path with its ImageType and callback, and Update pumps the
 * queue each frame. When the queue raises BytesLoaded, BytesLoadHandler decodes the bytes and
 * hands the texture and type to the caller's callback.
 */
using Elronex.Core.Helpers;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Elronex.ZALVALIN.Core
{
    public class LibraryManager : Singleton<LibraryManager>
    {
        private ThreadQueue<Texture2D, ImageType> imageLoader; 
        private List<LibraryItem> items; 

        protected override void Awake()
        {
            base.Awake();
            imageLoader = new ThreadQueue<Texture2D, ImageType>();
            imageLoader.BytesLoaded += BytesLoadHandler;
        }

        private void BytesLoadHandler(QueueCallback<Texture2D, ImageType> obj)
        {
            // LoadImage resizes the 0x0 texture to the decoded PNG or JPG size; Unity allows
            // creating textures only on its main thread.
            Texture2D texture = new Texture2D(0, 0, TextureFormat.RGBA32, false);
            texture.LoadImage(obj.Bytes);
            texture.filterMode = FilterMode.Point;
            obj.Callback(texture, obj.Object);
        }

        public void LoadLocalImage(string path, ImageType type, Action<Texture2D, ImageType> callback)
        {
            imageLoader.EnqueueThread(path, type, callback);
        }

        void Update()
        {
            if(imageLoader != null)
                imageLoader.Update();
        }


    }
}
