using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pressing A copies the current screen into a new texture and shows it on image, if image is
/// assigned.
/// </summary>
public class TestScript : MonoBehaviour {

    private bool grab = false;
    private float offset = 50;
    public RawImage image;
    private Texture2D texture;

	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.A))
        {
            Capture();
        }
	}
    private void Capture()
    {

        Debug.Log("oisafsd");
        if (texture != null) Destroy(texture);
        texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        // The source rectangle leaves out the 50 pixels at the left and bottom screen edges.
        texture.ReadPixels(new Rect(offset, offset, Screen.width - offset, Screen.height - offset), 0, 0, false);
        texture.Apply();

        if(image != null)
        {
        image.texture = texture;
        }
    }
}
