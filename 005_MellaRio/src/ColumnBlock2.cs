/// <summary>
/// Holds per-column settings plus a table of candidate names with integer weights, which FindRecord
/// reduces to one chosen name and index. FindRecord picks the highest-weighted name, boosts one
/// fixed name, may fall back to the context's rootPrefix, then looks the name up in context.aysi
/// and stores ResultIndex and ResultName. Every path through FindRecord sets PendingEntries to
/// null, so entries must be added before the call and a second call finds nothing.
/// </summary>
internal class ColumnBlock2
{
    internal int Version;
    internal int Depth;
    internal double Scale;
    internal bool IsHidden;
    internal string Label;
    internal int SheetIndex;
    internal System.Collections.Hashtable PendingEntries;
    internal int ResultIndex;
    internal string ResultName;
    internal ColumnBlock2()
    {
        PendingEntries = new System.Collections.Hashtable();
        SheetIndex = -1;
    }
    /// <summary>
    /// Copies settings and results, but not Version, Depth or PendingEntries.
    /// </summary>
    internal void CopyFrom(ColumnBlock2 source)
    {
        Scale = source.Scale;
        IsHidden = source.IsHidden;
        Label = source.Label;
        SheetIndex = source.SheetIndex;
        ResultIndex = source.ResultIndex;
        ResultName = source.ResultName;
    }
    internal void FindRecord(WorkbookContext3 context, int offset)
    {
        int key = 4;
        int bestValue = 0;
        string bestName = null;
        if (PendingEntries == null || PendingEntries.Count == 0)
        {
            ResultIndex = -1;
            ResultName = null;
            PendingEntries = null;
            return;
        }
        bool matched = false;
        System.Collections.IEnumerator enumerator = PendingEntries.Keys.GetEnumerator();
        while (enumerator.MoveNext())
        {
            string name = (string)enumerator.Current;
            int value = (int)PendingEntries[(object)name];
            if (name.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
            {
                // The boost is 65536 - offset, so with offset 1 a weight of 3 becomes 65538 and
                // the fixed name normally wins.
                value += 65535 - offset + 1;
                matched = true;
            }
            // Strict comparison keeps the first of equal weights in enumeration order.
            if (bestValue < value)
            {
                bestName = name;
                bestValue = value;
            }
        }
        // Without the fixed name, a best weight below 65536 - offset is replaced by rootPrefix;
        // for offset 0, weights up to 65535 fall back.
        if (!matched && bestValue < 65535 - offset + 1)
        {
            bestName = context.rootPrefix;
        }
        if (bestName == null)
        {
            ResultIndex = -1;
            ResultName = null;
            PendingEntries = null;
            return;
        }
        if (bestName.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
        {
            bestName = context.rootPrefix;
        }
        if (context.aysi[(object)bestName] == null)
        {
            ResultIndex = -1;
            ResultName = null;
            PendingEntries = null;
            return;
        }
        object entry = context.aysi[(object)bestName];
        CellStyle5 style = context.aysh.afnx().tea().aayo((int)entry);
        // A null or empty apbl result means entry is the index itself; otherwise aayo maps style
        // and entry to it.
        if (style.apbl() == null || style.apbl() == "")
        {
            ResultIndex = (int)entry;
        }
        else
        {
            ResultIndex = context.aysh.afnx().tea().aayo(style, (int)entry);
        }
        ResultName = bestName;
        PendingEntries = null;
    }
}
