/*
 * Splits a curve by a Brep and keeps the pieces whose midpoint lies inside, or when keepInside is
 * false outside, that Brep, using the active document's tolerances.
 */
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;

namespace STUDIO.RhinoCommon.RhinoGeometryExtensions
{
    public static class CurveExtensions
    {
        public static List<Curve> TrimWithBrep(this Curve curve, Brep brep, bool keepInside)
        {
            //Not efficient, but I need to split, then check the resulting curves to find which to keep
            double tolerance = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            double angleTolerance = RhinoDoc.ActiveDoc.ModelAngleToleranceDegrees;
            Rhino.Geometry.Intersect.Intersection.CurveBrep(curve, brep,
                tolerance, angleTolerance,
                out double[] _);
            Curve[] curves = curve.Split(brep,
                RhinoDoc.ActiveDoc.ModelAbsoluteTolerance, RhinoDoc.ActiveDoc.ModelAngleToleranceDegrees);
            // When the split yields nothing, as with no crossing, the whole curve is classified as
            // a single piece.
            if (curves == null || curves.Length == 0)
            {
                curves = new[] {curve};
            }

            // Each piece is classified by its point at half its length; with strictlyIn true a
            // midpoint on the surface is not inside, so such pieces go to the outside result.
            if (keepInside)
            {
                return curves
                    .Where(c => brep.IsPointInside(c.PointAtNormalizedLength(.5), tolerance, true)).ToList();
            }
            else
            {
                return curves
                    .Where(c => !brep.IsPointInside(c.PointAtNormalizedLength(.5), tolerance, true)).ToList();
            }

        }
    }
}
