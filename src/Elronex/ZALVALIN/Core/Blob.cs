/*
 * A pooled UI image element that caches its RectTransform on the first SetActive call; Disable
 * only deactivates the GameObject.
 */
using UnityEngine;
using Elronex.Core.Management;

namespace Elronex.ZALVALIN.Core
{
    public class Blob : PoolObject
    {
        [SerializeField]
        private UnityEngine.UI.Image image;
        public UnityEngine.UI.Image Image { get { return image; } }

        public RectTransform RectTransform { get; private set; }

        public override void SetActive(bool value)
        {
            // RectTransform stays null until SetActive has run once, so read it only after
            // activation.
            if (RectTransform == null) RectTransform = GetComponent<RectTransform>();
            gameObject.SetActive(value);
        }

        void Reset()
        {
            image = GetComponent<UnityEngine.UI.Image>();
        }

        public override void Disable()
        {
            gameObject.SetActive(false);
        }
    }
}
