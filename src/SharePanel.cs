/*
 * Panel whose open only calls the empty base OpenAction.
 */
using Elronex.Core.Helpers;

public class SharePanel : Panel
{
    public override void OpenAction()
    {
        base.OpenAction();
    }

}
