// Plays the host plug-in's part on the Rhino stand-in: runs the library's main flows once and
// prints what came back.
using System.Drawing;
using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using STUDIO.Core.Drawings;
using STUDIO.Core.Drawings.Objects;
using STUDIO.Core.Drawings.Style;
using STUDIO.Core.Export;
using STUDIO.RhinoCommon.Drawings;
using STUDIO.RhinoCommon.Extensions;
using STUDIO.RhinoCommon.RhinoGeometryExtensions;
using C = STUDIO.Core.Geometry;

// 1. A fresh document with a page layout "Sheet 1" holding a detail "Plan".
var doc = RhinoDoc.CreateHeadless(null);
// Baking adds objects through RhinoDoc.ActiveDoc, so the headless document must be made active
// before anything is baked.
RhinoDoc.ActiveDoc = doc;
var page = doc.Views.AddPageView("Sheet 1", 297, 210);
// The detail's two corners are page coordinates on the 297 by 210 page.
var detail = page.AddDetailView("Plan", new Point2d(10, 10), new Point2d(150, 110), DefinedViewportProjection.Top);

// 2. A small core drawing rendered into Rhino elements and baked.
var drawing = new Drawing();
var stroke = new ResolvedStyle { StrokeColor = Color.DarkRed, StrokeWidth = 0.35 };
drawing.Elements.Add(new DrawingElement(new C.Line2d(new(0, 0), new(4000, 0)), stroke));
// The lower-left corner is (500, 500), so the outline runs to (1700, 1300).
drawing.Elements.Add(new DrawingElement(new C.Rectangle2d(new(500, 500), 1200, 800),
    new ResolvedStyle { StrokeColor = Color.Black, FillColor = Color.LightGray, HatchPattern = "Solid" }));
// The frame's X axis (1, 0) keeps the text horizontal. Centre justification on both axes asks for
// the text to be centred on the frame origin (1100, 1500).
drawing.Elements.Add(new DrawingElement(new Text2d(new C.Frame2d(new(1100, 1500), new(1, 0)), "Room 1", 150,
    HorizontalJustification.Center, VerticalJustification.Center), stroke));
// Measures the 4000-unit span of the line from (0,0) to (4000,0) along X, with the dimension line
// through a point 400 below it.
drawing.Elements.Add(new DrawingElement(new LinearDimension2d(new(0, 0), new(4000, 0), new(2000, -400), new(1, 0)), stroke));
var rendered = RhinoDrawingRenderer.Render(drawing);
// A null argument asks for model space placement.
rendered.Bake(null);
Console.WriteLine($"Rendered {rendered.Elements.Count} elements: {string.Join(", ", rendered.Elements.Select(e => e.GetType().Name))}");

// 3. A table of a header and three rows on the page.
var table = new Table(new CSVRow(["Room", "Area"]),
    [new CSVRow(["Room 1", "0.96"]), new CSVRow(["Hall", "12.5"]), new CSVRow(["Store", "3.2"])], "Rooms")
{
    DrawingPlane = new Plane(new Point3d(200, 180, 0), new Vector3d(1, 0, 0), new Vector3d(0, 1, 0)),
    Scale = 40
};
table.SetView("Sheet 1");
table.Generate();
table.Bake();
Console.WriteLine("Table cells at scale 1:40 (width x height):");
// Each object in the first BakeObjects entry's Item1 is measured by its accurate bounding box. The
// printed width and height are that box's extents on X and Y.
foreach (var cell in table.BakeObjects[0].Item1)
{
    var box = cell.GetBoundingBox(true);
    Console.WriteLine($"  {box.Max.X - box.Min.X:0.###} x {box.Max.Y - box.Min.Y:0.###} at ({box.Center.X:0.##}, {box.Center.Y:0.##})");
}

Console.WriteLine("Document objects by layer:");
// Objects are grouped by the full path of the layer that their attributes' LayerIndex points to.
foreach (var group in doc.Objects.GroupBy(o => doc.Layers[o.Attributes.LayerIndex].FullPath))
{
    // The object's own colour is printed only when it takes its colour from its attributes;
    // otherwise "by layer" is shown. Space tells model or page placement.
    Console.WriteLine($"  {group.Key}: " + string.Join(", ", group.Select(o =>
        $"{o.Geometry.GetType().Name} {(o.Attributes.ColorSource == ObjectColorSource.ColorFromObject ? o.Attributes.ObjectColor.Name : "by layer")} ({o.Attributes.Space})")));
}

// 4. The layout with the detail fitted to the drawing's extents and a user string, to PDF.
var layout = new LayoutSetup("Sheet 1") { DPI = 200 };
// The rectangle spans 5000 by 3500 model units, from (-500,-1000) to (4500,2500). That encloses
// the line, the rectangle, the text and the dimension, including the dimension line at y = -400.
layout.AddDetailSetup("Plan", new Rectangle3d(Plane.WorldXY, new Interval(-500, 4500), new Interval(-1000, 2500)));
layout.AddUserAttribute("Title", "Ground floor");
var pdf = FilePdf.Create();
layout.AddToPDF(pdf);
var viewport = detail.Viewport;
Console.WriteLine($"Detail 'Plan': page/model {detail.DetailGeometry.PageToModelRatio:0.#####}, parallel {viewport.IsParallelProjection}, " +
    $"camera {viewport.CameraLocation} -> {viewport.CameraTarget}");
foreach (var p in pdf.Pages)
{
    Console.WriteLine($"PDF page '{p.PageName}' at {p.Dpi} dpi, raster {p.RasterMode}, user strings " +
        string.Join(", ", p.UserStrings.Select(u => $"{u.Key}={u.Value}")) + ", detail scales " +
        string.Join(", ", p.DetailRatios.Select(d => $"{d.Key}={d.Value:0.#####}")));
}
// Prints "(removed)" when GetUserString returns null, that is, when the Title string is no longer
// on the page's main viewport.
Console.WriteLine($"Title after printing: '{page.MainViewport.GetUserString("Title") ?? "(removed)"}', active view '{doc.Views.ActiveView.MainViewport.Name}'");

// 5. A planar brep with one hole to a subdivision and back.
Curve Square(double min, double max) =>
    new Rectangle3d(Plane.WorldXY, new Interval(min, max), new Interval(min, max)).ToNurbsCurve();
// The squares 0–10 and 3–6 are nested, so the smaller one becomes a hole of a single planar brep;
// [0] takes the first brep returned.
var brep = Brep.CreatePlanarBreps([Square(0, 10), Square(3, 6)], doc.ModelAbsoluteTolerance)[0];
// The reference plane returned with the subdivision is converted back to a Rhino plane and passed
// to ToBrep below, to rebuild the face on it.
if (brep.TryToPsub(out var psub, out var referencePlane))
{
    var face = psub.Faces[0];
    // Counts the half-edges walked once around the outer ring, with tails (edges whose twin is in
    // the same ring) left out.
    Console.WriteLine($"Subdivision: outer ring of {face.OuterRing.GetCycleWithoutTails().Count()} edges, {face.InnerRings.Count} hole(s)");
    var back = face.ToBrep(referencePlane.ToRhinoPlane());
    foreach (var loop in back.Loops)
    {
        // Each loop's 3D curve is read as a polyline so that its corner points can be printed.
        loop.To3dCurve().TryGetPolyline(out var polyline);
        Console.WriteLine($"  {loop.LoopType} loop: {string.Join(" ", polyline.Select(pt => $"({pt.X:0.##},{pt.Y:0.##})"))}");
    }
}
