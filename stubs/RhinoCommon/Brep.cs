// Stand-in for Rhino's RhinoCommon API (Rhino can't run here): breps with planar faces, meshes and silhouettes.
using Rhino.Geometry.Collections;
using XForm = Rhino.Geometry.Transform;

namespace Rhino.Geometry
{
    public enum BrepLoopType
    {
        Unknown,
        Outer,
        Inner,
    }

    public enum SilhouetteType
    {
        Boundary,
    }

    public class Surface
    {
        internal Plane Pl;

        internal Surface()
        {
        }

        /// <summary>
        /// Always true here, whatever the plane, where Rhino tests the surface's shape. TryGetPlane
        /// below likewise always succeeds, where Rhino returns false for a surface that is not
        /// planar.
        /// </summary>
        public bool IsPlanar() => true;

        public bool TryGetPlane(out Plane plane)
        {
            plane = Pl;
            return true;
        }
    }

    // A planar face: its plane and its loops, the outer one first.
    public class BrepFace : Surface
    {
        internal List<BrepLoop> L = new List<BrepLoop>();

        internal BrepFace()
        {
        }

        /// <summary>
        /// u and v are ignored, and every point gets the plane's Z axis, where Rhino evaluates the
        /// face at those parameters.
        /// </summary>
        public Vector3d NormalAt(double u, double v) => Pl.ZAxis;

        internal double Dist(Point3d p) => Vector3d.Multiply(p - Pl.Origin, Pl.ZAxis);

        // On the face: inside (or on) the outer loop and not strictly inside a hole.
        internal bool Contains(Point3d x, double tol) => Locate(x, tol) >= 0;

        // 1 inside the face, 0 within tol of its boundary, -1 off it; judged in its plane.
        internal int Locate(Point3d x, double tol) =>
            L.Min(l => (l.LoopType == BrepLoopType.Outer ? 1 : -1) * Geo.Side(Pl, l.P, x, tol));
    }

    public class BrepLoop
    {
        internal List<Point3d> P;

        internal BrepLoop(BrepLoopType type, IEnumerable<Point3d> points)
        {
            LoopType = type;
            P = points.ToList();
        }

        public BrepLoopType LoopType { get; }

        public Curve To3dCurve() => new PolylineCurve(P);
    }

    public class Brep : GeometryBase
    {
        internal List<BrepFace> F = new List<BrepFace>();
        internal bool Solid;

        internal Brep()
        {
        }

        public IReadOnlyList<Surface> Surfaces => F;
        public IReadOnlyList<BrepFace> Faces => F;
        public IReadOnlyList<BrepLoop> Loops => F.SelectMany(f => f.L).ToList();

        public static Brep[] CreatePlanarBreps(Curve inputLoop, double tolerance) => CreatePlanarBreps(new[] { inputLoop }, tolerance);

        // Each closed curve bounds a region; one nested inside another (coplanar) is a hole in it. Null when none.
        public static Brep[] CreatePlanarBreps(IEnumerable<Curve> inputLoops, double tolerance)
        {
            var loops = inputLoops.Where(c => c.IsClosed).Select(c => new List<Point3d>(c.Pts())).ToList();
            var planes = loops.Select(Geo.FitPlane).ToList();
            bool In(int i, int j) => i != j && Coplanar(planes[j], planes[i], tolerance) && Geo.Side(planes[j], loops[j], loops[i][0], 0) > 0;
            var depth = Enumerable.Range(0, loops.Count).Select(i => Enumerable.Range(0, loops.Count).Count(j => In(i, j))).ToList();
            var res = new List<Brep>();
            for (int i = 0; i < loops.Count; i++)
            {
                if (depth[i] % 2 == 1)
                {
                    continue;
                }
                var f = Face(loops[i]);
                for (int j = 0; j < loops.Count; j++)
                {
                    if (depth[j] == depth[i] + 1 && In(j, i))
                    {
                        AddHole(f, loops[j]);
                    }
                }
                res.Add(new Brep { F = { f } });
            }
            return res.Count > 0 ? res.ToArray() : null;
        }

