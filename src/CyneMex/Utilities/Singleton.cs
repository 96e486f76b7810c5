using UnityEngine;

namespace CyneMex.Utilities
{
    /// <summary>
    /// The CyneMex modules' name for the one singleton implementation in Elronex.Core.Helpers.
    /// </summary>
    public class Singleton<T> : Elronex.Core.Helpers.Singleton<T> where T : MonoBehaviour
    {
    }
}
