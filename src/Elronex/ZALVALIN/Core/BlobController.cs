/*
 * Spawns pooled UI blobs at a position after a delay and grows each from zero to a set size before
 * returning it to the pool. Init must run before StartBlob, because it creates the pool and stores
 * the size, duration and parent that every routine reads. A shared counter of running routines
 * makes OnBlobing(true) fire when the first of a batch of overlapping blobs starts and
 * OnBlobing(false) fire once the last one ends. OnColorAssigned reports each blob's color as it
 * finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Elronex.ZALVALIN.General;
using Elronex.Core.Helpers;
using Elronex.Core.Management;
using UnityEngine;
using UnityEngine.UI;

namespace Elronex.ZALVALIN.Core
{
    public class BlobController : MonoBehaviour
    {
        [SerializeField] private Blob prefab;

        public Blob LatestBlob { get; private set; }

        private Pool<Blob> blobPool;
        private Transform parentObj;
        private Vector2 blobSize;
        private float blobDuration;
        private int routineCounter;
        private bool isBlobing;

        public event Action<bool> OnBlobing;

        public event Action<Color> OnColorAssigned;

        public void Init(Transform parentObj, Vector3 size, float duration) {
            blobPool = PoolManager.Instance.CreatePool(prefab, 5, false);
            blobSize = size;
            blobDuration = duration;
            this.parentObj = parentObj;
        }

        public void Deactivate() {
            PoolManager.Instance.RemovePool<Blob>();
        }

        public void StartBlob(Vector3 position, Color color, float delay) {
            // The counter is raised before the coroutine starts, so only the first of overlapping
            // calls sees 1 in BlobRoutine.
            routineCounter += 1;
            StartCoroutine(BlobRoutine(position, blobSize, color, delay));
        }

        private IEnumerator BlobRoutine(Vector3 position, Vector2 size, Color color, float delay) {
            if (routineCounter == 1) {
                if(OnBlobing != null) {
                    OnBlobing(true);
                }
            }
            yield return new WaitForSeconds(delay);
            var blob = blobPool.FetchNext();
            LatestBlob = blob;
            blob.SetActive(true);
            blob.RectTransform.position = position;
            blob.transform.SetParent(parentObj);
            // After SetParent the blob is the last child, so childCount - 2 moves it just behind
            // the parent's previous last child.
            blob.transform.SetSiblingIndex(parentObj.childCount - 2);
            float time = 0;
            blob.RectTransform.sizeDelta = Vector2.zero;
            blob.Image.color = color;
            yield return new WaitForSeconds(0.35f);
            // The blob grows in 0.01 steps, each waiting 0.01 s; with blobDuration 0.5 it takes
            // about 50 steps, with percent rising 0.02, 0.04 and so on up to 1.
            while (time < blobDuration) {
                time += 0.01f;
                var percent = time / blobDuration;
                blob.RectTransform.sizeDelta = Vector2.Lerp(Vector2.zero, size, percent);
                yield return new WaitForSeconds(0.01f);
            }

            blob.transform.SetParent(blobPool.Container);
            blob.SetActive(false);
            // The decrement comes before the zero check, so OnBlobing(false) fires only after the
            // last overlapping blob is parked.
            routineCounter -= 1;
            if (OnColorAssigned != null) {
                OnColorAssigned(color);
            }
            if (routineCounter == 0) {
                if (OnBlobing != null) {
                    OnBlobing(false);
                }
            }
        }
    }
}
