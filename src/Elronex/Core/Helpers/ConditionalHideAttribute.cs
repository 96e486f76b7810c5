using System;
using UnityEngine;

namespace Elronex.Core.Helpers
{
    /// <summary>
    /// Shows the field in the inspector only while the named bool field is true.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ConditionalHideAttribute : PropertyAttribute
    {
        public ConditionalHideAttribute(string conditionalSourceField)
        {
        }
    }
}
