/*
 * Tests Table, which lays out a CSV header row and its data rows as padded cells with centred
 * texts, and Grid, which arranges rows of curves into cells. A table is built, Generate fills its
 * rectangles, texts and bake objects, and Bake writes them into the document. That can happen in
 * page space if SetView named an existing page view. A grid is set up with its items and options,
 * then Compute runs before its planes, transforms, moved geometry and rectangles are read.
 */
using STUDIO.Core.Export;
using STUDIO.RhinoCommon.Drawings;
using STUDIO.RhinoCommon.Styles;

namespace STUDIO.RhinoCommon.Tests;

public class TableAndGridTests : DocumentTest
{
    /// <summary>
    /// One header row and two data rows of two cells each give six cells. The scale argument lets
    /// one test compare a table against one twice its size.
    /// </summary>
    static Table MakeTable(double scale = 1) => new(new CSVRow(["Name", "Qty"]), [new CSVRow(["Bolt", "12"]), new CSVRow(["Washer", "300"])], "Parts")
    {
        DrawingPlane = Plane.WorldXY,
        Scale = scale
    };

    /// <summary>
    /// The rectangle's corner is at (10, -5), off the origin, so the grid tests can see each item
    /// moved to its cell's centre.
    /// </summary>
    static Curve Rect(double width, double height) =>
        new Rectangle3d(Plane.WorldXY, new Interval(10, 10 + width), new Interval(-5, -5 + height)).ToNurbsCurve();

    [Fact]
    public void Table_LaysOutCellsAroundTheirTextsWithTheHeaderOnTop()
    {
        var table = MakeTable();
        table.Generate();

        // Three rows of two columns give six rectangles and six texts.
        Assert.Equal(6, table.Rectangles.Count);
        Assert.Equal(6, table.TextEntities.Count);
        var cells = table.Rectangles.Select(r => r.GetBoundingBox(true)).ToList();
        var texts = table.TextEntities.Select(t => t.GetBoundingBox(true)).ToList();
        // Standardised: every cell as wide as the widest text plus the padding, and as tall as the tallest.
        Near(texts.Max(b => b.Max.X - b.Min.X) + table.Padding, cells[0].Max.X - cells[0].Min.X);
        Near(texts.Max(b => b.Max.Y - b.Min.Y) + table.Padding, cells[0].Max.Y - cells[0].Min.Y);
        Assert.All(cells, c => Near(cells[0].Max.X - cells[0].Min.X, c.Max.X - c.Min.X));
        // Each text is centred in its cell; the header's cells are above the data's.
        for (int i = 0; i < 6; i++)
        {
            Near(cells[i].Center, texts[i].Center);
        }
        // At scale 1 the text height is 0.08.
        Assert.Equal(0.08, table.TextEntities[0].TextHeight);
        // Cells come row by row with the header first: 0 and 1 are the header, 2 and 3 the Bolt
        // row, 4 and 5 the Washer row. Each row sits on or above the next, within 1e-9.
        Assert.True(cells[0].Min.Y >= cells[2].Max.Y - 1e-9 && cells[2].Min.Y >= cells[4].Max.Y - 1e-9);
    }

    [Fact]
    public void Table_OnAPageViewBakesInPageSpaceOnItsOwnLayers()
    {
        var page = Doc.Views.AddPageView("Sheet 1", 297, 210);
        var table = MakeTable();
        // An unknown view name is refused. The name of an existing page view is accepted.
        Assert.False(table.SetView("No such view"));
        Assert.True(table.SetView("Sheet 1"));
        // After Generate the count is two, and the scaling test finds texts in the second entry,
        // so Generate rebuilds the list instead of keeping this empty entry.
        table.AddBakeObject([], new ObjectAttributes());
        table.Generate();
        Assert.Equal(2, table.BakeObjects.Count);
        Assert.Equal((page.ActiveViewport.Id, ActiveSpace.PageSpace), (table.GridAttributes.ViewportId, table.GridAttributes.Space));

        table.Bake();

        // Baking makes "Table_" plus the table's name under the drawings layer, with Grid and Text
        // sublayers.
        int grid = Doc.Layers.FindByFullPath("STUDIO::Drawings::Table_Parts::Grid", -1);
        int text = Doc.Layers.FindByFullPath("STUDIO::Drawings::Table_Parts::Text", -1);
        Assert.True(grid >= 0 && text >= 0);
        var objects = Doc.Objects.ToList();
        // Twelve objects are the six cell rectangles and six texts. Each is named after the table
        // and placed on the page's viewport.
        Assert.Equal(12, objects.Count);
        Assert.All(objects, o => Assert.Equal((o.Geometry is TextEntity ? text : grid, "Parts", ActiveSpace.PageSpace, page.ActiveViewport.Id),
            (o.Attributes.LayerIndex, o.Attributes.Name, o.Attributes.Space, o.Attributes.ViewportId)));
    }

