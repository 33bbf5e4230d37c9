/*
 * Lifts a 2D point onto the world XY plane by setting Z to zero.
 */
using Rhino.Geometry;

namespace STUDIO.RhinoCommon.RhinoGeometryExtensions
{
    public static class Point2dExtensions
    {
        public static Point3d ToPoint3d(this Point2d point2d)
        {
            return new Point3d(point2d.X, point2d.Y, 0);
        }
    }
}
