/*
 * Turns 2D text into a Rhino text entity on world XY, styled by the named dimension style or the
 * document's first one, wrapped as an annotation element.
 */
using STUDIO.Core.DataStructures.Attributes;
using STUDIO.Core.Drawings.Objects;
using STUDIO.Core.Drawings.Render;
using STUDIO.RhinoCommon.Drawings.DrawingElements;
using STUDIO.RhinoCommon.Extensions;

namespace STUDIO.RhinoCommon.Drawings.Writers;

public class Text2dWriter : RhinoElementWriter<Text2d>
{
    public override IRhinoDrawingElement Convert(Text2d geometry, RhinoDrawingAttributes attributes)
    {
        DimensionStyle ds = attributes.GetDimensionStyle();
        return new AnnotationElement([geometry.ToRhinoTextEntity(Plane.WorldXY, ds)], attributes);
    }
}
