/// <summary>
/// Bundles a row, a column and text, with no validation.
/// </summary>
internal class CellReference5
{
    internal int Row;

    internal int Column;

    internal string Text;
}
