/*
 * Declares the two annotation geometries a core drawing element can hold besides plain shapes. The
 * first is a text placed by a 2D frame, with its height and justification; the second is a linear
 * dimension given by its two measured points, a point on its dimension line and a direction. Both
 * are plain mutable holders. The renderer finds a writer for each by its exact runtime type.
 */
using STUDIO.Core.Geometry;

namespace STUDIO.Core.Drawings.Objects;

public enum HorizontalJustification
{
    Left,
    Center,
    Right
}

public enum VerticalJustification
{
    Top,
    Center,
    Bottom
}

public class Text2d
{
    public Frame2d Frame { get; set; }
    public string Content { get; set; }
    public double Height { get; set; }
    public HorizontalJustification Horizontal { get; set; }
    public VerticalJustification Vertical { get; set; }

    /// <summary>
    /// When no justification is passed, the text is left and bottom justified.
    /// </summary>
    public Text2d(Frame2d frame, string content, double height,
        HorizontalJustification horizontal = HorizontalJustification.Left,
        VerticalJustification vertical = VerticalJustification.Bottom)
    {
        Frame = frame;
        Content = content;
        Height = height;
        Horizontal = horizontal;
        Vertical = vertical;
    }
}

/// <summary>A dimension measuring PointA to PointB along Direction, its line through DimLinePoint.</summary>
public class LinearDimension2d
{
    public Point2d PointA { get; set; }
    public Point2d PointB { get; set; }
    public Point2d DimLinePoint { get; set; }
    /// <summary>
    /// Stored exactly as passed. Unlike Frame2d's axis, it is not normalized, so its length is
    /// kept.
    /// </summary>
    public Vector2d Direction { get; set; }

    public LinearDimension2d(Point2d pointA, Point2d pointB, Point2d dimLinePoint, Vector2d direction)
    {
        PointA = pointA;
        PointB = pointB;
        DimLinePoint = dimLinePoint;
        Direction = direction;
    }
}
