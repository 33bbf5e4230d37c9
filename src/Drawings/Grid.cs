/*
 * Lays out a jagged list of geometry rows as a grid of cells on GridPlane. Compute first measures
 * each item as a rectangle parallel to MeasuringPlane and centred on the item. It then builds a
 * cell rectangle for every row and column from those sizes, the padding and the alignment
 * settings. GetGridPlanes, GetTransformationGrid and GetOrientedGeometry map each measured
 * rectangle onto its cell, so Compute must run before them. The largest row height and column
 * width are cached after their first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rhino.Geometry;
using STUDIO.RhinoCommon.RhinoGeometryExtensions;

namespace STUDIO.RhinoCommon.Drawings
{
    public class Grid
    {
        public GridHorizontalAlignment HorizontalAlignment { get; set; }
        /// <summary>
        /// Defaults to bottom left.
        /// </summary>
        public GridVerticalAlignment VerticalAlignment { get; set; } = GridVerticalAlignment.Bottom;
        public Plane MeasuringPlane { get; set; } = Plane.WorldXY;
        public Plane GridPlane { get; set; } = Plane.WorldXY;
        public bool FitColumns { get; set; } = true;
        public bool StandardizeColumns { get; set; } = true;
        public bool StandardizeRows { get; set; } = true;
        /// <summary>
        /// Rows may differ in length; the widest row sets ColumnCount.
        /// </summary>
        public List<List<GeometryBase>> Geometry { get; }
        public List<List<Rectangle3d>> MeasuringRectangles { get; private set; }
        public List<List<Rectangle3d>> GridRectangles { get; private set; }
        /// <summary>
        /// Write-only shortcut that sets both row and column padding to one value.
        /// </summary>
        public double Padding { set { _rowPadding = value; _columnPadding = value; } }

        /// <summary>
        /// RowPadding is the horizontal gap added to every column width, and ColumnPadding is the
        /// vertical gap added to every row height.
        /// </summary>
        public double RowPadding { get => _rowPadding; set => _rowPadding = value; }
        public double ColumnPadding { get => _columnPadding; set => _columnPadding = value; }

        private double _rowPadding;
        private double _columnPadding;


        /// <summary>
        /// Defined as widest row
        /// </summary>
        private int ColumnCount => Geometry.Select(x => x.Count).Max();

        /// <summary>
        /// Defined as number of rows
        /// </summary>
        private int RowCount => Geometry.Count;

        /// <summary>
        /// Reverses the vertical order, so the first row lands at the top instead of the bottom.
        /// </summary>
        public bool TopToBottom { get; set; }



        /// <summary>
        /// NaN marks the value as not yet computed; once set, it is kept for the life of the grid.
        /// Empty rows are skipped when collecting each row's tallest rectangle.
        /// </summary>
        private double _maxRowHeight = double.NaN;
        private double MaxRowHeight
        {
            get
            {
                if (double.IsNaN(_maxRowHeight))
                {
                    var heights = new List<double>();
                    foreach (var recs in MeasuringRectangles)
                    {
                        if (recs.Count > 0)
                            heights.Add(recs.Select(r => r.Height).Max());
                    }
                    _maxRowHeight = heights.Max();
                }
                return _maxRowHeight;
            }
        }

        /// <summary>
        /// Holds the widest measured rectangle over every column and row, cached the same way. Rows
        /// too short to reach a column index are skipped for that column.
        /// </summary>
        private double _maxColumnWidth = double.NaN;
        private double MaxColumnWidth
        {
            get
            {
                if (double.IsNaN(_maxColumnWidth))
                {
                    var maxes = new List<double>();
                    for (int i = 0; i < ColumnCount; i++) {

                        var widths = new List<double>();
                        foreach (var recs in MeasuringRectangles)
                        {
                            if (recs.Count > i)
                                widths.Add(recs[i].Width);
                        }
                        maxes.Add(widths.Max());
                    }
                    _maxColumnWidth = maxes.Max();
                }
                return _maxColumnWidth;
            }
        }

        #region Construction

        public Grid(List<List<GeometryBase>> geometry)
        {
            Geometry = geometry;
            MeasuringRectangles = new List<List<Rectangle3d>>();
            GridRectangles = new List<List<Rectangle3d>>();
        }

        #endregion

        #region Computing

        public void Compute()
        {
            ComputeMeasuringRectangles();

            ComputeGridRectangles();
        }

        private void ComputeMeasuringRectangles()
        {
            foreach (var row in Geometry)
            {
                var r = new List<Rectangle3d>();

                foreach (var g in row)
                {
                    // A first box finds the item's centre relative to MeasuringPlane. The plane is
                    // then moved to that centre and the item is measured again, so the rectangle's
                    // intervals are relative to the item's own centre.
                    var box = new Box(MeasuringPlane, g.GetBoundingBox(MeasuringPlane));
                    var p = box.Plane.Clone();
                    p.Origin = box.Center;
                    box = new Box(MeasuringPlane, g.GetBoundingBox(p));

                    var rec = new Rectangle3d(p, box.X, box.Y);
                    // Recentring puts the rectangle plane's origin at the rectangle's centre. That
                    // plane later serves as the source plane when items are mapped into their
                    // cells.
                    rec.RecenterPlane(rec.Center);

                    r.Add(rec);
                }
                MeasuringRectangles.Add(r);
            }
        }

        private void ComputeGridRectangles()
        {
            var gridHeight = GetGridHeight();

            for (int i = 0; i < RowCount; i++)
            {
                var rectangles = new List<Rectangle3d>();
                var rowHeight = GetRowHeight(i);
                var rowWidth = GetRowWidth(i);

                //Parse Vertical Shift
                double yShift = Enumerable.Range(0, i).Select(a => GetRowHeight(a) + ColumnPadding).Sum() + (rowHeight + ColumnPadding) / 2;

                // yShift is the distance to this row's centre. With two rows of height 10 and
                // ColumnPadding 2, the grid height is 24 and row 1 centres at 12 + 6 = 18;
                // top-to-bottom order turns that into 24 - 18 = 6.
                if (TopToBottom)
                {
                    yShift = gridHeight - yShift;
                }

                // Shifts the whole grid so that its top, middle or bottom edge sits on the
                // GridPlane origin. Bottom and any other value leave the shift unchanged.
                switch (VerticalAlignment)
                {
                    case GridVerticalAlignment.Top:
                        yShift -= gridHeight;
                        break;
                    case GridVerticalAlignment.Middle:
                        yShift -= gridHeight / 2;
                        break;
                    default:
                    case GridVerticalAlignment.Bottom:
                        break;
                }

                // Every row gets ColumnCount cells, including rows with fewer items; the public
                // getters read only as many cells as each row has items.
                for (int j = 0; j < ColumnCount; j++)
                {
                    //Parse Horizontal Shift
                    double columnWidth = GetColumnWidth(i, j);
                    // Works the same way horizontally. With three columns of width 4 and
                    // RowPadding 1, column 2 centres at 10 + 2.5 = 12.5, and Center alignment
                    // subtracts half the row width of 15 to give 5.
                    double xShift = Enumerable.Range(0, j).Select(a => GetColumnWidth(i, a) + RowPadding).Sum() + (columnWidth + RowPadding) / 2;
                    switch (HorizontalAlignment)
                    {
                        case GridHorizontalAlignment.Center:
                            xShift -= rowWidth / 2;
                            break;
                        case GridHorizontalAlignment.Right:
                            xShift -= rowWidth;
                            break;
                        default:
                        case GridHorizontalAlignment.Left:
                            break;
                    }

                    var relPlane = GetRelativePlane(GridPlane, new Vector3d(xShift, yShift, 0));

                    // Each cell spans the column width plus padding by the row height plus
                    // padding, centred on the shifted plane.
                    var rec = new Rectangle3d(relPlane, new Interval((columnWidth + RowPadding) / 2 * -1, (columnWidth + RowPadding) / 2), new Interval((rowHeight + ColumnPadding) / 2 * -1, (rowHeight + ColumnPadding) / 2));

                    rectangles.Add(rec);
                }
                GridRectangles.Add(rectangles);
            }
        }

        /// <summary>
        /// Applying PlaneToPlane from world XY rotates the shift so that its X and Y follow the
        /// target plane's axes; the copy of the plane is then translated by that vector.
        /// </summary>
        private static Plane GetRelativePlane(Plane plane, Vector3d vector)
        {
            var vec = new Vector3d(vector);
            var worldToPlane = Transform.PlaneToPlane(Plane.WorldXY, plane);
            vec.Transform(worldToPlane);

            var relPlane = plane.Clone();
            var translation = Transform.Translation(vec);
            relPlane.Transform(translation);

            return relPlane;
        }

        /// <summary>
        /// Adds each row's height plus ColumnPadding once per row, so the padding is counted after
        /// the last row too.
        /// </summary>
        private double GetGridHeight()
        {
            double h = 0;
            foreach (var i in Enumerable.Range(0, RowCount))
            {
                h += GetRowHeight(i);
                h += ColumnPadding;
            }
            return h;
        }

        /// <summary>
        /// With StandardizeRows, every row takes the height of the tallest item in the whole grid;
        /// otherwise each row takes the height of its own tallest item.
        /// </summary>
        private double GetRowHeight(int rowIndex)
        {
            if (StandardizeRows)
                return MaxRowHeight;
            else
                return MeasuringRectangles[rowIndex].Select(r => r.Height).Max();
        }

        private double GetRowWidth(int rowIndex)
        {
            return Enumerable.Range(0, ColumnCount).Select(a => GetColumnWidth(rowIndex, a) + RowPadding).Sum();
        }

        /// <summary>
        /// Checks three modes in order: StandardizeColumns uses the single widest item overall,
        /// FitColumns uses the widest item in this column across all rows, and otherwise the width
        /// of this row's own item is used.
        /// </summary>
        private double GetColumnWidth(int rowIndex, int columnIndex)
        {
            if (StandardizeColumns)
            {
                return MaxColumnWidth;
            }

            if (FitColumns)
            {
                List<double> widths = new List<double>();
                foreach (var recs in MeasuringRectangles)
                {
                    if (recs.Count > columnIndex)
                        widths.Add(recs[columnIndex].Width);
                }
                return widths.Max();
            }
            else
            {
                return MeasuringRectangles[rowIndex][columnIndex].Width;
            }
        }

        public Rectangle3d GetRowBoundingRectangle(int i)
        {
            return GridPlane.GetBoundingRectangle(GridRectangles[i]);
        }

        /// <summary>
        /// Returns the centre plane of each item's cell, row by row.
        /// </summary>
        public List<List<Plane>> GetGridPlanes()
        {
            var output = new List<List<Plane>>();

            for (int r = 0; r < Geometry.Count; r++)
            {
                var rp = new List<Plane>();

                for (int c = 0; c < Geometry[r].Count; c++)
                {
                    rp.Add(GridRectangles[r][c].GetCenterPlane());
                }
                output.Add(rp);
            }
            return output;
        }

        /// <summary>
        /// Each transform maps an item's measured centre plane onto its cell's plane, which centres
        /// the item in the cell and re-orients it from MeasuringPlane to GridPlane.
        /// </summary>
        public List<List<Transform>> GetTransformationGrid()
        {
            var transformList = new List<List<Transform>>();

            for (int r = 0; r < Geometry.Count; r++)
            {
                var transforms = new List<Transform>();

                for (int c = 0; c < Geometry[r].Count; c++)
                {
                    var src = MeasuringRectangles[r][c].Plane;
                    var tgt = GridRectangles[r][c].Plane;

                    var t = Transform.PlaneToPlane(src, tgt);
                    transforms.Add(t);
                }
                transformList.Add(transforms);
            }
            return transformList;
        }

        /// <summary>
        /// Applies the same mapping to copies and leaves Geometry untouched. Text copies get their
        /// dimension style and height set explicitly before the transform.
        /// </summary>
        public List<List<GeometryBase>> GetOrientedGeometry()
        {
            var geoList = new List<List<GeometryBase>>();

            for (int r = 0; r < Geometry.Count; r++)
            {
                var geos = new List<GeometryBase>();

                for (int c = 0; c < Geometry[r].Count; c++)
                {
                    var src = MeasuringRectangles[r][c].Plane;
                    var tgt = GridRectangles[r][c].Plane;

                    var t = Transform.PlaneToPlane(src, tgt);

                    var geo = Geometry[r][c];
                    if(geo is TextEntity)
                    {
                        var t1 = (TextEntity)geo.Duplicate();
                        t1.ParentDimensionStyle = ((TextEntity)geo).ParentDimensionStyle;
                        t1.TextHeight = ((TextEntity)geo).TextHeight;
                        t1.Transform(t);
                        geos.Add(t1);
                    }
                    else
                    {
                        var g = geo.Duplicate();
                        g.Transform(t);
                        geos.Add(g);
                    }
                }
                geoList.Add(geos);
            }
            return geoList;
        }


        #endregion

    }
}
