namespace STUDIO.Core.Geometry;

/// <summary>A closed 2D polygon holding each corner once (a closing point equal to the first is dropped).</summary>
public sealed class Polygon
{
    public List<Point2d> Points { get; }

    public Polygon(IEnumerable<Point2d> points)
    {
        Points = points.ToList();
        if (Points.Count > 1 && Points[0].X == Points[^1].X && Points[0].Y == Points[^1].Y)
        {
            Points.RemoveAt(Points.Count - 1);
        }
    }

    /// <summary>A closed polyline on the plane (first point repeated at the end).</summary>
    public Polyline To3d(Plane plane) =>
        new(Points.Append(Points[0]).Select(p => p.To3d(plane)));
}

public sealed class Line2d
{
    public Point2d Start { get; }
    public Point2d End { get; }

    public Line2d(Point2d start, Point2d end)
    {
        Start = start;
        End = end;
    }

    public Line To3d() => new(Start.To3d(), End.To3d());
}

public sealed class Polyline2d
{
    public List<Point2d> Points { get; }

    public Polyline2d(IEnumerable<Point2d> points)
    {
        Points = points.ToList();
    }

    public Polyline To3d() => new(Points.Select(p => p.To3d()));
}

/// <summary>An axis-aligned rectangle from its lower-left Corner.</summary>
public sealed class Rectangle2d
{
    public Point2d Corner { get; }
    public double Width { get; }
    public double Height { get; }

    public Rectangle2d(Point2d corner, double width, double height)
    {
        Corner = corner;
        Width = width;
        Height = height;
    }

    /// <summary>The closed outline: 5 points, counter-clockwise from Corner.</summary>
    public Polyline2d ToPolyline2d()
    {
        double x = Corner.X, y = Corner.Y;
        return new([new(x, y), new(x + Width, y), new(x + Width, y + Height), new(x, y + Height), new(x, y)]);
    }
}

public sealed class Circle2d
{
    public Point2d Center { get; }
    public double Radius { get; }

    public Circle2d(Point2d center, double radius)
    {
        Center = center;
        Radius = radius;
    }
}