        // Covers what the library asks of it: a coplanar single-face cutter lying inside a region becomes a hole there.
        public static Brep[] CreateBooleanDifference(IEnumerable<Brep> firstSet, IEnumerable<Brep> secondSet, double tolerance)
        {
            // Any cutter this stub does not handle leaves its first-set brep as a plain copy,
            // where Rhino computes the true difference. That covers a multi-face cutter, one that
            // is not coplanar, and one not lying wholly inside the face.
            var res = firstSet.Select(b => (Brep)b.Duplicate()).ToArray();
            foreach (var f in res.Where(b => b.F.Count == 1).Select(b => b.F[0]))
            {
                foreach (var c in secondSet.Where(c => c.F.Count == 1 && Coplanar(f.Pl, c.F[0].Pl, tolerance)))
                {
                    if (c.F[0].L[0].P.All(p => f.Contains(p, tolerance)))
                    {
                        AddHole(f, c.F[0].L[0].P);
                    }
                }
            }
            return res;
        }

        // A closed brep of six faces, normals pointing out.
        public static Brep CreateFromBox(BoundingBox box)
        {
            var b = new Brep { Solid = true };
            for (int a = 0; a < 3; a++)
            {
                for (int s = 0; s < 2; s++)
                {
                    var q = new[] { (0, 0), (1, 0), (1, 1), (0, 1), (0, 0) }.Select(uv =>
                    {
                        var k = new int[3];
                        k[a] = s;
                        k[(a + 1) % 3] = uv.Item1;
                        k[(a + 2) % 3] = uv.Item2;
                        return new Point3d(k[0] == 0 ? box.Min.X : box.Max.X, k[1] == 0 ? box.Min.Y : box.Max.Y, k[2] == 0 ? box.Min.Z : box.Max.Z);
                    }).ToList();
                    if (s == 0)
                    {
                        q.Reverse();
                    }
                    b.F.Add(Face(q));
                }
            }
            return b;
        }

        public void Flip()
        {
            foreach (var f in F)
            {
                f.Pl = new Plane(f.Pl.Origin, f.Pl.XAxis, -f.Pl.YAxis);
                f.L.ForEach(l => l.P.Reverse());
            }
        }

        // Closed breps only (false for an open one); counts face crossings along a ray. A ray that
        // passes within tolerance of an edge or corner, or runs in a face's plane, is put aside for the next.
        public bool IsPointInside(Point3d point, double tolerance, bool strictlyIn)
        {
            if (!Solid)
            {
                return false;
            }
            if (F.Any(f => Math.Abs(f.Dist(point)) <= tolerance && f.Contains(point, tolerance)))
            {
                return !strictlyIn;
            }
            for (int r = 1; ; r++)
            {
                var dir = new Vector3d(Math.Sin(1.3 * r), Math.Cos(2.1 * r), 0.75);
                int n = 0;
                bool clean = true;
                foreach (var f in F)
                {
                    double d = f.Dist(point), k = Vector3d.Multiply(dir, f.Pl.ZAxis);
                    int at = Math.Abs(k) < 1e-6 ? (Math.Abs(d) <= tolerance ? 0 : -1) : -d / k > 0 ? f.Locate(point + dir * (-d / k), tolerance) : -1;
                    clean &= at != 0;
                    n += at > 0 ? 1 : 0;
                }
                if (clean || r == 32)
                {
                    return n % 2 == 1;
                }
            }
        }

        public override bool Transform(XForm xform)
        {
            foreach (var f in F)
            {
                f.Pl.Transform(xform);
                f.L.ForEach(l => l.P = l.P.Select(xform.Apply).ToList());
            }
            return true;
        }

