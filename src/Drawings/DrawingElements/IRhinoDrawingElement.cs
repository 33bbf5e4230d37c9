using Rhino.Display;

namespace STUDIO.RhinoCommon.Drawings.DrawingElements;

/// <summary>
/// One rendered part of a drawing: its geometry with the attributes it is shown and baked with.
/// </summary>
public interface IRhinoDrawingElement
{
    BoundingBox GetBoundingBox(Plane plane);

    void Display(DisplayPipeline pipeline);

    /// <summary>
    /// Adds the geometry to the active document. The attributes handed in give the placement
    /// (viewport and space); null means model space.
    /// </summary>
    void Bake(ObjectAttributes attributes);

    void Transform(Transform transform);

    IRhinoDrawingElement Duplicate();
}
