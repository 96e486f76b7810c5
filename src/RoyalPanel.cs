/*
 * Panel whose close moves currentPanel to position 1 of its WindowManager group, and whose Start
 * rearranges the screen once: listed objects are switched off or on, and the content is centred
 * with scrolling disabled.
 */
using System.Collections.Generic;
using Elronex.Core.Helpers;
using UnityEngine;
using UnityEngine.UI;

public class RoyalPanel : Panel
{
    [SerializeField] private Panel currentPanel;
    [SerializeField] private List<GameObject> objOff;
    [SerializeField] private List<GameObject> objOn;
    [SerializeField] private GameObject content;
    
    public override void CloseAction()
    {
        base.CloseAction();
        Singleton<WindowManager>.Instance.ChangeIndexPanelInGroup(currentPanel, 1);
    }

    private void Start()
    {
        for (int i = 0; i < objOff.Count; i++)
        {
            objOff[i].SetActive(false);
        }
        
        for (int i = 0; i < objOn.Count; i++)
        {
            objOn[i].SetActive(true);
        }
        
        // Content needs a ScrollRect on itself or a parent and its own VerticalLayoutGroup, or
        // these lines throw.
        content.GetComponentInParent<ScrollRect>().enabled = false;
        content.GetComponent<VerticalLayoutGroup>().childAlignment = TextAnchor.MiddleCenter;

        RectTransform rectTransform = content.GetComponent<RectTransform>();
        
        rectTransform.pivot = new Vector2(0.5f, 0.5f);
        rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        rectTransform.anchorMin = new Vector2(0.5f, 0.5f);

        // With both anchors at the centre, zero offsets give a rect of zero width and height at
        // the parent's centre.
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;
    }
}
