/*
 * Holds geometry items of one Rhino type with one set of drawing attributes, and carries out the
 * IRhinoDrawingElement operations by looping over those items. Subclasses supply the render role,
 * a per-item Draw and a Create factory. The base uses Draw for Display and Create for Duplicate,
 * so a copy keeps the subclass's type. Bake converts the attributes once per call and adds every
 * item to the active document with them.
 */
using Rhino;
using Rhino.Display;

namespace STUDIO.RhinoCommon.Drawings.DrawingElements;

/// <summary>
/// Geometry items of one kind that share one set of drawing attributes.
/// </summary>
public abstract class RhinoDrawingElement<T> : IRhinoDrawingElement where T : GeometryBase
{
    #region Properties

    public List<T> Geometry { get; }

    public RhinoDrawingAttributes Attributes { get; }

    /// <summary>
    /// Picks the colour that the baked objects take from the attributes.
    /// </summary>
    public abstract RenderRole RenderRole { get; }

    #endregion


    #region Constructors

    protected RhinoDrawingElement(IEnumerable<T> geometry, RhinoDrawingAttributes attributes)
    {
        // The sequence is copied into a new list, but the geometry objects are not duplicated, so
        // Transform changes the caller's objects.
        Geometry = geometry.ToList();
        Attributes = attributes;
    }

    #endregion


    #region Methods

    public abstract IRhinoDrawingElement Create(IEnumerable<T> geometry, RhinoDrawingAttributes attributes);

    public abstract void Draw(T item, DisplayPipeline pipeline);

    public BoundingBox GetBoundingBox(Plane plane)
    {
        // Starting from BoundingBox.Empty, an element with no items returns an empty box.
        // Otherwise the first union gives that item's box.
        BoundingBox box = BoundingBox.Empty;
        foreach (T item in Geometry)
        {
            // Each item is measured in the given plane's coordinates, so the result is aligned to
            // that plane, not to the world axes.
            box.Union(item.GetBoundingBox(plane));
        }
        return box;
    }

    public void Display(DisplayPipeline pipeline)
    {
        foreach (T item in Geometry)
        {
            Draw(item, pipeline);
        }
    }

    public void Bake(ObjectAttributes attributes)
    {
        // One ObjectAttributes is built per Bake call and shared by every item added.
        ObjectAttributes objectAttributes = Attributes.ToObjectAttributes(RenderRole);
        if (attributes != null)
        {
            // Only the viewport and space come from the caller's attributes. Layer, colour and the
            // rest stay as built from this element's attributes.
            objectAttributes.ViewportId = attributes.ViewportId;
            objectAttributes.Space = attributes.Space;
        }

        foreach (T item in Geometry)
        {
            // Needs RhinoDoc.ActiveDoc to be set; items go to whichever document is active when
            // Bake runs.
            RhinoDoc.ActiveDoc.Objects.Add(item, objectAttributes);
        }
    }

    public void Transform(Transform transform)
    {
        foreach (T item in Geometry)
        {
            item.Transform(transform);
        }
    }

    /// <summary>
    /// Deep copy: the geometry and the attributes are duplicated.
    /// </summary>
    public IRhinoDrawingElement Duplicate()
    {
        // Create dispatches to the subclass, so a CurveElement duplicates into a CurveElement. The
        // cast to T relies on each item's Duplicate returning its own type.
        return Create(Geometry.Select(g => (T)g.Duplicate()), Attributes.Duplicate());
    }

    #endregion
}
