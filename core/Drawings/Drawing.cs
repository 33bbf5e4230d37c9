using STUDIO.Core.DataStructures.Attributes;
using STUDIO.Core.Display;
using STUDIO.Core.Drawings.Style;

namespace STUDIO.Core.Drawings;

public class Drawing
{
    public ViewSettings ViewSettings { get; set; } = new();
    public List<DrawingElement> Elements { get; } = [];
}

/// <summary>A geometry object (any core 2D/3D geometry, Text2d or LinearDimension2d) with its style and attributes.</summary>
public class DrawingElement
{
    public object Geometry { get; set; }
    public ResolvedStyle Style { get; set; }
    public AttributeCollection Attributes { get; set; }

    public DrawingElement(object geometry, ResolvedStyle? style = null, AttributeCollection? attributes = null)
    {
        Geometry = geometry;
        Style = style ?? new ResolvedStyle();
        Attributes = attributes ?? [];
    }
}