        internal override GeometryBase Copy() => new Brep
        {
            Solid = Solid,
            F = F.Select(f => new BrepFace { Pl = f.Pl, L = f.L.Select(l => new BrepLoop(l.LoopType, l.P)).ToList() }).ToList(),
        };

        internal override IEnumerable<Point3d> Extent() => F.SelectMany(f => f.L.SelectMany(l => l.P));

        // Curve parameters (segment i over [i, i + 1]) where the polygon meets a face, sorted. A vertex
        // on a face counts once: at the segment that reaches it, or at the one that leaves a run in the face's plane.
        internal List<double> Crossings(List<Point3d> pts, double tol)
        {
            var ts = new List<double>();
            for (int i = 0; i + 1 < pts.Count; i++)
            {
                foreach (var f in F)
                {
                    double da = f.Dist(pts[i]), db = f.Dist(pts[i + 1]);
                    if (da * db > 0 || da == db || (da == 0 && i > 0 && f.Dist(pts[i - 1]) != 0))
                    {
                        continue;
                    }
                    double s = da / (da - db);
                    if (f.Contains(pts[i] + (pts[i + 1] - pts[i]) * s, tol))
                    {
                        ts.Add(i + s);
                    }
                }
            }
            ts.Sort();
            return ts.Where((t, k) => k == 0 || t - ts[k - 1] > Geo.Tiny).ToList();
        }

        static bool Coplanar(Plane a, Plane b, double tol) =>
            Math.Abs(Vector3d.Multiply(a.ZAxis, b.ZAxis)) > 1 - 1e-6 && Math.Abs(Vector3d.Multiply(b.Origin - a.Origin, a.ZAxis)) <= tol;

        static BrepFace Face(List<Point3d> outer)
        {
            var f = new BrepFace { Pl = Geo.FitPlane(outer) };
            f.L.Add(new BrepLoop(BrepLoopType.Outer, outer));
            return f;
        }

        // Holes run against the face normal.
        static void AddHole(BrepFace f, List<Point3d> loop)
        {
            var q = new List<Point3d>(loop);
            if (Vector3d.Multiply(Geo.FitPlane(q).ZAxis, f.Pl.ZAxis) > 0)
            {
                q.Reverse();
            }
            f.L.Add(new BrepLoop(BrepLoopType.Inner, q));
        }
    }

    public class Mesh : GeometryBase
    {
        public List<Point3d> Vertices { get; private set; } = new List<Point3d>();
        public List<int[]> Faces { get; private set; } = new List<int[]>();
        public MeshTopologyEdgeList TopologyEdges => new MeshTopologyEdgeList(this);

        // Triangulates the polygon by ear clipping in its own plane.
        public static Mesh CreateFromClosedPolyline(Polyline polyline)
        {
            var m = new Mesh();
            m.Vertices.AddRange(polyline.Take(polyline.Count - 1));
            var pl = Geo.FitPlane(m.Vertices);
            var v = m.Vertices.Select(pl.Local).ToList();
            var idx = Enumerable.Range(0, v.Count).ToList();
            while (idx.Count > 3)
            {
                int n = idx.Count;
                bool Ear(int k)
                {
                    int a = idx[(k + n - 1) % n], b = idx[k], c = idx[(k + 1) % n];
                    return Geo.Cross(v[a], v[b], v[c]) > 0 && !idx.Any(i => i != a && i != b && i != c
                        && Geo.Cross(v[a], v[b], v[i]) >= 0 && Geo.Cross(v[b], v[c], v[i]) >= 0 && Geo.Cross(v[c], v[a], v[i]) >= 0);
                }
                int e = Enumerable.Range(0, n).FirstOrDefault(Ear);
                m.Faces.Add(new[] { idx[(e + n - 1) % n], idx[e], idx[(e + 1) % n] });
                idx.RemoveAt(e);
            }
            m.Faces.Add(idx.ToArray());
            return m;
        }

