/*
 * Holds a URL, a target, a sub-address and X/Y offsets; only url and target are set when an
 * instance is built.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordLabels
{
    internal string url;
    internal double offsetX;
    internal double offsetY;
    internal string subAddress;
    internal string target;
    public RecordLabels()
    {
        int length = 18;
        url = RecordTableEnumerator.b("", length);
        target = RecordTableEnumerator.b("", length);
    }
}
