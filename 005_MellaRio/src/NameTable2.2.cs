/*
 * Holds per-sheet naming state for an AuxStore owner and a RecordContext, and answers lookups
 * against the Lookup hashtable of FormatEntry values. GetReference and GetDefaultKey turn a string
 * found through RecordStrings.mhg into an "hrc:" reference. AddRecords hands a fixed series of key
 * names to RecordStrings.mhj, and GetName and FindEntry read entries directly. The constructor
 * does not set Lookup, so it must be assigned before FindEntry or the RecordStrings-based methods
 * are used; only GetName checks it for null.
 */
using System.Linq;

partial class NameTable2
{
    internal int Position;
    internal System.Collections.ArrayList PendingKeys = new System.Collections.ArrayList();
    internal System.Collections.ArrayList ResolvedKeys = new System.Collections.ArrayList();
    internal string SheetName;
    internal string Prefix;
    internal RecordContext Context;
    internal System.Collections.Hashtable Lookup;
    internal string Suffix;
    internal string Alias;
    internal string Label;
    internal string Title;
    internal string Path;
    internal System.Collections.Hashtable Cache;
    internal AuxStore Owner;

    internal NameTable2(AuxStore A_0, RecordContext A_1)
    {
        Owner = A_0;
        Context = A_1;
    }

    private string GetReference(string A_0)
    {
        string I_0 = RecordStrings.mhg(this.Lookup, A_0);
        if (I_0 == null)
        {
            return null;
        }
        // Drops three leading characters, or four when the fourth is a slash; for example "abc/x"
        // and "abcx" both become "hrc:x".
        if (I_0[3] == '/')
        {
            return "hrc:" + I_0.Substring(4);
        }
        else
        {
            return "hrc:" + I_0.Substring(3);
        }
    }

    internal string GetDefaultKey()
    {
        return this.GetReference("otherbandangle");
    }

    internal void AddRecords(System.Collections.ArrayList A_0)
    {
        // The first key goes into PendingKeys, and the remaining six go into the caller's list in
        // this fixed order.
        RecordStrings.mhj(this.Lookup, this.PendingKeys, "frontarrow");
        RecordStrings.mhj(this.Lookup, A_0, "frontarrowwidth");
        RecordStrings.mhj(this.Lookup, A_0, "frontarrowheight");
        RecordStrings.mhj(this.Lookup, A_0, "frontarrowlength");
        RecordStrings.mhj(this.Lookup, A_0, "endarrow");
        RecordStrings.mhj(this.Lookup, A_0, "endarrowwidth");
        RecordStrings.mhj(this.Lookup, A_0, "endarrowheight");
    }

    internal string GetName(string A_0)
    {
        // Hashtable.ContainsKey throws on a null key, so a null name returns null before the
        // lookup is tried.
        if (this.Lookup == null || A_0 == null)
        {
            return null;
        }
        if (this.Lookup.ContainsKey(A_0))
        {
            FormatEntry I_0 = (FormatEntry)this.Lookup[A_0];
            return I_0.aaix;
        }

        return null;
    }

    internal FormatEntry FindEntry(string A_0)
    {
        if (A_0 == null)
        {
            return null;
        }
        if (this.Lookup.ContainsKey(A_0))
        {
            FormatEntry I_0 = (FormatEntry)this.Lookup[A_0];
            return I_0;
        }

        return null;
    }
}
