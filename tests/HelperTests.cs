/*
 * Checks the geometry helper extensions on boxes, rectangles, planes, intervals, meshes and
 * polyline curves, each with small axis-aligned inputs whose expected numbers follow directly from
 * their sizes.
 */
using STUDIO.RhinoCommon.RhinoGeometryExtensions;

namespace STUDIO.RhinoCommon.Tests;

public class HelperTests : DocumentTest
{
    /// <summary>
    /// A 10 × 4 × 2 box from the origin, centred at (5, 2, 1).
    /// </summary>
    static readonly Box Block = new(Plane.WorldXY, new Interval(0, 10), new Interval(0, 4), new Interval(0, 2));

    static Rectangle3d Rect(double x0, double x1, double y0, double y1) => new(Plane.WorldXY, new Interval(x0, x1), new Interval(y0, y1));

    [Fact]
    public void BoxHelpers()
    {
        // The plane moves to the box centre and each interval recentres, X 0..10 becoming −5..5,
        // so the box stays in place.
        var centred = Block.MovePlaneToCenter();
        Near(new Point3d(5, 2, 1), centred.Plane.Origin);
        Assert.Equal((-5d, 5d), (centred.X.T0, centred.X.T1));
        Near(Block.Center, centred.Center);

        // With true each face plane sits at its face centre, for example the top at z 2.
        Near(new Point3d(5, 2, 2), Block.GetTopPlane(true).Origin);
        Near(new Point3d(5, 2, 0), Block.GetBottomPlane(true).Origin);
        Near(new Point3d(5, 0, 1), Block.GetFrontPlane(true).Origin);
        Near(new Point3d(5, 4, 1), Block.GetBackPlane(true).Origin);
        Near(new Point3d(10, 2, 1), Block.GetRightPlane(true).Origin);
        Near(new Point3d(0, 2, 1), Block.GetLeftPlane(true).Origin);
        // The front face plane points outward along −Y.
        Near(0, (centred.GetFrontPlane().ZAxis - new Vector3d(0, -1, 0)).Length);
        Assert.Equal(6, Block.GetAllPlanes(true).Select(p => p.Origin).Distinct().Count());

        // Relative to WorldXY the left plane's normal lies along ±X.
        var (left, right) = Block.GetRelativeLeftAndRightPlanes(Plane.WorldXY);
        Near(0, Math.Abs(left.ZAxis.X) - 1);
        Assert.NotNull(Block.GetRelativeFrontAndBackPlanes(Plane.WorldXY));
        var turned = new Plane(new Point3d(0, 0, 0), new Vector3d(1, 1, 0), new Vector3d(-1, 1, 0));
        // A plane turned 45 degrees matches no box face pair, so both calls return null.
        Assert.Null(Block.GetRelativeLeftAndRightPlanes(turned));
        Assert.Null(Block.GetRelativeFrontAndBackPlanes(turned));

        var curves = new GeometryBase[] { Rect(0, 1, 0, 1).ToNurbsCurve(), Rect(3, 5, -2, 0).ToNurbsCurve() };
        var union = BoxExtensions.GetBoundingBox(Plane.WorldXY, curves);
        // The union of the two curve boxes spans x 0 to 5 and y −2 to 1.
        Assert.Equal((0d, 5d, -2d, 1d), (union.X.T0, union.X.T1, union.Y.T0, union.Y.T1));
    }

