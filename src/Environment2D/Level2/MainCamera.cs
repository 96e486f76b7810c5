using System.Collections;
using Elronex.Core.Utilities;
using Elronex.ZALVALIN.Core;
using UnityEngine;

namespace Environment2D.Level2
{
    /// <summary>
    /// The board camera: two fingers zoom, one finger pans. A zoom is the part of the whole-board
    /// view that is shown (1 = the whole board), from 1 - MaxZoom to 1; the view may pass the board
    /// edge by ZoomPanOffset of the whole view.
    /// </summary>
    public class MainCamera : MonoBehaviour
    {
        public Camera mainCamera;
        [SerializeField] private float zoomTime = 0.35f;
        [SerializeField] private float tipZoom = 0.4f;

        [HideInInspector] public bool zooming;
        [HideInInspector] public bool isZoomLocked;
        public bool IsDragLocked { get; set; }

        private float fullSize = 5f;
        private Vector2 boardHalf;
        private Vector2 lastPointer;
        private bool pointerHeld;
        private float lastPinch;

        private static PlayerData.GameSettings Settings { get { return GameController.instance.PlayerData.Settings; } }

        /// <summary>
        /// Sizes the whole-board view for a board of that world size at the origin and shows it.
        /// </summary>
        public void Fit(Vector2 boardSize)
        {
            boardHalf = boardSize / 2;
            fullSize = Mathf.Max(boardHalf.y, boardHalf.x / Aspect) * 1.1f;
            Apply(Vector3.zero, fullSize);
        }

        /// <summary>
        /// Locks or unlocks both zoom and drag.
        /// </summary>
        public void LockInput(bool value)
        {
            isZoomLocked = value;
            IsDragLocked = value;
        }

        /// <summary>
        /// Moves the view to position at the given zoom, over zoomTime unless immediately.
        /// </summary>
        public IEnumerator ZoomIn(Vector3 position, float zoom = 0.4f, bool immediately = false)
        {
            float size = fullSize * Mathf.Clamp(zoom, 1 - Settings.MaxZoom, 1);
            Vector3 fromPosition = mainCamera.transform.position;
            float fromSize = mainCamera.orthographicSize;
            for (float time = 0; !immediately && time < zoomTime; time += Time.deltaTime)
            {
                float t = Utility.SmoothStep(time / zoomTime);
                Apply(Vector3.Lerp(fromPosition, position, t), Mathf.Lerp(fromSize, size, t));
                yield return null;
            }
            Apply(position, size);
        }

        /// <summary>
        /// Brings position into view; dragging stays locked until the move ends, and is free after.
        /// </summary>
        public void TipZoom(Vector3 position)
        {
            StartCoroutine(TipRoutine(position));
        }

        private IEnumerator TipRoutine(Vector3 position)
        {
            IsDragLocked = true;
            yield return ZoomIn(position, tipZoom);
            IsDragLocked = false;
        }

        private void Update()
        {
            if (Input.touchCount == 2 && !isZoomLocked)
            {
                float pinch = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
                if (zooming && lastPinch > 0 && pinch > 0)
                {
                    Apply(mainCamera.transform.position, mainCamera.orthographicSize * lastPinch / pinch);
                }
                zooming = true;
                lastPinch = pinch;
                pointerHeld = false;
                return;
            }
            zooming = false;
            lastPinch = 0;

            bool held = false;
            Vector2 pointer = Vector2.zero;
            if (Input.touchCount == 1)
            {
                Touch touch = Input.GetTouch(0);
                held = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
                pointer = touch.position;
            }
            else if (Input.touchCount == 0)
            {
                held = Input.GetMouseButton(0);
                pointer = Input.mousePosition;
            }
            if (held && pointerHeld && !IsDragLocked && !GameState.continuousPaint)
            {
                Vector3 delta = mainCamera.ScreenToWorldPoint(lastPointer) - mainCamera.ScreenToWorldPoint(pointer);
                Apply(mainCamera.transform.position + delta, mainCamera.orthographicSize);
            }
            pointerHeld = held;
            lastPointer = pointer;
        }

        private float Aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>
        /// Sets the view, size clamped to the zoom range and position to the pan bounds.
        /// </summary>
        private void Apply(Vector3 position, float size)
        {
            size = Mathf.Clamp(size, fullSize * (1 - Settings.MaxZoom), fullSize);
            float margin = Settings.ZoomPanOffset * fullSize;
            float limitX = Mathf.Max(0, boardHalf.x + margin - size * Aspect);
            float limitY = Mathf.Max(0, boardHalf.y + margin - size);
            mainCamera.orthographicSize = size;
            mainCamera.transform.position = new Vector3(Mathf.Clamp(position.x, -limitX, limitX), Mathf.Clamp(position.y, -limitY, limitY), mainCamera.transform.position.z);
        }
    }
}
