// Stand-in for Rhino's RhinoCommon API (Rhino can't run here): the geometry base class, curves and curve/brep intersection.
using XForm = Rhino.Geometry.Transform;

namespace Rhino.Geometry
{
    public enum CurveSimplifyOptions
    {
        All,
    }

    public abstract class GeometryBase
    {
        public abstract bool Transform(XForm xform);

        public GeometryBase Duplicate() => Copy();

        /// <summary>
        /// accurate is ignored, and the box always comes from LocalBox in world coordinates.
        /// </summary>
        public BoundingBox GetBoundingBox(bool accurate) => LocalBox(Plane.WorldXY);

        // The box in the plane's own coordinates.
        public BoundingBox GetBoundingBox(Plane plane) => LocalBox(plane);

        public BoundingBox GetBoundingBox(Plane plane, out Box worldBox)
        {
            var b = LocalBox(plane);
            worldBox = new Box(plane, b);
            return b;
        }

        internal virtual GeometryBase Copy() => (GeometryBase)MemberwiseClone();

        // Points whose box bounds the object.
        internal virtual IEnumerable<Point3d> Extent() => Enumerable.Empty<Point3d>();

        internal virtual BoundingBox LocalBox(Plane p) => new BoundingBox(Extent().Select(p.Local));
    }

    // A curve is either a polyline (P) or a circle (C). Polyline parameters run over [0, segment count],
    // segment i over [i, i + 1]; a circle's parameter is the angle.
    public abstract class Curve : GeometryBase
    {
        internal const int N = 128; // chords standing for a circle where a polygon is needed
        internal List<Point3d> P = new List<Point3d>();
        internal Circle? C;

        internal Curve(IEnumerable<Point3d> points) => P.AddRange(points);

        internal Curve(Circle circle) => C = circle;

        public bool IsClosed => C != null || Geo.Closed(P);
        public Point3d PointAtStart => Pts()[0];
        public Point3d PointAtEnd => Pts()[^1];

        public bool IsPolyline() => C == null;

        public bool IsLinear()
        {
            if (C != null || IsClosed)
            {
                return false;
            }
            var d = P[^1] - P[0];
            return d.Length > 0 && P.All(p => Vector3d.CrossProduct(p - P[0], d).Length <= Geo.Tiny * d.Length * Math.Max(1, d.Length));
        }

        public bool TryGetPolyline(out Polyline polyline)
        {
            polyline = C == null ? new Polyline(P) : null;
            return C == null;
        }

        public Point3d PointAtNormalizedLength(double length)
        {
            if (C is Circle c)
            {
                return c.PointAt(2 * Math.PI * length);
            }
            double goal = length * Enumerable.Range(1, P.Count - 1).Sum(i => P[i].DistanceTo(P[i - 1])), run = 0;
            for (int i = 1; i < P.Count; i++)
            {
                double d = P[i].DistanceTo(P[i - 1]);
                if (d > 0 && run + d >= goal)
                {
                    return P[i - 1] + (P[i] - P[i - 1]) * ((goal - run) / d);
                }
                run += d;
            }
            return P[^1];
        }

        public bool Reverse()
        {
            if (C is Circle c)
            {
                C = new Circle(new Plane(c.Plane.Origin, c.Plane.XAxis, -c.Plane.YAxis), c.Radius);
            }
            P.Reverse();
            return true;
        }

        public Curve DuplicateCurve() => (Curve)Duplicate();

        public override bool Transform(XForm xform)
        {
            P = P.Select(xform.Apply).ToList();
            if (C is Circle c)
            {
                var pl = c.Plane;
                pl.Transform(xform);
                C = new Circle(pl, c.Radius * xform.ApplyVector(c.Plane.XAxis).Length);
            }
            return true;
        }

        // Joins polylines end to end (reversing where needed); circles and closed curves pass through.
        public static Curve[] JoinCurves(IEnumerable<Curve> inputCurves, double joinTolerance)
        {
            bool Near(Point3d a, Point3d b) => a.DistanceTo(b) <= joinTolerance;
            var left = inputCurves.Select(c => c.DuplicateCurve()).ToList();
            var res = new List<Curve>();
            while (left.Count > 0)
            {
                var a = left[0];
                left.RemoveAt(0);
                var pts = new List<Point3d>(a.P);
                bool grow = a.C == null && !a.IsClosed;
                int joined = 0;
                while (grow)
                {
                    grow = false;
                    foreach (var b in left.Where(b => b.C == null))
                    {
                        var q = b.P;
                        if (Near(pts[^1], q[0])) pts.AddRange(q.Skip(1));
                        else if (Near(pts[^1], q[^1])) pts.AddRange(Enumerable.Reverse(q).Skip(1));
                        else if (Near(pts[0], q[^1])) pts.InsertRange(0, q.SkipLast(1));
                        else if (Near(pts[0], q[0])) pts.InsertRange(0, Enumerable.Reverse(q).SkipLast(1));
                        else continue;
                        left.Remove(b);
                        joined++;
                        grow = !(pts.Count > 3 && Near(pts[0], pts[^1]));
                        if (!grow)
                        {
                            pts[^1] = pts[0];
                        }
                        break;
                    }
                }
                res.Add(joined == 0 ? a : new PolylineCurve(pts));
            }
            return res.ToArray();
        }

