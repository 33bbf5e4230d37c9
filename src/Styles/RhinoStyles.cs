/*
 * Named dimension styles, layers and a dashed linetype are fetched from, or first created in, the
 * active Rhino document so repeated calls share one table entry. Each accessor looks the item up
 * by its name or full path; when nothing is found it builds a new entry, adds it to the document
 * table and reads it back from the table. Layer getters create the root STUDIO layer before any
 * child that needs its Id as parent. Table properties are re-read on each access, so they follow
 * whichever document is active at call time.
 */
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;

namespace STUDIO.RhinoCommon.Styles
{
    public static class STUDIO_Attributes
    {
        public static ObjectAttributes MemberDefaultAttributes
        {
            get
            {
                // A new instance on every get, so callers can change the returned attributes
                // without affecting later calls.
                var atts = new ObjectAttributes();
                return atts;
            }
        }
    }

    public static class STUDIO_DimensionStyles
    {
        private static DimStyleTable DocDimStyles => Rhino.RhinoDoc.ActiveDoc.DimStyles;

        public static DimensionStyle MemberLabel
        {
            get
            {
                var name = "STUDIO::MemberLabel";
                // Lookup by name keeps the style a single shared document entry; the settings
                // below are applied only when it is first created.
                var dimStyle = DocDimStyles.FindName(name);
                if (dimStyle == null)
                {
                    dimStyle = new DimensionStyle();
                    dimStyle.Name = name;
                    dimStyle.TextHeight = 0.125;
                    dimStyle.TextVerticalAlignment = TextVerticalAlignment.Bottom;
                    dimStyle.TextHorizontalAlignment = TextHorizontalAlignment.Left;

                    dimStyle.DrawTextMask = true;
                    dimStyle.MaskColorSource = DimensionStyle.MaskType.BackgroundColor;
                    dimStyle.MaskFrameType = DimensionStyle.MaskFrame.RectFrame;
                    dimStyle.MaskOffset = 0.01;

                    // Dimension scale multiplies the style's sizes, so the 0.125 text height shows
                    // as 3 units tall (0.125 × 24).
                    dimStyle.DimensionScale = 24;

                    DocDimStyles.Add(dimStyle, false);
                    // Re-finding by name returns the style as stored in the table rather than the
                    // local object that was added.
                    dimStyle = DocDimStyles.FindName(name);
                }
                return dimStyle;
            }
        }
        public static DimensionStyle Text_Small_Center
        {
            get
            {
                var name = "STUDIO::Text::Small::Center";
                var dimStyle = DocDimStyles.FindName(name);
                if (dimStyle == null)
                {
                    dimStyle = new DimensionStyle();
                    dimStyle.Name = name;
                    dimStyle.TextHeight = 0.0625;
                    dimStyle.TextVerticalAlignment = TextVerticalAlignment.Middle;
                    dimStyle.TextHorizontalAlignment = TextHorizontalAlignment.Center;
                    dimStyle.DimensionScale = 1.000;

                    DocDimStyles.Add(dimStyle, false);
                    dimStyle = DocDimStyles.FindName(name);
                }
                return dimStyle;
            }
        }
        public static DimensionStyle Text_SmallMedium_Center
        {
            get
            {
                var name = "STUDIO::Text::SmallMedium::Center";
                var dimStyle = DocDimStyles.FindName(name);
                if (dimStyle == null)
                {
                    dimStyle = new DimensionStyle();
                    dimStyle.Name = name;
                    dimStyle.TextHeight = 0.08;
                    dimStyle.TextVerticalAlignment = TextVerticalAlignment.Middle;
                    dimStyle.TextHorizontalAlignment = TextHorizontalAlignment.Center;
                    dimStyle.DimensionScale = 1.000;

                    DocDimStyles.Add(dimStyle, false);
                    dimStyle = DocDimStyles.FindName(name);
                }
                return dimStyle;
            }
        }
        /// <summary>
        /// Produces a copy of a style with only its text height scaled, cached under a derived
        /// name. For example, MemberLabel with factor 2 becomes "STUDIO::MemberLabel::SCALE_2" with
        /// text height 0.25 (0.125 × 2); asking again with the same factor reuses that entry.
        /// </summary>
        public static DimensionStyle ScaleDimStyle(DimensionStyle style, double scaleFactor)
        {
            var name = style.Name + "::SCALE_" + scaleFactor.ToString();
            var dimStyle = DocDimStyles.FindName(name);
            if (dimStyle == null)
            {
                dimStyle = style.Duplicate();
                dimStyle.Name = name;
                dimStyle.TextHeight = (style.TextHeight * scaleFactor);
                DocDimStyles.Add(dimStyle, false);
                dimStyle = DocDimStyles.FindName(name);
            }
            return dimStyle;
        }
    }

