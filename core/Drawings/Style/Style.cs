using System.Drawing;
using STUDIO.Core.Drawings.Render;

namespace STUDIO.Core.Drawings.Style;

/// <summary>What a render target can draw.</summary>
public interface ITargetCapabilities
{
    bool SupportsScreenSpaceStroke { get; }
    bool SupportsNamedLinetypes { get; }
    bool SupportsHatchPatterns { get; }
    bool SupportsOpacity { get; }
    bool SupportsTextScreenHeight { get; }
}

/// <summary>Turns a resolved style into the target's native style.</summary>
public interface IStyleAdapter<TTarget, TNative>
{
    TNative Map(ResolvedStyle style, TTarget target, RenderContext<TTarget> context);
}

/// <summary>Style fields of an element; null means unset.</summary>
public record ResolvedStyle
{
    public string? StrokePatternRef { get; set; }
    public string? DimensionStyleRef { get; set; }
    public string? Layer { get; set; }
    public string? HatchPattern { get; set; }
    public int? ZIndex { get; set; }
    public Color? StrokeColor { get; set; }
    public Color? FillColor { get; set; }
    public double? StrokeWidth { get; set; }
    public double? HatchRotation { get; set; }
    public double? HatchScale { get; set; }
}

public class DefaultStyleResolver
{
    /// <summary>A copy of the element's style, less the fields the target cannot render.</summary>
    public ResolvedStyle Resolve(DrawingElement element, ITargetCapabilities capabilities)
    {
        ResolvedStyle style = element.Style with { };
        if (!capabilities.SupportsNamedLinetypes)
        {
            style.StrokePatternRef = null;
        }
        if (!capabilities.SupportsHatchPatterns)
        {
            style.HatchPattern = null;
            style.HatchRotation = null;
            style.HatchScale = null;
        }
        return style;
    }
}
