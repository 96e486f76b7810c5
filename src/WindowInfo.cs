using System;
using System.Collections.Generic;

/// <summary>
/// What one dialog shows: its kind and its blocks in order.
/// </summary>
[Serializable]
public class WindowInfo
{
    public TypesWindow type;
    public List<DialogWindowElementContainerInfo> containers;
}
