/*
 * Converts a core Drawing into a RhinoDrawing by passing its elements through a shared Renderer.
 * Styles are resolved with DefaultStyleResolver, mapped to RhinoDrawingAttributes by
 * RhinoStyleAdapter, and geometry goes to the writer registered for its type, which appends Rhino
 * elements to the target. The renderer and its view settings are static, so all calls reuse one
 * renderer until a drawing with different view settings arrives.
 */
using STUDIO.Core.Display;
using STUDIO.Core.Drawings;
using STUDIO.Core.Drawings.Objects;
using STUDIO.Core.Drawings.Render;
using STUDIO.Core.Drawings.Style;
using STUDIO.Core.Geometry;
using STUDIO.RhinoCommon.Drawings.Writers;
using STUDIO.RhinoCommon.Extensions;

namespace STUDIO.RhinoCommon.Drawings;

public class RhinoDrawingRenderer
{
    #region Static Methods and Properties

    private static Renderer<RhinoDrawing, RhinoDrawingAttributes> _renderer;
    private static ViewSettings _viewSettings;
    
    /// <summary>
    /// The renderer is built from the first drawing passed in, and built again for a drawing with
    /// other view settings.
    /// </summary>
    private static void EnsureRenderer(Drawing drawing)
    {
        // Reuse needs both an existing renderer and view settings that compare equal with ==.
        if (_renderer != null && _viewSettings == drawing.ViewSettings)
        {
            return;
        }

        _viewSettings = drawing.ViewSettings;

        DefaultStyleResolver defaultStyleResolver = new DefaultStyleResolver();
        // The second context argument is null, and RhinoUnits passes lengths through unchanged
        // between model and screen.
        RenderContext<RhinoDrawing> rhinoRenderContext = new RenderContext<RhinoDrawing>(drawing.ViewSettings, null, new RhinoCapabilities(), new RhinoUnits());

        _renderer = new Renderer<RhinoDrawing, RhinoDrawingAttributes>(
            defaultStyleResolver,
            _ => new RhinoStyleAdapter(),
            rhinoRenderContext
        );

        // Writers exist here for these six geometry types only.
        _renderer.Register<Line2d>(new Line2dWriter());
        _renderer.Register<Rectangle2d>(new Rectangle2dWriter());
        _renderer.Register<Text2d>(new Text2dWriter());
        _renderer.Register<Polyline2d>(new Polyline2dWriter());
        _renderer.Register<Circle2d>(new Circle2dWriter());
        _renderer.Register<LinearDimension2d>(new LinearDimension2dWriter());
    }


    public static RhinoDrawing Render(Drawing drawing)
    {
        EnsureRenderer(drawing);

        // A fresh target per call keeps output from earlier drawings out, even though the renderer
        // is reused.
        RhinoDrawing rhinoDrawing = new RhinoDrawing();
        _renderer.Render(drawing.Elements, rhinoDrawing);
        return rhinoDrawing;
    }

    #endregion
}


public sealed class RhinoStyleAdapter : IStyleAdapter<RhinoDrawing, RhinoDrawingAttributes>
{
    /// <summary>
    /// Copies resolved style fields across by name, except that StrokeWidth becomes PlotWeight and
    /// ZIndex becomes DisplayOrder.
    /// </summary>
    public RhinoDrawingAttributes Map(ResolvedStyle s, RhinoDrawing target, RenderContext<RhinoDrawing> ctx)
    {
        return new RhinoDrawingAttributes
        {
            Linetype = s.StrokePatternRef,
            DimensionStyle = s.DimensionStyleRef,
            DisplayOrder = s.ZIndex,
            LayerPath = s.Layer,
            StrokeColor = s.StrokeColor,
            PlotWeight = s.StrokeWidth,
            FillColor = s.FillColor,
            HatchPattern = s.HatchPattern,
            HatchRotation = s.HatchRotation,
            HatchScale = s.HatchScale
        };
    }
}

/// <summary>
/// Identity conversion: a model length of 2.5 is a screen length of 2.5 and back.
/// </summary>
internal sealed class RhinoUnits : IUnitsConverter
{
    public double ModelToScreenLength(double modelLength)
    {
        return modelLength;
    }

    public double ScreenToModelLength(double screenLength)
    {
        return screenLength;
    }
}
