/*
 * Converts geometry, transforms, length units and text between the STUDIO core types and
 * RhinoCommon, as extension methods on one static class that keeps no state of its own. Point and
 * vector conversions copy coordinates component by component, and the curve, plane, box, polygon
 * and text conversions are built on them. Two-dimensional polygons, half-edge rings and faces are
 * lifted into 3D through a reference plane before Rhino curves, meshes or planar Breps are made
 * from them. Any method that reads RhinoDoc.ActiveDoc for its modelling tolerance needs an open
 * Rhino document when it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using STUDIO.RhinoCommon;
using STUDIO.Core.Geometry;
using STUDIO.Core.Drawings.Objects;
using STUDIO.Core.Geometry.Subdivision;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;
using STUDIO.Core.Maths;

namespace STUDIO.RhinoCommon.Extensions
{
  public static class GeometryConversions
  {
    #region Vector3

    public static STUDIO.Core.Geometry.Vector3d ToStudioVector3d(
      this Rhino.Geometry.Vector3d v)
    {
      return new STUDIO.Core.Geometry.Vector3d(v.X, v.Y, v.Z);
    }

    public static STUDIO.Core.Geometry.Point3d ToStudioPoint3d(this Rhino.Geometry.Point3d p)
    {
      return new STUDIO.Core.Geometry.Point3d(p.X, p.Y, p.Z);
    }

    public static Rhino.Geometry.Vector3d ToRhinoVector3d(
      this STUDIO.Core.Geometry.Vector3d t)
    {
      return new Rhino.Geometry.Vector3d(t.X, t.Y, t.Z);
    }

    public static Rhino.Geometry.Point3d ToRhinoPoint3d(this STUDIO.Core.Geometry.Point3d t)
    {
      return new Rhino.Geometry.Point3d(t.X, t.Y, t.Z);
    }

    #endregion
    #region Curve

    /// <summary>
    /// Only straight and polyline curves convert. The linear test runs first, so a straight curve
    /// becomes a two-point Line built from its ends, and any collinear interior vertices are
    /// dropped. Arcs, NURBS and other curves that are not polylines throw.
    /// </summary>
    public static STUDIO.Core.Geometry.Curve ToStudioCurve(this Rhino.Geometry.Curve c)
    {
      if (c.IsLinear())
        return new STUDIO.Core.Geometry.Line(c.PointAtStart.ToStudioPoint3d(), c.PointAtEnd.ToStudioPoint3d());
      Rhino.Geometry.Polyline polyline;
      // TryGetPolyline must also succeed; if IsPolyline is true but extraction fails, the call
      // falls through to the exception.
      if (c.IsPolyline() && c.TryGetPolyline(out polyline))
        return new STUDIO.Core.Geometry.Polyline(polyline.Select(p => p.ToStudioPoint3d()));
      throw new NotImplementedException();
    }

    /// <summary>
    /// Type tests run in the order Line, Polyline, Rectangle, Circle. A Rectangle is first turned
    /// into a STUDIO Polyline and then into a PolylineCurve, and a Circle becomes an ArcCurve on
    /// its converted plane. Every other ICurve, including null, throws.
    /// </summary>
    public static Rhino.Geometry.Curve ToRhinoCurve(this STUDIO.Core.Geometry.ICurve curve)
    {
      STUDIO.Core.Geometry.Line line = curve as STUDIO.Core.Geometry.Line;
      if (line != null)
        return line.ToRhinoLineCurve();
      STUDIO.Core.Geometry.Polyline polyline = curve as STUDIO.Core.Geometry.Polyline;
      if (polyline != null)
        return polyline.ToRhinoPolyline().ToPolylineCurve();
      STUDIO.Core.Geometry.Rectangle rectangle = curve as STUDIO.Core.Geometry.Rectangle;
      if (rectangle != null)
        return rectangle.ToPolyline().ToRhinoPolyline().ToPolylineCurve();
      STUDIO.Core.Geometry.Circle circle = curve as STUDIO.Core.Geometry.Circle;
      return circle != null ?
                                                   new Rhino.Geometry.ArcCurve(new Rhino.Geometry.Circle(circle.Plane.ToRhinoPlane(), circle.Radius)) :
                                                   throw new NotImplementedException("Conversion for this type of curve is not implemented.");
    }

    /// <summary>
    /// Only the curve's start and end points are read, whatever its shape, so an arc converts to
    /// its chord.
    /// </summary>
    public static STUDIO.Core.Geometry.Line ToStudioLine(this Rhino.Geometry.Curve c)
    {
      return new STUDIO.Core.Geometry.Line(c.PointAtStart.ToStudioPoint3d(), c.PointAtEnd.ToStudioPoint3d());
    }

    public static STUDIO.Core.Geometry.Line ToStudioLine(this Rhino.Geometry.Line c)
    {
      return new STUDIO.Core.Geometry.Line(c.From.ToStudioPoint3d(), c.To.ToStudioPoint3d());
    }

    public static Rhino.Geometry.Line ToRhinoLine(this STUDIO.Core.Geometry.Line l)
    {
      return new Rhino.Geometry.Line(l.Start.ToRhinoPoint3d(), l.End.ToRhinoPoint3d());
    }

    public static Rhino.Geometry.Curve ToRhinoLineCurve(this STUDIO.Core.Geometry.Line l)
    {
      return new Rhino.Geometry.LineCurve(l.Start.ToRhinoPoint3d(), l.End.ToRhinoPoint3d());
    }

    /// <summary>
    /// Only the origin and the X and Y axes are passed, so Rhino's Plane constructor derives the
    /// normal from them. Any Z axis stored in the STUDIO plane is not copied.
    /// </summary>
    public static Rhino.Geometry.Plane ToRhinoPlane(this STUDIO.Core.Geometry.Plane p)
    {
      return new Rhino.Geometry.Plane(p.Origin.ToRhinoPoint3d(), p.X.ToRhinoVector3d(), p.Y.ToRhinoVector3d());
    }

    public static STUDIO.Core.Geometry.Plane ToStudioPlane(this Rhino.Geometry.Plane p)
    {
      return new STUDIO.Core.Geometry.Plane(p.Origin.ToStudioPoint3d(), p.XAxis.ToStudioVector3d(), p.YAxis.ToStudioVector3d());
    }

    #endregion

    #region Polyline

    public static STUDIO.Core.Geometry.Polyline ToStudioPolyline(this Rhino.Geometry.Polyline pl)
    {
      return new STUDIO.Core.Geometry.Polyline(pl.Select(p => p.ToStudioPoint3d()));
    }

    public static Rhino.Geometry.Polyline ToRhinoPolyline(this STUDIO.Core.Geometry.Polyline pl)
    {
      return new Rhino.Geometry.Polyline(pl.Points.Select(p => p.ToRhinoPoint3d()));
    }

    /// <summary>
    /// Points are read one by one through the PolylineCurve's index, in curve order. A closed curve
    /// keeps its repeated end point.
    /// </summary>
    public static STUDIO.Core.Geometry.Polyline ToStudioPolyline(this Rhino.Geometry.PolylineCurve pl)
    {
      List<STUDIO.Core.Geometry.Point3d> studioPts = new List<STUDIO.Core.Geometry.Point3d>();
      for (int index = 0; index < pl.PointCount; ++index)
        studioPts.Add(pl.Point(index).ToStudioPoint3d());
      return new STUDIO.Core.Geometry.Polyline(studioPts);
    }

    #endregion

    #region Box

    /// <summary>
    /// The three Rhino intervals are measured in the box plane's own coordinates, and they are
    /// carried over together with that plane.
    /// </summary>
    public static STUDIO.Core.Geometry.Box ToStudioBox(this Rhino.Geometry.Box box)
    {
      return new STUDIO.Core.Geometry.Box(box.X.ToStudioDomain(), box.Y.ToStudioDomain(), box.Z.ToStudioDomain(), box.Plane.ToStudioPlane());
    }

    public static Rhino.Geometry.Box ToRhinoBox(this STUDIO.Core.Geometry.Box box)
    {
      return new Rhino.Geometry.Box(box.BasePlane.ToRhinoPlane(), box.X.ToRhinoInterval(), box.Y.ToRhinoInterval(), box.Z.ToRhinoInterval());
    }

    #endregion

    #region Domain

    /// <summary>
    /// Min and Max are used rather than the interval's ends, so a decreasing interval such as [5,
    /// 2] becomes Domain(2, 5) and its direction is lost.
    /// </summary>
    public static STUDIO.Core.Geometry.Domain ToStudioDomain(this Rhino.Geometry.Interval interval)
    {
      return new STUDIO.Core.Geometry.Domain(interval.Min, interval.Max);
    }

    /// <summary>
    /// Start and End are passed in their stored order, with no reordering.
    /// </summary>
    public static Rhino.Geometry.Interval ToRhinoInterval(this STUDIO.Core.Geometry.Domain domain)
    {
      return new Rhino.Geometry.Interval(domain.Start, domain.End);
    }

    #endregion
    #region Point2/3/Vector2/3

    public static STUDIO.Core.Geometry.Point2d ToStudioPoint2d(this Rhino.Geometry.Point2d point) => new STUDIO.Core.Geometry.Point2d(point.X, point.Y);

    public static Rhino.Geometry.Point2d ToRhinoPoint2d(this STUDIO.Core.Geometry.Point2d point) => new Rhino.Geometry.Point2d(point.X, point.Y);

    public static STUDIO.Core.Geometry.Vector2d ToStudioVector2d(this Rhino.Geometry.Vector2d vector) => new STUDIO.Core.Geometry.Vector2d(vector.X, vector.Y);

    public static Rhino.Geometry.Vector2d ToRhinoVector2d(this STUDIO.Core.Geometry.Vector2d vector) => new Rhino.Geometry.Vector2d(vector.X, vector.Y);

    #endregion

    #region Brep/Mesh

    /// <summary>
    /// The polygon is placed on the reference plane and then converted to a Rhino curve through
    /// ToRhinoCurve. Only the first Brep that CreatePlanarBreps returns is kept, built at the
    /// active document's absolute tolerance.
    /// </summary>
    public static Rhino.Geometry.Brep ToRhinoBrep(
      this STUDIO.Core.Geometry.Polygon polygon,
      Rhino.Geometry.Plane referencePlane)
    {
      return Rhino.Geometry.Brep.CreatePlanarBreps(polygon.To3d(referencePlane.ToStudioPlane()).ToRhinoCurve(), RhinoDoc.ActiveDoc.ModelAbsoluteTolerance)[0];
    }

    public static Rhino.Geometry.Mesh ToRhinoMesh(
      this STUDIO.Core.Geometry.Polygon polygon,
      Rhino.Geometry.Plane referencePlane)
    {
      // The polygon is lifted onto the reference plane, and its points are handed to Rhino's
      // closed-polyline mesher.
      return Rhino.Geometry.Mesh.CreateFromClosedPolyline(polygon.To3d(referencePlane.ToStudioPlane()).ToRhinoPolyline());
    }

    /// <summary>
    /// Returns null for an empty ring. Each half-edge adds its origin vertex, placed on the
    /// reference plane, and the first point is appended again to close the loop. For example,
    /// origins A, B and C give the four points A, B, C, A.
    /// </summary>
    public static Rhino.Geometry.Polyline? ToRhinoPolyline(
      this IEnumerable<HalfEdge2d> ring,
      Rhino.Geometry.Plane referencePlane)
    {
      if (!ring.Any())
        return null;
      STUDIO.Core.Geometry.Plane studioPlane = referencePlane.ToStudioPlane();
      List<Rhino.Geometry.Point3d> points = ring.Select(he => he.Origin.Location.To3d(studioPlane).ToRhinoPoint3d()).ToList();
      points.Add(points.First());
      return new Rhino.Geometry.Polyline(points);
    }

    /// <summary>
    /// Builds a planar Brep for a face on the reference plane. The outer ring is converted and
    /// reversed, and inner rings that convert are subtracted as holes by a boolean difference. The
    /// result is flipped so its normal agrees with the plane's Z axis. Returns null when there is
    /// no outer ring, the ring is empty, or no Brep comes out of Rhino.
    /// </summary>
    public static Rhino.Geometry.Brep? ToBrep(this Face2d face, Rhino.Geometry.Plane referencePlane)
    {
      if (face.OuterRing == null)
        return null;
      // The tail-free cycle from GetCycleWithoutTails is what gets converted. An empty cycle
      // yields a null polyline, and the null-conditional then gives a null curve, which the check
      // below returns on.
      Rhino.Geometry.PolylineCurve rhinoCurve = face.OuterRing.GetCycleWithoutTails().ToRhinoPolyline(referencePlane)?.ToPolylineCurve();
      if (rhinoCurve == null)
        return null;
      // Orientation here does not decide the result, because the normal check at the end flips the
      // Brep whenever it faces away from the plane.
      rhinoCurve.Reverse();
      List<Rhino.Geometry.Curve> curves = new List<Rhino.Geometry.Curve>()
      {
        rhinoCurve
      };
      Rhino.Geometry.Brep[] breps = Rhino.Geometry.Brep.CreatePlanarBreps(curves, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
      if (face.InnerRings != null)
      {
        // Rings that produce no polyline are filtered out. This sequence is lazy: Any and the
        // later Select each enumerate it, and every pass rebuilds the polylines.
        IEnumerable<Rhino.Geometry.Polyline> holes = face.InnerRings.Select(c => c.GetCycleWithoutTails().ToRhinoPolyline(referencePlane)).Where(c => c != null);
        if (holes.Any())
        {
          // All hole curves go into one CreatePlanarBreps call at the document tolerance. The
          // difference is attempted only when at least one hole Brep was made.
          Rhino.Geometry.Brep[] holeBreps = Rhino.Geometry.Brep.CreatePlanarBreps(holes.Select(p => p?.ToPolylineCurve()), RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
          if (holeBreps.Any())
            breps = Rhino.Geometry.Brep.CreateBooleanDifference(breps, holeBreps, RhinoDoc.ActiveDoc.ModelAbsoluteTolerance);
        }
      }
      // If several Breps remain, for example after a difference that splits the face, only the
      // first is returned.
      if (breps == null || breps.Length == 0)
        return null;
      Rhino.Geometry.Brep brep = breps[0];
      // Vector3d.Multiply of two vectors is their dot product. A negative value means the first
      // face's normal, taken at surface parameters (0.5, 0.5), points away from the reference
      // plane's Z axis, so the Brep is flipped.
      if (Rhino.Geometry.Vector3d.Multiply(brep.Faces[0].NormalAt(0.5, 0.5), referencePlane.ZAxis) < 0.0)
        brep.Flip();
      return brep;
    }

    #endregion

    #region Transform

    public static STUDIO.Core.Geometry.Transform ToStudioTransform(this Rhino.Geometry.Transform t)
    {
      // Rhino names entries M{row}{column}, counted from zero. Its entries are passed in column
      // order, so Rhino's first column fills the first four Matrix4 arguments.
      Matrix4 matrix = new Matrix4(t.M00, t.M10, t.M20, t.M30, t.M01, t.M11, t.M21, t.M31, t.M02, t.M12, t.M22, t.M32, t.M03, t.M13, t.M23, t.M33);
      return new STUDIO.Core.Geometry.Transform() { Matrix = matrix };
    }

    public static Rhino.Geometry.Transform ToRhinoTransform(this STUDIO.Core.Geometry.Transform t)
    {
      // This is the inverse layout: Matrix4 row i, counted from one, fills Rhino column i-1. For
      // example, Matrix4 M41, M42 and M43 become Rhino M03, M13 and M23, the translation column of
      // an affine Rhino transform.
      Matrix4 matrix = t.Matrix;
      return new Rhino.Geometry.Transform()
      {
        M00 = matrix.M11,
        M10 = matrix.M12,
        M20 = matrix.M13,
        M30 = matrix.M14,
        M01 = matrix.M21,
        M11 = matrix.M22,
        M21 = matrix.M23,
        M31 = matrix.M24,
        M02 = matrix.M31,
        M12 = matrix.M32,
        M22 = matrix.M33,
        M32 = matrix.M34,
        M03 = matrix.M41,
        M13 = matrix.M42,
        M23 = matrix.M43,
        M33 = matrix.M44
      };
    }

    #endregion
    #region Units

    /// <summary>
    /// A one-to-one switch over the named length units. Any LengthUnits value not listed throws
    /// NotImplementedException.
    /// </summary>
    public static Rhino.UnitSystem ToRhinoUnits(this STUDIO.Core.Geometry.Units.LengthUnits units)
    {
      switch (units)
      {
        case STUDIO.Core.Geometry.Units.LengthUnits.Inch:
          return Rhino.UnitSystem.Inches;
        case STUDIO.Core.Geometry.Units.LengthUnits.Foot:
          return Rhino.UnitSystem.Feet;
        case STUDIO.Core.Geometry.Units.LengthUnits.Meter:
          return Rhino.UnitSystem.Meters;
        case STUDIO.Core.Geometry.Units.LengthUnits.Decimeter:
          return Rhino.UnitSystem.Decimeters;
        case STUDIO.Core.Geometry.Units.LengthUnits.Centimeter:
          return Rhino.UnitSystem.Centimeters;
        case STUDIO.Core.Geometry.Units.LengthUnits.Millimeter:
          return Rhino.UnitSystem.Millimeters;
        case STUDIO.Core.Geometry.Units.LengthUnits.Angstrom:
          return Rhino.UnitSystem.Angstroms;
        case STUDIO.Core.Geometry.Units.LengthUnits.Nanometer:
          return Rhino.UnitSystem.Nanometers;
        case STUDIO.Core.Geometry.Units.LengthUnits.Micron:
          return Rhino.UnitSystem.Microns;
        case STUDIO.Core.Geometry.Units.LengthUnits.Dekameter:
          return Rhino.UnitSystem.Dekameters;
        case STUDIO.Core.Geometry.Units.LengthUnits.Hectometer:
          return Rhino.UnitSystem.Hectometers;
        case STUDIO.Core.Geometry.Units.LengthUnits.Kilometer:
          return Rhino.UnitSystem.Kilometers;
        case STUDIO.Core.Geometry.Units.LengthUnits.Megameter:
          return Rhino.UnitSystem.Megameters;
        case STUDIO.Core.Geometry.Units.LengthUnits.Gigameter:
          return Rhino.UnitSystem.Gigameters;
        case STUDIO.Core.Geometry.Units.LengthUnits.Microinch:
          return Rhino.UnitSystem.Microinches;
        case STUDIO.Core.Geometry.Units.LengthUnits.Mil:
          return Rhino.UnitSystem.Mils;
        case STUDIO.Core.Geometry.Units.LengthUnits.Yard:
          return Rhino.UnitSystem.Yards;
        case STUDIO.Core.Geometry.Units.LengthUnits.Mile:
          return Rhino.UnitSystem.Miles;
        case STUDIO.Core.Geometry.Units.LengthUnits.NauticalMile:
          return Rhino.UnitSystem.NauticalMiles;
        case STUDIO.Core.Geometry.Units.LengthUnits.AstronomicalUnit:
          return Rhino.UnitSystem.AstronomicalUnits;
        case STUDIO.Core.Geometry.Units.LengthUnits.LightYear:
          return Rhino.UnitSystem.LightYears;
        case STUDIO.Core.Geometry.Units.LengthUnits.Parsec:
          return Rhino.UnitSystem.Parsecs;
        default:
          throw new NotImplementedException();
      }
    }

    /// <summary>
    /// The mirror of ToRhinoUnits. Rhino values without a case, such as UnitSystem.None or custom
    /// units, throw NotImplementedException.
    /// </summary>
    public static STUDIO.Core.Geometry.Units.LengthUnits ToStudioUnits(this UnitSystem units)
    {
      switch (units)
      {
        case UnitSystem.Inches:
          return STUDIO.Core.Geometry.Units.LengthUnits.Inch;
        case UnitSystem.Feet:
          return STUDIO.Core.Geometry.Units.LengthUnits.Foot;
        case UnitSystem.Meters:
          return STUDIO.Core.Geometry.Units.LengthUnits.Meter;
        case UnitSystem.Decimeters:
          return STUDIO.Core.Geometry.Units.LengthUnits.Decimeter;
        case UnitSystem.Centimeters:
          return STUDIO.Core.Geometry.Units.LengthUnits.Centimeter;
        case UnitSystem.Millimeters:
          return STUDIO.Core.Geometry.Units.LengthUnits.Millimeter;
        case UnitSystem.Angstroms:
          return STUDIO.Core.Geometry.Units.LengthUnits.Angstrom;
        case UnitSystem.Nanometers:
          return STUDIO.Core.Geometry.Units.LengthUnits.Nanometer;
        case UnitSystem.Microns:
          return STUDIO.Core.Geometry.Units.LengthUnits.Micron;
        case UnitSystem.Dekameters:
          return STUDIO.Core.Geometry.Units.LengthUnits.Dekameter;
        case UnitSystem.Hectometers:
          return STUDIO.Core.Geometry.Units.LengthUnits.Hectometer;
        case UnitSystem.Kilometers:
          return STUDIO.Core.Geometry.Units.LengthUnits.Kilometer;
        case UnitSystem.Megameters:
          return STUDIO.Core.Geometry.Units.LengthUnits.Megameter;
        case UnitSystem.Gigameters:
          return STUDIO.Core.Geometry.Units.LengthUnits.Gigameter;
        case UnitSystem.Microinches:
          return STUDIO.Core.Geometry.Units.LengthUnits.Microinch;
        case UnitSystem.Mils:
          return STUDIO.Core.Geometry.Units.LengthUnits.Mil;
        case UnitSystem.Yards:
          return STUDIO.Core.Geometry.Units.LengthUnits.Yard;
        case UnitSystem.Miles:
          return STUDIO.Core.Geometry.Units.LengthUnits.Mile;
        case UnitSystem.NauticalMiles:
          return STUDIO.Core.Geometry.Units.LengthUnits.NauticalMile;
        case UnitSystem.AstronomicalUnits:
          return STUDIO.Core.Geometry.Units.LengthUnits.AstronomicalUnit;
        case UnitSystem.LightYears:
          return STUDIO.Core.Geometry.Units.LengthUnits.LightYear;
        case UnitSystem.Parsecs:
          return STUDIO.Core.Geometry.Units.LengthUnits.Parsec;
        default:
          throw new NotImplementedException();
      }
    }

    #endregion

    #region Text

    /// <summary>
    /// The text frame is placed on the reference plane, and the resulting plane fixes the text's
    /// position and orientation. The entity is created unwrapped, with zero rectangle width and
    /// zero extra rotation.
    /// </summary>
    public static Rhino.Geometry.TextEntity ToRhinoTextEntity(this Text2d text2d, Rhino.Geometry.Plane referencePlane, Rhino.DocObjects.DimensionStyle style)
    {
      var plane = text2d.Frame.ToPlane3d(referencePlane.ToStudioPlane());

      var rhinoText = Rhino.Geometry.TextEntity.Create(
        text2d.Content,
        plane.ToRhinoPlane(),
        style,
        false, 0, 0);

      // Alignment and height are set after creation, so the Text2d values override whatever the
      // dimension style supplies.
      rhinoText.TextHorizontalAlignment = MapHorizontal(text2d.Horizontal);
      rhinoText.TextVerticalAlignment = MapVertical(text2d.Vertical);
      rhinoText.TextHeight = text2d.Height;

      return rhinoText;
    }

    /// <summary>
    /// Any justification other than Left, Center or Right falls back to Center, so nothing is
    /// rejected here.
    /// </summary>
    private static Rhino.DocObjects.TextHorizontalAlignment MapHorizontal(HorizontalJustification h) => h switch
    {
      HorizontalJustification.Left => TextHorizontalAlignment.Left,
      HorizontalJustification.Center => TextHorizontalAlignment.Center,
      HorizontalJustification.Right => TextHorizontalAlignment.Right,
      _ => TextHorizontalAlignment.Center
    };

    /// <summary>
    /// STUDIO's Center maps to Rhino's Middle, and any value that is not listed also falls back to
    /// Middle.
    /// </summary>
    private static Rhino.DocObjects.TextVerticalAlignment MapVertical(VerticalJustification v) => v switch
    {
      VerticalJustification.Top => TextVerticalAlignment.Top,
      VerticalJustification.Center => TextVerticalAlignment.Middle,
      VerticalJustification.Bottom => TextVerticalAlignment.Bottom,
      _ => TextVerticalAlignment.Middle
    };

    #endregion
  }
}
