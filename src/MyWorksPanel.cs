/// <summary>
/// Panel that calls GameController's my-work handler at Init and on every open.
/// </summary>
public class MyWorksPanel : Panel
{
    public override void Init()
    {
        GameController.instance.OnMyWorkClick();
    }

    public override void OpenAction()
    {
        base.OpenAction();
        GameController.instance.OnMyWorkClick();
    }
}
