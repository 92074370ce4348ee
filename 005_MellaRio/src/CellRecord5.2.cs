/*
 * Reduces the Entries count table to its highest-counted key, looks that key up in the load
 * context and sets Index and Key from the result, or -1 and null when none resolves. Every exit
 * nulls Entries, so it must be refilled before another call.
 */
using System;
using System.Collections;

internal partial class CellRecord5
{
    internal int Offset;
    internal int Length;
    internal double Scale;
    internal bool IsResolved;
    internal string Label;
    internal int Position;
    internal Hashtable Entries;
    internal int Index;
    internal string Key;

    internal CellRecord5()
    {
        Entries = new Hashtable();
        Position = -1;
    }

    /// <summary>
    /// Copies only the scalar fields; Offset, Length and Entries keep this instance's values.
    /// </summary>
    internal void CopyFrom(CellRecord5 source)
    {
        Scale = source.Scale;
        IsResolved = source.IsResolved;
        Label = source.Label;
        Position = source.Position;
        Index = source.Index;
        Key = source.Key;
    }

    internal void FindRecord(LoadContext context, int reservedCount)
    {
        // num holds the highest count seen and text2 its key; strict comparison keeps the earlier
        // key on ties.
        int num = 0;
        string text2 = null;
        if (Entries == null || Entries.Count == 0)
        {
            Index = -1;
            Key = null;
            Entries = null;
            return;
        }
        bool flag = false;
        IEnumerator enumerator = Entries.Keys.GetEnumerator();
        while (enumerator.MoveNext())
        {
            string text = (string)enumerator.Current;
            int i = (int)Entries[text];
            if (text.ToLower() == "")
            {
                // Adds 65536 - reservedCount, e.g. 65526 when reservedCount is 10.
                i += 65535 - reservedCount + 1;
                flag = true;
            }
            if (i > num)
            {
                text2 = text;
                num = i;
            }
        }
        // Without a lifted key, a best count below that same threshold gives way to context.axjt.
        if (!flag && num < 65535 - reservedCount + 1)
        {
            text2 = context.axjt;
        }
        if (text2 == null)
        {
            Index = -1;
            Key = null;
            Entries = null;
            return;
        }
        if (text2.ToLower() == "")
        {
            text2 = context.axjt;
        }
        if (context.axjg[text2] != null)
        {
            object key = context.axjg[text2];
            CellFormat7 format = context.axjf.aemy().std().aacm((int)key);
            // A non-empty anvl() routes Index through the two-argument aacm; otherwise Index is
            // the raw looked-up key.
            Index = ((format.anvl() != null && format.anvl() != "") ? context.axjf.aemy().std().aacm(format, (int)key) : ((int)key));
            Key = text2;
        }
        else
        {
            Index = -1;
            Key = null;
        }
        Entries = null;
    }
}