    [Fact]
    public void RectangleHelpers()
    {
        var curves = new GeometryBase[] { Rect(0, 1, 0, 1).ToNurbsCurve(), Rect(3, 5, -2, 0).ToNurbsCurve() };
        var one = RectangleExtensions.GetBoundingRectangle(Plane.WorldXY, curves[1]);
        Assert.Equal((2d, 2d), (one.Width, one.Height));
        var turned = new Plane(new Point3d(1, 1, 0), new Vector3d(0, 1, 0), new Vector3d(-1, 0, 0));
        // Placed in a frame whose X is world Y, the rectangle around the 3..5 × −2..0 curve still
        // centres at world (4, −1, 0).
        Near(new Point3d(4, -1, 0), RectangleExtensions.GetBoundingRectangle(turned, curves[1]).Center);
        var all = RectangleExtensions.GetBoundingRectangle(Plane.WorldXY, curves);
        Assert.Equal((5d, 3d), (all.Width, all.Height));
        var joined = RectangleExtensions.GetBoundingRectangle(Plane.WorldXY, [Rect(0, 1, 0, 1), Rect(3, 5, -2, 0)]);
        // The rectangle overload joins 0..1 × 0..1 and 3..5 × −2..0 into one centred at (2.5,
        // −0.5).
        Near(new Point3d(2.5, -0.5, 0), joined.Center);

        var rectangle = Rect(2, 6, 0, 2);
        Near(new Point3d(4, 1, 0), rectangle.GetCenterPlane().Origin);
        // Left and right planes take their x from the rectangle's edges and keep y at the plane
        // origin, while top and bottom take their y from the edges and keep x at 0.
        Near(new Point3d(2, 0, 0), rectangle.GetLeftPlane().Origin);
        Near(new Point3d(6, 0, 0), rectangle.GetRightPlane().Origin);
        Near(new Point3d(0, 2, 0), rectangle.GetTopPlane().Origin);
        Near(new Point3d(0, 0, 0), rectangle.GetBottomPlane().Origin);
        // Passing true gives origin (0, 0, 0) here instead of (2, 0, 0).
        Near(new Point3d(0, 0, 0), rectangle.GetLeftPlane(true).Origin);
    }

    [Fact]
    public void PlaneAndIntervalHelpers()
    {
        var plane = Plane.WorldXY;
        // The XZ plane's normal is −Y and the YZ plane's is +X.
        Near(0, (plane.GetRelativeXZPlane().ZAxis - new Vector3d(0, -1, 0)).Length);
        Near(0, (plane.GetRelativeYZPlane().ZAxis - new Vector3d(1, 0, 0)).Length);
        // The X axis follows the given vector, normalised, so (0, 5, 0) gives (0, 1, 0).
        Near(0, (plane.GetAlignedPlane(new Vector3d(0, 5, 0)).XAxis - new Vector3d(0, 1, 0)).Length);
        Near(0, (plane.GetAlignedPlane(new Vector3d(-1, 0, 0)).XAxis - new Vector3d(-1, 0, 0)).Length);
        // Flipping X also flips the normal, since Z = X × Y.
        var flipped = plane.FlipX();
        Assert.Equal((-1d, -1d), (flipped.XAxis.X, flipped.ZAxis.Z));

        Assert.Equal((-2d, 2d), (IntervalExtensions.Centered(4).T0, IntervalExtensions.Centered(4).T1));
        // 15 lies halfway through 10..20; parameter 0.2 gives 10 + 0.2 × 10 = 12; remapping 15 to
        // 0..100 gives 50.
        Assert.Equal(0.5, new Interval(10, 20).GetParameterAt(15));
        Assert.Equal(12, new Interval(10, 20).GetNumberAtParameter(0.2), 9);
        Assert.Equal(50, IntervalExtensions.Remap(15, new Interval(10, 20), new Interval(0, 100)));
        Assert.Equal(new Point3d(1, 2, 0), new Point2d(1, 2).ToPoint3d());
    }

    [Fact]
    public void MeshAndPolylineCurveHelpers()
    {
        var square = new Polyline([new Point3d(0, 0, 0), new Point3d(4, 0, 0), new Point3d(4, 4, 0), new Point3d(0, 4, 0), new Point3d(0, 0, 0)]);
        var edges = Mesh.CreateFromClosedPolyline(square).GetHardEdges();
        // Only the four outer edges of the triangulated square count as hard, each 4 long, 16 in
        // total.
        Assert.Equal(4, edges.Count);
        Assert.Equal(16, edges.Sum(e => (e.To - e.From).Length), 9);

        var curve = square.ToPolylineCurve();
        Assert.Equal(square, curve.GetPoints());
        // Segment 1 runs from (4, 0) to (4, 4); true normalises it, and index 4 is past the last
        // of the four segments.
        Assert.Equal(new Vector3d(0, 4, 0), curve.GetSegmentVector(1));
        Assert.Equal(new Vector3d(0, 1, 0), curve.GetSegmentVector(1, true));
        Assert.Throws<ArgumentException>(() => curve.GetSegmentVector(4));
    }
}
