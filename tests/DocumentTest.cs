using Rhino;

// The tests share one static active document, so they don't run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace STUDIO.RhinoCommon.Tests;

/// <summary>
/// Starts each test with a fresh active document.
/// </summary>
public abstract class DocumentTest
{
    protected readonly RhinoDoc Doc;

    protected DocumentTest()
    {
        Doc = RhinoDoc.CreateHeadless(null);
        RhinoDoc.ActiveDoc = Doc;
    }

    protected static void Near(double expected, double actual) => Assert.Equal(expected, actual, 6);

    protected static void Near(Point3d expected, Point3d actual) => Assert.True((expected - actual).Length < 1e-6, $"{expected} != {actual}");
}
