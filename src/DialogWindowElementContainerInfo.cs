using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One block of a dialog. A null template leaves the container's default template; a button's
/// action runs when the window has closed unless actionAtEndOfWindowСlosing is cleared.
/// </summary>
[Serializable]
public class DialogWindowElementContainerInfo
{
    public TypesWindowElementContainer type;
    public Sprite image;
    public TemplateElements template;
    public List<string> texts;
    public Action action;
    public ILoadingCallbacker loadingCallbacker;
    public bool actionAtEndOfWindowСlosing = true;
}
