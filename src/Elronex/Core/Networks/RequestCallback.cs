namespace Elronex.Core.Networks
{
    /// <summary>
    /// Outcome of a request: Correct when the answer was read, Warning when it came but could not
    /// be read, Error when none came (no connection or an HTTP error).
    /// </summary>
    public enum RequestCallback
    {
        Correct,
        Warning,
        Error
    }
}
