/*
 * Shows the hours and minutes left until GameController.instance.NextTimeUpdate, a Unix time in
 * seconds, and drives the update button. SetView runs from TimerEnabling and from Update; once the
 * time is reached it sets the animator's "Update" flag. Pressing the button opens the library
 * panel, scrolls the list to the top and asks GameController to update the library.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Elronex.ZALVALIN.ScrollView.Lists;
using Elronex.Core.Helpers;
using UnityEngine;
using UnityEngine.UI;

public class TimerUpdateList : MonoBehaviour
{
    [Header("View")]
    [SerializeField] private BasicListCategoryAdapter list;
    [SerializeField] private Panel libraryPanel;
    [SerializeField] private Text textTimer_hours;
    [SerializeField] private Text textTimer_minutes;
    [SerializeField] private Button updateButton;
    [SerializeField] private Animator sectionTimer;

    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    private DateTime nowTime;
    private DateTime timeUpdate;
    
    /// <summary>
    /// Each flag stays false while its coroutine runs, so repeated calls don't start a second copy.
    /// </summary>
    private bool readyRoutine = true;
    private bool readyBlockRoutine = true;

    // Start is called before the first frame update
    private void Start()
    {
        updateButton.onClick.AddListener(UpdateAction);
    }

    public static DateTime ConvertUTCSeconds(double seconds)
    {
        return UnixEpoch + TimeSpan.FromSeconds(seconds);
    }
    
    public void SetView()
    {
        nowTime = DateTime.UtcNow;
        // Zero means no update is scheduled, which is shown as infinity.
        if (GameController.instance.NextTimeUpdate == 0)
        {
            textTimer_hours.text = "∞";
            textTimer_minutes.text = "∞";
            return;
        }

        timeUpdate = ConvertUTCSeconds(GameController.instance.NextTimeUpdate);
        var _timeDelta = timeUpdate - nowTime;
        
        // Minutes round up when seconds remain, and 60 carries into the hours: 1 h 59 min 30 s
        // shows 02:00. Each whole day adds 24 hours.
        var _currentMinutes = _timeDelta.Minutes + (_timeDelta.Seconds % 60 > 0 ? 1 : 0);
        var _setMinutes = _currentMinutes == 60 ? 0 : _currentMinutes;
        var _setHours = _timeDelta.Hours + _timeDelta.Days * 24+ (_currentMinutes == 60 ? 1 : 0);
        textTimer_hours.text = (_setHours).ToString("D2");
        textTimer_minutes.text = (_setMinutes).ToString("D2");
        // Past the due time the delta is negative, so both fields are overwritten with 00.
        if (nowTime >= timeUpdate)
        {
            textTimer_hours.text = "00";
            textTimer_minutes.text ="00";
            if (readyRoutine)
                StartCoroutine(ActivationUpdateButtonRoutine());
        }
    }
    private void Update()
    {
        // This is true on every frame during the first second of each local minute, so the display
        // refreshes about once a minute.
        if(DateTime.Now.Second<1)
            SetView();
    }

    private IEnumerator ActivationUpdateButtonRoutine()
    {
        readyRoutine = false;
        yield return new WaitForSeconds(1f);
        sectionTimer.SetBool("Update", true);
        readyRoutine = true;
    }
    public void UpdateAction()
        {
        if (readyBlockRoutine)
        {
            StartCoroutine(BlockActionRoutine());
        }  
    }

    private IEnumerator BlockActionRoutine()
    {
        readyBlockRoutine = false;
        SoundManager.Instance.PlayButton();
        if (WindowManager.Instance.OpenPanel(libraryPanel))
        {
            // The panel transition time is waited out only when OpenPanel reports that it opened
            // the panel.
            yield return new WaitForSeconds(WindowManager.Instance.TimeChangePanel);
        }
        yield return new WaitForSeconds(list.ScrollToPageTime(0));
        yield return new WaitForSeconds(list.ScrollItemToUp());
        GameController.instance.UpdateLibrary();
        sectionTimer.SetBool("Update", false);
        // After an update, the button ignores presses for 15 seconds.
        yield return new WaitForSeconds(15f);
        readyBlockRoutine = true;
    }
}
