using UnityEngine;

/// <summary>
/// Board input: a tap paints one tile; a press held HoldPaintDelay seconds without moving paints
/// every tile the finger crosses until it lifts (GameState.continuousPaint meanwhile). A press
/// that moves first is the camera's pan; a second finger is its zoom.
/// </summary>
public class BoardEventHandler : MonoBehaviour
{
    public bool CanPointPaint = true;
    public bool CanHoldPaint = true;

    /// <summary>
    /// Screen pixels a press may move and still be a tap or a hold.
    /// </summary>
    [SerializeField] private float tapMoveLimit = 30f;

    private bool pressed, moved;
    private float pressTime;
    private Vector2 pressPosition, lastPosition;

    private void Update()
    {
        if (Input.touchCount > 1)
        {
            pressed = false;
            GameState.continuousPaint = false;
            return;
        }

        Vector2 position;
        bool down, up;
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            position = touch.position;
            down = touch.phase == TouchPhase.Began;
            up = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
        }
        else
        {
            position = Input.mousePosition;
            down = Input.GetMouseButtonDown(0);
            up = Input.GetMouseButtonUp(0);
        }

        if (down)
        {
            pressed = true;
            moved = false;
            pressTime = Time.time;
            pressPosition = lastPosition = position;
        }
        if (!pressed) return;

        if (!GameState.continuousPaint)
        {
            moved |= (position - pressPosition).magnitude > tapMoveLimit;
            if (!moved && CanHoldPaint && Time.time - pressTime >= GameController.instance.PlayerData.Settings.HoldPaintDelay)
            {
                GameState.continuousPaint = true;
                lastPosition = position;
            }
        }
        if (GameState.continuousPaint)
        {
            Playfield.Instance.HoldPaint(lastPosition, position);
        }
        if (up)
        {
            if (!moved && !GameState.continuousPaint && CanPointPaint)
            {
                Playfield.Instance.PointPaint(position);
            }
            pressed = false;
            GameState.continuousPaint = false;
        }
        lastPosition = position;
    }
}
