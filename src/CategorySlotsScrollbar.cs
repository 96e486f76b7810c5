/*
 * Component that only holds a UI Text reference set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class CategorySlotsScrollbar : MonoBehaviour
{
    public Text text;
}
