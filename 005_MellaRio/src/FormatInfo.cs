using System;

internal class FormatInfo
{
    private double amount;
    private string label;
    private LoadMode format;

    internal double Amount
    {
        get
        {
            return amount;
        }
        set
        {
            amount = value;
        }
    }

    internal string Label
    {
        get
        {
            return label;
        }
        set
        {
            label = value;
        }
    }

    internal LoadMode Format
    {
        get
        {
            return format;
        }
        set
        {
            format = value;
        }
    }

    /// <summary>
    /// Leaves amount at zero and label null; only the format is set explicitly.
    /// </summary>
    internal FormatInfo()
    {
        format = default(LoadMode);
    }

    /// <summary>
    /// Stores only the value as the amount, and the label stays null.
    /// </summary>
    internal FormatInfo(CellRecord5 record, double value)
    {
        amount = value;
        format = default(LoadMode);
    }

    /// <summary>
    /// Takes the amount from the table and builds the label by appending the index, written as an
    /// invariant-culture string, to a prefix.
    /// </summary>
    internal FormatInfo(RecordTable3 table, int index)
    {
        int a = 12;
        amount = table.agqy();
        label = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a) + SpreadsheetTextHelper.IntToInvariantString(index);
    }

    /// <summary>
    /// Returns true when the stored amount equals value under double.Equals, which treats two NaN
    /// values as equal, unlike ==.
    /// </summary>
    internal bool Matches(CellRecord5 record, double value)
    {
        if (amount.Equals(value))
        {
            return true;
        }

        return false;
    }
}
