/*
 * Checks conversions between RhinoCommon types and the core geometry types aliased as C: value
 * types and transforms round trip, curves convert by kind, units map one to one, and polygons,
 * PSub faces and Text2d are placed onto a Rhino plane. Kinds with no mapping throw
 * NotImplementedException.
 */
using STUDIO.Core.Drawings.Objects;
using STUDIO.Core.Geometry.Subdivision;
using STUDIO.Core.Geometry.Units;
using STUDIO.RhinoCommon.Extensions;
using C = STUDIO.Core.Geometry;

namespace STUDIO.RhinoCommon.Tests;

public class ConversionTests : DocumentTest
{
    /// <summary>
    /// A curve type that no conversion recognises, so ToRhinoCurve must throw.
    /// </summary>
    sealed class OtherCurve : C.ICurve
    {
        public C.Point3d Start => default;
        public C.Point3d End => default;
    }

    /// <summary>
    /// Closed square: five points, the last repeating the first.
    /// </summary>
    static C.Polygon Square(double min, double max) =>
        new([new(min, min), new(max, min), new(max, max), new(min, max), new(min, min)]);

    /// <summary>
    /// Origin (1, 2, 3) with X along world Y and Y along world Z, so a local (u, v) lands at world
    /// (1, 2 + u, 3 + v).
    /// </summary>
    static readonly Plane Tilted = new(new Point3d(1, 2, 3), new Vector3d(0, 1, 0), new Vector3d(0, 0, 1));

    [Fact]
    public void Values_RoundTripBothWays()
    {
        var point = new Point3d(1, 2, 3);
        Assert.Equal(point, point.ToStudioPoint3d().ToRhinoPoint3d());
        Assert.Equal(new Vector3d(4, 5, 6), new Vector3d(4, 5, 6).ToStudioVector3d().ToRhinoVector3d());
        Assert.Equal(new Point2d(1, 2), new Point2d(1, 2).ToStudioPoint2d().ToRhinoPoint2d());
        Assert.Equal(new Vector2d(3, 4), new Vector2d(3, 4).ToStudioVector2d().ToRhinoVector2d());

        var plane = Tilted.ToStudioPlane().ToRhinoPlane();
        Near(Tilted.Origin, plane.Origin);
        Near(0, (Tilted.ZAxis - plane.ZAxis).Length);
        // A reversed interval (5, 2) becomes the ordered domain 2 to 5.
        Assert.Equal(new C.Domain(2, 5), new Interval(5, 2).ToStudioDomain());
        Assert.Equal((2d, 5d), (new C.Domain(2, 5).ToRhinoInterval().T0, new C.Domain(2, 5).ToRhinoInterval().T1));
        var box = new Box(Tilted, new Interval(0, 1), new Interval(0, 2), new Interval(0, 3));
        Near(box.Center, box.ToStudioBox().ToRhinoBox().Center);

        // Scale by 2 applies first, then the move: (1, 2, 3) goes to (2, 4, 6) and then to (6, 9,
        // 12). The translation sits in M41 to M43, the fourth row of the core matrix.
        var move = Transform.Translation(new Vector3d(4, 5, 6)) * Transform.Scale(Plane.WorldXY, 2, 2, 2);
        var matrix = move.ToStudioTransform().Matrix;
        Assert.Equal((4d, 5d, 6d, 2d), (matrix.M41, matrix.M42, matrix.M43, matrix.M11));
        // A zero-length line acts as a transformable carrier for one point.
        var moved = new LineCurve(point, point);
        moved.Transform(move.ToStudioTransform().ToRhinoTransform());
        Near(new Point3d(6, 9, 12), moved.PointAtStart);

        var line = new Line(point, new Point3d(4, 4, 4));
        Assert.Equal(line.To, line.ToStudioLine().ToRhinoLine().To);
        Assert.Equal(line.To, new LineCurve(line.From, line.To).ToStudioLine().ToRhinoLineCurve().PointAtEnd);
        var polyline = new Polyline([point, new Point3d(4, 4, 4), new Point3d(0, 0, 9)]);
        Assert.Equal(polyline, polyline.ToStudioPolyline().ToRhinoPolyline());
        Assert.Equal(polyline, polyline.ToPolylineCurve().ToStudioPolyline().ToRhinoPolyline());
    }

    [Fact]
    public void Curves_ConvertByKindAndUnsupportedOnesThrow()
    {
        // Three collinear points reduce to a C.Line from first to last, while the bent polyline
        // keeps all three points.
        var straight = new Polyline([new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(2, 0, 0)]).ToPolylineCurve();
        var bent = new Polyline([new Point3d(0, 0, 0), new Point3d(1, 0, 0), new Point3d(1, 1, 0)]).ToPolylineCurve();
        Assert.Equal(new C.Point3d(2, 0, 0), Assert.IsType<C.Line>(straight.ToStudioCurve()).End);
        Assert.Equal(3, Assert.IsType<C.Polyline>(bent.ToStudioCurve()).Points.Count);
        // Arc curves have no core mapping.
        Assert.Throws<NotImplementedException>(() => new ArcCurve(new Circle(Plane.WorldXY, 1)).ToStudioCurve());

        var studioPlane = Tilted.ToStudioPlane();
        Assert.True(new C.Line(new(0, 0, 0), new(1, 1, 1)).ToRhinoCurve().IsLinear());
        Assert.Equal(3, Assert.IsType<PolylineCurve>(new C.Polyline([new(0, 0, 0), new(1, 0, 0), new(1, 1, 0)]).ToRhinoCurve()).PointCount);
        // The 2 × 3 rectangle covers u 0..2 and v 0..3 on Tilted, world y 2..4 and z 3..6, so its
        // centre is (1, 3, 4.5).
        var rectangle = Assert.IsType<PolylineCurve>(new C.Rectangle(studioPlane, 2, 3).ToRhinoCurve());
        Assert.True(rectangle.IsClosed);
        Near(new Point3d(1, 3, 4.5), rectangle.GetBoundingBox(true).Center);
        // The circle of radius 2 is centred on the plane origin and starts along the plane X axis,
        // at (1, 2 + 2, 3).
        var circle = Assert.IsType<ArcCurve>(new C.Circle(studioPlane, 2).ToRhinoCurve());
        Near(new Point3d(1, 2, 3), circle.GetBoundingBox(true).Center);
        Near(new Point3d(1, 4, 3), circle.PointAtStart);
        Assert.Throws<NotImplementedException>(() => new OtherCurve().ToRhinoCurve());
    }

