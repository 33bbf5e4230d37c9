/*
 * Turns a 2D circle into a Rhino NURBS circle of the same radius with its centre lifted to 3D; the
 * base class adds any hatch.
 */
using STUDIO.Core.DataStructures.Attributes;
using STUDIO.Core.Drawings.Render;
using STUDIO.Core.Geometry;
using STUDIO.RhinoCommon.Drawings.DrawingElements;
using STUDIO.RhinoCommon.Extensions;

namespace STUDIO.RhinoCommon.Drawings.Writers;

public class Circle2dWriter : RhinoCurveWriterBase<Circle2d>
{
    protected override Curve BuildCurve(Circle2d g) =>
        new Circle(g.Center.To3d().ToRhinoPoint3d(), g.Radius).ToNurbsCurve();
}
