/*
 * Builds plane-aligned bounding rectangles from geometry, reusing BoxExtensions, or from other
 * rectangles. It also returns a rectangle's centre plane and planes along its four sides. The side
 * planes turn the rectangle plane onto its YZ or XZ plane. Unlike the box versions, a false flag
 * here moves the origin to the side, while true keeps the rectangle plane's origin.
 */
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace STUDIO.RhinoCommon.RhinoGeometryExtensions
{
    public static class RectangleExtensions
    {
        /// <summary>
        /// The 2D result is the X and Y extent of the geometry's box in the plane, so depth along
        /// the plane normal is dropped.
        /// </summary>
        public static Rectangle3d GetBoundingRectangle(Plane plane, GeometryBase geometry)
        {
            Box bestfitBox =
                new Box(plane, geometry.GetBoundingBox(plane));
            return new Rectangle3d(bestfitBox.Plane, bestfitBox.X, bestfitBox.Y);
        }

        public static Rectangle3d GetBoundingRectangle(Plane plane, IEnumerable<GeometryBase> geometry)
        {
            Box bestfitBox = BoxExtensions.GetBoundingBox(plane, geometry);
            return new Rectangle3d(bestfitBox.Plane, bestfitBox.X, bestfitBox.Y);
        }

        /// <summary>
        /// Each rectangle's plane origin is moved to the given plane's origin, keeping its
        /// orientation, so all intervals share one origin; they are then unioned and laid on the
        /// given plane, which assumes the rectangles' axes match that plane; an empty input throws.
        /// </summary>
        public static Rectangle3d GetBoundingRectangle(this Plane plane, IEnumerable<Rectangle3d> rectangles)
        {
            List<Rectangle3d> list = rectangles.ToList();
            for (int i = 0; i < list.Count(); i++)
            {
                Rectangle3d r = list[i];
                r.RecenterPlane(plane.Origin);
                list[i] = r;
            }

            Interval xInterval = list.ElementAt(0).X;
            Interval yInterval = list.ElementAt(0).Y;

            // Example: after recentring, X intervals [-1,1] and [0,4] union to [-1,4].
            for (int i = 1; i < rectangles.Count(); i++)
            {
                xInterval = Interval.FromUnion(xInterval, list[i].X);
                yInterval = Interval.FromUnion(yInterval, list[i].Y);
            }

            return new Rectangle3d(plane, xInterval, yInterval);
        }

        /// <summary>
        /// Keeps the rectangle's orientation and moves only the origin to its centre.
        /// </summary>
        public static Plane GetCenterPlane(this Rectangle3d rectangle)
        {
            Plane plane = rectangle.Plane.Clone();
            plane.Origin = rectangle.Center;
            return plane;
        }

        /// <summary>
        /// Left and right use the YZ orientation; without the flag the origin sits at the X.T0 side
        /// on the plane's local X axis, or at X.T1 for right.
        /// </summary>
        public static Plane GetLeftPlane(this Rectangle3d rectangle, bool originAtBoxCenter = false)
        {
            Plane plane = rectangle.Plane.GetRelativeYZPlane();
            if (!originAtBoxCenter)
            {
                double localX = rectangle.X.T0;
                plane.Origin = rectangle.Plane.PointAt(localX, 0, 0);
            }

            return plane;
        }

        public static Plane GetRightPlane(this Rectangle3d rectangle, bool originAtBoxCenter = false)
        {
            Plane plane = rectangle.Plane.GetRelativeYZPlane();
            if (!originAtBoxCenter)
            {
                double localX = rectangle.X.T1;
                plane.Origin = rectangle.Plane.PointAt(localX, 0, 0);
            }

            return plane;
        }

        /// <summary>
        /// Top and bottom use the XZ orientation; without the flag the origin sits at the Y.T1 side
        /// on the plane's local Y axis, or at Y.T0 for bottom.
        /// </summary>
        public static Plane GetTopPlane(this Rectangle3d rectangle, bool originAtBoxCenter = false)
        {
            Plane plane = rectangle.Plane.GetRelativeXZPlane();
            if (!originAtBoxCenter)
            {
                double localY = rectangle.Y.T1;
                plane.Origin = rectangle.Plane.PointAt(0, localY, 0);
            }

            return plane;
        }

        public static Plane GetBottomPlane(this Rectangle3d rectangle, bool originAtBoxCenter = false)
        {
            Plane plane = rectangle.Plane.GetRelativeXZPlane();
            if (!originAtBoxCenter)
            {
                double localY = rectangle.Y.T0;
                plane.Origin = rectangle.Plane.PointAt(0, localY, 0);
            }

            return plane;
        }
    }
}
