/*
 * Provides the basic point and vector types of the core geometry. The 3D point and vector and the
 * 2D vector are immutable record structs with value equality. Point2d is a mutable class that can
 * be placed on a plane, copied, and transformed in place by a Transform2d. Subtracting one point
 * from another gives a vector, and adding a vector to a point gives a point.
 */
namespace STUDIO.Core.Geometry;

public readonly record struct Point3d(double X, double Y, double Z)
{
    public static Point3d operator +(Point3d p, Vector3d v) => new(p.X + v.X, p.Y + v.Y, p.Z + v.Z);

    public static Vector3d operator -(Point3d a, Point3d b) => new(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
}

public readonly record struct Vector3d(double X, double Y, double Z)
{
    public double Length => Math.Sqrt(Dot(this, this));

    public static Vector3d operator +(Vector3d a, Vector3d b) => new(a.X + b.X, a.Y + b.Y, a.Z + b.Z);

    public static Vector3d operator -(Vector3d a, Vector3d b) => new(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

    public static Vector3d operator *(Vector3d v, double s) => new(v.X * s, v.Y * s, v.Z * s);

    public static double Dot(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

    public static Vector3d Cross(Vector3d a, Vector3d b) =>
        new(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

    /// <summary>
    /// A zero-length vector gives 1/0 = infinity here, so every component becomes NaN instead of an
    /// exception being thrown.
    /// </summary>
    public Vector3d Normalized() => this * (1 / Length);
}

/// <summary>A mutable 2D point (a class: it is duplicated and transformed in place).</summary>
public sealed class Point2d
{
    public double X { get; set; }
    public double Y { get; set; }

    public Point2d(double x, double y)
    {
        X = x;
        Y = y;
    }

    public Point3d To3d() => new(X, Y, 0);

    /// <summary>The point placed on the plane: origin + X·x + Y·y.</summary>
    public Point3d To3d(Plane plane) => plane.Origin + plane.X * X + plane.Y * Y;

    /// <summary>
    /// PSub.AddRing copies each polygon point this way, so that the subdivision's vertices do not
    /// share Point2d instances with the polygon.
    /// </summary>
    public Point2d Duplicate() => new(X, Y);

    /// <summary>
    /// Overwrites this instance's coordinates, so every holder of the same Point2d sees the change.
    /// </summary>
    public void Transform(Transform2d xform) => (X, Y) = xform.Apply(X, Y);
}

public readonly record struct Vector2d(double X, double Y)
{
    public Vector2d Normalized()
    {
        // For (3,4) the length is 5, giving (0.6, 0.8). A zero vector divides by zero and gives
        // NaN components.
        double length = Math.Sqrt(X * X + Y * Y);
        return new Vector2d(X / length, Y / length);
    }
}
