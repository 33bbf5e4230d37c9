// Stand-in for Rhino's RhinoCommon API (Rhino can't run here): views, viewports, the display pipeline and PDF output, kept as plain records.
using System.Drawing;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.Display
{
    public enum DefinedViewportProjection
    {
        Top,
        Perspective,
    }

    public class RhinoViewport
    {
        readonly Dictionary<string, string> userStrings = new Dictionary<string, string>();
        Plane cplane = Plane.WorldXY;

        internal RhinoViewport()
        {
        }

        public Guid Id { get; } = Guid.NewGuid();
        public string Name { get; set; }
        public bool IsParallelProjection { get; internal set; }
        public Point3d CameraLocation { get; private set; }
        public Point3d CameraTarget { get; private set; }

        public bool ChangeToParallelProjection(bool symmetricFrustum)
        {
            // symmetricFrustum is ignored, and only the projection flag changes.
            IsParallelProjection = true;
            return true;
        }

        public void SetConstructionPlane(Plane plane) => cplane = plane;

        public Plane ConstructionPlane() => cplane;

        /// <summary>
        /// updateTargetLocation is ignored, so the target never moves with the camera here, where
        /// Rhino moves it when the flag is true. updateCameraLocation in SetCameraTarget is ignored
        /// the same way.
        /// </summary>
        public void SetCameraLocation(Point3d cameraLocation, bool updateTargetLocation) => CameraLocation = cameraLocation;

        public void SetCameraTarget(Point3d targetLocation, bool updateCameraLocation) => CameraTarget = targetLocation;

        public bool SetUserString(string key, string value)
        {
            userStrings[key] = value;
            return true;
        }

        public string GetUserString(string key) => userStrings.GetValueOrDefault(key);

        public bool DeleteUserString(string key) => userStrings.Remove(key);

        public Dictionary<string, string> GetUserStrings() => new Dictionary<string, string>(userStrings);
    }

    public class RhinoView
    {
        internal RhinoView(string name) => MainViewport = new RhinoViewport { Name = name };

        public string Name => MainViewport.Name;
        public RhinoViewport MainViewport { get; }
        public RhinoViewport ActiveViewport => MainViewport;
    }

    // A layout page; its main (and active) viewport is the page itself.
    public class RhinoPageView : RhinoView
    {
        readonly List<DetailViewObject> details = new List<DetailViewObject>();

        internal RhinoPageView(string title)
            : base(title)
        {
            PageName = title;
        }

        public string PageName { get; set; }

        public DetailViewObject[] GetDetailViews() => details.ToArray();

        // Top gives a parallel viewport, Perspective a perspective one.
        public DetailViewObject AddDetailView(string title, Point2d corner0, Point2d corner1, DefinedViewportProjection initialProjection)
        {
            var d = new DetailViewObject(
                new DetailView(corner0, corner1),
                new ObjectAttributes { Name = title, Space = ActiveSpace.PageSpace, ViewportId = MainViewport.Id },
                new RhinoViewport { Name = title, IsParallelProjection = initialProjection == DefinedViewportProjection.Top });
            details.Add(d);
            return d;
        }
    }

    // One draw request: Kind is "Curve", "Hatch" or "Annotation"; Pen only for curves, BoundaryColor only for hatches.
    public record DrawCall(string Kind, GeometryBase Geometry, Color Color, DisplayPen Pen, Color BoundaryColor = default);

    // Records each draw request in Calls.
    public class DisplayPipeline
    {
        public double DpiScale { get; set; } = 1;
        public List<DrawCall> Calls { get; } = new List<DrawCall>();

        public void DrawCurve(Curve curve, DisplayPen pen) => Calls.Add(new DrawCall("Curve", curve, pen.Color, pen));

        public void DrawHatch(Hatch hatch, Color hatchColor, Color boundaryColor) => Calls.Add(new DrawCall("Hatch", hatch, hatchColor, null, boundaryColor));

        public void DrawAnnotation(AnnotationBase annotation, Color color) => Calls.Add(new DrawCall("Annotation", annotation, color, null));
    }

    public class DisplayPen
    {
        public Color Color { get; set; }
        public float Thickness { get; set; } = 1;
        public CoordinateSystem ThicknessSpace { get; set; }
        public Linetype Linetype { get; set; }
        public double PatternScale { get; set; } = 1;

        public static DisplayPen FromLinetype(Linetype linetype, Color color, double patternScale) =>
            new DisplayPen { Linetype = linetype, Color = color, PatternScale = patternScale };
    }

    public class ViewCaptureSettings
    {
        internal readonly RhinoPageView Page;
        internal readonly double Dpi;

        public ViewCaptureSettings(RhinoPageView sourcePageView, double dpi)
        {
            Page = sourcePageView;
            Dpi = dpi;
        }

        public bool RasterMode { get; set; }
    }
}

namespace Rhino.FileIO
{
    // What a page showed when it was added: the main viewport's user strings and each detail's PageToModelRatio by name.
    public record PdfPage(string PageName, double Dpi, bool RasterMode, Dictionary<string, string> UserStrings, Dictionary<string, double> DetailRatios);

    public class FilePdf
    {
        FilePdf()
        {
        }

        public List<PdfPage> Pages { get; } = new List<PdfPage>();

        public static FilePdf Create() => new FilePdf();

        public int AddPage(ViewCaptureSettings settings)
        {
            var v = settings.Page;
            Pages.Add(new PdfPage(v.PageName, settings.Dpi, settings.RasterMode, v.MainViewport.GetUserStrings(),
                v.GetDetailViews().ToDictionary(d => d.Name, d => d.DetailGeometry.PageToModelRatio)));
            return Pages.Count - 1;
        }
    }
}
