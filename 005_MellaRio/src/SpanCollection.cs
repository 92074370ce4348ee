/*
 * Holds an untyped list of entries with a start offset and an end offset, all as plain read-write
 * properties. Nothing here ties the offsets to the list or checks them.
 */
using System.Collections;

internal class SpanCollection
{
    #region Entries
    private ArrayList entries;
    internal ArrayList Entries
    {
        get { return entries; }
        set { entries = value; }
    }
    #endregion

    #region StartOffset
    private long startOffset;
    internal long StartOffset
    {
        get { return startOffset; }
        set { startOffset = value; }
    }
    #endregion

    #region EndOffset
    private long endOffset;
    internal long EndOffset
    {
        get { return endOffset; }
        set { endOffset = value; }
    }
    #endregion
}
