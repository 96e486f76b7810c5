using System;

/// <summary>
/// Something a dialog button waits on: loadingCallback fires when its loading has ended.
/// </summary>
public interface ILoadingCallbacker
{
    event Action loadingCallback;
    void ClearListeners();
}
