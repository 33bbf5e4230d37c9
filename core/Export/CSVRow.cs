namespace STUDIO.Core.Export;

/// <summary>One row of a CSV table: its cells in order.</summary>
public class CSVRow : List<string>
{
    public CSVRow(IEnumerable<string> cells) : base(cells)
    {
    }
}
