// Stand-in for Rhino's RhinoCommon API (Rhino can't run here): points, vectors, planes, transforms, boxes and simple shapes.
namespace Rhino.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        internal double DistanceTo(Point3d p) => (this - p).Length;

        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        public static Point3d operator -(Point3d p, Vector3d v) => p + -v;
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);

        /// <summary>
        /// Numbers are formatted in the current culture, so under a decimal-comma locale the commas
        /// between coordinates become ambiguous. RhinoCommon formats with the invariant culture.
        /// </summary>
        public override string ToString() => $"{X},{Y},{Z}";
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3d(Vector3d v) => this = v;

        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        public bool Unitize()
        {
            double l = Length;
            if (l == 0)
            {
                return false;
            }
            this = this * (1 / l);
            return true;
        }

        // Rotates and scales; translation does not apply to a vector.
        public void Transform(Transform xform) => this = xform.ApplyVector(this);

        public static double Multiply(Vector3d a, Vector3d b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        public static Vector3d CrossProduct(Vector3d a, Vector3d b) =>
            new Vector3d(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => a + -b;
        public static Vector3d operator -(Vector3d a) => a * -1;
        public static Vector3d operator *(Vector3d a, double t) => new Vector3d(a.X * t, a.Y * t, a.Z * t);
    }

    public struct Point2d
    {
        public Point2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Vector2d
    {
        public Vector2d(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Interval
    {
        public Interval(double t0, double t1)
        {
            T0 = t0;
            T1 = t1;
        }

        public double T0 { get; set; }
        public double T1 { get; set; }
        public double Min => Math.Min(T0, T1);
        public double Max => Math.Max(T0, T1);
        public double Mid => (T0 + T1) / 2;
        public double Length => T1 - T0;

        public static Interval FromUnion(Interval a, Interval b) =>
            new Interval(Math.Min(a.Min, b.Min), Math.Max(a.Max, b.Max));

        internal Interval Shift(double d) => new Interval(T0 - d, T1 - d);
    }

    public struct BoundingBox
    {
        public BoundingBox(Point3d min, Point3d max)
        {
            Min = min;
            Max = max;
        }

        internal BoundingBox(IEnumerable<Point3d> points)
            : this(Empty.Min, Empty.Max)
        {
            foreach (var p in points)
            {
                Union(new BoundingBox(p, p));
            }
        }

        public Point3d Min { get; set; }
        public Point3d Max { get; set; }

        // Min at +infinity and Max at -infinity, so a union with it changes nothing.
        public static BoundingBox Empty => new BoundingBox(
            new Point3d(double.PositiveInfinity, double.PositiveInfinity, double.PositiveInfinity),
            new Point3d(double.NegativeInfinity, double.NegativeInfinity, double.NegativeInfinity));

        /// <summary>
        /// For Empty this gives NaN coordinates, since +infinity and -infinity are added.
        /// RhinoCommon's Empty holds Min (1,0,0) and Max (-1,0,0), and its centre is the origin.
        /// </summary>
        public Point3d Center => new Point3d((Min.X + Max.X) / 2, (Min.Y + Max.Y) / 2, (Min.Z + Max.Z) / 2);

        /// <summary>
        /// Plain per-axis min and max with no validity check. RhinoCommon's Union treats an invalid
        /// box specially instead. Here a union with Empty still changes nothing because of its
        /// infinities, but an inverted box is mixed in coordinate by coordinate.
        /// </summary>
        public void Union(BoundingBox other)
        {
            Min = new Point3d(Math.Min(Min.X, other.Min.X), Math.Min(Min.Y, other.Min.Y), Math.Min(Min.Z, other.Min.Z));
            Max = new Point3d(Math.Max(Max.X, other.Max.X), Math.Max(Max.Y, other.Max.Y), Math.Max(Max.Z, other.Max.Z));
        }
    }

    public struct Plane
    {
        // The x axis is kept in direction; y is made square to it within the plane of x and y.
        public Plane(Point3d origin, Vector3d xAxis, Vector3d yAxis)
        {
            xAxis.Unitize();
            var z = Vector3d.CrossProduct(xAxis, yAxis);
            z.Unitize();
            Origin = origin;
            XAxis = xAxis;
            ZAxis = z;
            YAxis = Vector3d.CrossProduct(z, xAxis);
        }

        public Plane(Plane other) => this = other;

        public Point3d Origin { get; set; }
        public Vector3d XAxis { get; private set; }
        public Vector3d YAxis { get; private set; }
        public Vector3d ZAxis { get; private set; }
        public Vector3d Normal => ZAxis;

        public static Plane WorldXY => new Plane(new Point3d(0, 0, 0), new Vector3d(1, 0, 0), new Vector3d(0, 1, 0));

        public Point3d PointAt(double u, double v) => PointAt(u, v, 0);

        public Point3d PointAt(double u, double v, double w) => Origin + XAxis * u + YAxis * v + ZAxis * w;

        public bool ClosestParameter(Point3d point, out double s, out double t)
        {
            var l = Local(point);
            s = l.X;
            t = l.Y;
            return true;
        }

        public bool Rotate(double angle, Vector3d axis, Point3d centerOfRotation) =>
            Transform(Geometry.Transform.Rotation(angle, axis, centerOfRotation));

        public bool Transform(Transform xform)
        {
            this = new Plane(xform.Apply(Origin), xform.ApplyVector(XAxis), xform.ApplyVector(YAxis));
            return true;
        }

        public Plane Clone() => this;

        // The point's coordinates along this plane's axes.
        internal Point3d Local(Point3d p)
        {
            var d = p - Origin;
            return new Point3d(Vector3d.Multiply(d, XAxis), Vector3d.Multiply(d, YAxis), Vector3d.Multiply(d, ZAxis));
        }

        internal static Plane FromNormal(Point3d origin, Vector3d normal)
        {
            var x = Vector3d.CrossProduct(normal, Math.Abs(normal.Z) < 0.9 ? new Vector3d(0, 0, 1) : new Vector3d(1, 0, 0));
            return new Plane(origin, x, Vector3d.CrossProduct(normal, x));
        }
    }

    // Row-major 4x4 matrix: Mrc is row r, column c; the translation sits in M03, M13, M23.
    public struct Transform
    {
        public double M00, M01, M02, M03, M10, M11, M12, M13, M20, M21, M22, M23, M30, M31, M32, M33;

        public static Transform operator *(Transform a, Transform b)
        {
            double[] x = a.Values(), y = b.Values(), m = new double[16];
            for (int i = 0; i < 16; i++)
            {
                for (int k = 0; k < 4; k++)
                {
                    m[i] += x[i / 4 * 4 + k] * y[k * 4 + i % 4];
                }
            }
            return FromValues(m);
        }

        // Scales about the plane's origin along its axes.
        public static Transform Scale(Plane plane, double xScaleFactor, double yScaleFactor, double zScaleFactor) =>
            Affine(p =>
            {
                var l = plane.Local(p);
                return plane.PointAt(l.X * xScaleFactor, l.Y * yScaleFactor, l.Z * zScaleFactor);
            });

        public static Transform PlaneToPlane(Plane plane0, Plane plane1) =>
            Affine(p =>
            {
                var l = plane0.Local(p);
                return plane1.PointAt(l.X, l.Y, l.Z);
            });

        // Coordinates in plane0 become coordinates in plane1: result(p) = plane1's coordinates of plane0.PointAt(p).
        public static Transform ChangeBasis(Plane plane0, Plane plane1) =>
            Affine(p => plane1.Local(plane0.PointAt(p.X, p.Y, p.Z)));

        public static Transform Translation(Vector3d motion) => Affine(p => p + motion);

        public static Transform PlanarProjection(Plane plane) =>
            Affine(p =>
            {
                var l = plane.Local(p);
                return plane.PointAt(l.X, l.Y);
            });

        internal static Transform Rotation(double angle, Vector3d axis, Point3d center)
        {
            axis.Unitize();
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return Affine(p =>
            {
                var v = p - center;
                return center + v * c + Vector3d.CrossProduct(axis, v) * s + axis * (Vector3d.Multiply(axis, v) * (1 - c));
            });
        }

        internal Point3d Apply(Point3d p)
        {
            double w = M30 * p.X + M31 * p.Y + M32 * p.Z + M33;
            w = w == 0 ? 1 : w;
            return new Point3d(
                (M00 * p.X + M01 * p.Y + M02 * p.Z + M03) / w,
                (M10 * p.X + M11 * p.Y + M12 * p.Z + M13) / w,
                (M20 * p.X + M21 * p.Y + M22 * p.Z + M23) / w);
        }

        internal Vector3d ApplyVector(Vector3d v) => new Vector3d(
            M00 * v.X + M01 * v.Y + M02 * v.Z,
            M10 * v.X + M11 * v.Y + M12 * v.Z,
            M20 * v.X + M21 * v.Y + M22 * v.Z);

        // The matrix of an affine map, read off from where it sends the origin and the unit points.
        static Transform Affine(Func<Point3d, Point3d> f)
        {
            var o = f(new Point3d(0, 0, 0));
            Vector3d x = f(new Point3d(1, 0, 0)) - o, y = f(new Point3d(0, 1, 0)) - o, z = f(new Point3d(0, 0, 1)) - o;
            return FromValues(new[] { x.X, y.X, z.X, o.X, x.Y, y.Y, z.Y, o.Y, x.Z, y.Z, z.Z, o.Z, 0, 0, 0, 1 });
        }

        double[] Values() => new[] { M00, M01, M02, M03, M10, M11, M12, M13, M20, M21, M22, M23, M30, M31, M32, M33 };

        static Transform FromValues(double[] m) => new Transform
        {
            M00 = m[0], M01 = m[1], M02 = m[2], M03 = m[3],
            M10 = m[4], M11 = m[5], M12 = m[6], M13 = m[7],
            M20 = m[8], M21 = m[9], M22 = m[10], M23 = m[11],
            M30 = m[12], M31 = m[13], M32 = m[14], M33 = m[15],
        };
    }

    public struct Box
    {
        // A world box: world XY plane at the world origin.
        public Box(BoundingBox box)
            : this(Plane.WorldXY, box)
        {
        }

        // The bounding box is given in the plane's coordinates.
        public Box(Plane basePlane, BoundingBox box)
            : this(basePlane, new Interval(box.Min.X, box.Max.X), new Interval(box.Min.Y, box.Max.Y), new Interval(box.Min.Z, box.Max.Z))
        {
        }

        public Box(Plane basePlane, IEnumerable<Point3d> points)
            : this(basePlane, new BoundingBox(points.Select(basePlane.Local)))
        {
        }

        public Box(Plane basePlane, Interval xSize, Interval ySize, Interval zSize)
        {
            Plane = basePlane;
            X = xSize;
            Y = ySize;
            Z = zSize;
        }

        public Box(Box other) => this = other;

        public Plane Plane { get; set; }
        public Interval X { get; set; }
        public Interval Y { get; set; }
        public Interval Z { get; set; }
        public Point3d Center => Plane.PointAt(X.Mid, Y.Mid, Z.Mid);

        // Moves the base plane to the point; the box stays where it is.
        public bool RepositionBasePlane(Point3d origin)
        {
            var l = Plane.Local(origin);
            var p = Plane;
            p.Origin = origin;
            Plane = p;
            X = X.Shift(l.X);
            Y = Y.Shift(l.Y);
            Z = Z.Shift(l.Z);
            return true;
        }
    }

    public struct Rectangle3d
    {
        public Rectangle3d(Plane plane, Interval width, Interval height)
        {
            Plane = plane;
            X = width;
            Y = height;
        }

        public Plane Plane { get; set; }
        public Interval X { get; set; }
        public Interval Y { get; set; }
        public double Width => Math.Abs(X.Length);
        public double Height => Math.Abs(Y.Length);
        public Point3d Center => Plane.PointAt(X.Mid, Y.Mid);

        // Moves the plane origin to the point (projected onto the plane); the rectangle stays put.
        public void RecenterPlane(Point3d origin)
        {
            var l = Plane.Local(origin);
            var p = Plane;
            p.Origin = Plane.PointAt(l.X, l.Y);
            Plane = p;
            X = X.Shift(l.X);
            Y = Y.Shift(l.Y);
        }

        public Polyline ToPolyline() => new Polyline(new[]
        {
            Plane.PointAt(X.T0, Y.T0), Plane.PointAt(X.T1, Y.T0), Plane.PointAt(X.T1, Y.T1), Plane.PointAt(X.T0, Y.T1), Plane.PointAt(X.T0, Y.T0),
        });

        public NurbsCurve ToNurbsCurve() => new NurbsCurve(ToPolyline());
    }

    public struct Line
    {
        public Line(Point3d from, Point3d to)
        {
            From = from;
            To = to;
        }

        public Point3d From { get; set; }
        public Point3d To { get; set; }
    }

    public class Polyline : List<Point3d>
    {
        public Polyline()
        {
        }

        public Polyline(IEnumerable<Point3d> collection)
            : base(collection)
        {
        }

        /// <summary>
        /// With no points, Enumerable.Range gets a count of -1 and throws, and a single point gives
        /// an empty array, where RhinoCommon returns null for fewer than two points.
        /// </summary>
        public Line[] GetSegments() => Enumerable.Range(0, Count - 1).Select(i => new Line(this[i], this[i + 1])).ToArray();

        public PolylineCurve ToPolylineCurve() => new PolylineCurve(this);
    }

    public struct Circle
    {
        public Circle(Plane plane, double radius)
        {
            Plane = plane;
            Radius = radius;
        }

        // Parallel to world XY.
        public Circle(Point3d center, double radius)
            : this(new Plane(center, new Vector3d(1, 0, 0), new Vector3d(0, 1, 0)), radius)
        {
        }

        public Plane Plane { get; set; }
        public double Radius { get; set; }

        public NurbsCurve ToNurbsCurve() => new NurbsCurve(this);

        internal Point3d PointAt(double angle) => Plane.PointAt(Radius * Math.Cos(angle), Radius * Math.Sin(angle));
    }

    // Shared polygon helpers.
    internal static class Geo
    {
        internal const double Tiny = 1e-9;

        internal static bool Closed(List<Point3d> p) => p.Count > 3 && p[0].DistanceTo(p[p.Count - 1]) < Tiny;

        internal static bool OnSegment(Point3d x, Point3d a, Point3d b, double tol)
        {
            var d = b - a;
            double l2 = Vector3d.Multiply(d, d), u = l2 > 0 ? Math.Clamp(Vector3d.Multiply(x - a, d) / l2, 0, 1) : 0;
            return x.DistanceTo(a + d * u) <= tol;
        }

        // z of (a - o) x (b - o), reading only X and Y.
        internal static double Cross(Point3d o, Point3d a, Point3d b) => (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);

        // The plane of a polygon, its normal by the right-hand rule on the point order.
        internal static Plane FitPlane(List<Point3d> p)
        {
            var n = new Vector3d(0, 0, 0);
            for (int i = 1; i + 1 < p.Count; i++)
            {
                n += Vector3d.CrossProduct(p[i] - p[0], p[i + 1] - p[0]);
            }
            var x = p.Select(q => q - p[0]).First(v => v.Length > Tiny);
            return new Plane(p[0], x, Vector3d.CrossProduct(n, x));
        }

        // 1 inside the polygon, 0 within tol of its edges, -1 outside; judged in the plane.
        internal static int Side(Plane pl, List<Point3d> polygon, Point3d x, double tol)
        {
            Point3d Flat(Point3d p)
            {
                var l = pl.Local(p);
                return new Point3d(l.X, l.Y, 0);
            }
            var q = Flat(x);
            var v = polygon.Select(Flat).ToList();
            bool inside = false;
            for (int i = 0, j = v.Count - 1; i < v.Count; j = i++)
            {
                Point3d a = v[i], b = v[j];
                if (OnSegment(q, a, b, tol))
                {
                    return 0;
                }
                if ((a.Y > q.Y) != (b.Y > q.Y) && q.X < a.X + (q.Y - a.Y) * (b.X - a.X) / (b.Y - a.Y))
                {
                    inside = !inside;
                }
            }
            return inside ? 1 : -1;
        }
    }
}
