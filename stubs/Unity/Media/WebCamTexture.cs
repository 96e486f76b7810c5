// Stand-in for Unity's WebCamTexture and WebCamDevice: devices come from static settings, frames from an image file.
using System.IO;

namespace UnityEngine
{
    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    public class WebCamTexture : Texture
    {
        /// <summary>Stand-in setting: names of the device cameras.</summary>
        public static string[] DeviceNames = { "Back Camera", "Front Camera" };
        /// <summary>Stand-in setting: DeviceFrontFacing[i] tells whether DeviceNames[i] faces the user.</summary>
        public static bool[] DeviceFrontFacing = { false, true };
        /// <summary>Stand-in setting: image file every camera shows; when missing the frame is black 640x480.</summary>
        public static string FrameImagePath;

        public static WebCamDevice[] devices
        {
            get
            {
                var result = new WebCamDevice[DeviceNames.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = new WebCamDevice { name = DeviceNames[i], isFrontFacing = i < DeviceFrontFacing.Length && DeviceFrontFacing[i] };
                }
                return result;
            }
        }

        public bool isPlaying { get; private set; }
        public string deviceName { get; set; }
        public int videoRotationAngle { get { return 0; } }
        public bool videoVerticallyMirrored { get { return false; } }

        public WebCamTexture(string deviceName)
        {
            this.deviceName = deviceName;
            Resize(16, 16);
        }

        /// <summary>Takes the frame from FrameImagePath (or a black one) and starts playing.</summary>
        public void Play()
        {
            if (FrameImagePath == null || !File.Exists(FrameImagePath) || !Decode(File.ReadAllBytes(FrameImagePath)))
            {
                Resize(640, 480);
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = new Color32(0, 0, 0, 255);
                }
            }
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
