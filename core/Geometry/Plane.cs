using STUDIO.Core.Maths;

namespace STUDIO.Core.Geometry;

/// <summary>An orthonormal plane: X is the unit xAxis, Y the unit part of yAxis square to X.</summary>
public sealed class Plane
{
    public Point3d Origin { get; }
    public Vector3d X { get; }
    public Vector3d Y { get; }
    public Vector3d Normal => Vector3d.Cross(X, Y);

    public static Plane XY { get; } = new(new Point3d(0, 0, 0), new Vector3d(1, 0, 0), new Vector3d(0, 1, 0));

    public Plane(Point3d origin, Vector3d xAxis, Vector3d yAxis)
    {
        Origin = origin;
        X = xAxis.Normalized();
        Y = (yAxis - X * Vector3d.Dot(yAxis, X)).Normalized();
    }

    /// <summary>
    /// Same origin and normal, X turned to world X projected onto the plane (world Y when the
    /// normal lies along world X).
    /// </summary>
    public Plane AlignToWorld()
    {
        Vector3d n = Normal;
        Vector3d Project(Vector3d v) => v - n * Vector3d.Dot(v, n);
        Vector3d x = Project(new Vector3d(1, 0, 0));
        if (x.Length < 1e-9)
        {
            x = Project(new Vector3d(0, 1, 0));
        }
        return new Plane(Origin, x, Vector3d.Cross(n, x));
    }

    /// <summary>The point's coordinates along X, Y and the normal.</summary>
    public Point3d GetRelativeCoordinatesOf(Point3d point)
    {
        Vector3d d = point - Origin;
        return new Point3d(Vector3d.Dot(d, X), Vector3d.Dot(d, Y), Vector3d.Dot(d, Normal));
    }
}

public readonly record struct Domain(double Start, double End);

public sealed class Box
{
    public Domain X { get; }
    public Domain Y { get; }
    public Domain Z { get; }
    public Plane BasePlane { get; }

    public Box(Domain x, Domain y, Domain z, Plane basePlane)
    {
        X = x;
        Y = y;
        Z = z;
        BasePlane = basePlane;
    }
}

/// <summary>A 3D transform; defaults to identity.</summary>
public sealed class Transform
{
    public Matrix4 Matrix { get; set; } = new(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);
}
