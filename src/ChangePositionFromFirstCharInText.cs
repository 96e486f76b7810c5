/*
 * Each frame, logs the left, right, bottom and top edges of the pixel-adjusted rectangle of the
 * Text component on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangePositionFromFirstCharInText : MonoBehaviour
{
    private void Update()
    {
        Debug.Log(GetComponent<Text>().GetPixelAdjustedRect().left);
        Debug.Log(GetComponent<Text>().GetPixelAdjustedRect().right);
        Debug.Log(GetComponent<Text>().GetPixelAdjustedRect().bottom);
        Debug.Log(GetComponent<Text>().GetPixelAdjustedRect().top);
    }
    
}
