/// <summary>
/// Resolves text by dropping its first character, running a fixed sequence of calls on the shared
/// Style, then always returning Forward.
/// </summary>
internal class TableRecordReader : TextResolver
{
    public TableRecordReader(CellStyle3 style)
    {
        Style = style;
    }

    public override Direction ResolveText(ref string text)
    {
        int key = 5;

        // Substring(1) throws on an empty string; a one-character input becomes empty and takes
        // the branch below.
        text = text.Substring(1);

        if (Style.agve.Length == 0)
        {
            Style.agve = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
        }

        Style.agvu();
        Style.agvs();

        if (text.Length < 1)
        {
            Style.agve = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            Style.agvu();
        }

        Style.agvd = Style.agux;
        return Direction.Forward;
    }
}
