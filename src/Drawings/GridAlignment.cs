namespace STUDIO.RhinoCommon.Drawings;

/// <summary>
/// Where each row sits across the grid width.
/// </summary>
public enum GridHorizontalAlignment
{
    Left,
    Center,
    Right
}

/// <summary>
/// Where the rows sit against the grid plane's origin.
/// </summary>
public enum GridVerticalAlignment
{
    Top,
    Middle,
    Bottom
}
