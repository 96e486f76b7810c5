/*
 * On click, plays the button sound, then hides the watermark and its button when RoyalMode is on,
 * or otherwise calls GameController's Subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Elronex.Core.Helpers;

public class ButtonWaterMark : MonoBehaviour
{
    [SerializeField] private Image waterMark;
    [SerializeField] private Button button;

    private void Awake()
    {
        // Registered in Awake, so the handler is attached before any Start runs.
        button.onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        Singleton<SoundManager>.Instance.PlayButton();
        if (GameController.instance.RoyalMode)
        {
            waterMark.gameObject.SetActive(false);
            button.gameObject.SetActive(false);
        }
        else
        {
            GameController.instance.Subscription();
        }
    }
}
