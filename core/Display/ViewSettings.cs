namespace STUDIO.Core.Display;

/// <summary>View settings a drawing carries; the renderer only passes them on.</summary>
public class ViewSettings
{
}
