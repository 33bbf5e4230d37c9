/*
 * Builds a Rhino linear dimension on a plane made from a frame at the dimension-line point,
 * aligned with the normalized direction. The two measured points and the line point are moved into
 * that frame's local coordinates, because LinearDimension takes 2D points in its own plane.
 */
using STUDIO.Core.DataStructures.Attributes;
using STUDIO.Core.Drawings.Objects;
using STUDIO.Core.Drawings.Render;
using STUDIO.Core.Geometry;
using STUDIO.RhinoCommon.Drawings.DrawingElements;
using STUDIO.RhinoCommon.Extensions;

namespace STUDIO.RhinoCommon.Drawings.Writers;

public class LinearDimension2dWriter : RhinoElementWriter<LinearDimension2d>
{
    public override IRhinoDrawingElement Convert(LinearDimension2d geometry, RhinoDrawingAttributes attributes)
    {
        var direction = geometry.Direction.Normalized();
        var frame = new Frame2d(geometry.DimLinePoint, direction);
        var plane = frame.ToPlane3d(STUDIO.Core.Geometry.Plane.XY).ToRhinoPlane();
        var worldToFrame = Transform2d.CreateWorldToFrame(frame);

        var pA = geometry.PointA.Duplicate();
        pA.Transform(worldToFrame);
        var pB = geometry.PointB.Duplicate();
        pB.Transform(worldToFrame);
        var pt = geometry.DimLinePoint.Duplicate();
        pt.Transform(worldToFrame);

        var dim = new LinearDimension(plane, new Rhino.Geometry.Point2d(pA.X, pA.Y), new Rhino.Geometry.Point2d(pB.X, pB.Y), new Rhino.Geometry.Point2d(pt.X, pt.Y));
        // Uses the named dimension style, or the document's first style when no name matches.
        dim.DimensionStyleId = attributes.GetDimensionStyle().Id;

        return new AnnotationElement([dim], attributes);
    }
}
