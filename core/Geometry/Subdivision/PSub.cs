namespace STUDIO.Core.Geometry.Subdivision;

public sealed class Vertex2d
{
    public Point2d Location { get; }

    public Vertex2d(Point2d location)
    {
        Location = location;
    }
}

public sealed class HalfEdge2d
{
    public Vertex2d Origin { get; }
    public HalfEdge2d Next { get; internal set; } = null!;
    public HalfEdge2d Twin { get; internal set; } = null!;

    internal HalfEdge2d(Vertex2d origin)
    {
        Origin = origin;
    }

    /// <summary>
    /// The half-edges from this one round its ring back to it, leaving out tails (edges whose twin
    /// lies in the same ring).
    /// </summary>
    public IEnumerable<HalfEdge2d> GetCycleWithoutTails()
    {
        var cycle = new List<HalfEdge2d>();
        for (HalfEdge2d e = this; cycle.Count == 0 || e != this; e = e.Next)
        {
            cycle.Add(e);
        }
        var members = cycle.ToHashSet();
        return cycle.Where(e => !members.Contains(e.Twin));
    }
}

public sealed class Face2d
{
    /// <summary>A half-edge of the counter-clockwise ring round the face's outer boundary.</summary>
    public HalfEdge2d OuterRing { get; internal set; } = null!;

    /// <summary>One half-edge of each hole's ring, clockwise as seen from the face.</summary>
    public List<HalfEdge2d> InnerRings { get; } = [];
}

/// <summary>A planar subdivision held as a half-edge structure; Faces lists the bounded faces.</summary>
public sealed class PSub
{
    public List<Face2d> Faces { get; } = [];

    /// <summary>One face bounded by outer, with each inner polygon as a hole.</summary>
    public static PSub FromPolygons(Polygon outer, IEnumerable<Polygon> inners)
    {
        var sub = new PSub();
        var face = new Face2d();
        sub.Faces.Add(face);
        face.OuterRing = AddRing(outer, true);
        foreach (Polygon inner in inners)
        {
            face.InnerRings.Add(AddRing(inner, false));
        }
        return sub;
    }

    /// <summary>
    /// Builds the polygon's vertices and its two rings of half-edges, and returns a half-edge of the
    /// ring on the face's side: counter-clockwise for the outer boundary, clockwise for a hole.
    /// </summary>
    private static HalfEdge2d AddRing(Polygon polygon, bool isOuter)
    {
        List<Point2d> pts = polygon.Points.ToList();
        double area = 0;
        for (int i = 0; i < pts.Count; i++)
        {
            Point2d a = pts[i], b = pts[(i + 1) % pts.Count];
            area += a.X * b.Y - b.X * a.Y;
        }
        if (area < 0)
        {
            pts.Reverse();
        }

        int n = pts.Count;
        Vertex2d[] verts = pts.Select(p => new Vertex2d(p.Duplicate())).ToArray();
        var ccw = new HalfEdge2d[n];
        var cw = new HalfEdge2d[n];
        for (int i = 0; i < n; i++)
        {
            ccw[i] = new HalfEdge2d(verts[i]);
            cw[i] = new HalfEdge2d(verts[(i + 1) % n]) { Twin = ccw[i] };
            ccw[i].Twin = cw[i];
        }
        for (int i = 0; i < n; i++)
        {
            ccw[i].Next = ccw[(i + 1) % n];
            cw[i].Next = cw[(i + n - 1) % n];
        }

        return isOuter ? ccw[0] : cw[0];
    }
}
