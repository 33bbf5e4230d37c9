// Stand-in for Rhino's RhinoCommon API (Rhino can't run here): the document's tables. They hold and hand back the very instances added.
using System.Collections;
using Rhino.Display;
using Rhino.Geometry;

namespace Rhino.DocObjects.Tables
{
    public abstract class DocTable<T> : IEnumerable<T>
    {
        internal readonly List<T> Items = new List<T>();

        internal DocTable()
        {
        }

        public int Count => Items.Count;

        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        // Names compare without regard to case, as in Rhino.
        internal static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    public class ObjectTable : DocTable<RhinoObject>
    {
        // Stores a copy of the geometry and of the attributes.
        public Guid Add(GeometryBase geometry, ObjectAttributes attributes)
        {
            var o = new RhinoObject(geometry.Duplicate(), attributes.Duplicate());
            Items.Add(o);
            return o.Id;
        }
    }

    public class LayerTable : DocTable<Layer>
    {
        public int CurrentLayerIndex { get; internal set; }

        public Layer this[int index] => Items[index];

        public int Add(Layer layer)
        {
            layer.Index = Count;
            layer.Table = this;
            Items.Add(layer);
            return layer.Index;
        }

        public int FindByFullPath(string layerPath, int notFoundReturnValue) =>
            Items.FirstOrDefault(l => Same(l.FullPath, layerPath))?.Index ?? notFoundReturnValue;
    }

    public class LinetypeTable : DocTable<Linetype>
    {
        // The document's continuous linetype: not a table entry, so its index is -1.
        readonly Linetype continuous = new Linetype { Name = "Continuous" };

        internal LinetypeTable() => continuous.Default();

        public string ContinuousLinetypeName => continuous.Name;
        public double LinetypeScale { get; set; } = 1;

        public int Add(Linetype linetype)
        {
            linetype.Index = Count;
            Items.Add(linetype);
            return linetype.Index;
        }

        // A name not in the table gives the continuous linetype.
        public Linetype FindName(string name) => Items.FirstOrDefault(l => Same(l.Name, name)) ?? continuous;

        public int Find(string name) => Items.FirstOrDefault(l => Same(l.Name, name))?.Index ?? -1;
    }

    public class DimStyleTable : DocTable<DimensionStyle>
    {
        public int Add(DimensionStyle dimstyle, bool reference)
        {
            dimstyle.Index = Count;
            Items.Add(dimstyle);
            return dimstyle.Index;
        }

        public DimensionStyle FindName(string name) => Items.FirstOrDefault(d => Same(d.Name, name));
    }

    public class HatchPatternTable : DocTable<HatchPattern>
    {
        public HatchPattern FindName(string name) => Items.FirstOrDefault(h => Same(h.Name, name));

        internal void Add(HatchPattern pattern)
        {
            pattern.Index = Count;
            Items.Add(pattern);
        }
    }

    public class ViewTable : DocTable<RhinoView>
    {
        internal ViewTable()
        {
            ActiveView = new RhinoView("Perspective");
            Items.Add(ActiveView);
        }

        public RhinoView ActiveView { get; set; }
        public bool RedrawEnabled { get; set; } = true;

        // Nothing is drawn here.
        public void Redraw()
        {
        }

        // Matches a model view's name or a page view's page name.
        public RhinoView Find(string mainViewportName, bool compareCase) => Items.FirstOrDefault(v => string.Equals(
            v is RhinoPageView p ? p.PageName : v.Name, mainViewportName, compareCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase));

        public RhinoPageView[] GetPageViews() => Items.OfType<RhinoPageView>().ToArray();

        public RhinoPageView AddPageView(string title, double pageWidth, double pageHeight)
        {
            var p = new RhinoPageView(title);
            Items.Add(p);
            return p;
        }
    }
}
