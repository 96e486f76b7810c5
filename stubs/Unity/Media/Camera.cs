// Stand-in for Unity's Camera: an orthographic camera looking down +z, mapping world points to screen pixels and back.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        /// <summary>World units per screen pixel.</summary>
        private float UnitsPerPixel { get { return 2f * orthographicSize / pixelHeight; } }

        /// <summary>Screen pixels (0,0 bottom-left); z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - c.x) / UnitsPerPixel + pixelWidth / 2f, (position.y - c.y) / UnitsPerPixel + pixelHeight / 2f, position.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var c = transform.position;
            return new Vector3((position.x - pixelWidth / 2f) * UnitsPerPixel + c.x, (position.y - pixelHeight / 2f) * UnitsPerPixel + c.y, c.z + position.z);
        }
    }
}
