/*
 * Three table terms, each with its own code and table item value, and all needing at least five
 * bytes. Their version checks accept at most zero, exactly zero and above zero, so a version of 0
 * passes the first two but not the third.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Text;

internal class LessOrEqualZeroTerm : TableRecordBase
{
    public override byte GetCode()
    {
        return 10;
    }

    public override void GetRecordStringSpecial(StringBuilder builder, CellContext2 enumerator)
    {
        int val = 12;
        builder.Append(RecordTableEnumerator.AddItem("", val));
    }

    public override int MinimumRecordSize
    {
        get
        {
            return 5;
        }
    }

    /// <summary>
    /// For example, -1 and 0 pass and 1 fails.
    /// </summary>
    protected override bool isValidVersion(int version)
    {
        return version <= 0;
    }
}

internal class EqualZeroTerm : TableRecordBase
{
    public override byte GetCode()
    {
        return 11;
    }

    public override void GetRecordStringSpecial(StringBuilder builder, CellContext2 enumerator)
    {
        int val = 7;
        builder.Append(RecordTableEnumerator.AddItem("", val));
    }

    public override int MinimumRecordSize
    {
        get
        {
            return 5;
        }
    }

    protected override bool isValidVersion(int version)
    {
        // Only 0 passes; -1 and 1 both fail.
        return version == 0;
    }
}

internal class GreaterThanZeroTerm : TableRecordBase
{
    public override byte GetCode()
    {
        return 13;
    }

    public override void GetRecordStringSpecial(StringBuilder builder, CellContext2 enumerator)
    {
        int val = 5;
        builder.Append(RecordTableEnumerator.AddItem("", val));
    }

    public override int MinimumRecordSize
    {
        get
        {
            return 5;
        }
    }

    protected override bool isValidVersion(int version)
    {
        // Here 0 fails, so every version is accepted by exactly one of this check and the
        // at-most-zero check.
        return version > 0;
    }
}
