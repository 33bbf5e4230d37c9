/*
 * Checks how RhinoDrawingAttributes turns stored names, colours and weights into document
 * resources: lookups with their fallbacks, conversion to ObjectAttributes for a RenderRole, and
 * pen building through DrawingUtils.MakePen.
 */
using System.Drawing;
using Rhino.Display;
using STUDIO.RhinoCommon.Drawings;
using STUDIO.RhinoCommon.Styles;

namespace STUDIO.RhinoCommon.Tests;

public class AttributeTests : DocumentTest
{
    [Fact]
    public void Lookups_FindNamedEntriesAndFallBackForUnknownOrEmptyNames()
    {
        var dash = STUDIO_Linetypes.Dash_1_1_;
        var label = STUDIO_DimensionStyles.MemberLabel;
        // Assert.Same requires each lookup to return the very instance, not an equal copy.
        var found = new RhinoDrawingAttributes { Linetype = dash.Name, DimensionStyle = label.Name, HatchPattern = "Solid" };
        Assert.Same(dash, found.GetLineType());
        Assert.Same(label, found.GetDimensionStyle());
        Assert.Same(Doc.HatchPatterns.FindName("Solid"), found.GetHatchPattern());

        // An unknown name and a null name must take the same fallback: linetype "Continuous", and
        // the first dimension style and first hatch pattern in the document.
        foreach (var name in new[] { "unknown", null })
        {
            var fallback = new RhinoDrawingAttributes { Linetype = name, DimensionStyle = name, HatchPattern = name };
            Assert.Equal("Continuous", fallback.GetLineType().Name);
            Assert.Same(Doc.DimStyles.First(), fallback.GetDimensionStyle());
            Assert.Same(Doc.HatchPatterns.First(), fallback.GetHatchPattern());
        }
    }

    [Fact]
    public void ToObjectAttributes_PicksColourByRoleAndFallsBackForUnknownNames()
    {
        // The layer must exist before conversion so LayerPath "Walls" can resolve; the returned
        // index is what LayerIndex must equal.
        int walls = Doc.Layers.Add(new Layer { Name = "Walls" });
        var dash = STUDIO_Linetypes.Dash_1_1_;
        var both = new RhinoDrawingAttributes { StrokeColor = Color.Red, FillColor = Color.Blue, LayerPath = "Walls", Linetype = dash.Name, PlotWeight = 0.35, DisplayOrder = 2 };

        // With both colours set, the fill role takes FillColor for object and plot colour, and
        // given values switch linetype and plot weight sources to the object.
        var fill = both.ToObjectAttributes(RenderRole.Fill);
        Assert.Equal((Color.Blue, Color.Blue, walls, dash.Index, 0.35, 2), (fill.ObjectColor, fill.PlotColor, fill.LayerIndex, fill.LinetypeIndex, fill.PlotWeight, fill.DisplayOrder));
        Assert.Equal((ObjectLinetypeSource.LinetypeFromObject, ObjectPlotWeightSource.PlotWeightFromObject), (fill.LinetypeSource, fill.PlotWeightSource));
        Assert.Equal(Color.Red, both.ToObjectAttributes(RenderRole.Stroke).ObjectColor);
        // When only one colour is set, either role falls back to it.
        Assert.Equal(Color.Blue, new RhinoDrawingAttributes { FillColor = Color.Blue }.ToObjectAttributes(RenderRole.Stroke).ObjectColor);
        Assert.Equal(Color.Red, new RhinoDrawingAttributes { StrokeColor = Color.Red }.ToObjectAttributes(RenderRole.Fill).ObjectColor);

        // An unresolvable layer path gives the current layer, no colour gives black, and an
        // unknown linetype leaves both sources at their defaults.
        var unknown = new RhinoDrawingAttributes { LayerPath = "No::Such", Linetype = "unknown" }.ToObjectAttributes(RenderRole.Stroke);
        var defaults = new ObjectAttributes();
        Assert.Equal((Doc.Layers.CurrentLayerIndex, Color.Black, defaults.LinetypeSource, defaults.PlotWeightSource), (unknown.LayerIndex, unknown.ObjectColor, unknown.LinetypeSource, unknown.PlotWeightSource));
    }

    [Fact]
    public void MakePen_ThicknessFollowsPlotWeightNeverUnderOnePixel()
    {
        var dash = STUDIO_Linetypes.Dash_1_1_;
        var pen = DrawingUtils.MakePen(new RhinoDrawingAttributes { StrokeColor = Color.Red, PlotWeight = 0.5, Linetype = dash.Name }, new DisplayPipeline { DpiScale = 2 });
        Assert.Equal((Color.Red, CoordinateSystem.Screen, dash), (pen.Color, pen.ThicknessSpace, pen.Linetype));
        // Plot weight in millimetres becomes pixels at 96 per inch times DpiScale: 0.5 × 2 × 96 /
        // 25.4 ≈ 7.5591.
        Assert.Equal(0.5 * 2 * 96 / 25.4, pen.Thickness, 4);

        // With no plot weight and a null pipeline the thickness is exactly one pixel.
        Assert.Equal(1, DrawingUtils.MakePen(new RhinoDrawingAttributes(), null).Thickness);
    }
}
