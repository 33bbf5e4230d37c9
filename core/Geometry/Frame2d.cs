namespace STUDIO.Core.Geometry;

/// <summary>A 2D frame: an origin and a unit X axis; Y is X turned a quarter counter-clockwise.</summary>
public sealed class Frame2d
{
    public Point2d Origin { get; }
    public Vector2d XAxis { get; }
    public Vector2d YAxis => new(-XAxis.Y, XAxis.X);

    public Frame2d(Point2d origin, Vector2d xAxis)
    {
        Origin = origin;
        XAxis = xAxis.Normalized();
    }

    /// <summary>The frame placed on a 3D plane; it keeps that plane's normal.</summary>
    public Plane ToPlane3d(Plane plane) => new(
        Origin.To3d(plane),
        plane.X * XAxis.X + plane.Y * XAxis.Y,
        plane.X * YAxis.X + plane.Y * YAxis.Y);
}

/// <summary>A 2D affine transform: x' = M11·x + M12·y + M13, y' = M21·x + M22·y + M23.</summary>
public sealed class Transform2d
{
    private readonly double _m11, _m12, _m13, _m21, _m22, _m23;

    private Transform2d(double m11, double m12, double m13, double m21, double m22, double m23)
    {
        (_m11, _m12, _m13, _m21, _m22, _m23) = (m11, m12, m13, m21, m22, m23);
    }

    /// <summary>Maps world coordinates to the frame's own: its origin to (0,0), its X axis to +x.</summary>
    public static Transform2d CreateWorldToFrame(Frame2d frame)
    {
        Vector2d u = frame.XAxis, v = frame.YAxis;
        Point2d o = frame.Origin;
        return new(u.X, u.Y, -(u.X * o.X + u.Y * o.Y), v.X, v.Y, -(v.X * o.X + v.Y * o.Y));
    }

    internal (double X, double Y) Apply(double x, double y) =>
        (_m11 * x + _m12 * y + _m13, _m21 * x + _m22 * y + _m23);
}
