// ContentSource: written from its callers (TextBytesRecord, TextRulerRecord, IntegerBox, RunCollection). The text of a
// binary shape: the record that holds it, whose parent a new text record takes, and the nodes (paragraph markers and
// runs) that RunCollection walks, adds and removes.
using System.Collections;

internal class ContentSource
{
    private readonly RecordBase record;

    internal readonly ArrayList Nodes = new ArrayList();

    internal ContentSource(RecordBase record)
    {
        this.record = record;
    }

    internal RecordBase GetRecord()
    {
        return record;
    }
}
