using UnityEngine;

namespace Elronex.ZALVALIN.Core
{
    /// <summary>
    /// Sits on the tutorial seal's Animator; Completed is handed to its "Completed" bool so the
    /// next message plays the completed look.
    /// </summary>
    public class SealEvent : MonoBehaviour
    {
        private bool completed;

        public bool Completed
        {
            get { return completed; }
            set
            {
                completed = value;
                GetComponent<Animator>().SetBool("Completed", value);
            }
        }
    }
}
