using Rhino.Display;

namespace STUDIO.RhinoCommon.Drawings.DrawingElements;

/// <summary>
/// Elements handled as one, such as a hatch and its outline; each call goes through a drawing of
/// them, so every element gets it in order.
/// </summary>
public class CompositeElement : IRhinoDrawingElement
{
    #region Properties

    private readonly RhinoDrawing _drawing;

    public List<IRhinoDrawingElement> Elements => _drawing.Elements;

    public RhinoDrawingAttributes Attributes { get; }

    #endregion


    #region Constructors

    public CompositeElement(IEnumerable<IRhinoDrawingElement> elements, RhinoDrawingAttributes attributes)
    {
        _drawing = new RhinoDrawing(elements);
        Attributes = attributes;
    }

    #endregion


    #region Methods

    public BoundingBox GetBoundingBox(Plane plane) => _drawing.GetBoundingBox(plane);

    public void Display(DisplayPipeline pipeline) => _drawing.Display(pipeline);

    public void Bake(ObjectAttributes attributes) => _drawing.Bake(attributes);

    public void Transform(Transform transform) => _drawing.Transform(transform);

    public IRhinoDrawingElement Duplicate()
    {
        return new CompositeElement(_drawing.Duplicate().Elements, Attributes.Duplicate());
    }

    #endregion
}
