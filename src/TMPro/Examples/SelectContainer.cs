/*
 * Serializable pairing of a method name string with a MonoBehaviour reference.
 */
using UnityEngine;
using TMPro;

namespace TMPro.Examples {

    [System.Serializable]
    public class SelectContainer
    {
        public string method;
        public MonoBehaviour behaivor;
    }

}
