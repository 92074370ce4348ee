/*
 * Holds one record's text, name, index and tag, and fills Text when constructed.
 */
using MellaRio;

internal class RecordTableEntry
{
    internal string Text;
    internal string Name;
    internal int Index;
    internal string Tag;

    public RecordTableEntry()
    {
        int toc = 17;
        // Name, Index and Tag keep their defaults of null, zero and null.
        Text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, toc);
    }
}
