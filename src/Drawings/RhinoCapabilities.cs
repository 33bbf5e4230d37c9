/*
 * Reports which styling features the Rhino target supports: named linetypes and hatch patterns are
 * supported, while screen-space strokes, opacity and screen-height text are not.
 */
namespace STUDIO.RhinoCommon.Drawings
{
    internal sealed class RhinoCapabilities : STUDIO.Core.Drawings.Style.ITargetCapabilities
    {
        public bool SupportsScreenSpaceStroke => false;
        public bool SupportsNamedLinetypes => true;
        public bool SupportsHatchPatterns => true;
        public bool SupportsOpacity => false;
        public bool SupportsTextScreenHeight => false;
    }
}
