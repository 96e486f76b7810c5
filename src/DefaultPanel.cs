/// <summary>
/// Panel whose open adds nothing beyond the base Panel's empty OpenAction.
/// </summary>
public class DefaultPanel : Panel
{
    public override void OpenAction()
    {
        base.OpenAction();
    }
    
}
