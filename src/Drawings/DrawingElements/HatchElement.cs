/*
 * Shows a list of Rhino hatches as one fill element. Baking picks the fill colour through the Fill
 * role, and Create lets the base class's Duplicate rebuild a HatchElement from copied hatches.
 */
using Rhino.Display;

namespace STUDIO.RhinoCommon.Drawings.DrawingElements;

/// <summary>
/// Hatches, drawn and baked in the fill colour.
/// </summary>
public class HatchElement : RhinoDrawingElement<Hatch>
{
    #region Properties

    public override RenderRole RenderRole => RenderRole.Fill;

    #endregion


    #region Constructors

    public HatchElement(IEnumerable<Hatch> geometry, RhinoDrawingAttributes attributes) : base(geometry, attributes)
    {
    }

    #endregion


    #region Methods

    public override IRhinoDrawingElement Create(IEnumerable<Hatch> geometry, RhinoDrawingAttributes attributes)
    {
        return new HatchElement(geometry, attributes);
    }

    public override void Draw(Hatch item, DisplayPipeline pipeline)
    {
        // With no fill colour set, the hatch is shown in black. The same colour is passed as both
        // colour arguments of DrawHatch.
        System.Drawing.Color color = Attributes.FillColor ?? System.Drawing.Color.Black;
        pipeline.DrawHatch(item, color, color);
    }

    #endregion
}
