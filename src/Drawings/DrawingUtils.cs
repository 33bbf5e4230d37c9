/*
 * Static helpers that turn Rhino geometry and style settings into drawing output. They build a
 * parallel viewport that looks along a plane, produce a brep's boundary silhouettes flattened onto
 * a plane, and create a display pen from drawing attributes. Tolerances and the linetype scale
 * come from the active document.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rhino;
using Rhino.Geometry;
using Rhino.DocObjects;
using Rhino.Display;

namespace STUDIO.RhinoCommon.Drawings
{
    public static class DrawingUtils
    {
        /// <summary>
        /// The camera sits at the plane origin, looks along the plane's Z axis and uses the plane's
        /// Y axis as up.
        /// </summary>
        public static ViewportInfo CreateParallel(Plane plane)
        {
            var vpi = new ViewportInfo
            {
                IsParallelProjection = true,
            };
            vpi.SetCameraDirection(plane.ZAxis);
            vpi.SetCameraLocation(plane.Origin);
            vpi.SetCameraUp(plane.YAxis);
            return vpi;
        }

        public static List<Curve> GetSilhouette(Brep brep, Plane plane)
        {

            var tolerance = RhinoDoc.ActiveDoc.ModelAbsoluteTolerance;
            var angleTolerance = RhinoDoc.ActiveDoc.ModelAngleToleranceRadians;
            // Silhouettes are computed looking against the plane normal; the curves are then
            // joined within model tolerance and projected flat onto the plane.
            var curves = Silhouette.Compute(brep, SilhouetteType.Boundary, plane.Normal * -1, tolerance, angleTolerance).Select(s => s.Curve);
            var result = new List<Curve>();
            var projection = Transform.PlanarProjection(plane);
            foreach (var c in Curve.JoinCurves(curves, tolerance))
            {
                c.Transform(projection);
                result.Add(c);
            }
            return result;
        }

        public static DisplayPen MakePen(RhinoDrawingAttributes a, DisplayPipeline pipe)
        {
            var doc = RhinoDoc.ActiveDoc;
            System.Drawing.Color color = a.StrokeColor ?? System.Drawing.Color.Black;
            Linetype linetype = a.GetLineType();
            var scale = doc.Linetypes.LinetypeScale;
            var pen = linetype == null ?
                new DisplayPen { Color = color } :
                DisplayPen.FromLinetype(linetype, color, scale);

            // Plot weight is in millimetres and becomes pixels at 96 dpi times the pipeline's DPI
            // scale. For example, 0.5 mm at scale 1 gives about 1.89 pixels, and a missing weight
            // is raised to the 1-pixel minimum.
            var mm = a.PlotWeight ?? 0;
            var dpiScale = (pipe?.DpiScale ?? 1d) * 96;
            var th = (float)Math.Max(1, mm * dpiScale / 25.4);
            pen.Thickness = th;
            pen.ThicknessSpace = CoordinateSystem.Screen;

            return pen;
        }
    }
}
