/*
 * Tests either a cache entry or a filesystem path against a one-character flag and a mode. Flag
 * 'D' checks Directory.Exists or entry.fjw(); any other flag checks File.Exists or the negation of
 * entry.fjw(). Any Mode other than Exists inverts the result.
 */
using System;
using System.IO;
using System.Text;

using StringTable = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal class FlagChecker : CheckerBase
{
    /// <summary>
    /// Only SetFlagText assigns this, accepting just 'D' or 'F'; until it is called the field is
    /// '\0' and the non-'D' branches run.
    /// </summary>
    private char flag;

    internal ModeKind Mode;

    internal override bool __n5feceb66ffc86f38d952786c(CacheEntry entry)
    {
        bool result;
        if (flag == 'D')
            result = entry.fjw();
        else
            result = !entry.fjw();
        if (Mode != ModeKind.Exists)
            result = !result;
        return result;
    }

    internal string GetFlagText()
    {
        return flag.ToString();
    }

    internal void SetFlagText(string value)
    {
        if (value.Length != 1 || (value[0] != 'D' && value[0] != 'F'))
            throw new ArgumentException(StringTable.b("", 15));
        flag = value[0];
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        // The result is a table string, the formatted Mode, the same table string again, and the
        // flag letter.
        sb.Append(StringTable.b("", 9)).Append(EnumFormatter.yhf(Mode)).Append(StringTable.b("", 9)).Append(GetFlagText());
        return sb.ToString();
    }

    internal override bool __n5feceb66ffc86f38d952786c(string path)
    {
        bool result;
        if (flag == 'D')
            result = Directory.Exists(path);
        else
            result = File.Exists(path);
        if (Mode != ModeKind.Exists)
            result = !result;
        return result;
    }
}
