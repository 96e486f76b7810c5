using System.Collections.Generic;
using UnityEngine;

namespace Elronex.Core.Management
{
    /// <summary>
    /// Copies of one prefab kept under Container. FetchNext hands out an inactive copy and makes a
    /// new one when all are in use.
    /// </summary>
    public class Pool<T> where T : PoolObject
    {
        private readonly T prefab;
        private readonly List<T> objects = new List<T>();

        public Transform Container { get; private set; }

        public T this[int index] => objects[index];

        public Pool(T prefab, Transform container, int count, bool active)
        {
            this.prefab = prefab;
            Container = container;
            for (int i = 0; i < count; i++)
            {
                Create().SetActive(active);
            }
        }

        public T FetchNext()
        {
            foreach (T item in objects)
            {
                if (!item.gameObject.activeSelf)
                {
                    return item;
                }
            }
            T created = Create();
            created.SetActive(false);
            return created;
        }

        private T Create()
        {
            T item = Object.Instantiate(prefab, Container);
            objects.Add(item);
            return item;
        }

        /// <summary>
        /// Destroys every copy, and the container when the pool made it.
        /// </summary>
        public void Destroy(bool withContainer)
        {
            foreach (T item in objects)
            {
                if (item != null)
                {
                    Object.Destroy(item.gameObject);
                }
            }
            objects.Clear();
            if (withContainer)
            {
                Object.Destroy(Container.gameObject);
            }
        }
    }
}
