namespace Elronex.ZALVALIN.Core
{
    /// <summary>
    /// Which help pages GameController.StartTutorial shows.
    /// </summary>
    public enum TutorialType
    {
        GeneralMechanics,
        Tools,
        All
    }
}
