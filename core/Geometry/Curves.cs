/*
 * Defines the 3D curve types of the core geometry, each giving a start and an end point through
 * ICurve. Line stores both ends, and Polyline takes them from its first and last points. Rectangle
 * and Circle are closed and placed on a Plane, so their end equals their start. Rectangle can be
 * turned into a closed Polyline on its plane.
 */
namespace STUDIO.Core.Geometry;

public interface ICurve
{
    Point3d Start { get; }
    Point3d End { get; }
}

public abstract class Curve : ICurve
{
    public abstract Point3d Start { get; }
    public abstract Point3d End { get; }
}

public sealed class Line : Curve
{
    public override Point3d Start { get; }
    public override Point3d End { get; }

    public Line(Point3d start, Point3d end)
    {
        Start = start;
        End = end;
    }
}

public sealed class Polyline : Curve
{
    public List<Point3d> Points { get; }
    /// <summary>
    /// Needs at least one point: with an empty list, Start and End throw.
    /// </summary>
    public override Point3d Start => Points[0];
    public override Point3d End => Points[^1];

    public Polyline(IEnumerable<Point3d> points)
    {
        // The points are copied into a new list, so later changes to the source sequence do not
        // reach the polyline.
        Points = points.ToList();
    }
}

/// <summary>A rectangle from the plane's origin, Width along X and Height along Y.</summary>
public sealed class Rectangle : Curve
{
    public Plane Plane { get; }
    public double Width { get; }
    public double Height { get; }
    public override Point3d Start => Plane.Origin;
    public override Point3d End => Start;

    public Rectangle(Plane plane, double width, double height)
    {
        Plane = plane;
        Width = width;
        Height = height;
    }

    /// <summary>The closed outline: 5 points, counter-clockwise about the normal.</summary>
    public Polyline ToPolyline()
    {
        // Example: Width 4 and Height 2 give (0,0), (4,0), (4,2), (0,2), (0,0) in plane
        // coordinates. Each point is then placed at origin + X·x + Y·y.
        Point2d[] corners = [new(0, 0), new(Width, 0), new(Width, Height), new(0, Height), new(0, 0)];
        return new Polyline(corners.Select(c => c.To3d(Plane)));
    }
}

public sealed class Circle : Curve
{
    public Plane Plane { get; }
    public double Radius { get; }
    /// <summary>
    /// Starts on the plane's unit X axis, one radius from the origin. For example, radius 5 on
    /// Plane.XY starts at (5,0,0).
    /// </summary>
    public override Point3d Start => Plane.Origin + Plane.X * Radius;
    public override Point3d End => Start;

    public Circle(Plane plane, double radius)
    {
        Plane = plane;
        Radius = radius;
    }
}
