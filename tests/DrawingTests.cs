/*
 * Checks RhinoDrawingRenderer.Render, which turns a core Drawing of geometry and ResolvedStyle
 * pairs into a RhinoDrawing of curve, composite and annotation elements, then what the result
 * offers: bounding boxes, transforms, deep duplicates, display through a pipeline and baking into
 * the document.
 */
using System.Drawing;
using Rhino.Display;
using STUDIO.Core.Drawings;
using STUDIO.Core.Drawings.Objects;
using STUDIO.Core.Drawings.Style;
using STUDIO.RhinoCommon.Drawings;
using STUDIO.RhinoCommon.Drawings.DrawingElements;
using STUDIO.RhinoCommon.Styles;
using C = STUDIO.Core.Geometry;

namespace STUDIO.RhinoCommon.Tests;

public class DrawingTests : DocumentTest
{
    static C.Point2d P(double x, double y) => new(x, y);

    /// <summary>
    /// Elements are added in the given order, and the tests read results back by the same position.
    /// </summary>
    static RhinoDrawing Render(params (object Geometry, ResolvedStyle Style)[] elements)
    {
        var drawing = new Drawing();
        drawing.Elements.AddRange(elements.Select(e => new DrawingElement(e.Geometry, e.Style)));
        return RhinoDrawingRenderer.Render(drawing);
    }

    /// <summary>
    /// Layer becomes LayerPath, StrokeWidth becomes PlotWeight, StrokePatternRef becomes Linetype
    /// and ZIndex becomes DisplayOrder.
    /// </summary>
    static readonly ResolvedStyle LineStyle = new()
    {
        Layer = "Walls", StrokeColor = Color.Red, StrokeWidth = 0.5, StrokePatternRef = "STUDIO::Dash_1_1_", ZIndex = 3
    };

    /// <summary>
    /// Rotation is given in degrees here; the fill colour is for the hatch and the stroke colour
    /// for the outline.
    /// </summary>
    static readonly ResolvedStyle HatchStyle = new() { HatchPattern = "Solid", HatchRotation = 30, HatchScale = 2, FillColor = Color.Blue, StrokeColor = Color.Green };

    [Fact]
    public void Render_TurnsEachCoreElementIntoItsRhinoElement()
    {
        var label = STUDIO_DimensionStyles.MemberLabel;
        var result = Render(
            (new C.Line2d(P(0, 0), P(10, 0)), LineStyle),
            (new C.Rectangle2d(P(0, 0), 4, 2), HatchStyle),
            (new C.Circle2d(P(5, 5), 2), new ResolvedStyle()),
            (new Text2d(new C.Frame2d(P(1, 2), new C.Vector2d(0, 1)), "Hi", 2.5, HorizontalJustification.Right, VerticalJustification.Top), new ResolvedStyle()),
            (new LinearDimension2d(P(0, 0), P(10, 0), P(5, 3), new C.Vector2d(1, 0)), new ResolvedStyle { DimensionStyleRef = label.Name }));

        Assert.Equal(5, result.Elements.Count);
        var line = Assert.IsType<CurveElement>(result.Elements[0]);
        Assert.True(line.Geometry[0].IsLinear());
        Near(new Point3d(10, 0, 0), line.Geometry[0].PointAtEnd);
        var a = line.Attributes;
        Assert.Equal(("Walls", Color.Red, 0.5, "STUDIO::Dash_1_1_", 3), (a.LayerPath, a.StrokeColor.Value, a.PlotWeight.Value, a.Linetype, a.DisplayOrder.Value));

        // A hatched closed shape becomes a composite of the hatch followed by its closed outline;
        // 30 degrees appears as π/6 radians.
        var rectangle = Assert.IsType<CompositeElement>(result.Elements[1]);
        var hatch = Assert.IsType<HatchElement>(rectangle.Elements[0]).Geometry[0];
        Assert.Equal((Math.PI / 6, 2d), (hatch.PatternRotation, hatch.PatternScale));
        Assert.True(Assert.IsType<CurveElement>(rectangle.Elements[1]).Geometry[0].IsClosed);
        Assert.Equal("Solid", rectangle.Attributes.HatchPattern);

        // A circle stays a true curve, not a polyline.
        var circle = Assert.IsType<CurveElement>(result.Elements[2]).Geometry[0];
        Assert.False(circle.IsPolyline());
        Near(new Point3d(5, 5, 0), circle.GetBoundingBox(true).Center);

        var text = Assert.IsType<TextEntity>(Assert.IsType<AnnotationElement>(result.Elements[3]).Geometry[0]);
        Assert.Equal(("Hi", 2.5, TextHorizontalAlignment.Right, TextVerticalAlignment.Top), (text.PlainText, text.TextHeight, text.TextHorizontalAlignment, text.TextVerticalAlignment));
        Near(new Point3d(1, 2, 0), text.Plane.Origin);
        // The frame direction (0, 1) becomes the text plane's X axis.
        Near(0, (text.Plane.XAxis - new Vector3d(0, 1, 0)).Length);

        var dimension = Assert.IsType<LinearDimension>(Assert.IsType<AnnotationElement>(result.Elements[4]).Geometry[0]);
        // DimensionStyleRef is resolved by name to the style's Id.
        Assert.Equal(label.Id, dimension.DimensionStyleId);
        // Dimension points are stored in the dimension's own plane, so PointAt maps them back to
        // world for comparison.
        Near(new Point3d(0, 0, 0), dimension.Plane.PointAt(dimension.ExtensionLine1End.X, dimension.ExtensionLine1End.Y));
        Near(new Point3d(10, 0, 0), dimension.Plane.PointAt(dimension.ExtensionLine2End.X, dimension.ExtensionLine2End.Y));
        Near(new Point3d(5, 3, 0), dimension.Plane.PointAt(dimension.DimensionLinePoint.X, dimension.DimensionLinePoint.Y));
    }

