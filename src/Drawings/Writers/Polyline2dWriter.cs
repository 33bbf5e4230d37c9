/*
 * Converts a 2D polyline to a Rhino curve and lets the base class add a hatch when the attributes
 * name one.
 */
using STUDIO.Core.DataStructures.Attributes;
using STUDIO.Core.Drawings.Render;
using STUDIO.Core.Geometry;
using STUDIO.RhinoCommon.Drawings.DrawingElements;
using STUDIO.RhinoCommon.Extensions;

namespace STUDIO.RhinoCommon.Drawings.Writers;

public class Polyline2dWriter : RhinoCurveWriterBase<Polyline2d>
{
    protected override Curve BuildCurve(Polyline2d g) => g.To3d().ToRhinoCurve();
}
