/*
 * Reads a polyline curve's vertices into a list and returns the vector along one segment,
 * optionally of unit length.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;

namespace STUDIO.RhinoCommon.RhinoGeometryExtensions
{
    public static class PolylineCurveExtensions
    {
        public static List<Point3d> GetPoints(this PolylineCurve curve)
        {
            List<Point3d> points = new List<Point3d>();
            for (int i = 0; i < curve.PointCount; i++)
            {
                points.Add(curve.Point(i));
            }

            return points;
        }

        /// <summary>
        /// The vector runs from vertex segmentIndex to the next one, and the full point list is
        /// rebuilt on each call; e.g. vertices (0,0,0) and (3,4,0) give (3,4,0), or (0.6,0.8,0)
        /// when unitized.
        /// </summary>
        public static Vector3d GetSegmentVector(this PolylineCurve curve, int segmentIndex, bool unitize = false)
        {
            if (segmentIndex >= curve.SpanCount)
            {
                throw new ArgumentException("SegmentIndex out of range", nameof(segmentIndex));
            }

            List<Point3d> points = GetPoints(curve);
            Point3d start = points[segmentIndex];
            Vector3d segmentVector = points[segmentIndex + 1] - start;
            if (unitize)
            {
                segmentVector.Unitize();
            }

            return segmentVector;
        }
    }
}
