/*
 * Switches between panels arranged in named groups, where each entry pairs one panel with the
 * buttons that open it and each group tracks its current entry. Requests come by panel, by panel
 * name or by button; each resolves to the first matching entry and goes to SetPanelEnable, which
 * starts a close coroutine for the current entry and an open coroutine for the requested one. The
 * coroutines slide panels by their width and fade a CanvasGroup over timeRoutine seconds, calling
 * the panel's OpenAction or CloseAction before or after the animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Elronex.Core.Helpers;
using Elronex.Core.Utilities;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One group entry: a panel and the buttons that open it. Opening by panel or name uses
/// listButtons[0], and only that button is switched after the animations, so each entry needs at
/// least one button.
/// </summary>
[Serializable]
public class KeyPairButtonWindow
{
    public List<ButtonWithPanel> listButtons;
    public Panel Panel;
}

/// <summary>
/// Panels of which one at a time is current. List order decides slide direction; when easyBinding
/// is true the routines leave buttons untouched.
/// </summary>
[Serializable]
public class GroupPanels
{
    public string nameGroup;
    public KeyPairButtonWindow currentKeyPair;
    public List<KeyPairButtonWindow> list;
    public int currentIndexKeyPair;
    public bool easyBinding;
}

public class WindowManager : Singleton<WindowManager>
{
    /// <summary>
    /// Searched in order by every lookup, so a panel listed in several entries only ever matches
    /// the first.
    /// </summary>
    [SerializeField] private List<GroupPanels> listGroupPanels;

    [Header("Animation")]
    [SerializeField] private bool useCurve;
    [SerializeField, ConditionalHide("useCurve")] private AnimationCurve curveAnimationTransform;
    [SerializeField, ConditionalHide("useCurve")] private AnimationCurve curveAnimationAlpha;
    /// <summary>
    /// Duration in seconds of each open and close animation; zero or less skips the loop, so panels
    /// jump straight to their end state.
    /// </summary>
    [SerializeField] private float timeRoutine;
    [SerializeField] private bool transformPosition;
    [SerializeField] private bool transformAlpha;

    private IEnumerator currentDisableRoutine;
    private IEnumerator currentEnableRoutine;
    /// <summary>
    /// Each flag is held for its routine's whole run, so at most one close and one open animation
    /// run at a time; requests arriving meanwhile are dropped, not queued.
    /// </summary>
    private bool isDisabling;
    private bool isEnabling;

    /// <summary>
    /// Read-only view of timeRoutine, the length of one open or close animation.
    /// </summary>
    public float TimeChangePanel => timeRoutine;

    public void Start()
    {
        // Resolves each group's starting entry from its index, which must lie within list. Storing
        // the list's own object matters because later checks compare currentKeyPair to list
        // entries by reference; index changes made after this only reach currentKeyPair through
        // EnableRoutine or ChangeIndexCurrentKeyPairForPanel with setCurrentKeyPair.
        foreach (var key in listGroupPanels)
        {
            key.currentKeyPair = key.list[key.currentIndexKeyPair];
        }
    }

    /// <summary>
    /// Returns true only when the panel was found and was not its group's current entry; false both
    /// for an unknown panel, which is logged, and for one already current. A true result can still
    /// mean no animation if one is running.
    /// </summary>
    public bool OpenPanel(Panel panel)
    {
        Result result = CheckPanelInGroup(panel);

        if (!result.isThere)
        {
            Debug.Log(panel.name + " not found panel in list groups");
        }
        else
        {
            return result.withOpen;
        }
        
        
        return false;
    }

    /// <summary>
    /// Same as the panel overload but matches the GameObject name, so panels sharing a name resolve
    /// to whichever comes first.
    /// </summary>
    public bool OpenPanel(string namePanel)
    {
        Result result = CheckNamePanelInGroup(namePanel);
        if (!result.isThere)
        {
            Debug.Log(namePanel + " not found panel"); 
        }
        else
        {
            return result.withOpen;
        }

        return false;
    }

    /// <summary>
    /// The button sound plays even when the button belongs to no group and nothing opens.
    /// </summary>
    public void OpenPanel(ButtonWithPanel button)
    {
        CheckButtonInGroup(button);
        Singleton<SoundManager>.Instance.PlayButton();
    }

    /// <summary>
    /// Re-runs OpenAction on the current panel of the group at this position in listGroupPanels,
    /// without activation or animation; the index must be in range.
    /// </summary>
    public void ReturnToTabIndex(int index)
    {
        if (listGroupPanels[index].currentKeyPair != null)
        {
            OpenActionWithPanel(listGroupPanels[index].currentKeyPair.Panel);
        }
    }

    /// <summary>
    /// Stops at the first entry holding the panel; a non-current entry opens through its first
    /// button, which SetPanelEnable treats like a press of that button.
    /// </summary>
    private Result CheckPanelInGroup(Panel panel)
    {
        foreach (GroupPanels group in listGroupPanels)
        {
            foreach (KeyPairButtonWindow key in group.list)
            {
                if (key.Panel == panel)
                {
                    if (group.currentKeyPair == key)
                    {
                        return new Result {isThere = true, withOpen = false};
                    }
                    
                    SetPanelEnable(key.listButtons[0], group);
                    return new Result {isThere = true, withOpen = true};
                }
            }
        }

        return new Result {isThere = false, withOpen = false};
    }

    /// <summary>
    /// Reads the name of every entry's Panel visited before the match, so an unassigned Panel there
    /// throws.
    /// </summary>
    private Result CheckNamePanelInGroup(string namePanel)
    {
        foreach (GroupPanels group in listGroupPanels)
        {
            foreach (KeyPairButtonWindow key in group.list)
            {
                if (key.Panel.name == namePanel)
                {
                    if (group.currentKeyPair == key)
                    {
                        return new Result {isThere = true, withOpen = false};
                    }
                    
                    SetPanelEnable(key.listButtons[0], group);
                    return new Result {isThere = true, withOpen = true};
                }
            }
        }

        return new Result{isThere = false, withOpen = false};
    }

    /// <summary>
    /// Finds the first group whose entries list the button at any position and switches that group;
    /// an unlisted button does nothing.
    /// </summary>
    private void CheckButtonInGroup(ButtonWithPanel button)
    {
        for (int i = 0; i < listGroupPanels.Count; i++)
        {
            for (int j = 0; j < listGroupPanels[i].list.Count; j++)
            {
                for (int k = 0; k < listGroupPanels[i].list[j].listButtons.Count; k++)
                {
                    if (listGroupPanels[i].list[j].listButtons[k] == button)
                    {
                        SetPanelEnable(button, listGroupPanels[i]);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes index as given into currentIndexKeyPair of the first group holding the panel, so it
    /// may name a different entry than the panel's own. Only with setCurrentKeyPair does
    /// currentKeyPair change, and then to the panel's entry regardless of index; no animation or
    /// panel action runs.
    /// </summary>
    public void ChangeIndexCurrentKeyPairForPanel(Panel panel, int index, bool setCurrentKeyPair = false)
    {
        foreach (GroupPanels group in listGroupPanels)
        {
            foreach (KeyPairButtonWindow key in group.list)
            {
                if (key.Panel == panel)
                {
                    group.currentIndexKeyPair = index;

                    if (setCurrentKeyPair)
                    {
                        group.currentKeyPair = key;
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Passes the entry's current index and the requested one to MoveItemByIndexToNewIndex only
    /// when they differ. List order drives slide direction and the entry Start picks by index;
    /// currentKeyPair, being a reference, still names the same entry.
    /// </summary>
    public void ChangeIndexPanelInGroup(Panel panel, int index)
    {
        foreach (GroupPanels group in listGroupPanels)
        {
            foreach (KeyPairButtonWindow key in group.list)
            {
                if (key.Panel == panel)
                {
                    if (group.list.IndexOf(key) != index)
                    {
                        group.list.MoveItemByIndexToNewIndex(group.list.IndexOf(key), index);
                    }

                    return;
                }
            }
        }
    }

    /// <summary>
    /// The current panel closes when none of its buttons is the pressed one. The pressed button's
    /// panel opens unless it is already current.
    /// </summary>
    private void SetPanelEnable(ButtonWithPanel button, GroupPanels group)
    {
        // Walks every button of every entry, so the calls below can fire once per matching button.
        // Example: entries A (current, buttons a1, a2) and B (b1), b1 pressed: a1 starts A's close
        // routine, a2's identical request is skipped because that routine already set isDisabling,
        // and b1 sets currentIndexKeyPair to 1 and opens B.
        for (int i = 0; i < group.list.Count; i++)
        {
            for (int j = 0; j < group.list[i].listButtons.Count; j++)
            {
                if (group.list[i].listButtons[j] != button)
                {
                    // An entry that also lists the pressed button is kept, so pressing another
                    // button of the current panel closes nothing and opens nothing.
                    if (group.list[i].Panel == group.currentKeyPair.Panel && !group.list[i].listButtons.Contains(button))   // попробуй у путовой панели отколючить кнопку и панель
                    {
                        DisablePanelandButton(group.list[i], group);
                    }
                }
                else if (group.currentKeyPair.Panel != group.list[i].Panel)    // Если панель кнопки не играет роль текущей панели
                {
                    // Stored before the open routine starts so DisableRoutine, reading it after
                    // its first yield, slides the closing panel away from the new one.
                    group.currentIndexKeyPair = i;
                    EnablePanelandButton(group.list[i], group);
                }
            }
        }
    }

    /// <summary>
    /// Skipped while another open routine runs, though SetPanelEnable has already updated
    /// currentIndexKeyPair by then.
    /// </summary>
    private void EnablePanelandButton(KeyPairButtonWindow keyPair, GroupPanels group)
    {
        if (!isEnabling)
        {
            currentEnableRoutine = EnableRoutine(keyPair, group);
            StartCoroutine(currentEnableRoutine);
        }
    }

    /// <summary>
    /// Activates the panel, animates it in, and only at the end makes it the group's
    /// currentKeyPair, so requests during the animation still see the old current entry.
    /// </summary>
    private IEnumerator EnableRoutine(KeyPairButtonWindow keyPair, GroupPanels group)
    {
        isEnabling = true;
        
        keyPair.Panel.gameObject.SetActive(true);

        // Pre runs OpenAction only before the animation and Post only after it; a value that is
        // neither passes both checks and runs it twice.
        if (keyPair.Panel.OpenActionType != PanelActionType.Post)
        {
            OpenActionWithPanel(keyPair.Panel);
        }

        Vector3 beginPosition = new Vector3();
        Vector3 endPosition = new Vector3();

        if (transformPosition)
        {
            // Direction compares list positions with the still-current entry: opening index 2 from
            // index 0 gives sign 1, so the panel starts one width right of rest and slides left;
            // opening 0 from 2 starts one width left.
            int sign = group.list.IndexOf(keyPair) <= group.list.IndexOf(group.currentKeyPair) ? -1 : 1;
            float width =  keyPair.Panel.GetComponent<RectTransform>().rect.width * sign; 
            
            // The target is the resting position recorded in Panel.Awake, not wherever the panel
            // is now.
            endPosition = keyPair.Panel.alphaLocalPosition;
            beginPosition = new Vector3(endPosition.x + width, endPosition.y, endPosition.z);
        }
        
        float t = 0;
        // The fraction can pass 1 on the last frame: with 0.25 s and 0.1 s frames it runs 0.4,
        // 0.8, 1.2, and LerpUnclamped carries that last frame 20% past the end before the snap
        // below.
        while (t < timeRoutine)
        {
            t += Time.deltaTime;
            float percentTransform = !useCurve ? t / timeRoutine : curveAnimationTransform.Evaluate(t / timeRoutine);
            float percentAlpha = !useCurve ? t / timeRoutine : curveAnimationAlpha.Evaluate(t / timeRoutine);

            if (transformPosition)
            {
                keyPair.Panel.transform.localPosition = Vector3.LerpUnclamped(beginPosition, endPosition, percentTransform);
            }

            // Mathf.Lerp clamps, so alpha stays within 0..1; with no assignment after the loop it
            // ends at 1 without a curve, at the curve's last value with one, and is untouched when
            // the loop never runs.
            if (keyPair.Panel.GetComponent<CanvasGroup>() != null && transformAlpha)
            {
                keyPair.Panel.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, percentAlpha);
            }

            yield return null;
        }

        if (transformPosition)
        {
            // Snaps to the exact resting position, since the last lerp may have over- or undershot
            // it.
            keyPair.Panel.transform.localPosition = endPosition;
        }

        if (keyPair.Panel.OpenActionType != PanelActionType.Pre)
        {
            OpenActionWithPanel(keyPair.Panel);
        }
        
        // Until this line SetPanelEnable and the lookups still treat the old entry as current.
        group.currentKeyPair = keyPair;

        // With easyBinding off, the entry's first button gets SetActive(true) once the panel is
        // open; its other buttons are left alone.
        if (!group.easyBinding)
        {
            EnableButton(keyPair.listButtons[0]);    
        }
        
        isEnabling = false;
    }

    /// <summary>
    /// Skipped while a close routine runs, so a close requested mid-animation leaves that panel as
    /// it is.
    /// </summary>
    private void DisablePanelandButton(KeyPairButtonWindow keyPair, GroupPanels group)
    {
        if (!isDisabling)
        {
            currentDisableRoutine = DisableRoutine(keyPair, group);
            StartCoroutine(currentDisableRoutine);
        }
    }

    /// <summary>
    /// Counterpart of EnableRoutine: CloseAction by CloseActionType, slide out and fade from 1 to
    /// 0, then deactivate the panel and, unless easyBinding, pass false to its first button's
    /// SetActive. It never touches currentKeyPair.
    /// </summary>
    private IEnumerator DisableRoutine(KeyPairButtonWindow keyPair, GroupPanels group)
    {
        isDisabling = true;
        
        if (keyPair.Panel.CloseActionType != PanelActionType.Post)
        {
            CloseActionWithPanel(keyPair.Panel);
        }

        Vector3 beginPosition = new Vector3();
        Vector3 endPosition = new Vector3();

        if (transformPosition)
        {
            // Waiting to the end of the frame lets SetPanelEnable finish its loop, so the sign
            // below reads the new currentIndexKeyPair even when the closing entry precedes the
            // opening one.
            yield return new WaitForEndOfFrame();
            
            // Closing index 0 for new index 2: 2 <= 0 is false, sign -1, so the panel slides one
            // width left as the new one arrives from the right; closing 2 for new 0 slides right.
            int sign = group.currentIndexKeyPair <= group.list.IndexOf(keyPair) ? 1 : -1;
            float width = keyPair.Panel.GetComponent<RectTransform>().rect.width * sign;
            
            // Starts from the recorded resting position, so a panel not at rest jumps there first.
            beginPosition = keyPair.Panel.alphaLocalPosition;
            endPosition = new Vector3(beginPosition.x + width, beginPosition.y, beginPosition.z);
        }
        
        float t = 0;
        while (t < timeRoutine)
        {
            t += Time.deltaTime;
            float percentTransform = !useCurve ? t / timeRoutine : curveAnimationTransform.Evaluate(t / timeRoutine);
            float percentAlpha = !useCurve ? t / timeRoutine : curveAnimationAlpha.Evaluate(t / timeRoutine);

            if (transformPosition)
            {
                keyPair.Panel.transform.localPosition = Vector3.LerpUnclamped(beginPosition, endPosition, percentTransform);
            }

            if (keyPair.Panel.GetComponent<CanvasGroup>() != null && transformAlpha)
            {
                keyPair.Panel.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1, 0, percentAlpha);
            }

            yield return null;
        }

        if (transformPosition)
        {
            keyPair.Panel.transform.localPosition = endPosition;
        }

        // Same Pre/Post rule as opening, applied to CloseActionType.
        if (keyPair.Panel.CloseActionType != PanelActionType.Pre)
        {
            CloseActionWithPanel(keyPair.Panel);
        }
        
        // Deactivation follows a Post CloseAction, so that action still runs on an active object.
        keyPair.Panel.gameObject.SetActive(false);

        if (!group.easyBinding)
        {
            DisableButton(keyPair.listButtons[0]);    
        }
        
        isDisabling = false;
    }

    private void DisableButton(ButtonWithPanel button)
    {
        button.SetActive(false);
    }

    private void EnableButton(ButtonWithPanel button)
    {
        button.SetActive(true);
    }

    /// <summary>
    /// Every OpenAction call made by this class goes through here.
    /// </summary>
    private void OpenActionWithPanel(Panel panel)
    {
        panel.OpenAction();   
    }

    private void CloseActionWithPanel(Panel panel)
    {
        panel.CloseAction();          
    }

    /// <summary>
    /// Calls Init on each panel of the first group named currentGroupName, active or not, and
    /// deactivates all but the current panel, whose state is left as is; an unknown name does
    /// nothing. currentKeyPair must already be set, as Start does.
    /// </summary>
    public void InitPanel(string currentGroupName = "Main")
    {
        GroupPanels groupPanels = null;
        foreach (var group in listGroupPanels)
        {
            if (group.nameGroup == currentGroupName)
            {
                groupPanels = group;
                break;
            }
        }
        if (groupPanels != null)
        {
            foreach (var obj in groupPanels.list)
            {
                obj.Panel.Init();
                
                if (obj.Panel != groupPanels.currentKeyPair.Panel)
                    obj.Panel.gameObject.SetActive(false);
            }
        }
    }
    
    /// <summary>
    /// isThere: found in some group; withOpen: it was not current, so SetPanelEnable ran, which
    /// does not guarantee an open routine started.
    /// </summary>
    public struct Result
    {
        public bool isThere;
        public bool withOpen;
    }
}
