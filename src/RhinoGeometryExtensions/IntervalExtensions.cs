/*
 * Linear interval arithmetic: a number is normalised to an interval's 0 to 1 parameter, a
 * parameter is mapped back, and both are chained to remap between intervals.
 */
using Rhino.Geometry;

namespace STUDIO.RhinoCommon.RhinoGeometryExtensions
{
    public static class IntervalExtensions
    {

        public static Interval Centered(double width)
        {
            return new Interval(-width / 2, width / 2);
        }

        public static double GetParameterAt(this Interval interval, double num)
        {
            return (num - interval.T0) / (interval.T1 - interval.T0);
        }

        public static double GetNumberAtParameter(this Interval interval, double p)
        {
            return p * (interval.T1 - interval.T0) + interval.T0;
        }

        /// <summary>
        /// Example: 5 in [0,10] gives parameter 0.5, which maps to 150 in [100,200]; values outside
        /// the source interval extrapolate.
        /// </summary>
        public static double Remap(double num, Interval from, Interval to)
        {
            return to.GetNumberAtParameter(from.GetParameterAt(num));
        }
    }
}
