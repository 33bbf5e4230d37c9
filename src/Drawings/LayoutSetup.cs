/*
 * Configures one Rhino layout page for export and adds it to a PDF. A setup holds detail setups,
 * each tied to a named detail on the layout, plus user strings for the layout's main viewport.
 * AddToPDF updates and regenerates every detail and sets the user strings. It then makes the
 * layout the active view and captures it at the configured DPI. Finally it restores the strings
 * and the view that was active before.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;
using Rhino.FileIO;

namespace STUDIO.RhinoCommon.Drawings
{
    public class LayoutSetup
    {
        public bool RasterMode { get; set; }
        /// <summary>
        /// The resolution passed to the view capture.
        /// </summary>
        public int DPI { get; set; } = 300;

        /// <summary>
        /// Keyed by name, so adding the same attribute twice keeps the last value.
        /// </summary>
        private Dictionary<string, string> _userAttributes = new Dictionary<string, string>();

        private List<DetailSetup> _detailSetups = new List<DetailSetup>();
        RhinoPageView _layout;

        #region Construction

        /// <summary>
        /// Uses the first page whose name matches exactly; if no page matches, the constructor
        /// throws instead of leaving the setup without a layout.
        /// </summary>
        public LayoutSetup(string layoutTemplateName)
        {
            RhinoPageView l = GetRhinoPageView(layoutTemplateName);
            if (l == null)
                throw new ArgumentException("Unable to find layout template with name '" + layoutTemplateName + "'", nameof(layoutTemplateName));

            _layout = l;
        }

        public LayoutSetup(RhinoPageView layout)
        {
            if (layout == null)
                throw new ArgumentNullException(nameof(layout));

            _layout = layout;
        }

        #endregion

        #region Adding Setups 

        public void AddUserAttribute(string name, string value)
        {
            _userAttributes[name] = value;
        }

        /// <summary>
        /// Finds the detail by exact name among the layout's detail views and passes the rectangle
        /// to a new DetailSetup.
        /// </summary>
        public void AddDetailSetup(string detailName, Rectangle3d extents)
        {
            DetailViewObject d = GetDetailViewObject(_layout, detailName);
            if (d == null)
                throw new ArgumentException("Unable to find detail with name '" + detailName + "' in layout '" + _layout.PageName + "'", nameof(detailName));

            DetailSetup s = new DetailSetup(d, extents);

            AddDetailSetup(s);
        }

        public void AddDetailSetup(DetailSetup detailSetup)
        {
            _detailSetups.Add(detailSetup);
        }

        #endregion

        #region Generating

        public void AddToPDF(FilePdf pdf)
        {
            RhinoDoc doc = RhinoDoc.ActiveDoc;
            RhinoView pView = doc.Views.ActiveView;

            // Update detail scales
            foreach (DetailSetup setup in _detailSetups)
            {
                // Each detail is refreshed against this layout before it is generated, in the
                // order the setups were added.
                setup.UpdateDetailViewObject(_layout);
                setup.GenerateDetail();
            }

            // Set top level user strings
            var previousStrings = new Dictionary<string, string>();
            foreach (var pair in _userAttributes)
            {
                // The user strings exist only while the page is captured; afterwards each is
                // removed, or set back to the value it had, so the layout is left as it was.
                previousStrings[pair.Key] = _layout.MainViewport.GetUserString(pair.Key);
                _layout.MainViewport.SetUserString(pair.Key, pair.Value);
            }

            doc.Views.ActiveView = _layout;
            doc.Views.RedrawEnabled = true;

            ViewCaptureSettings captureSettings = new ViewCaptureSettings(_layout, this.DPI)
            {
                RasterMode = this.RasterMode,
               
            };
            pdf.AddPage(captureSettings);

            // Clean up the user strings
            foreach (var pair in previousStrings)
            {
                if (pair.Value == null)
                    _layout.MainViewport.DeleteUserString(pair.Key);
                else
                    _layout.MainViewport.SetUserString(pair.Key, pair.Value);
            }

            // Restores whichever view was active when the method was entered.
            doc.Views.ActiveView = pView;
        }

        #endregion

        /// <summary>
        /// The copy points at the same layout. Detail setups are duplicated through their own
        /// Duplicate method, and user attributes are copied as name and value pairs.
        /// </summary>
        public LayoutSetup Duplicate()
        {
            var newSetup = new LayoutSetup(_layout);
            newSetup.RasterMode = this.RasterMode;
            newSetup.DPI = this.DPI;
            foreach (var d in _detailSetups)
            {
                newSetup.AddDetailSetup(d.Duplicate());
            }
            foreach (var u in _userAttributes)
            {
                newSetup.AddUserAttribute(u.Key, u.Value);
            }
            return newSetup;
        }

        private static RhinoPageView GetRhinoPageView(string layoutName)
        {
            RhinoPageView[] layouts = RhinoDoc.ActiveDoc.Views.GetPageViews();
            return layouts.FirstOrDefault(l => l.PageName == layoutName);
            
        }

        private static DetailViewObject GetDetailViewObject(RhinoPageView layout, string detailName)
        {
            return layout.GetDetailViews().FirstOrDefault(d => d.Name == detailName
            );
        }

    }
}
