/*
 * Writes a rectangle via its polyline form as a Rhino curve, which the base class may hatch from
 * the attributes.
 */
using STUDIO.Core.DataStructures.Attributes;
using STUDIO.Core.Drawings.Render;
using STUDIO.Core.Geometry;
using STUDIO.RhinoCommon.Drawings.DrawingElements;
using STUDIO.RhinoCommon.Extensions;

namespace STUDIO.RhinoCommon.Drawings.Writers;

public class Rectangle2dWriter : RhinoCurveWriterBase<Rectangle2d>
{
    protected override Curve BuildCurve(Rectangle2d g) => g.ToPolyline2d().To3d().ToRhinoCurve();
}
