using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Elronex.Core.Helpers
{
    /// <summary>
    /// One finished read: the file's bytes, the caller's object and the caller's callback.
    /// </summary>
    public class QueueCallback<T, U>
    {
        public byte[] Bytes;
        public U Object;
        public Action<T, U> Callback;
    }

    /// <summary>
    /// Reads files on worker threads. The next Update hands each read, in request order, to
    /// BytesLoaded (waiting for it if it is not done yet), so the handler runs on the thread that
    /// calls Update, the main thread.
    /// </summary>
    public class ThreadQueue<T, U>
    {
        private readonly List<Task<QueueCallback<T, U>>> pending = new List<Task<QueueCallback<T, U>>>();

        public event Action<QueueCallback<T, U>> BytesLoaded;

        public void EnqueueThread(string path, U obj, Action<T, U> callback)
        {
            pending.Add(Task.Run(() => new QueueCallback<T, U>() { Bytes = File.ReadAllBytes(path), Object = obj, Callback = callback }));
        }

        public void Update()
        {
            var reads = pending.ToArray();
            pending.Clear();
            foreach (var read in reads)
            {
                if (BytesLoaded != null)
                    BytesLoaded(read.Result);
            }
        }
    }
}
