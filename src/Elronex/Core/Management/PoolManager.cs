using System;
using System.Collections.Generic;
using Elronex.Core.Helpers;
using UnityEngine;

namespace Elronex.Core.Management
{
    /// <summary>
    /// Keeps one pool per pooled type.
    /// </summary>
    public class PoolManager : Singleton<PoolManager>
    {
        private readonly Dictionary<Type, Action> removers = new Dictionary<Type, Action>();

        /// <summary>
        /// The copies go under a new child of this manager.
        /// </summary>
        public Pool<T> CreatePool<T>(T prefab, int count, bool active) where T : PoolObject
        {
            Transform container = new GameObject(typeof(T).Name + "Pool").transform;
            container.SetParent(transform);
            return AddPool(new Pool<T>(prefab, container, count, active), true);
        }

        public Pool<T> CreatePool<T>(T prefab, Transform parent, int count, bool active) where T : PoolObject
        {
            return AddPool(new Pool<T>(prefab, parent, count, active), false);
        }

        /// <summary>
        /// Destroys the pool of T and its copies.
        /// </summary>
        public void RemovePool<T>() where T : PoolObject
        {
            if (removers.TryGetValue(typeof(T), out Action remove))
            {
                removers.Remove(typeof(T));
                remove();
            }
        }

        private Pool<T> AddPool<T>(Pool<T> pool, bool ownContainer) where T : PoolObject
        {
            RemovePool<T>();
            removers[typeof(T)] = () => pool.Destroy(ownContainer);
            return pool;
        }
    }
}
