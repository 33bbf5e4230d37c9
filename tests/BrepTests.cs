using STUDIO.RhinoCommon.Drawings;
using STUDIO.RhinoCommon.Extensions;
using STUDIO.RhinoCommon.RhinoGeometryExtensions;

namespace STUDIO.RhinoCommon.Tests;

public class BrepTests : DocumentTest
{
    static Curve Square(double min, double max, double z) =>
        new Rectangle3d(new Plane(new Point3d(0, 0, z), new Vector3d(1, 0, 0), new Vector3d(0, 1, 0)), new Interval(min, max), new Interval(min, max)).ToNurbsCurve();

    static Brep Block() => Brep.CreateFromBox(new BoundingBox(new Point3d(0, 0, 0), new Point3d(10, 4, 3)));

    [Fact]
    public void TryToPsub_GivesTheOuterLoopAndEachHoleInAWorldAlignedPlane()
    {
        var brep = Brep.CreatePlanarBreps([Square(0, 10, 3), Square(2, 4, 3)], 0.001)[0];

        Assert.True(brep.TryToPsub(out var psub, out var plane));

        Assert.Equal((1d, 0d, 0d), (plane.X.X, plane.X.Y, plane.X.Z));
        Assert.Equal(3, plane.Origin.Z, 9);
        var face = Assert.Single(psub.Faces);
        var outer = face.OuterRing.GetCycleWithoutTails().Select(e => e.Origin.Location).ToList();
        Assert.Equal(4, outer.Count);
        Near(10, outer.Max(p => p.X) - outer.Min(p => p.X));
        var hole = Assert.Single(face.InnerRings).GetCycleWithoutTails().Select(e => e.Origin.Location).ToList();
        Assert.Equal(4, hole.Count);
        Near(2, hole.Max(p => p.Y) - hole.Min(p => p.Y));

        var back = face.ToBrep(plane.ToRhinoPlane());
        Assert.Equal(2, back.Loops.Count);
        Near(new Point3d(5, 5, 3), back.GetBoundingBox(true).Center);
    }

    [Fact]
    public void TryToPsub_FalseForABrepOfSeveralSurfaces()
    {
        Assert.False(Block().TryToPsub(out var psub, out var plane));
        Assert.Null(psub);
        Assert.Null(plane);
    }

    [Fact]
    public void TrimWithBrep_KeepsThePiecesInsideOrOutside()
    {
        var line = new LineCurve(new Point3d(-5, 2, 1), new Point3d(15, 2, 1));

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
    }

    [Fact]
    public void ViewportAndSilhouetteHelpers()
    {
        var plane = new Plane(new Point3d(1, 2, 3), new Vector3d(1, 0, 0), new Vector3d(0, 0, 1));
        var viewport = DrawingUtils.CreateParallel(plane);
        Assert.True(viewport.IsParallelProjection);
        Assert.Equal((plane.Origin, plane.ZAxis, plane.YAxis), (viewport.CameraLocation, viewport.CameraDirection, viewport.CameraUp));

        var outline = Assert.Single(DrawingUtils.GetSilhouette(Block(), Plane.WorldXY));
        Assert.True(outline.IsClosed);
        var box = outline.GetBoundingBox(true);
        Near(new Point3d(0, 0, 0), box.Min);
        Near(new Point3d(10, 4, 0), box.Max);
    }
}
