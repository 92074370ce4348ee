/*
 * Builds an integer table for a worksheet from its ordered entry list, with a fallback value that
 * applies from a start index onward. The constructor fixes the size limits from the context, Build
 * fills the table for one sheet, and Lookup reads it. Indexes past the table still resolve through
 * the fallback.
 */
using System;

internal class CodeLengthTable
{
    internal readonly int MaxRow;
    internal readonly short MaxColumn;
    internal readonly int MaxExtent;
    internal WorkbookContext3 Source;
    private int[] values;
    private int defaultStart = 16384;
    private int defaultValue = 15;

    internal CodeLengthTable(WorkbookContext3 context)
    {
        Source = context;
        if (context.afpr())
        {
            MaxRow = 1048575;
            MaxColumn = 16383;
            MaxExtent = int.MaxValue;
        }
        else
        {
            MaxRow = 65535;
            MaxColumn = 255;
            MaxExtent = 32767;
        }
    }

    /// <summary>
    /// State is reset first so a later call for another sheet keeps nothing from an earlier one;
    /// with no entries, values stays null and Lookup answers from the fallback alone.
    /// </summary>
    public void Build(Worksheet2 sheet)
    {
        values = null;
        defaultStart = 16384;
        defaultValue = 15;
        ColumnPlan plan = sheet.loi().agru();
        CellRecord5 fallback = sheet.loi().agru().ardk;
        if (fallback != null && fallback.xwe())
        {
            defaultStart = fallback.xvu();
            defaultValue = fallback.xvv();
        }

        int count = plan.Count;
        if (count <= 0)
        {
            return;
        }

        // The size comes from the last entry's key, capped at MaxColumn: a last key of 300 with
        // MaxColumn 255 gives 256 slots.
        count = Math.Min(plan.ardr(count - 1).xvu(), (int)MaxColumn) + 1;
        values = new int[count];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = 15;
            if (i >= defaultStart)
            {
                values[i] = defaultValue;
            }
        }

        // Trailing entries whose key lies outside the array are dropped; only the tail is checked
        // before indexing by key below.
        int last = plan.Count - 1;
        while (last > -1 && plan.ardr(last).xvu() >= count)
        {
            last--;
        }
        last++;

        for (int i = 0; i < last; i++)
        {
            CellRecord5 entry = plan.ardr(i);
            // A value of -1 keeps the prefilled 15 or fallback value for that slot.
            if (entry.xvv() != -1)
            {
                values[entry.xvu()] = entry.xvv();
            }
        }
    }

    public int Lookup(int index)
    {
        if (values != null && index < values.Length)
        {
            return values[index];
        }
        if (index < defaultStart)
        {
            return 15;
        }
        return defaultValue;
    }
}
