/*
 * Lays out CSV rows as a text table: each cell becomes a TextEntity, a Grid sizes and places the
 * cells, and the cell rectangles and placed texts are transformed between world XY and
 * DrawingPlane. Generate reads BaseAttributes and DrawingPlane, copies the attributes, builds the
 * table and registers rectangles and text as two bake groups. BakeLayers makes a Table_<Name>
 * layer under the drawings layer, with Grid and Text sublayers, and points each attribute set at
 * its sublayer.
 */
using STUDIO.Core.Export;
using STUDIO.RhinoCommon.Extensions;
using STUDIO.RhinoCommon.Styles;
using Transform = Rhino.Geometry.Transform;

namespace STUDIO.RhinoCommon.Drawings;

public class Table : DrawingBase
{
    #region Properties

    public string Name { get; set; }

    public CSVRow Header { get; set; }

    public List<CSVRow> Data { get; set; }

    /// <summary>
    /// Passed to Grid as the cell padding.
    /// </summary>
    public double Padding { get; set; } = 0.025;

    public bool StandardizeColumns { get; set; } = true;

    public bool StandardizeRows { get; set; } = true;

    public ObjectAttributes GridAttributes { get; private set; } = new ObjectAttributes();
    public ObjectAttributes TextAttributes { get; private set; } = new ObjectAttributes();

    public List<Curve> Rectangles { get; private set; } = new List<Curve>();
    public List<TextEntity> TextEntities { get; private set; } = new List<TextEntity>();

    public List<TextEntity> HeaderTextEntities { get; private set; } = new List<TextEntity>();

    /// <summary>
    /// Header cells and data cells use separate dimension styles.
    /// </summary>
    private DimensionStyle HeaderStyle { get; set; } = STUDIO_DimensionStyles.Text_SmallMedium_Center;
    private DimensionStyle TextStyle { get; set; } = STUDIO_DimensionStyles.Text_Small_Center;

    #endregion


    #region Constructors

    public Table(CSVRow header, IEnumerable<CSVRow> rows, string name = "Table")
    {
        Name = name;
        Header = header;
        // Rows are copied into a new list, while the header row is kept by reference.
        Data = rows.ToList();
    }

    #endregion


    #region Methods

    /// <summary>
    /// Header, rows and both ObjectAttributes are shared with the copy, while curves and text
    /// entities are duplicated; Generate on either replaces its attribute objects and ends the
    /// sharing.
    /// </summary>
    public override DrawingBase Duplicate()
    {
        return new Table(Header, Data, Name)
        {
            Padding = Padding,
            StandardizeColumns = StandardizeColumns,
            StandardizeRows = StandardizeRows,
            GridAttributes = GridAttributes,
            TextAttributes = TextAttributes,

            Rectangles = Rectangles.Select(x => x.DuplicateCurve()).ToList(),
            TextEntities = TextEntities.Select(x => (TextEntity)x.Duplicate()).ToList(),
            HeaderTextEntities = HeaderTextEntities.Select(x => (TextEntity)x.Duplicate()).ToList(),

            HeaderStyle = HeaderStyle,
            TextStyle = TextStyle,
            BakeObjects = DuplicateBakeObjects(),
            Scale = Scale
        };
    }

    /// <summary>
    /// Attributes are rebuilt before the table, and bake objects are added last, once the finished
    /// geometry is in place.
    /// </summary>
    public override void Generate()
    {
        CreateAttributes();

        MakeTable();

        AddBakeObject(Rectangles, GridAttributes);
        AddBakeObject(TextEntities, TextAttributes);
    }

    protected override void BakeLayers()
    {
        // Base Layer
        var baseLayer = STUDIO_Layers.GetLayer($"Table_{Name}", STUDIO_Layers.DrawingsLayer);

        // Grid Layer
        var gridLayer = STUDIO_Layers.GetLayer("Grid", baseLayer, GridAttributes);
        // Storing the index on the attributes sends grid and text to separate sublayers.
        GridAttributes.LayerIndex = gridLayer.Index;

        // Text Layer
        var textLayer = STUDIO_Layers.GetLayer("Text", baseLayer, TextAttributes);
        TextAttributes.LayerIndex = textLayer.Index;
    }

