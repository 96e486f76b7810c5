/*
 * IsIphoneX returns false on every device, so callers always take the non-iPhone X path.
 */
using UnityEngine;

namespace Elronex.Core.Utilities
{
    public static class PlatfromUtilites
    {
        public static bool IsIphoneX()
        {
            return false;
        }
    }
}