        // Closed loops of the edges that only one face uses; null when there are none.
        public Polyline[] GetNakedEdges()
        {
            var next = Faces.SelectMany(f => f.Select((a, i) => (a, b: f[(i + 1) % f.Length])))
                .GroupBy(e => (Math.Min(e.a, e.b), Math.Max(e.a, e.b))).Where(g => g.Count() == 1)
                .ToDictionary(g => g.First().a, g => g.First().b);
            var res = new List<Polyline>();
            while (next.Count > 0)
            {
                int s = next.Keys.First(), v = s;
                var pl = new Polyline();
                do
                {
                    pl.Add(Vertices[v]);
                    int w = next[v];
                    next.Remove(v);
                    v = w;
                }
                while (v != s && next.ContainsKey(v));
                pl.Add(Vertices[v]);
                res.Add(pl);
            }
            return res.Count > 0 ? res.ToArray() : null;
        }

        public override bool Transform(XForm xform)
        {
            Vertices = Vertices.Select(xform.Apply).ToList();
            return true;
        }

        internal override GeometryBase Copy() => new Mesh { Vertices = new List<Point3d>(Vertices), Faces = Faces.Select(f => (int[])f.Clone()).ToList() };

        internal override IEnumerable<Point3d> Extent() => Vertices;
    }

    public class Silhouette
    {
        Silhouette()
        {
        }

        public Curve Curve { get; private set; }

        // A single-face brep shows its loops; a closed brep the convex outline of its corners seen along the direction.
        public static Silhouette[] Compute(GeometryBase geometry, SilhouetteType silhouetteType, Vector3d parallelCameraDirection, double tolerance, double angleToleranceRadians)
        {
            // Any geometry other than a Brep makes this cast throw an InvalidCastException, where
            // Rhino also accepts other geometry such as meshes. silhouetteType, tolerance and
            // angleToleranceRadians are ignored. A closed brep gets only the convex outline of its
            // corners, which for a non-convex brep is not the silhouette Rhino computes.
            var brep = (Brep)geometry;
            if (brep.F.Count == 1)
            {
                return brep.F[0].L.Select(l => new Silhouette { Curve = l.To3dCurve() }).ToArray();
            }
            var pts = brep.Extent().ToList();
            var pl = Plane.FromNormal(new BoundingBox(pts).Center, parallelCameraDirection);
            var s = pts.Select(p =>
            {
                var l = pl.Local(p);
                return new Point3d(l.X, l.Y, 0);
            }).OrderBy(p => p.X).ThenBy(p => p.Y).ToList();
            var h = new List<Point3d>();
            for (int i = 0, t = 2; i < 2 * s.Count - 1; i++)
            {
                var p = i < s.Count ? s[i] : s[2 * s.Count - 2 - i];
                if (i == s.Count)
                {
                    t = h.Count + 1;
                }
                while (h.Count >= t && Geo.Cross(h[^2], h[^1], p) <= Geo.Tiny)
                {
                    h.RemoveAt(h.Count - 1);
                }
                h.Add(p);
            }
            return new[] { new Silhouette { Curve = new PolylineCurve(h.Select(p => pl.PointAt(p.X, p.Y))) } };
        }
    }
}

namespace Rhino.Geometry.Collections
{
    public class MeshTopologyEdgeList
    {
        readonly Mesh m;
        readonly List<(int, int)> e;

        internal MeshTopologyEdgeList(Mesh mesh)
        {
            m = mesh;
            e = mesh.Faces.SelectMany(f => f.Select((a, i) => (Math.Min(a, f[(i + 1) % f.Length]), Math.Max(a, f[(i + 1) % f.Length])))).Distinct().ToList();
        }

        public int Count => e.Count;

        public Line EdgeLine(int topologyEdgeIndex) => new Line(m.Vertices[e[topologyEdgeIndex].Item1], m.Vertices[e[topologyEdgeIndex].Item2]);

        // Faces share vertex indices, so no edge is unwelded.
        public bool IsEdgeUnwelded(int topologyEdgeIndex) => false;
    }
}
