/*
 * Collects a mesh's hard edges as lines: each topology edge reported as unwelded, plus every
 * segment of the mesh's naked boundary polylines.
 */
using System.Collections.Generic;
using System.Linq;
using Rhino.Geometry;

namespace STUDIO.RhinoCommon.RhinoGeometryExtensions
{
    public static class MeshExtensions
    {
        public static List<Line> GetHardEdges(this Mesh mesh)
        {
            List<Line> lines = new List<Line>();

            Rhino.Geometry.Collections.MeshTopologyEdgeList meshEdges = mesh.TopologyEdges;
            for (int i = 0; i < meshEdges.Count; i++)
            {
                if (meshEdges.IsEdgeUnwelded(i))
                {
                    lines.Add(meshEdges.EdgeLine(i));
                }
            }

            // A null result means there are no naked edges, so only the unwelded edges are
            // returned.
            Polyline[] nakedEdges = mesh.GetNakedEdges();
            if (nakedEdges != null)
            {
                lines.AddRange(nakedEdges.SelectMany(pl => pl.GetSegments()));
            }

            return lines;
        }
    }
}
