/*
 * Checks the brep helpers: TryToPsub turns a single planar face with holes into a PSub and a
 * world-aligned plane, thinning dense loops only within tolerance; TrimWithBrep keeps curve pieces
 * inside or outside a solid; DrawingUtils builds parallel viewports and silhouettes.
 */
using STUDIO.RhinoCommon.Drawings;
using STUDIO.RhinoCommon.Extensions;
using STUDIO.RhinoCommon.RhinoGeometryExtensions;

namespace STUDIO.RhinoCommon.Tests;

public class BrepTests : DocumentTest
{
    /// <summary>
    /// Builds a closed square spanning min to max on both axes, lying flat at height z.
    /// </summary>
    static Curve Square(double min, double max, double z) =>
        new Rectangle3d(new Plane(new Point3d(0, 0, z), new Vector3d(1, 0, 0), new Vector3d(0, 1, 0)), new Interval(min, max), new Interval(min, max)).ToNurbsCurve();

    /// <summary>
    /// A 10 × 4 × 3 box from the origin: a brep of six surfaces, used both as a solid for trimming
    /// and as a case TryToPsub must reject.
    /// </summary>
    static Brep Block() => Brep.CreateFromBox(new BoundingBox(new Point3d(0, 0, 0), new Point3d(10, 4, 3)));

    [Fact]
    public void TryToPsub_GivesTheOuterLoopAndEachHoleInAWorldAlignedPlane()
    {
        // CreatePlanarBreps nests the 2 to 4 square inside the 0 to 10 one, so the single face
        // gets one hole.
        var brep = Brep.CreatePlanarBreps([Square(0, 10, 3), Square(2, 4, 3)], 0.001)[0];

        Assert.True(brep.TryToPsub(out var psub, out var plane));

        // The plane keeps world X as its X axis and sits at z = 3, so ring coordinates are world
        // XY offset by the plane origin.
        Assert.Equal((1d, 0d, 0d), (plane.X.X, plane.X.Y, plane.X.Z));
        Assert.Equal(3, plane.Origin.Z, 9);
        var face = Assert.Single(psub.Faces);
        var outer = face.OuterRing.GetCycleWithoutTails().Select(e => e.Origin.Location).ToList();
        Assert.Equal(4, outer.Count);
        // Outer ring spans 10 in X; the hole spans 2 in Y.
        Near(10, outer.Max(p => p.X) - outer.Min(p => p.X));
        var hole = Assert.Single(face.InnerRings).GetCycleWithoutTails().Select(e => e.Origin.Location).ToList();
        Assert.Equal(4, hole.Count);
        Near(2, hole.Max(p => p.Y) - hole.Min(p => p.Y));

        // Converting back onto the same plane restores both loops, centred at (5, 5, 3).
        var back = face.ToBrep(plane.ToRhinoPlane());
        Assert.Equal(2, back.Loops.Count);
        Near(new Point3d(5, 5, 3), back.GetBoundingBox(true).Center);
    }

    [Fact]
    public void TryToPsub_KeepsEveryDroppedLoopPointWithinTheTolerance()
    {
        // A shallow parabola, 0.025 deep over 100 units, closed by a straight top.
        var bottom = Enumerable.Range(-50, 101).Select(x => new Point3d(x, 1e-5 * x * x, 0)).ToList();
        // The loop has 103 distinct vertices: 101 along the parabola plus the two top corners,
        // then closes on the first point.
        var loop = new PolylineCurve(bottom.Concat([new Point3d(50, 10, 0), new Point3d(-50, 10, 0), bottom[0]]));

        Assert.True(Brep.CreatePlanarBreps(loop, 0.001)[0].TryToPsub(out var psub, out var plane));

        var ring = psub.Faces[0].OuterRing.GetCycleWithoutTails().Select(e => new Point3d(e.Origin.Location.X, e.Origin.Location.Y, 0)).ToList();
        // Between 6 and 100 ring points means some vertices were dropped, yet the curve was not
        // flattened to the rectangle, since its 0.025 depth exceeds the 0.001 tolerance.
        Assert.InRange(ring.Count, 6, 100);
        // Distance from p to segment ab: projects p onto the line, clamps the parameter to 0..1 so
        // ends count as the nearest point, then measures; for p (0.5, 1), a (0, 0), b (1, 0) this
        // gives 1.
        double Off(Point3d p, Point3d a, Point3d b)
        {
            var d = b - a;
            return (a + d * Math.Clamp(Vector3d.Multiply(p - a, d) / Vector3d.Multiply(d, d), 0, 1) - p).Length;
        }
        // Shifts the input points by the plane origin so they share the ring's coordinates.
        foreach (var p in bottom.Select(b => new Point3d(b.X - plane.Origin.X, b.Y - plane.Origin.Y, 0)))
        {
            // The index wraps with modulo so the last ring point pairs with the first; 1e-9 allows
            // floating-point slack above the 0.001 tolerance.
            Assert.InRange(ring.Select((a, i) => Off(p, a, ring[(i + 1) % ring.Count])).Min(), 0, 0.001 + 1e-9);
        }
    }

