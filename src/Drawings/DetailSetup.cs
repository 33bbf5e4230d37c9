/*
 * Fits a layout detail's view to a stored model-space rectangle. GenerateDetail points the
 * detail's viewport, in parallel projection, at the rectangle's centre and plane. It then sets a
 * scale from the detail's own bounds against the rectangle's sides, and commits and redraws. The
 * detail object is held by reference, so a Duplicate shares it until UpdateDetailViewObject swaps
 * in the detail of the same name from a given layout.
 */
using System.Linq;
using Rhino;
using Rhino.DocObjects;
using Rhino.Display;
using Rhino.Geometry;

namespace STUDIO.RhinoCommon.Drawings
{
    public class DetailSetup
    {
        public string DetailName { get; private set; }
        /// <summary>
        /// Target area in model space; its plane becomes the construction plane and its centre both
        /// camera location and target.
        /// </summary>
        private Rectangle3d _extents;

        private DetailViewObject _detail;

        public DetailSetup(DetailViewObject detail, Rectangle3d Extents)
        {
            DetailName = detail.Name;
            _extents = Extents;
            _detail = detail;
        }

        public void GenerateDetail()
        {
            RhinoDoc doc = RhinoDoc.ActiveDoc;
            Box currentBox = new Box(_extents.Plane, _extents.ToPolyline());
            double extentsLengthX = currentBox.X.T1 - currentBox.X.T0;
            double extentsLengthY = currentBox.Y.T1 - currentBox.Y.T0;

            //Resizes the detail to fit the extents
            DetailView view = _detail.DetailGeometry;
            Box viewGeometryBounds = new Box(view.GetBoundingBox(true));

            double geometryLengthX = viewGeometryBounds.X.T1 - viewGeometryBounds.X.T0;
            double geometryLengthY = viewGeometryBounds.Y.T1 - viewGeometryBounds.Y.T0;

            RhinoViewport viewport = _detail.Viewport;
            viewport.ChangeToParallelProjection(true);
            viewport.SetConstructionPlane(_extents.Plane);
            viewport.SetCameraLocation(_extents.Center, false);
            viewport.SetCameraTarget(_extents.Center, false);

            // The side with the smaller bounds-to-extents ratio sets the scale, so extents in
            // model units map onto detail bounds in page units; e.g. bounds 200x100 and extents
            // 10x10 give ratios 20 and 10, so Y is used and 10 model units map to 100 page units.
            if ((geometryLengthX / extentsLengthX) > (geometryLengthY / extentsLengthY))
            {
                _detail.DetailGeometry.SetScale(extentsLengthY, doc.ModelUnitSystem, geometryLengthY,
                    doc.PageUnitSystem);

            }
            else
            {
                _detail.DetailGeometry.SetScale(extentsLengthX, doc.ModelUnitSystem, geometryLengthX,
                    doc.PageUnitSystem);
            }

            // The object is committed before its viewport so both the camera and scale changes are
            // stored before the views redraw.
            _detail.CommitChanges();
            _detail.CommitViewportChanges();
            doc.Views.Redraw();
            doc.Views.RedrawEnabled = true;
            doc.Views.Redraw();
        }

        public DetailSetup Duplicate()
        {
            return new DetailSetup(_detail, _extents);
        }

        internal void UpdateDetailViewObject(RhinoPageView layout)
        {
            // Looks the detail up by name on the given layout; if none matches, the current detail
            // is kept.
            DetailViewObject newDetail = GetDetailViewObject(layout, DetailName);
            if (newDetail != null)
            {
                _detail = newDetail;
            }
        }

        /// <summary>
        /// Exact name match; the first match wins and null is returned when none exists.
        /// </summary>
        private static DetailViewObject GetDetailViewObject(RhinoPageView layout, string detailName) => layout
            .GetDetailViews().FirstOrDefault(d => d.Name == detailName);
    }
}
