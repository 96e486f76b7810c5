/// <summary>
/// Panel whose open and close only call the empty base actions.
/// </summary>
public class DetailPanel : Panel
{
    public override void OpenAction()
    {
        base.OpenAction();
    }

    public override void CloseAction()
    {
        base.CloseAction();
    }
}
