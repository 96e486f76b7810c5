/*
 * Panel that shows the ad banner on open and destroys FilterManager's screenshot object if one
 * exists; on close it saves the playfield painting first, then calls FilterManager.SetImage.
 */
using UnityEngine;
using Elronex.Core.Helpers;
using Object = UnityEngine.Object;

public class MainPaintPanel : Panel
{
    public override void OpenAction()
    {
        base.OpenAction();
        Singleton<AdsManager>.Instance.ShowBanner(true);
        if (Singleton<FilterManager>.Instance.Screenshot != null)
        {
            Object.Destroy(Singleton<FilterManager>.Instance.Screenshot);
        }
    }

    public override void CloseAction()
    {
        base.CloseAction();
        Playfield.Instance.SavePaintingImage();
        Singleton<FilterManager>.Instance.SetImage();
    }
}
