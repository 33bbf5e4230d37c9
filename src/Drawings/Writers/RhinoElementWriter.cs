/*
 * Adapts each writer's Convert to the renderer's writer interface: Write converts the geometry
 * with the mapped Rhino style and appends the result to the target drawing.
 */
using STUDIO.Core.DataStructures.Attributes;
using STUDIO.Core.Drawings.Render;
using STUDIO.RhinoCommon.Drawings.DrawingElements;

namespace STUDIO.RhinoCommon.Drawings.Writers;

public abstract class RhinoElementWriter<TGeo>
    : IElementWriter<TGeo, RhinoDrawing, RhinoDrawingAttributes>
{
    public abstract IRhinoDrawingElement Convert(TGeo geometry, RhinoDrawingAttributes attributes);

    public void Write(TGeo geometry, RhinoDrawingAttributes nativeStyle, AttributeCollection attributes, RhinoDrawing target)
    {
        IRhinoDrawingElement element = Convert(geometry, nativeStyle);
        target.Elements.Add(element);
    }
}