    [Fact]
    public void Units_MapOneToOneAndUnsupportedOnesThrow()
    {
        foreach (var units in Enum.GetValues<LengthUnits>())
        {
            Assert.Equal(units, units.ToRhinoUnits().ToStudioUnits());
        }
        // Round trips already make the mapping one to one, so 22 distinct results also fixes the
        // number of LengthUnits values at 22.
        Assert.Equal(22, Enum.GetValues<LengthUnits>().Select(u => u.ToRhinoUnits()).Distinct().Count());
        // Pairs checked directly: a round trip alone passes when two entries are swapped both ways.
        foreach (var (core, rhino) in new[] { (LengthUnits.Foot, Rhino.UnitSystem.Feet), (LengthUnits.Mil, Rhino.UnitSystem.Mils), (LengthUnits.Mile, Rhino.UnitSystem.Miles),
            (LengthUnits.Decimeter, Rhino.UnitSystem.Decimeters), (LengthUnits.Dekameter, Rhino.UnitSystem.Dekameters), (LengthUnits.Microinch, Rhino.UnitSystem.Microinches) })
        {
            Assert.Equal((rhino, core), (core.ToRhinoUnits(), rhino.ToStudioUnits()));
        }
        // UnitSystem.None and an undefined enum value have no counterpart and throw.
        Assert.Throws<NotImplementedException>(() => Rhino.UnitSystem.None.ToStudioUnits());
        Assert.Throws<NotImplementedException>(() => ((LengthUnits)99).ToRhinoUnits());
    }

    [Fact]
    public void Polygon_BecomesAPlanarBrepOrMesh()
    {
        // Tilted lies in the plane x = 1, so the brep's planar surface has origin X 1.
        var brep = Square(0, 4).ToRhinoBrep(Tilted);
        Assert.True(brep.Surfaces[0].TryGetPlane(out var plane));
        Near(1, plane.Origin.X);
        Assert.Single(brep.Loops);

        // The mesh boundary is one naked polyline of four segments; the square centre (2, 2) maps
        // to (1, 4, 5).
        var mesh = Square(0, 4).ToRhinoMesh(Tilted);
        var edges = mesh.GetNakedEdges();
        Assert.Equal(4, Assert.Single(edges).GetSegments().Length);
        Near(new Point3d(1, 4, 5), mesh.GetBoundingBox(true).Center);
    }

    [Fact]
    public void Face_BecomesABrepWithItsHolesFacingThePlane()
    {
        // One face: the 0 to 10 square with the 2 to 4 square as a hole.
        var face = PSub.FromPolygons(Square(0, 10), [Square(2, 4)]).Faces.Single();
        // Y runs along world −Y, so (u, v) maps to (u, −v, 7) and the normal X × −Y points down.
        var down = new Plane(new Point3d(0, 0, 7), new Vector3d(1, 0, 0), new Vector3d(0, -1, 0));

        // The ring polyline is closed with its start repeated: four corners plus one.
        var ring = face.OuterRing.GetCycleWithoutTails().ToRhinoPolyline(down);
        Assert.Equal(5, ring.Count);
        Assert.Equal(ring[0], ring[4]);

        var brep = face.ToBrep(down);
        // The outer loop comes first, and the face normal must agree with the downward plane
        // normal (dot product above zero); the 10 × 10 face centres at (5, −5, 7).
        Assert.Equal([BrepLoopType.Outer, BrepLoopType.Inner], brep.Loops.Select(l => l.LoopType));
        Assert.True(Vector3d.Multiply(brep.Faces[0].NormalAt(0.5, 0.5), down.ZAxis) > 0);
        Near(new Point3d(5, -5, 7), brep.GetBoundingBox(true).Center);
        // An empty face gives null.
        Assert.Null(new Face2d().ToBrep(down));
    }

    [Fact]
    public void Text2d_BecomesATextEntityOnThePlane()
    {
        // The frame origin (1, 1) on Tilted lands at (1, 3, 4); Center vertical justification maps
        // to Middle.
        var text = new Text2d(new C.Frame2d(new(1, 1), new(1, 0)), "Note", 3, HorizontalJustification.Center, VerticalJustification.Center);
        var entity = text.ToRhinoTextEntity(Tilted, Doc.DimStyles.First());
        Assert.Equal(("Note", 3d, TextHorizontalAlignment.Center, TextVerticalAlignment.Middle), (entity.PlainText, entity.TextHeight, entity.TextHorizontalAlignment, entity.TextVerticalAlignment));
        Near(new Point3d(1, 3, 4), entity.Plane.Origin);
    }
}
