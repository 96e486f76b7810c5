/*
 * Panel that calls LockInput on the playfield's main camera with true when opening and false when
 * closing.
 */
using Elronex.Core.Helpers;

public class FilterPanel : Panel
{
   

    public override void OpenAction()
    {
        base.OpenAction();
        Playfield.Instance.mainCam.LockInput(true);
    }

    public override void CloseAction()
    {
        base.CloseAction();
        Playfield.Instance.mainCam.LockInput(false);
    }
}
