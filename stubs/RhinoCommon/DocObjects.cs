// Stand-in for Rhino's RhinoCommon API (Rhino can't run here): document objects, attributes, layers, linetypes and styles.
using System.Drawing;
using Rhino.Display;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;

namespace Rhino.DocObjects
{
    public enum ActiveSpace
    {
        ModelSpace,
        PageSpace,
    }

    public enum ObjectColorSource
    {
        ColorFromLayer,
        ColorFromObject,
    }

    public enum ObjectPlotColorSource
    {
        PlotColorFromLayer,
        PlotColorFromObject,
    }

    public enum ObjectLinetypeSource
    {
        LinetypeFromLayer,
        LinetypeFromObject,
    }

    public enum ObjectPlotWeightSource
    {
        PlotWeightFromLayer,
        PlotWeightFromObject,
    }

    public enum TextHorizontalAlignment
    {
        Left,
        Center,
        Right,
    }

    public enum TextVerticalAlignment
    {
        Top,
        Middle,
        Bottom,
    }

    public enum CoordinateSystem
    {
        World,
        Screen,
    }

    public class ObjectAttributes
    {
        public Guid ViewportId { get; set; }
        public ActiveSpace Space { get; set; }
        public string Name { get; set; }
        public int LayerIndex { get; set; }
        public Color ObjectColor { get; set; }
        public Color PlotColor { get; set; }
        public ObjectColorSource ColorSource { get; set; }
        public ObjectPlotColorSource PlotColorSource { get; set; }
        public int DisplayOrder { get; set; }
        public int LinetypeIndex { get; set; } = -1;
        public ObjectLinetypeSource LinetypeSource { get; set; }
        public double PlotWeight { get; set; }
        public ObjectPlotWeightSource PlotWeightSource { get; set; }

        public ObjectAttributes Duplicate() => (ObjectAttributes)MemberwiseClone();
    }

    public class Layer
    {
        internal LayerTable Table;

        public string Name { get; set; }
        public Guid Id { get; } = Guid.NewGuid();
        public Guid ParentLayerId { get; set; }
        public int Index { get; internal set; } = -1;
        public Color Color { get; set; } = Color.Black;
        public Color PlotColor { get; set; } = Color.Black;
        public int LinetypeIndex { get; set; } = -1;
        public double PlotWeight { get; set; }

        // Parent names joined by "::", the parent found by id in the layer's table (or the active document's).
        public string FullPath => (Table ?? RhinoDoc.ActiveDoc?.Layers)?.FirstOrDefault(l => l.Id == ParentLayerId) is Layer p
            ? p.FullPath + "::" + Name
            : Name;
    }

    public class Linetype
    {
        readonly List<(double Length, bool Solid)> segments = new List<(double, bool)>();

        public string Name { get; set; }
        public int Index { get; set; } = -1;
        public int SegmentCount => segments.Count;

        // One solid segment.
        public void Default()
        {
            segments.Clear();
            segments.Add((1, true));
        }

        public int AppendSegment(double length, bool isSolid)
        {
            segments.Add((length, isSolid));
            return segments.Count - 1;
        }

        public bool RemoveSegment(int index)
        {
            // Always gives true. An index out of range throws here from the list, where
            // RhinoCommon returns false.
            segments.RemoveAt(index);
            return true;
        }

        public void GetSegment(int index, out double segmentLength, out bool isSolidLine) => (segmentLength, isSolidLine) = segments[index];

        // Tables hold this very instance, so there is nothing to copy back.
        public bool CommitChanges() => true;
    }

    public class DimensionStyle
    {
        public enum MaskType
        {
            BackgroundColor,
            MaskColor,
        }

        public enum MaskFrame
        {
            None,
            RectFrame,
        }

        public Guid Id { get; private set; } = Guid.NewGuid();
        public string Name { get; set; }
        public int Index { get; internal set; } = -1;
        public double TextHeight { get; set; } = 1;
        public TextVerticalAlignment TextVerticalAlignment { get; set; }
        public TextHorizontalAlignment TextHorizontalAlignment { get; set; }
        public bool DrawTextMask { get; set; }
        public MaskType MaskColorSource { get; set; }
        public MaskFrame MaskFrameType { get; set; }
        public double MaskOffset { get; set; }
        public double DimensionScale { get; set; } = 1;

        // A copy with a new id, not in any table.
        public DimensionStyle Duplicate()
        {
            var d = (DimensionStyle)MemberwiseClone();
            d.Id = Guid.NewGuid();
            d.Index = -1;
            return d;
        }
    }

    public class HatchPattern
    {
        public string Name { get; set; }
        public int Index { get; internal set; } = -1;
    }

    public class RhinoObject
    {
        internal RhinoObject(GeometryBase geometry, ObjectAttributes attributes)
        {
            Geometry = geometry;
            Attributes = attributes;
        }

        public Guid Id { get; } = Guid.NewGuid();
        public GeometryBase Geometry { get; }
        public ObjectAttributes Attributes { get; set; }
        public string Name => Attributes.Name;
    }

    public class DetailViewObject : RhinoObject
    {
        internal DetailViewObject(DetailView detail, ObjectAttributes attributes, RhinoViewport viewport)
            : base(detail, attributes)
        {
            Viewport = viewport;
        }

        public DetailView DetailGeometry => (DetailView)Geometry;
        public RhinoViewport Viewport { get; }

        // Changes act on the live objects already; there is nothing to copy back.
        public bool CommitChanges() => true;

        public bool CommitViewportChanges() => true;
    }

    public class ViewportInfo
    {
        public bool IsParallelProjection { get; set; }
        public Vector3d CameraDirection { get; private set; }
        public Point3d CameraLocation { get; private set; }
        public Vector3d CameraUp { get; private set; }

        /// <summary>
        /// These setters store any vector and always give true, a zero vector included, where
        /// RhinoCommon returns false for a zero direction or up vector.
        /// </summary>
        public bool SetCameraDirection(Vector3d direction)
        {
            CameraDirection = direction;
            return true;
        }

        public bool SetCameraLocation(Point3d location)
        {
            CameraLocation = location;
            return true;
        }

        public bool SetCameraUp(Vector3d up)
        {
            CameraUp = up;
            return true;
        }
    }
}
