/*
 * Groups drawing elements into one drawing and passes each operation to every element in list
 * order. Bounding boxes are unioned across elements, while display, bake and transform call the
 * same method on each element. Duplicate builds a new drawing from each element's own duplicate.
 */
using System.Collections.Generic;
using STUDIO.RhinoCommon.Drawings.DrawingElements;
using Rhino.Geometry;
using Rhino.Display;
using Rhino.DocObjects;
using System.Linq;
namespace STUDIO.RhinoCommon.Drawings
{
    public class RhinoDrawing
    {
        public List<IRhinoDrawingElement> Elements { get; set; } = new List<IRhinoDrawingElement>();

        #region Constructor Methods
        public RhinoDrawing()
        {
        }

        /// <summary>
        /// Copies the sequence into a new list, so later changes to the source do not affect this
        /// drawing.
        /// </summary>
        public RhinoDrawing(IEnumerable<IRhinoDrawingElement> elements)
        {
            Elements = elements.ToList();
        }
        #endregion

        public BoundingBox GetBoundingBox(Plane plane)
        {

            // Stays BoundingBox.Empty when there are no elements.
            BoundingBox box = BoundingBox.Empty;
            foreach (IRhinoDrawingElement element in Elements)
            {
                box.Union(element.GetBoundingBox(plane));
            }
            return box;
        }

        public void Display(DisplayPipeline pipeline)
        {
            foreach (IRhinoDrawingElement element in Elements)
            {
                element.Display(pipeline);
            }
        }

        /// <summary>
        /// Every element receives the same attributes object.
        /// </summary>
        public void Bake(ObjectAttributes att)
        {
            foreach (IRhinoDrawingElement element in Elements)
            {
                element.Bake(att);
            }
        }

        public void Transform(Transform transform)
        {
            foreach (IRhinoDrawingElement element in Elements)
            {
                element.Transform(transform);
            }
        }

        public RhinoDrawing Duplicate()
        {
            return new RhinoDrawing(Elements.Select(e => e.Duplicate()));
        }
    }
}