    public static class STUDIO_Layers
    {
        private static LayerTable Layers => Rhino.RhinoDoc.ActiveDoc.Layers;
        public static Layer StudFinderLayer
        {
            get
            {
                var name = "STUDIO";
                // FindByFullPath returns a negative index when no layer has this path, which
                // triggers creation.
                var idx = Layers.FindByFullPath(name, -1);
                if (idx < 0)
                {
                    Layer layer = new Layer();
                    layer.Name = "STUDIO";
                    idx = Layers.Add(layer);
                }
                return Layers[idx];
            }
        }
        public static Layer DrawingsLayer
        {
            get
            {
                var name = "STUDIO::Drawings";
                var idx = Layers.FindByFullPath(name, -1);
                if (idx < 0)
                {
                    Layer layer = new Layer();
                    layer.Name = "Drawings";
                    // Reading StudFinderLayer here creates the root "STUDIO" layer first if
                    // needed, so the child's full path becomes "STUDIO::Drawings".
                    layer.ParentLayerId = StudFinderLayer.Id;
                    idx = Layers.Add(layer);
                }
                return Layers[idx];
            }
        }
        public static Layer StructuresLayer
        {
            get
            {
                var name = "STUDIO::Structures";
                var idx = Layers.FindByFullPath(name, -1);
                if (idx < 0)
                {
                    Layer layer = new Layer();
                    layer.Name = "Structures";
                    layer.ParentLayerId = StudFinderLayer.Id;
                    idx = Layers.Add(layer);
                }
                return Layers[idx];
            }
        }
        /// <summary>
        /// Returns the layer at parent's full path plus name, creating it when absent. With parent
        /// "STUDIO" and name "Walls" the lookup path is "STUDIO::Walls"; with no parent the name
        /// alone is the path.
        /// </summary>
        public static Layer GetLayer(string name, Layer parent = null, ObjectAttributes attributes = null)
        {
            var layer = new Layer();
            layer.Name = name;

            var fullPath = name;
            if (parent != null)
            {
                fullPath = parent.FullPath + "::" + name;
                layer.ParentLayerId = parent.Id;
            }

            // Colors, linetype and plot weight only affect a newly added layer; if the path
            // already exists, the stored layer is returned unchanged.
            if (attributes != null)
            {
                layer.Color = attributes.ObjectColor;
                layer.PlotColor = attributes.PlotColor;
                layer.LinetypeIndex = attributes.LinetypeIndex;
                layer.PlotWeight = attributes.PlotWeight;
            }

            var idx = Layers.FindByFullPath(fullPath, -1);
            // An existing layer replaces the one built above, so the prepared object is discarded.
            if (idx > -1) layer = Layers[idx];
            else idx = Layers.Add(layer);

            return Layers[idx];
        }
    }

    public static class STUDIO_Linetypes
    {
        private static LinetypeTable DocLinetypes => Rhino.RhinoDoc.ActiveDoc.Linetypes;
        public static Linetype Dash_1_1_
        {
            get
            {
                var name = "STUDIO::Dash_1_1_";
                var linetype = DocLinetypes.FindName(name);
                if (linetype.Index == -1)
                {

                    linetype = new Linetype();
                    linetype.Default();
                    linetype.Name = name;
                    linetype.Index = DocLinetypes.Count - 1;
                    DocLinetypes.Add(linetype);
                    // Segment edits below are made on the table's entry found by name, and
                    // CommitChanges writes them into the document.
                    linetype = DocLinetypes.FindName(name);

                    // A 1-unit dash followed by a 1-unit gap; the segment at index 0 is then
                    // removed.
                    linetype.AppendSegment(1, true);
                    linetype.AppendSegment(1, false);
                    linetype.RemoveSegment(0);

                    linetype.CommitChanges();
                }
                return linetype;
            }
        }
    }
}
