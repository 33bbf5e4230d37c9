namespace STUDIO.RhinoCommon.Drawings;

/// <summary>
/// What an element draws, so that ToObjectAttributes picks the matching colour.
/// </summary>
public enum RenderRole
{
    Stroke,
    Fill,
    Text
}
