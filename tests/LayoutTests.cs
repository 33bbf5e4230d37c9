/*
 * Checks LayoutSetup and DetailSetup against a 297 × 210 page named "Sheet 1" holding a top-view
 * detail "Plan" from (10, 10) to (110, 80), 100 mm wide and 70 mm tall, rebuilt for each test.
 */
using Rhino.Display;
using Rhino.FileIO;
using STUDIO.RhinoCommon.Drawings;

namespace STUDIO.RhinoCommon.Tests;

public class LayoutTests : DocumentTest
{
    readonly RhinoPageView _page;
    readonly DetailViewObject _detail;

    public LayoutTests()
    {
        _page = Doc.Views.AddPageView("Sheet 1", 297, 210);
        _detail = _page.AddDetailView("Plan", new Point2d(10, 10), new Point2d(110, 80), DefinedViewportProjection.Top);
    }

    static Rectangle3d Extents(double x, double y) => new(Plane.WorldXY, new Interval(0, x), new Interval(0, y));

    [Fact]
    public void LayoutSetup_UnknownLayoutOrDetailThrows()
    {
        // Unknown layout or detail names are rejected when first looked up.
        Assert.Throws<ArgumentException>(() => new LayoutSetup("No such layout"));
        Assert.Throws<ArgumentException>(() => new LayoutSetup("Sheet 1").AddDetailSetup("No such detail", Extents(1, 1)));
    }

    [Fact]
    public void AddToPDF_PrintsTheFittedDetailsAndUserStringsThenCleansUp()
    {
        var before = Doc.Views.ActiveView;
        var setup = new LayoutSetup("Sheet 1") { DPI = 150, RasterMode = true };
        setup.AddDetailSetup("Plan", Extents(2000, 1000));
        setup.AddUserAttribute("Title", "Plan A");
        // A second value under the same key replaces the first, so only "Plan B" reaches the page.
        setup.AddUserAttribute("Title", "Plan B");
        var pdf = FilePdf.Create();

        setup.AddToPDF(pdf);
        // The duplicate prints an identical page; the 2000 mm width across 100 mm gives a ratio of
        // 0.05.
        setup.Duplicate().AddToPDF(pdf);

        Assert.Equal(2, pdf.Pages.Count);
        foreach (var page in pdf.Pages)
        {
            Assert.Equal(("Sheet 1", 150d, true), (page.PageName, page.Dpi, page.RasterMode));
            Assert.Equal("Plan B", Assert.Single(page.UserStrings).Value);
            Near(0.05, page.DetailRatios["Plan"]);
        }
        // Printing removes the temporary user string from the page viewport and restores the
        // active view.
        Assert.Null(_page.MainViewport.GetUserString("Title"));
        Assert.Same(before, Doc.Views.ActiveView);
    }

    [Fact]
    public void GenerateDetail_CentresAParallelCameraAndFitsTheExtents()
    {
        var viewport = _detail.Viewport;
        var plane = new Plane(new Point3d(0, 0, 5), new Vector3d(1, 0, 0), new Vector3d(0, 1, 0));

        // Extents 1000 × 2000 on a plane at z 5: camera and target sit at the centre (500, 1000,
        // 5), and the construction plane keeps the plane origin.
        new DetailSetup(_detail, new Rectangle3d(plane, new Interval(0, 1000), new Interval(0, 2000))).GenerateDetail();

        Assert.True(viewport.IsParallelProjection);
        Near(new Point3d(500, 1000, 5), viewport.CameraLocation);
        Near(new Point3d(500, 1000, 5), viewport.CameraTarget);
        Near(new Point3d(0, 0, 5), viewport.ConstructionPlane().Origin);
        // The 70 mm tall detail holds the 2000 mm side.
        Near(0.035, _detail.DetailGeometry.PageToModelRatio);

        new DetailSetup(_detail, Extents(2000, 1000)).GenerateDetail();
        // The 100 mm wide detail holds the 2000 mm side.
        Near(0.05, _detail.DetailGeometry.PageToModelRatio);
    }
}
