/*
 * Shows a live camera feed through a pixelation material and captures square stills from it.
 * SetupCamera picks a device with the requested facing, starts it, creates the render target and
 * gives the material its rotation and aspect/mirror scale. While the camera is active, Update
 * blits each frame through the material into that target, which both raw images display. TakeShot
 * copies the target into a new texture and then stops the feed through DisableCamera.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Elronex.ZALVALIN.Core
{
    public class PhoneCamera : MonoBehaviour
    {
        #region Constants
        /// <summary>
        /// Side in pixels of the square render target and of the camera image.
        /// </summary>
        private const int frameSize = 200;
        #endregion
        #region Fields

        /// <summary>
        /// Gates the per-frame blit; it is set only once a device has been found and started, and
        /// DisableCamera clears it.
        /// </summary>
        private bool isActive;

        private WebCamTexture cameraFeedback;
        [Space(10)]
        [Header("UI:")]
        [SerializeField] private RawImage cameraImage;
        [SerializeField] private RawImage previewImage;
        [SerializeField] private Button takeShotButton;
        [SerializeField] private Slider slider;

        [Space(10)]
        [SerializeField] private Material pixelMaterial;
        private RenderTexture renderTexture;
        private int difficulty;

        [Header("Settings:")]
        [SerializeField] private int minDifficulty = 30;
        [SerializeField] private int maxDifficulty = 80;
        #endregion

        #region Properties
        public CameraMode CurrentMode { private set; get; }
        public bool IsActive { get { return isActive; } }
        #endregion

        public void SetupCamera(CameraMode mode)
        {

            // The button stays disabled and both images stay empty until a device has started, so
            // an early return leaves nothing usable on screen.
            ResetVariables();
            if (cameraFeedback != null && cameraFeedback.isPlaying)
            {
                cameraFeedback.Stop();
            }
            CurrentMode = mode;


            var cameraDevices = WebCamTexture.devices;

            for (int i = 0; i < cameraDevices.Length; i++)
            {
                // In BackCamera mode this matches the devices that do not face the user, and in any
                // other mode the front-facing ones. The last match wins because the loop never
                // breaks.
                bool matchesMode = mode != CameraMode.BackCamera ? cameraDevices[i].isFrontFacing : !cameraDevices[i].isFrontFacing;
                if (matchesMode)
                {
                    // Destroys the texture from an earlier match or call before replacing it, so
                    // only one instance is kept.
                    if (cameraFeedback != null) Destroy(cameraFeedback);
                    cameraFeedback = new WebCamTexture(cameraDevices[i].name);
                }
            }

            if (cameraFeedback == null)
            {
                return;
            }


            cameraFeedback.Play();

            if (renderTexture != null) renderTexture.Release();
            renderTexture = new RenderTexture(frameSize, frameSize, 24);


            float newRotation = -cameraFeedback.videoRotationAngle;
            pixelMaterial.SetFloat("_Rotation", newRotation);

            // The front camera gets the opposite sign from the back camera for the same flag:
            // front gives -1 unless the feed is vertically mirrored, and back gives 1 unless it
            // is.
            float mirrorScale;
            if (CurrentMode == CameraMode.FrontCamera)
                mirrorScale = cameraFeedback.videoVerticallyMirrored ? 1f : -1f;
            else
                mirrorScale = cameraFeedback.videoVerticallyMirrored ? -1f : 1f;


            float scale;
            // The short-to-long side ratio and the mirror sign go on X for landscape feeds and on
            // Y otherwise. For example, 1280x720 gives 0.5625 and _PlaneScale (0.5625 × mirror,
            // 1), while 720x1280 gives (1, 0.5625 × mirror).
            if (cameraFeedback.height < cameraFeedback.width)
            {
                scale = (float)cameraFeedback.height / cameraFeedback.width;
                pixelMaterial.SetVector("_PlaneScale", new Vector4(scale * mirrorScale, 1f, 0f, 0f));
            }
            else
            {
                scale = (float)cameraFeedback.width / cameraFeedback.height;
                pixelMaterial.SetVector("_PlaneScale", new Vector4(1f, scale * mirrorScale, 0f, 0f));
            }

            cameraImage.rectTransform.sizeDelta = new Vector2(frameSize, frameSize);
            cameraImage.texture = renderTexture;
            previewImage.texture = renderTexture;
            isActive = true;
            takeShotButton.interactable = true;
        }

        /// <summary>
        /// Does nothing unless the feed is playing. Otherwise it stops the feed, releases the
        /// render target and halts the Update blit.
        /// </summary>
        public void DisableCamera()
        {
            if (cameraFeedback != null && cameraFeedback.isPlaying)
            {
                cameraFeedback.Stop();
                renderTexture.Release();
                isActive = false;
            }
        }

        private void Update()
        {
            if (isActive)
            {
                Graphics.Blit(cameraFeedback, renderTexture, pixelMaterial);
            }
        }

        /// <summary>
        /// Reads the active render target into a new texture the size of that target. It then turns
        /// the camera off, so another shot needs SetupCamera first; the texture is not kept by this
        /// class.
        /// </summary>
        public Texture2D TakeShot()
        {
            var texture = new Texture2D(renderTexture.width, renderTexture.height);
            RenderTexture.active = renderTexture;
            texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0, false);
            texture.Apply();

            DisableCamera();

            return texture;
        }

        private void ClearBuffer(Texture2D output)
        {
            if(output != null)
            {
                Destroy(output);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            }

        }
        #region UI
        /// <summary>
        /// The raw slider value goes straight to the shader. Separately, the slider position is
        /// normalized and mapped onto minDifficulty..maxDifficulty: value 0.5 on a 0–1 slider with
        /// defaults 30 and 80 gives 0.5, then 55.
        /// </summary>
        public void OnPixelizationChanged(float value)
        {
            pixelMaterial.SetFloat("_Pixelization", value);
            var percent = CalculatePercent(value, slider.maxValue,slider.minValue);          
            var diff = GetPercentValue(percent, minDifficulty, maxDifficulty);

        }

        #region Utility
        private void ResetVariables()
        {
            takeShotButton.interactable = false;
            cameraImage.texture = null;
            previewImage.texture = null;
            slider.value = (slider.minValue+slider.maxValue)/2;
        }

        #endregion
        #endregion

        private float CalculatePercent( float value,float max, float min = 0f)
        {
            return (value - min) / (max - min);
        }

        private float GetPercentValue(float percent,float min,float max)
        {
            // Equals min + percent × (max - min), since the ×100 and /100 cancel; percents outside
            // 0..1 land outside the range.
            return percent*100f* (max-min) /100f+min;
        }
    }
}