    [Fact]
    public void Table_ScaleDuplicateTransformAndBox()
    {
        var single = MakeTable();
        single.Generate();
        var doubled = MakeTable(2);
        doubled.Generate();

        var box = single.GetBoundingBox(Plane.WorldXY);
        var scaledBox = doubled.GetBoundingBox(Plane.WorldXY);
        Near(2 * (box.Max.X - box.Min.X), scaledBox.Max.X - scaledBox.Min.X);
        // At scale 2 the text height is 0.125, not twice 0.08, while the box width above still
        // doubles.
        Assert.Equal(0.125, ((TextEntity)doubled.BakeObjects[1].Item1.Last()).TextHeight);

        // Moving the duplicate leaves the original's box where it was, so the two do not share
        // geometry.
        var copy = single.Duplicate();
        copy.Transform(Transform.Translation(new Vector3d(100, 0, 0)));
        Near(box.Min.X + 100, copy.GetBoundingBox(Plane.WorldXY).Min.X);
        Near(box.Min.X, single.GetBoundingBox(Plane.WorldXY).Min.X);
    }

    [Fact]
    public void Grid_StandardisedCellsFromTheOriginWithItemsCentred()
    {
        var grid = new Grid([[Rect(2, 1), Rect(4, 1)], [Rect(2, 3)]]) { Padding = 1 };
        grid.Compute();

        // Every cell is 4 + 1 wide and 3 + 1 tall; rows go up from the grid plane.
        var planes = grid.GetGridPlanes();
        Assert.Equal([2, 1], planes.Select(r => r.Count));
        // The first column is 5 wide and the first row 4 tall, so the first cell's centre is (2.5,
        // 2). The next column adds 5 to x, and the next row adds 4 to y.
        Near(new Point3d(2.5, 2, 0), planes[0][0].Origin);
        Near(new Point3d(7.5, 2, 0), planes[0][1].Origin);
        Near(new Point3d(2.5, 6, 0), planes[1][0].Origin);

        var moved = grid.GetOrientedGeometry();
        // The 4 by 1 rectangle, centred at (12, -4.5), is moved to its cell's centre at (7.5, 2).
        Near(new Point3d(7.5, 2, 0), moved[0][1].GetBoundingBox(true).Center);
        var item = Rect(4, 1);
        item.Transform(grid.GetTransformationGrid()[0][1]);
        Near(new Point3d(7.5, 2, 0), item.GetBoundingBox(true).Center);

        var row = grid.GetRowBoundingRectangle(0);
        // Row 0 spans two 5-wide cells, giving 10 across and 4 tall.
        Near(10, row.Width);
        Near(4, row.Height);
    }

    [Fact]
    public void Grid_FittedColumnsCentredTopToBottom()
    {
        // Builds the same two rows with only the vertical alignment varying.
        Grid Make(GridVerticalAlignment alignment)
        {
            var made = new Grid([[Rect(2, 1), Rect(4, 1)], [Rect(2, 3)]])
            {
                Padding = 1,
                StandardizeColumns = false,
                StandardizeRows = false,
                HorizontalAlignment = GridHorizontalAlignment.Center,
                VerticalAlignment = alignment,
                TopToBottom = true
            };
            made.Compute();
            return made;
        }
        var grid = Make(GridVerticalAlignment.Bottom);

        // Columns 2 + 1 and 4 + 1 wide centred on the origin; rows 1 + 1 and 3 + 1 tall, the first on top.
        var planes = grid.GetGridPlanes();
        // Column widths 3 and 5 total 8, centred from -4 to 4, giving centres at -2.5 and 1.5. Row
        // heights 2 and 4 stack upward from 0, and the first row takes 4 to 6, so its centre is 5.
        Near(new Point3d(-2.5, 5, 0), planes[0][0].Origin);
        Near(new Point3d(1.5, 5, 0), planes[0][1].Origin);
        Near(new Point3d(-2.5, 2, 0), planes[1][0].Origin);
        // Each cell fits its own column and row, so this one is 5 wide and only 2 tall.
        Assert.Equal((5, 2), (grid.GridRectangles[0][1].Width, grid.GridRectangles[0][1].Height));

        // Aligned at the top, the same rows hang below the grid plane.
        var top = Make(GridVerticalAlignment.Top).GetGridPlanes();
        // Rows now stack downward from 0: the first row spans 0 to -2 with centre -1, and the
        // second spans -2 to -6 with centre -4.
        Near(new Point3d(-2.5, -1, 0), top[0][0].Origin);
        Near(new Point3d(-2.5, -4, 0), top[1][0].Origin);
    }
}
