/*
 * Shows a list of Rhino curves as one stroke element. Display draws each curve with a pen made
 * from the shared attributes. Bake takes the stroke colour through the Stroke role. Create lets
 * the base class's Duplicate rebuild a CurveElement from copied curves.
 */
using Rhino.Display;

namespace STUDIO.RhinoCommon.Drawings.DrawingElements;

/// <summary>
/// Curves drawn with the pen that the attributes give.
/// </summary>
public class CurveElement : RhinoDrawingElement<Curve>
{
    #region Properties

    public override RenderRole RenderRole => RenderRole.Stroke;

    #endregion


    #region Constructors

    public CurveElement(IEnumerable<Curve> geometry, RhinoDrawingAttributes attributes) : base(geometry, attributes)
    {
    }

    #endregion


    #region Methods

    public override IRhinoDrawingElement Create(IEnumerable<Curve> geometry, RhinoDrawingAttributes attributes)
    {
        return new CurveElement(geometry, attributes);
    }

    public override void Draw(Curve item, DisplayPipeline pipeline)
    {
        // A new pen is made for every curve drawn, from this element's attributes and the
        // pipeline.
        pipeline.DrawCurve(item, DrawingUtils.MakePen(Attributes, pipeline));
    }

    #endregion
}
