/*
 * Base for the windows WindowManager opens and closes, with empty Init, OpenAction and CloseAction
 * hooks for subclasses.
 */
using UnityEngine;

public class Panel : MonoBehaviour
{
    public Vector3 alphaLocalPosition;

    [Header("Action response time")]
    public PanelActionType CloseActionType;

    public PanelActionType OpenActionType = PanelActionType.Pre;
 

    private void Awake()
    {
        // WindowManager's slides start or end at this captured resting position.
        alphaLocalPosition = transform.localPosition;
    }

    public virtual void Init()
    {
        
    }
    
    public virtual void OpenAction()
    {
    }

    public virtual void CloseAction()
    {
    }
}