    [Fact]
    public void Render_HatchesOnlyClosedOutlinesWithAPattern()
    {
        // Only the third pairing, a closed outline with a pattern, is hatched; an open outline or
        // a missing pattern leaves a plain curve.
        var open = new C.Polyline2d([P(0, 0), P(4, 0), P(4, 4)]);
        var closed = new C.Polyline2d([P(0, 0), P(4, 0), P(4, 4), P(0, 0)]);

        var result = Render((open, HatchStyle), (closed, new ResolvedStyle()), (closed, HatchStyle));

        Assert.IsType<CurveElement>(result.Elements[0]);
        Assert.IsType<CurveElement>(result.Elements[1]);
        Assert.IsType<CompositeElement>(result.Elements[2]);
    }

    [Fact]
    public void RenderedDrawing_BoxTransformAndDuplicate()
    {
        var drawing = Render((new C.Line2d(P(0, 0), P(10, 0)), LineStyle), (new C.Rectangle2d(P(-2, -3), 4, 2), HatchStyle));

        // The rectangle from (−2, −3) of size 4 × 2 gives the minimum; the line ending at (10, 0)
        // gives the maximum.
        var box = drawing.GetBoundingBox(Plane.WorldXY);
        Near(new Point3d(-2, -3, 0), box.Min);
        Near(new Point3d(10, 0, 0), box.Max);

        // Moving the copy 5 up leaves the original at z 0, and its attributes are separate
        // objects, so the duplicate shares no mutable state.
        var copy = drawing.Duplicate();
        copy.Transform(Transform.Translation(new Vector3d(0, 0, 5)));
        Assert.Equal(5, copy.GetBoundingBox(Plane.WorldXY).Min.Z);
        Assert.Equal(0, drawing.GetBoundingBox(Plane.WorldXY).Min.Z);
        Assert.NotSame(((CurveElement)drawing.Elements[0]).Attributes, ((CurveElement)copy.Elements[0]).Attributes);
    }

    [Fact]
    public void RenderedDrawing_DisplayAndBake()
    {
        int walls = Doc.Layers.Add(new Layer { Name = "Walls" });
        var dash = STUDIO_Linetypes.Dash_1_1_;
        var drawing = Render((new C.Line2d(P(0, 0), P(10, 0)), LineStyle), (new C.Rectangle2d(P(0, 0), 4, 2), HatchStyle));

        var pipeline = new DisplayPipeline();
        // The line draws one curve, and the rectangle its hatch before its outline; with DpiScale
        // unset the thickness is 0.5 × 96 / 25.4 ≈ 1.89 pixels.
        drawing.Display(pipeline);
        Assert.Equal(["Curve", "Hatch", "Curve"], pipeline.Calls.Select(c => c.Kind));
        Assert.Equal(Color.Red, pipeline.Calls[0].Pen.Color);
        Near(0.5 * 96 / 25.4, pipeline.Calls[0].Pen.Thickness);
        Assert.Equal(Color.Blue, pipeline.Calls[1].Color);

        var page = Doc.Views.AddPageView("Sheet 1", 297, 210);
        // The given base attributes put all three baked objects on the page's viewport in page
        // space, while style values still come from each element.
        drawing.Bake(new ObjectAttributes { ViewportId = page.MainViewport.Id, Space = ActiveSpace.PageSpace });

        var objects = Doc.Objects.ToList();
        Assert.Equal(3, objects.Count);
        Assert.All(objects, o => Assert.Equal((page.MainViewport.Id, ActiveSpace.PageSpace), (o.Attributes.ViewportId, o.Attributes.Space)));
        var line = objects[0].Attributes;
        Assert.Equal((walls, Color.Red, dash.Index, 0.5, 3), (line.LayerIndex, line.ObjectColor, line.LinetypeIndex, line.PlotWeight, line.DisplayOrder));
        Assert.IsType<Hatch>(objects[1].Geometry);
        Assert.Equal(Color.Blue, objects[1].Attributes.ObjectColor);
        // The hatch takes the fill colour and its outline the stroke colour.
        Assert.Equal(Color.Green, objects[2].Attributes.ObjectColor);
    }
}
