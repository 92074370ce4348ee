internal partial class CellReference2
{
    /// <summary>
    /// Compared in ReleaseCells against a cell's formatted first or last index.
    /// </summary>
    internal string Start;
    internal string End;

    internal string SheetName;

    internal string Target;

    internal string Name;
    internal string Text;
}
