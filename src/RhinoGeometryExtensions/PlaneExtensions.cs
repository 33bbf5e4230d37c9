/*
 * Plane helpers that build planes from an existing plane's axes, turn a plane about its normal to
 * face a direction, or mirror its X axis.
 */
using System;
using Rhino.Geometry;

namespace STUDIO.RhinoCommon.RhinoGeometryExtensions
{
    public static class PlaneExtensions
    {
        public static Plane GetRelativeXZPlane(this Plane plane)
        {
            return new Plane(plane.Origin, plane.XAxis, plane.ZAxis);
        }

        public static Plane GetRelativeYZPlane(this Plane plane)
        {
            return new Plane(plane.Origin, plane.YAxis, plane.ZAxis);
        }

        /// <summary>
        /// The direction's local coordinates give the rotation about Z that carries the X axis onto
        /// its in-plane projection; e.g. a direction along local Y gives atan2(0,1)=0 and a
        /// quarter-turn rotation.
        /// </summary>
        public static Plane GetAlignedPlane(this Plane plane, Vector3d direction)
        {
            Plane working = plane.Clone();

            Point3d alignPoint = working.Origin + direction;
            working.ClosestParameter(alignPoint, out double localX, out double localY);
            double angle = -Math.Atan2(localX, localY) + .5 * Math.PI;
            working.Rotate(angle, working.ZAxis, working.Origin);
            return working;
        }

        /// <summary>
        /// Negating X while keeping Y also reverses the normal, so the result faces the other way.
        /// </summary>
        public static Plane FlipX(this Plane plane)
        {
            return new Plane(plane.Origin, plane.XAxis * -1, plane.YAxis);
        }
    }
}
