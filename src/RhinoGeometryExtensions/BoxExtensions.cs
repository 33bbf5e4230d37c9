/*
 * Box helpers that build a bounding box for several geometries in one plane, re-base a box on its
 * centre, and return planes for its six faces. Top and bottom reuse the box plane, while
 * front/back and left/right turn it onto its XZ or YZ plane through PlaneExtensions. The origin
 * moves to the face centre only when asked. GetAllPlanes gathers all six, and the two Relative
 * methods filter that list to the pair facing along a given plane's X or Y axis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;

namespace STUDIO.RhinoCommon.RhinoGeometryExtensions
{
    public static class BoxExtensions
    {
        /// <summary>
        /// Each geometry's box is taken in the given plane and the three intervals are unioned axis
        /// by axis, so the result stays aligned to that plane; an empty sequence throws at
        /// boxes[0].
        /// </summary>
        public static Box GetBoundingBox(Plane plane, IEnumerable<GeometryBase> geometry)
        {
            List<Box> boxes = new List<Box>();
            foreach (var geo in geometry)
            {
                geo.GetBoundingBox(plane, out Box box);
                boxes.Add(box);
            }

            Interval xInterval = boxes[0].X;
            Interval yInterval = boxes[0].Y;
            Interval zInterval = boxes[0].Z;

            // Example: X intervals [0,2] and [5,6] union to [0,6], so gaps between geometries are
            // covered.
            for (int i = 1; i < boxes.Count; i++)
            {
                xInterval = Interval.FromUnion(xInterval, boxes[i].X);
                yInterval = Interval.FromUnion(yInterval, boxes[i].Y);
                zInterval = Interval.FromUnion(zInterval, boxes[i].Z);
            }

            return new Box(plane, xInterval, yInterval, zInterval);
        }

        /// <summary>
        /// The centre comes from the interval midpoints mapped through the box plane;
        /// RepositionBasePlane moves the plane origin there on a copy, leaving the size unchanged
        /// and the input untouched.
        /// </summary>
        public static Box MovePlaneToCenter(this Box box)
        {
            double xCenter = box.X.Mid;
            double yCenter = box.Y.Mid;
            double zCenter = box.Z.Mid;

            Point3d centerPoint = box.Plane.PointAt(xCenter, yCenter, zCenter);

            Box newBox = new Box(box);
            newBox.RepositionBasePlane(centerPoint);

            return newBox;
        }

        /// <summary>
        /// Top and bottom planes have the same orientation as the box plane; without the flag their
        /// origin is the box plane's origin, not a point on the face.
        /// </summary>
        public static Plane GetTopPlane(this Box box, bool originAtBoxCenter = false)
        {
            Plane plane = new Plane(box.Plane);
            if (originAtBoxCenter)
            {
                double localZ = box.Z.T1;
                plane.Origin = box.Plane.PointAt(box.X.Mid, box.Y.Mid, localZ);
            }

            return plane;
        }

        public static Plane GetBottomPlane(this Box box, bool originAtBoxCenter = false)
        {
            Plane plane = new Plane(box.Plane);
            if (originAtBoxCenter)
            {
                double localZ = box.Z.T0;
                plane.Origin = box.Plane.PointAt(box.X.Mid, box.Y.Mid, localZ);
            }

            return plane;
        }

        /// <summary>
        /// Front and back share the XZ orientation, whose normal is X cross Z, the box's negative
        /// Y; the flag puts the origin at the centre of the Y.T0 face here and the Y.T1 face for
        /// back.
        /// </summary>
        public static Plane GetFrontPlane(this Box box, bool originAtBoxCenter = false)
        {
            Plane plane = box.Plane.GetRelativeXZPlane();
            if (originAtBoxCenter)
            {
                double localY = box.Y.T0;
                plane.Origin = box.Plane.PointAt(box.X.Mid, localY, box.Z.Mid);
            }

            return plane;
        }

        public static Plane GetBackPlane(this Box box, bool originAtBoxCenter = false)
        {
            Plane plane = box.Plane.GetRelativeXZPlane();
            if (originAtBoxCenter)
            {
                double localY = box.Y.T1;
                plane.Origin = box.Plane.PointAt(box.X.Mid, localY, box.Z.Mid);
            }

            return plane;
        }

        /// <summary>
        /// Right and left share the YZ orientation, whose normal is the box X axis; the flag puts
        /// the origin at the centre of the X.T1 or X.T0 face.
        /// </summary>
        public static Plane GetRightPlane(this Box box, bool originAtBoxCenter = false)
        {
            Plane plane = box.Plane.GetRelativeYZPlane();
            if (originAtBoxCenter)
            {
                double localX = box.X.T1;
                plane.Origin = box.Plane.PointAt(localX, box.Y.Mid, box.Z.Mid);
            }

            return plane;
        }

        public static Plane GetLeftPlane(this Box box, bool originAtBoxCenter = false)
        {
            Plane plane = box.Plane.GetRelativeYZPlane();
            if (originAtBoxCenter)
            {
                double localX = box.X.T0;
                plane.Origin = box.Plane.PointAt(localX, box.Y.Mid, box.Z.Mid);
            }

            return plane;
        }

        /// <summary>
        /// Order is top, bottom, left, right, front, back, which fixes the order of the pairs the
        /// Relative methods return.
        /// </summary>
        public static List<Plane> GetAllPlanes(this Box box, bool originAtBoxCenter = false)
        {
            return new List<Plane>
            {
                box.GetTopPlane(originAtBoxCenter),
                box.GetBottomPlane(originAtBoxCenter),
                box.GetLeftPlane(originAtBoxCenter),
                box.GetRightPlane(originAtBoxCenter),
                box.GetFrontPlane(originAtBoxCenter),
                box.GetBackPlane(originAtBoxCenter),
            };
        }

        /// <summary>
        /// Keeps face planes whose unit normal is within tolerance of parallel to plane.XAxis; e.g.
        /// a tolerance of 0.001 needs an absolute dot of at least 0.999. When aligned with the box
        /// this yields left then right; if the axis is not along a box axis, no plane passes and
        /// null is returned.
        /// </summary>
        public static Tuple<Plane, Plane> GetRelativeLeftAndRightPlanes(this Box box, Plane plane)
        {
            var planes = box.GetAllPlanes()
                .Where(p =>
                    Math.Abs(Vector3d.Multiply(plane.XAxis, p.ZAxis))
                    >= 1.0 - RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
            if (planes.Count() != 2)
            {
                return null;
            }

            return new Tuple<Plane, Plane>(planes.ElementAt(0), planes.ElementAt(1));
        }

        /// <summary>
        /// Same test against plane.YAxis, giving front then back for an aligned plane, or null when
        /// the count is not two.
        /// </summary>
        public static Tuple<Plane, Plane> GetRelativeFrontAndBackPlanes(this Box box, Plane plane)
        {
            var planes = box.GetAllPlanes()
                .Where(p =>
                    Math.Abs(Vector3d.Multiply(plane.YAxis, p.ZAxis))
                    >= 1.0 - RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
            if (planes.Count() != 2)
            {
                return null;
            }

            return new Tuple<Plane, Plane>(planes.ElementAt(0), planes.ElementAt(1));
        }
    }
}
