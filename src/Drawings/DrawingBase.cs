/*
 * Base class for a drawing that collects groups of geometry, each paired with object attributes,
 * and later adds them to the active Rhino document. Subclasses fill the list through
 * AddBakeObject, which copies every item and scales the copy about DrawingPlane. Transform and
 * GetBoundingBox then act on those stored copies. SetView chooses a named view; once one is set,
 * every baked group goes to page space on that view's active viewport. Bake calls the subclass's
 * BakeLayers first and then adds each stored object to the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Rhino;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace STUDIO.RhinoCommon.Drawings
{
    public abstract class DrawingBase
    {
        /// <summary>
        /// A new object is built on every read, so changes to the returned attributes are not kept.
        /// With a view set, it targets page space on that view's active viewport; otherwise it
        /// keeps default attributes.
        /// </summary>
        public ObjectAttributes BaseAttributes
        {
            get
            {
                var r = new ObjectAttributes();
                if (ViewPortId != Guid.Empty)
                {
                    r.ViewportId = ViewPortId;
                    r.Space = Rhino.DocObjects.ActiveSpace.PageSpace;
                }
                return r;
            }
        }
        
        /// <summary>
        /// Each entry pairs a group of geometry with the attributes that Bake uses for every item
        /// in that group.
        /// </summary>
        public List<Tuple<IEnumerable<GeometryBase>, ObjectAttributes>> BakeObjects { get; set; }

        /// <summary>
        /// Assigned only by a successful SetView. While it is null, ViewPortId is Guid.Empty and
        /// nothing is moved to page space.
        /// </summary>
        RhinoView _view = null;


        public RhinoDoc ActiveDoc { get => RhinoDoc.ActiveDoc; }
        public abstract DrawingBase Duplicate();
        /// <summary>
        /// Guid.Empty stands for no view, and both BaseAttributes and Bake test against it.
        /// </summary>
        public Guid ViewPortId
        {
            get
            {
                if (View == null)
                    return Guid.Empty;
                return View.ActiveViewport.Id;
               
            }
        }

        public Plane DrawingPlane { get; set; }
        public RhinoView View
        {
            get
            {
                if (_view != null)
                    return _view;
                else
                    return null;
            }
        }

        /// <summary>
        /// Defaults to 1 which is 1:1 scale.
        /// </summary>
        public double Scale { get; set; } = 1;

        public DrawingBase()
        {
            BakeObjects = new List<Tuple<IEnumerable<GeometryBase>, ObjectAttributes>>();
            
        }

        /// <summary>
        /// Looks up the view by its main viewport name using a case-sensitive match. On failure the
        /// previously chosen view stays in place and false is returned.
        /// </summary>
        public bool SetView(string viewName)
        {
            var targetView = ActiveDoc.Views.Find(viewName, true);
            if (targetView != null)
            {
                _view = targetView;
                return true;
            }

            return false;

        }


        /// <summary>
        /// Transforms the stored copies in place, so it changes what Bake will add but not the
        /// geometry that was originally passed to AddBakeObject.
        /// </summary>
        public void Transform(Transform transform)
        {
            foreach (var l in BakeObjects)
            {
                foreach (var o in l.Item1)
                {
                    o.Transform(transform);
                }
            }
        }

        /// <summary>
        /// Unions the accurate, world-aligned bounding box of every stored item. With nothing
        /// stored, the result stays BoundingBox.Empty.
        /// </summary>
        public BoundingBox GetBoundingBox(Plane plane)
        {
            BoundingBox box = BoundingBox.Empty;
            foreach (var l in BakeObjects)
            {
                foreach (var o in l.Item1)
                {
                    if (o is AnnotationBase)
                        box.Union(o.GetBoundingBox(true));
                    else
                        box.Union(o.GetBoundingBox(true));

                }
            }
            return box;

        }

        /// <summary>
        /// Each geometry item is deep-copied, but each group's attributes object is reused by
        /// reference, so both lists share the same ObjectAttributes instances.
        /// </summary>
        protected List<Tuple<IEnumerable<GeometryBase>, ObjectAttributes>> DuplicateBakeObjects()
        {
            var result = new List<Tuple<IEnumerable<GeometryBase>, ObjectAttributes>>();
            foreach (var b in BakeObjects)
            {
                var objs = new List<GeometryBase>();
                foreach (var o in b.Item1)
                {
                    objs.Add(o.Duplicate());
                }
                var newBo = new Tuple<IEnumerable<GeometryBase>, ObjectAttributes>(objs, b.Item2);
                result.Add(newBo);
            }
            return result;
        }

        public void AddBakeObject(IEnumerable<GeometryBase> geometry, ObjectAttributes attributes)
        {
            // Null or empty input adds no group at all.
            if (geometry == null || geometry.Count() == 0)
                return;

            // A uniform scale about the drawing plane's origin: with Scale 0.5, a point 10 units
            // from that origin ends up 5 units away.
            Transform t = Rhino.Geometry.Transform.Scale(DrawingPlane, Scale, Scale, Scale);

            var geo = new List<GeometryBase>();   
            foreach (var g in geometry)
            {
                if (g is TextEntity)
                {
                    // For text, the height is also multiplied by Scale directly, before the
                    // transform runs; with Scale 0.5, a height of 10 is set to 5 first.
                    var td = (TextEntity)g.Duplicate();
                    td.ParentDimensionStyle = ((TextEntity)g).ParentDimensionStyle;
                    td.TextHeight = ((TextEntity)g).TextHeight * Scale;
                    td.Transform(t);

                    geo.Add(td);
                }
                else
                {
                    GeometryBase gd = g.Duplicate();
                    gd.Transform(t);
                    geo.Add(gd);
                }
            }
            BakeObjects.Add(new Tuple<IEnumerable<GeometryBase>, ObjectAttributes>(geo, attributes));

        }

        /// <summary>
        /// BakeLayers runs before any object is added to the document.
        /// </summary>
        public void Bake()
        {
            BakeLayers();
            foreach (var l in BakeObjects)
            {
                var a = l.Item2;
                // When a view is set, the stored attributes object itself is changed, so it keeps
                // the viewport id and page space after baking.
                if (ViewPortId != Guid.Empty)
                {
                    a.ViewportId = ViewPortId;
                    a.Space = Rhino.DocObjects.ActiveSpace.PageSpace;

                }


                foreach (var o in l.Item1)
                {
                    ActiveDoc.Objects.Add(o, a);
                }
            }
        }

        protected abstract void BakeLayers();

        public abstract void Generate();
    }
}
