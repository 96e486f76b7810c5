using UnityEngine;

namespace Elronex.Core.Management
{
    /// <summary>
    /// An object a Pool hands out again and again; subclasses decide how it shows and hides.
    /// </summary>
    public class PoolObject : MonoBehaviour
    {
        public virtual void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }

        public virtual void Disable()
        {
            SetActive(false);
        }
    }
}