    [Fact]
    public void TryToPsub_FalseForABrepOfSeveralSurfaces()
    {
        // The box has six surfaces, so conversion fails and both out values are null.
        Assert.False(Block().TryToPsub(out var psub, out var plane));
        Assert.Null(psub);
        Assert.Null(plane);
    }

    [Fact]
    public void TrimWithBrep_KeepsThePiecesInsideOrOutside()
    {
        // The line runs along x from −5 to 15 at y 2, z 1, crossing the box's x range of 0 to 10.
        var line = new LineCurve(new Point3d(-5, 2, 1), new Point3d(15, 2, 1));

        // The inside piece is x 0 to 10; outside are the two ends, −5 to 0 and 10 to 15.
        var inside = Assert.Single(line.TrimWithBrep(Block(), true));
        Near(new Point3d(0, 2, 1), inside.PointAtStart);
        Near(new Point3d(10, 2, 1), inside.PointAtEnd);
        var outside = line.TrimWithBrep(Block(), false);
        Assert.Equal(2, outside.Count);
        Near(new Point3d(15, 2, 1), outside[1].PointAtEnd);
        // A curve that misses the brep is one piece, kept only as outside.
        var away = new LineCurve(new Point3d(-5, 9, 1), new Point3d(15, 9, 1));
        Assert.Empty(away.TrimWithBrep(Block(), true));
        Assert.Single(away.TrimWithBrep(Block(), false));

        // Along the top face and then down into the box: the piece that leaves the face is inside.
        var bent = new PolylineCurve([new Point3d(-5, 2, 3), new Point3d(5, 2, 3), new Point3d(5, 2, -1)]);
        // The part lying on the top face at z 3 is not kept as inside; only the drop from (5, 2,
        // 3) to the bottom face at z 0 is.
        var down = Assert.Single(bent.TrimWithBrep(Block(), true));
        Near(new Point3d(5, 2, 3), down.PointAtStart);
        Near(new Point3d(5, 2, 0), down.PointAtEnd);
        // Points inside whose ray along (0.5773, 0.3347, 0.7459) meets the top back edge.
        for (double x = 0.5; x <= 5.5; x += 0.5)
        {
            for (double z = 0.25; z <= 2.75; z += 0.25)
            {
                // y is chosen so the ray reaches y 4 exactly as z reaches 3: it takes t = (3 − z)
                // / 0.7459 and rises 0.3347·t; for z 0.25, y ≈ 4 − 1.234 = 2.766. Each 0.2-long
                // segment around p lies fully inside, so one piece must come back.
                var p = new Point3d(x, 4 - 0.3347 * (3 - z) / 0.7459, z);
                Assert.Single(new LineCurve(p - new Vector3d(0.1, 0, 0), p + new Vector3d(0.1, 0, 0)).TrimWithBrep(Block(), true));
            }
        }
    }

    [Fact]
    public void ViewportAndSilhouetteHelpers()
    {
        // The plane's X is world X and its Y is world Z, so its normal is X × Z = (0, −1, 0),
        // which becomes the camera direction with world Z as up.
        var plane = new Plane(new Point3d(1, 2, 3), new Vector3d(1, 0, 0), new Vector3d(0, 0, 1));
        var viewport = DrawingUtils.CreateParallel(plane);
        Assert.True(viewport.IsParallelProjection);
        Assert.Equal((plane.Origin, plane.ZAxis, plane.YAxis), (viewport.CameraLocation, viewport.CameraDirection, viewport.CameraUp));

        // Seen along world Z the box gives one closed outline on z 0 from (0, 0) to (10, 4).
        var outline = Assert.Single(DrawingUtils.GetSilhouette(Block(), Plane.WorldXY));
        Assert.True(outline.IsClosed);
        var box = outline.GetBoundingBox(true);
        Near(new Point3d(0, 0, 0), box.Min);
        Near(new Point3d(10, 4, 0), box.Max);
    }
}
