/*
 * Shared path for curve writers: subclasses supply the curve, and Compose decides whether it is
 * written as a plain outline or as a hatch plus outline.
 */
using STUDIO.Core.DataStructures.Attributes;
using STUDIO.Core.Drawings.Render;
using STUDIO.RhinoCommon.Drawings.DrawingElements;

namespace STUDIO.RhinoCommon.Drawings.Writers;

public abstract class RhinoCurveWriterBase<T> : RhinoElementWriter<T>
{
    protected abstract Curve BuildCurve(T geometry);

    protected IRhinoDrawingElement Compose(
        Curve curve,
        RhinoDrawingAttributes attributes)
    {
        // With no hatch name the result is an outline only; an unmatched name still hatches, since
        // GetHatchPattern falls back to the first pattern.
        if (string.IsNullOrWhiteSpace(attributes.HatchPattern))
        {
            return new CurveElement([curve], attributes);
        }

        var pattern = attributes.GetHatchPattern();
        if (pattern is null)
        {
            return new CurveElement([curve], attributes);
        }

        // Rotation is held in degrees, e.g. 90 becomes π/2 radians below; scale defaults to 1.
        var angleDegrees = attributes.HatchRotation ?? 0;
        var scale = attributes.HatchScale ?? 1.0;

        // Hatch.Create takes the angle in radians. A null hatch is returned for boundaries that
        // cannot be hatched.
        Hatch? hatch =
            Hatch.Create(Plane.WorldXY, curve, [], pattern.Index, angleDegrees * Math.PI / 180, scale);
        if (hatch == null)
        {
            return new CurveElement([curve], attributes);
        }

        // The composite, the hatch and the outline each get their own copy, so changing one
        // element's attributes leaves the others unchanged.
        var hatchAttributes = attributes.Duplicate();
        var curveAttributes = attributes.Duplicate();

        return new CompositeElement(
            [
                new HatchElement([hatch], hatchAttributes),
                new CurveElement([curve], curveAttributes)
            ],
            attributes.Duplicate()
        );
    }

    public override IRhinoDrawingElement Convert(T geometry, RhinoDrawingAttributes attributes)
    {
        var curve = BuildCurve(geometry);
        return Compose(curve, attributes);
    }
}
