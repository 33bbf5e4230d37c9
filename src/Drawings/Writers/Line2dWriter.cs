/*
 * Turns a 2D line into a single-curve element with the given attributes; unlike the writers built
 * on RhinoCurveWriterBase, it never adds a hatch.
 */
using STUDIO.Core.DataStructures.Attributes;
using STUDIO.Core.Drawings.Render;
using STUDIO.Core.Geometry;
using STUDIO.RhinoCommon.Drawings.DrawingElements;
using STUDIO.RhinoCommon.Extensions;

namespace STUDIO.RhinoCommon.Drawings.Writers;

public class Line2dWriter : RhinoElementWriter<Line2d>
{
    #region Methods

    public override IRhinoDrawingElement Convert(Line2d geometry, RhinoDrawingAttributes attributes)
    {
        return new CurveElement([geometry.To3d().ToRhinoCurve()], attributes);
    }

    #endregion
}
