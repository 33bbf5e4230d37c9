/*
 * Converts a single planar Brep face into a PSub in the face's own 2D frame. The face plane is
 * converted and aligned to world to form the reference plane. Outer and inner loops are simplified
 * to the active document's tolerances, and loops that become polylines are projected into that
 * frame as polygons. The plane is returned too so callers can map the 2D result back. On failure
 * both outputs are null and false is returned.
 */
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using STUDIO.RhinoCommon.Extensions;
using PlaneCore = STUDIO.Core.Geometry.Plane;
using PlaneRhino = Rhino.Geometry.Plane;
using Point2d = STUDIO.Core.Geometry.Point2d;
using Polygon = STUDIO.Core.Geometry.Polygon;
using PSubCore = STUDIO.Core.Geometry.Subdivision.PSub;

namespace STUDIO.RhinoCommon.RhinoGeometryExtensions
{
    public static class BrepExtensions
    {
        public static bool TryToPsub(this Brep brep, out PSubCore psub, out PlaneCore referencePlane)
        {
            psub = null;
            referencePlane = null;
            Surface srf = brep.Surfaces.First();
            // Only Breps made of exactly one planar surface are accepted.
            if (brep.Surfaces.Count != 1 || !srf.IsPlanar())
            {
                return false;
            }

            bool hasPlane = srf.TryGetPlane(out PlaneRhino plane);
            if (!hasPlane)
            {
                return false;
            }

            PlaneCore planeCore = plane.ToStudioPlane().AlignToWorld();

            IEnumerable<BrepLoop> innerLoops = brep.Loops.Where(l => l.LoopType == BrepLoopType.Inner);
            IEnumerable<BrepLoop> outerLoop = brep.Loops.Where(l => l.LoopType == BrepLoopType.Outer);
            List<Curve> inner = innerLoops.Select(l => l.To3dCurve()).ToList();
            for (int i = 0; i < inner.Count; i++)
            {
                // Simplify returns null when it cannot simplify, so the loop's original curve is
                // kept in that case.
                Curve simplified = inner[i]
                    .Simplify(CurveSimplifyOptions.All, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance,
                        RhinoDoc.ActiveDoc.ModelAngleToleranceRadians);

                if (simplified != null)
                {
                    inner[i] = simplified;
                }
            }

            Curve outer = outerLoop.First().To3dCurve();
            Curve outerSimplified = outer.Simplify(CurveSimplifyOptions.All,
                RhinoDoc.ActiveDoc.ModelAbsoluteTolerance,
                RhinoDoc.ActiveDoc.ModelAngleToleranceRadians);
            if (outerSimplified != null)
            {
                outer = outerSimplified;
            }

            // The outer boundary must reduce to a polyline, so faces with curved outer edges are
            // rejected.
            if (!outer.TryGetPolyline(out Polyline outerPolyline))
            {
                return false;
            }

            // Each vertex is expressed in the reference plane's coordinates and its Z is dropped
            // to give a 2D point.
            Polygon extents = new Polygon(outerPolyline.ToStudioPolyline().Points
                .Select(pt => planeCore.GetRelativeCoordinatesOf(pt))
                .Select(pt => new Point2d(pt.X, pt.Y)));

            List<Polygon> inners = new List<Polygon>();
            foreach (Curve c in inner)
            {
                // Unlike the outer loop, an inner loop that is not a polyline is left out rather
                // than failing the conversion.
                if (c.TryGetPolyline(out Polyline pl))
                {
                    Polygon polygon = new Polygon(pl.ToStudioPolyline().Points
                        .Select(pt => planeCore.GetRelativeCoordinatesOf(pt))
                        .Select(pt => new Point2d(pt.X, pt.Y)));

                    inners.Add(polygon);
                }
            }

            psub = PSubCore.FromPolygons(extents, inners);
            referencePlane = planeCore;
            return true;
        }
    }
}
