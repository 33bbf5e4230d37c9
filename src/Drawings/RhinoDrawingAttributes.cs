/*
 * Holds nullable, name-based Rhino style settings for one drawing element and resolves them
 * against the active Rhino document. Linetype, dimension style and hatch pattern names are looked
 * up by name, with a document default when the name is empty or matches nothing.
 * ToObjectAttributes turns the whole set into ObjectAttributes, choosing layer, colour, linetype
 * and plot weight. Every lookup reads RhinoDoc.ActiveDoc at call time, so results follow whichever
 * document is active.
 */
using System.Drawing;
using STUDIO.Core.Drawings;
using STUDIO.Core.Drawings.Render;
using STUDIO.Core.Drawings.Style;
using Linetype = Rhino.DocObjects.Linetype;

namespace STUDIO.RhinoCommon.Drawings;

public class RhinoDrawingAttributes
{
    #region Properties

    public string? LayerPath { get; set; }
    public Color? StrokeColor { get; set; }
    public Color? FillColor { get; set; }
    public string? Linetype { get; set; }
    public double? PlotWeight { get; set; }
    public string? DimensionStyle { get; set; }
    public string? HatchPattern { get; set; }
    public double? HatchRotation { get; set; }
    public double? HatchScale { get; set; }
    /// <summary>
    /// Copied into ObjectAttributes.DisplayOrder, with null becoming 0.
    /// </summary>
    public int? DisplayOrder { get; set; }

    #endregion


    #region Constructors

    public RhinoDrawingAttributes()
    {
    }

    #endregion


    #region Methods

    /// <summary>
    /// Every property is a nullable value type or a string, so the copy shares no mutable state
    /// with the original.
    /// </summary>
    public RhinoDrawingAttributes Duplicate()
    {
        return new RhinoDrawingAttributes()
        {
            LayerPath = LayerPath,
            StrokeColor = StrokeColor,
            FillColor = FillColor,
            Linetype = Linetype,
            PlotWeight = PlotWeight,
            DimensionStyle = DimensionStyle,
            HatchPattern = HatchPattern,
            HatchRotation = HatchRotation,
            HatchScale = HatchScale,
            DisplayOrder = DisplayOrder
        };
    }

    public Linetype? GetLineType()
    {
        // An empty name skips the search, and a name that matches nothing also falls through to
        // the continuous linetype.
        if (Linetype != null && Linetype.Length > 0)
        {
            Linetype? lt = Rhino.RhinoDoc.ActiveDoc.Linetypes.FindName(Linetype);
            if (lt != null)
            {
                return lt;
            }
        }

        Rhino.DocObjects.Tables.LinetypeTable srcTable = Rhino.RhinoDoc.ActiveDoc.Linetypes;
        return srcTable.FindName(srcTable.ContinuousLinetypeName);
    }

    public Rhino.DocObjects.DimensionStyle? GetDimensionStyle()
    {
        if (DimensionStyle != null && DimensionStyle.Length > 0)
        {
            Rhino.DocObjects.DimensionStyle? ds = Rhino.RhinoDoc.ActiveDoc.DimStyles.FindName(DimensionStyle);
            if (ds != null)
            {
                return ds;
            }
        }

        // Falls back to the first dimension style in the table rather than returning null.
        return Rhino.RhinoDoc.ActiveDoc.DimStyles.First();
    }

    public Rhino.DocObjects.HatchPattern? GetHatchPattern()
    {
        if (HatchPattern != null && HatchPattern.Length > 0)
        {
            Rhino.DocObjects.HatchPattern? hp = Rhino.RhinoDoc.ActiveDoc.HatchPatterns.FindName(HatchPattern);
            if (hp != null)
            {
                return hp;
            }
        }

        // The first pattern is returned whenever the name is empty or unknown, so a misspelled
        // name still yields a hatch pattern.
        return Rhino.RhinoDoc.ActiveDoc.HatchPatterns.First();
    }

    public Rhino.DocObjects.ObjectAttributes ToObjectAttributes(RenderRole role)
    {
        Rhino.RhinoDoc doc = Rhino.RhinoDoc.ActiveDoc;
        Rhino.DocObjects.ObjectAttributes baseAtt = new Rhino.DocObjects.ObjectAttributes();

        // An unknown layer path falls back to the current layer, so LayerIndex is never left at
        // -1.
        if (LayerPath != null && LayerPath.Length > 0)
        {
            int layerIndex = doc.Layers.FindByFullPath(LayerPath, -1);
            baseAtt.LayerIndex = layerIndex != -1 ? layerIndex : doc.Layers.CurrentLayerIndex;
        }
        else
        {
            baseAtt.LayerIndex = doc.Layers.CurrentLayerIndex;
        }

        // Fill-role objects prefer FillColor and every other role prefers StrokeColor; e.g.
        // StrokeColor null and FillColor red gives red for both roles, and both null gives black.
        Color objectColor = role switch
        {
            RenderRole.Fill => FillColor ?? StrokeColor ?? System.Drawing.Color.Black,
            _ => StrokeColor ?? FillColor ?? System.Drawing.Color.Black
        };

        // One colour drives both display and plot, and both sources point at the object so layer
        // colours do not override it.
        baseAtt.ObjectColor = objectColor;
        baseAtt.PlotColor = objectColor;
        baseAtt.ColorSource = Rhino.DocObjects.ObjectColorSource.ColorFromObject;
        baseAtt.PlotColorSource = Rhino.DocObjects.ObjectPlotColorSource.PlotColorFromObject;
        baseAtt.DisplayOrder = DisplayOrder ?? 0;

        // An unmatched linetype name leaves the linetype source at its default, unlike
        // GetLineType, which falls back to continuous.
        if (Linetype != null && Linetype.Length > 0)
        {
            int ltIndex = doc.Linetypes.Find(Linetype);
            if (ltIndex != -1)
            {
                baseAtt.LinetypeIndex = ltIndex;
                baseAtt.LinetypeSource = Rhino.DocObjects.ObjectLinetypeSource.LinetypeFromObject;
            }
        }


        // Plot weight overrides the layer only when a value is set.
        if (PlotWeight.HasValue)
        {
            baseAtt.PlotWeight = PlotWeight.Value;

            // 0 = ByLayer, 1 = ByObject
            baseAtt.PlotWeightSource = Rhino.DocObjects.ObjectPlotWeightSource.PlotWeightFromObject;
        }

        return baseAtt;
    }

    #endregion
}
