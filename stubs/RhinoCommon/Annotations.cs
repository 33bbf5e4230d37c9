// Stand-in for Rhino's RhinoCommon API (Rhino can't run here): text, dimensions, hatches and page details.
using Rhino.DocObjects;
using XForm = Rhino.Geometry.Transform;

namespace Rhino.Geometry
{
    public abstract class AnnotationBase : GeometryBase
    {
        DimensionStyle style;

        public Plane Plane { get; set; } = Plane.WorldXY;
        public double TextHeight { get; set; } = 1;
        public Guid DimensionStyleId { get; set; }

        public DimensionStyle ParentDimensionStyle
        {
            get => style;
            set
            {
                style = value;
                DimensionStyleId = value.Id;
            }
        }

        // Moves and turns the plane; the text height stays.
        public override bool Transform(XForm xform)
        {
            var p = Plane;
            p.Transform(xform);
            Plane = p;
            return true;
        }
    }

    public class TextEntity : AnnotationBase
    {
        TextEntity()
        {
        }

        public string PlainText { get; set; }
        public TextHorizontalAlignment TextHorizontalAlignment { get; set; }
        public TextVerticalAlignment TextVerticalAlignment { get; set; }

        // Height and alignment come from the style; wrapping is not modelled.
        public static TextEntity Create(string text, Plane plane, DimensionStyle dimstyle, bool wrapped, double rectWidth, double rotationRadians)
        {
            plane.Rotate(rotationRadians, plane.ZAxis, plane.Origin);
            return new TextEntity
            {
                PlainText = text,
                Plane = plane,
                ParentDimensionStyle = dimstyle,
                TextHeight = dimstyle.TextHeight,
                TextHorizontalAlignment = dimstyle.TextHorizontalAlignment,
                TextVerticalAlignment = dimstyle.TextVerticalAlignment,
            };
        }

        // An estimate: each character 0.6 text heights wide, each line one text height, placed by the alignment.
        internal override IEnumerable<Point3d> Extent()
        {
            var lines = PlainText.Split('\n');
            double w = lines.Max(l => l.Length) * TextHeight * 0.6, h = lines.Length * TextHeight;
            double x = TextHorizontalAlignment switch
            {
                TextHorizontalAlignment.Left => 0,
                TextHorizontalAlignment.Center => -w / 2,
                _ => -w,
            };
            double y = TextVerticalAlignment switch
            {
                TextVerticalAlignment.Top => -h,
                TextVerticalAlignment.Middle => -h / 2,
                _ => 0,
            };
            return new[] { Plane.PointAt(x, y), Plane.PointAt(x + w, y), Plane.PointAt(x + w, y + h), Plane.PointAt(x, y + h) };
        }
    }

    public class LinearDimension : AnnotationBase
    {
        public LinearDimension(Plane dimensionPlane, Point2d extensionLine1End, Point2d extensionLine2End, Point2d pointOnDimensionLine)
        {
            Plane = dimensionPlane;
            ExtensionLine1End = extensionLine1End;
            ExtensionLine2End = extensionLine2End;
            DimensionLinePoint = pointOnDimensionLine;
        }

        public Point2d ExtensionLine1End { get; set; }
        public Point2d ExtensionLine2End { get; set; }
        public Point2d DimensionLinePoint { get; set; }

        internal override IEnumerable<Point3d> Extent() =>
            new[] { ExtensionLine1End, ExtensionLine2End, DimensionLinePoint }.Select(p => Plane.PointAt(p.X, p.Y));
    }

    public class Hatch : GeometryBase
    {
        List<Curve> loops;

        Hatch()
        {
        }

        public int PatternIndex { get; set; }
        public double PatternRotation { get; set; }
        public double PatternScale { get; set; }

        // Null when the outer loop is not closed.
        public static Hatch Create(Plane hatchPlane, Curve outerLoop, IEnumerable<Curve> innerLoops, int hatchPatternIndex, double rotationRadians, double scale) =>
            !outerLoop.IsClosed ? null : new Hatch
            {
                loops = innerLoops.Prepend(outerLoop).Select(c => c.DuplicateCurve()).ToList(),
                PatternIndex = hatchPatternIndex,
                PatternRotation = rotationRadians,
                PatternScale = scale,
            };

        public override bool Transform(XForm xform)
        {
            loops.ForEach(c => c.Transform(xform));
            return true;
        }

        internal override GeometryBase Copy()
        {
            var h = (Hatch)base.Copy();
            h.loops = loops.Select(c => c.DuplicateCurve()).ToList();
            return h;
        }

        internal override BoundingBox LocalBox(Plane p)
        {
            var b = BoundingBox.Empty;
            loops.ForEach(c => b.Union(c.LocalBox(p)));
            return b;
        }
    }

    // A detail's rectangle on its page (page coordinates, z 0) and its scale.
    public class DetailView : GeometryBase
    {
        Point3d a, b;

        internal DetailView(Point2d corner0, Point2d corner1)
        {
            a = new Point3d(corner0.X, corner0.Y, 0);
            b = new Point3d(corner1.X, corner1.Y, 0);
        }

        public double PageToModelRatio { get; private set; } = 1;

        // PageToModelRatio becomes the page length over the model length, both in metres.
        public bool SetScale(double modelLength, UnitSystem modelUnits, double pageLength, UnitSystem pageUnits)
        {
            // This stub always reports success, even for a zero model length. Rhino returns false
            // when the detail is not in a parallel projection.
            PageToModelRatio = pageLength * UnitScale.Meters(pageUnits) / (modelLength * UnitScale.Meters(modelUnits));
            return true;
        }

        public override bool Transform(XForm xform)
        {
            a = xform.Apply(a);
            b = xform.Apply(b);
            return true;
        }

        internal override IEnumerable<Point3d> Extent() => new[] { a, b };
    }
}