    private void CreateAttributes()
    {
        // Both sets start as separate copies of BaseAttributes named after the table, so the layer
        // indexes set in BakeLayers leave BaseAttributes untouched.
        TextAttributes = BaseAttributes.Duplicate();
        TextAttributes.Name = Name;

        GridAttributes = BaseAttributes.Duplicate();
        GridAttributes.Name = Name;
    }


    private void MakeTable()
    {
        var grid = GetGrid();

        var rectangles = new List<Curve>();
        var textEntities = new List<TextEntity>();

        foreach (var row in grid.GridRectangles)
        {
            // Rectangles come from the grid row by row and are flattened into one list of NURBS
            // curves.
            rectangles.AddRange(row.Select(r => r.ToNurbsCurve()));
        }

        // Placed text is flattened the same way; the row index serves only the loop.
        var orientedText = grid.GetOrientedGeometry();
        for (int rowIndex = 0; rowIndex < orientedText.Count; rowIndex++)
        {
            foreach (TextEntity text in orientedText[rowIndex])
            {
                textEntities.Add(text);
            }
        }


        // Geometry is built on world XY, then the duplicates are transformed by the change of
        // basis between DrawingPlane and world XY.
        Rectangles = OrientToPlane(rectangles, DrawingPlane, Plane.WorldXY).Select(g => (Curve)g).ToList();
        TextEntities = OrientToPlane(textEntities, DrawingPlane, Plane.WorldXY).Select(g => (TextEntity)g).ToList();
    }


    private List<GeometryBase> OrientToPlane(IEnumerable<GeometryBase> geometry, Plane to, Plane from)
    {
        Transform orientTransform = Rhino.Geometry.Transform.ChangeBasis(to, from);
        List<GeometryBase> orientedGeos = new List<GeometryBase>();

        foreach (var geo in geometry)
        {
            // Each input is duplicated before transforming, so the caller's geometry is never
            // moved; for text, the parent dimension style and height are set again on the copy.
            if (geo is TextEntity t)
            {
                TextEntity dupe = (TextEntity)t.Duplicate();
                dupe.ParentDimensionStyle = t.ParentDimensionStyle;
                dupe.TextHeight = t.TextHeight;
                dupe.Transform(orientTransform);
                orientedGeos.Add(dupe);
            }
            else
            {
                var dupe = geo.Duplicate();
                dupe.Transform(orientTransform);
                orientedGeos.Add(dupe);
            }
        }

        return orientedGeos;
    }

    private Grid GetGrid()
    {
        var rows = new List<List<GeometryBase>>();

        // The header row is optional; when present it is added first, ahead of the data rows.
        if (Header != null)
        {
            List<GeometryBase> headerGeos = [];
            foreach (var cell in Header)
            {
                // Each cell starts as text on world XY at the origin with the header style, and
                // placement is left to the grid.
                var te = TextEntity.Create(cell, Plane.WorldXY, HeaderStyle, false, 0, 0);
                headerGeos.Add(te);
            }

            rows.Add(headerGeos);
        }

        // Every data row becomes its own list, whatever its cell count.
        foreach (var row in Data)
        {
            List<GeometryBase> rowGeos = [];
            foreach (var cell in row)
            {
                var te = TextEntity.Create(cell, Plane.WorldXY, TextStyle, false, 0, 0);
                rowGeos.Add(te);
            }

            rows.Add(rowGeos);
        }


        var grid = new Grid(rows)
        {
            Padding = Padding,
            TopToBottom = true,
            StandardizeRows = StandardizeRows,
            StandardizeColumns = StandardizeColumns
        };

        // Compute runs here, so MakeTable receives a grid that is already laid out.
        grid.Compute();
        return grid;
    }

    #endregion
}
