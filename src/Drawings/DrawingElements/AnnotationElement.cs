/*
 * Wraps Rhino annotations (text entities and linear dimensions from the writers) as a drawing
 * element with the text render role, drawing each through the display pipeline.
 */
using Rhino.Display;
using STUDIO.RhinoCommon.Extensions;

namespace STUDIO.RhinoCommon.Drawings.DrawingElements;

public class AnnotationElement : RhinoDrawingElement<AnnotationBase>
{
    #region Properties

    public override RenderRole RenderRole => RenderRole.Text;

    #endregion


    #region Constructors

    public AnnotationElement(IEnumerable<AnnotationBase> geometry, RhinoDrawingAttributes attributes) : base(geometry,
        attributes)
    {
    }

    #endregion

    #region Methods

    public override IRhinoDrawingElement Create(IEnumerable<AnnotationBase> geometry, RhinoDrawingAttributes attributes)
    {
        return new AnnotationElement(geometry, attributes);
    }

    public override void Draw(AnnotationBase item, DisplayPipeline pipeline)
    {
        // Annotations take FillColor, not StrokeColor, so text colour follows the fill; with no
        // fill set they draw black.
        pipeline.DrawAnnotation(item,
            Attributes.FillColor ?? System.Drawing.Color.Black);
    }

    #endregion
}