        // Keeps a point only where the straight run from the last kept point to the next one would pass
        // farther than distanceTolerance from a point between them; null when nothing changes.
        public Curve Simplify(CurveSimplifyOptions options, double distanceTolerance, double angleToleranceRadians)
        {
            // options and angleToleranceRadians are ignored here, so only distanceTolerance
            // decides which points stay.
            if (C != null)
            {
                return null;
            }
            bool Within(IEnumerable<Point3d> run, Point3d a, Point3d b) => run.All(p => Geo.OnSegment(p, a, b, distanceTolerance));
            var keep = new List<int> { 0 };
            for (int j = 1; j < P.Count; j++)
            {
                if (j == P.Count - 1 || !Within(P.Skip(keep[^1] + 1).Take(j - keep[^1]), P[keep[^1]], P[j + 1]))
                {
                    keep.Add(j);
                }
            }
            var q = keep.Select(k => P[k]).ToList();
            if (IsClosed && q.Count > 4 && Within(P.Skip(keep[^2]).Concat(P.Take(keep[1])), q[^2], q[1]))
            {
                q.RemoveAt(0);
                q[^1] = q[0];
            }
            return q.Count == P.Count ? null : new PolylineCurve(q);
        }

        // Splits where the curve crosses the brep's faces; a circle is split as its chords. Empty when nothing crosses.
        public Curve[] Split(Brep brep, double tolerance, double angleToleranceRadians)
        {
            var pts = Pts();
            var ts = brep.Crossings(pts, tolerance).Where(t => t > Geo.Tiny && t < pts.Count - 1 - Geo.Tiny)
                .Prepend(0).Append(pts.Count - 1).ToList();
            if (ts.Count == 2)
            {
                return new Curve[0];
            }
            var pieces = Enumerable.Range(0, ts.Count - 1).Select(i => Piece(pts, ts[i], ts[i + 1])).ToList();
            if (IsClosed)
            {
                pieces[^1].AddRange(pieces[0].Skip(1));
                pieces.RemoveAt(0);
            }
            return pieces.Select(p => (Curve)new PolylineCurve(p)).ToArray();
        }

        internal override GeometryBase Copy()
        {
            var c = (Curve)base.Copy();
            c.P = new List<Point3d>(P);
            return c;
        }

        internal override BoundingBox LocalBox(Plane p)
        {
            if (C is not Circle c)
            {
                return new BoundingBox(P.Select(p.Local));
            }
            double Reach(Vector3d axis) => c.Radius * Math.Sqrt(Math.Max(0, 1 - Math.Pow(Vector3d.Multiply(axis, c.Plane.ZAxis), 2)));
            var o = p.Local(c.Plane.Origin);
            var e = new Vector3d(Reach(p.XAxis), Reach(p.YAxis), Reach(p.ZAxis));
            return new BoundingBox(o - e, o + e);
        }

        internal List<Point3d> Pts() =>
            C is Circle c ? Enumerable.Range(0, N + 1).Select(i => c.PointAt(2 * Math.PI * i / N)).ToList() : P;

        static Point3d At(List<Point3d> p, double t)
        {
            int i = Math.Min((int)t, p.Count - 2);
            return p[i] + (p[i + 1] - p[i]) * (t - i);
        }

        static List<Point3d> Piece(List<Point3d> p, double a, double b)
        {
            var r = new List<Point3d> { At(p, a) };
            for (int i = (int)Math.Floor(a) + 1; i < b; i++)
            {
                r.Add(p[i]);
            }
            r.Add(At(p, b));
            return r;
        }
    }

    public class LineCurve : Curve
    {
        public LineCurve(Point3d from, Point3d to)
            : base(new[] { from, to })
        {
        }
    }

    public class PolylineCurve : Curve
    {
        public PolylineCurve(IEnumerable<Point3d> points)
            : base(points)
        {
        }

        public int PointCount => P.Count;
        public int SpanCount => P.Count - 1;

        public Point3d Point(int index) => P[index];
    }

    public class ArcCurve : Curve
    {
        public ArcCurve(Circle circle)
            : base(circle)
        {
        }
    }

    public class NurbsCurve : Curve
    {
        internal NurbsCurve(IEnumerable<Point3d> points)
            : base(points)
        {
        }

        internal NurbsCurve(Circle circle)
            : base(circle)
        {
        }
    }
}

namespace Rhino.Geometry.Intersect
{
    public static class Intersection
    {
        // t: the curve parameters where it crosses the brep's faces (the crossings Curve.Split uses).
        public static bool CurveBrep(Curve curve, Brep brep, double tolerance, double angleTolerance, out double[] t)
        {
            // Always returns true and ignores angleTolerance, where Rhino returns false when the
            // intersection fails. For a circle, chord parameters are mapped back to angles: a
            // crossing at chord parameter 32 of N = 128 gives 32 · 2π / 128 = π/2.
            t = brep.Crossings(curve.Pts(), tolerance).Select(s => curve.C == null ? s : s * 2 * Math.PI / Curve.N).ToArray();
            return true;
        }
    }
}
