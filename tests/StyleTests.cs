/*
 * Checks that the studio's dimension style, layers and dash linetype are added to the test
 * document when first read, handed back on later reads without adding again, and carry the
 * expected settings. Each test reads a static member or helper from the Styles namespace, then
 * checks the document's own tables to see what was really added.
 */
using STUDIO.RhinoCommon.Styles;

namespace STUDIO.RhinoCommon.Tests;

public class StyleTests : DocumentTest
{
    [Fact]
    public void DimensionStyles_AreMadeOnceWithTheirSettings()
    {
        // Counted before MemberLabel is first read, so the closing assertion can require exactly
        // two new styles: the label and its one scaled copy.
        int count = Doc.DimStyles.Count();
        var label = STUDIO_DimensionStyles.MemberLabel;
        Assert.Same(label, STUDIO_DimensionStyles.MemberLabel);
        Assert.Equal(("STUDIO::MemberLabel", 0.125, 24d, true), (label.Name, label.TextHeight, label.DimensionScale, label.DrawTextMask));
        Assert.Equal((TextHorizontalAlignment.Left, TextVerticalAlignment.Bottom), (label.TextHorizontalAlignment, label.TextVerticalAlignment));

        // A factor of 2 doubles the text height from 0.125 to 0.25, keeps DimensionScale at 24 and
        // appends "::SCALE_2" to the name.
        var scaled = STUDIO_DimensionStyles.ScaleDimStyle(label, 2);
        Assert.Equal(("STUDIO::MemberLabel::SCALE_2", 0.25, 24d), (scaled.Name, scaled.TextHeight, scaled.DimensionScale));
        Assert.NotEqual(label.Id, scaled.Id);
        // Asking again with the same factor returns the same object and adds no third style.
        Assert.Same(scaled, STUDIO_DimensionStyles.ScaleDimStyle(label, 2));
        Assert.Equal(count + 2, Doc.DimStyles.Count());
    }

    [Fact]
    public void Layers_NestUnderStudioAndAreFoundAgain()
    {
        var drawings = STUDIO_Layers.DrawingsLayer;
        Assert.Equal("STUDIO::Drawings", drawings.FullPath);
        // The drawings layer's parent is the StudFinder layer, and its full path shows that layer
        // is named "STUDIO".
        Assert.Equal(STUDIO_Layers.StudFinderLayer.Id, drawings.ParentLayerId);

        var attributes = new ObjectAttributes { ObjectColor = System.Drawing.Color.Red, PlotWeight = 0.7 };
        var plans = STUDIO_Layers.GetLayer("Plans", drawings, attributes);
        Assert.Equal(("STUDIO::Drawings::Plans", System.Drawing.Color.Red, 0.7), (plans.FullPath, plans.Color, plans.PlotWeight));
        // Counted after Plans exists, so the lookup below must find it again under the same parent
        // and add nothing.
        int count = Doc.Layers.Count;
        Assert.Equal(plans.Index, STUDIO_Layers.GetLayer("Plans", STUDIO_Layers.DrawingsLayer).Index);
        Assert.Equal(count, Doc.Layers.Count);
        // With no parent the layer sits at the root, and its full path is just its name.
        var top = STUDIO_Layers.GetLayer("Top");
        Assert.Equal(("Top", top.Index), (top.FullPath, Doc.Layers.FindByFullPath("Top", -1)));
    }

    [Fact]
    public void Dash_IsMadeOnceAsOneUnitDrawnAndOneBlank()
    {
        var dash = STUDIO_Linetypes.Dash_1_1_;
        Assert.Same(dash, STUDIO_Linetypes.Dash_1_1_);
        Assert.Equal(dash.Index, Doc.Linetypes.Find("STUDIO::Dash_1_1_"));
        Assert.Equal(2, dash.SegmentCount);
        // Each segment gives its length and whether it is drawn (true) or blank.
        dash.GetSegment(0, out double drawn, out bool solid);
        dash.GetSegment(1, out double blank, out bool gap);
        Assert.Equal((1d, true, 1d, false), (drawn, solid, blank, gap));
    }
}
