using UnityEngine;

namespace Elronex.ZALVALIN.Core
{
    /// <summary>
    /// Sits on the tutorial seal's Animator; Completed is handed to its "Completed" bool so the
    /// next message plays the completed look.
    /// </summary>
    public class SealEvent : MonoBehaviour
    {
        public bool Completed
        {
            set { GetComponent<Animator>().SetBool("Completed", value); }
        }
    }
}
