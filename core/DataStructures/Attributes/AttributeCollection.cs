namespace STUDIO.Core.DataStructures.Attributes;

/// <summary>Named attributes attached to a drawing element.</summary>
public class AttributeCollection : Dictionary<string, object>
{
}
