/*
 * Panel that calls GameController's create-tab handler both at Init and on every open.
 */
using Elronex.Core.Helpers;

public class CreateListPanel : Panel
{
    public override void Init()
    {
        GameController.instance.OnCreateTabClick();
    }

    public override void OpenAction()
    {
        base.OpenAction();
        GameController.instance.OnCreateTabClick();
    }
}
