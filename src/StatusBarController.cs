/*
 * Every static status bar method and controller method has an empty body, so calls change nothing;
 * the controller's fields are declared but not used here.
 */
using Elronex.Core.Helpers;
using UnityEngine;
using UnityEngine.UI;

public static class StatusBarManager
{
   public static void Show(bool isShow)
   {}

   public static void BarStyle(int style)
   {}

   public static void BarAnim(int anim)
   {}
}


public class StatusBarController : Singleton<StatusBarController>
{
#pragma warning disable
    public bool OnShowStatusBar;
    [SerializeField] private InputField input;
    public void Show(bool enable)
    {}

    public void SetStyle()
    {}
}
