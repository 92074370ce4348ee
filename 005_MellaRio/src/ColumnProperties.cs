/*
 * Represents one entry of a RecordSetBuilder sheet, found by Index, which both constructors set to
 * -1. Options is a bit mask whose flags back the style properties. Value, the typed getters and
 * the display text read this entry's cached value from the sheet's cache definition at position
 * Index. MoveBy repositions the entry through the sheet, clamping the target to the sheet's
 * bounds.
 */
using System;

internal class ColumnProperties
{
    internal RecordSetBuilder Sheet;

    internal ushort Style;

    internal ushort Options;

    internal string Text;

    internal CellRecord9 Range;

    private int index;

    internal bool IsLocked;

    internal bool IsMerged;

    internal bool IsVisible;

    internal object Tag;

    internal ColumnProperties(RecordSetBuilder sheet)
    {
        Sheet = sheet;
        Style = 0;
        index = -1;
    }

    internal ColumnProperties(RecordSetBuilder sheet, CellRecord9 range)
    {
        Sheet = sheet;
        Range = range;
        index = -1;
    }

    /// <summary>
    /// Only Style, Options and Text are copied; Sheet, Range, Index and the Is* fields stay as they
    /// were.
    /// </summary>
    internal void CopyFrom(ColumnProperties other)
    {
        Style = other.Style;
        Options = other.Options;
        Text = other.Text;
    }

    public bool IsBold
    {
        get
        {
            return HasFlag(1);
        }
        set
        {
            SetFlag(value, 1);
        }
    }

    public void MoveBy(int offset)
    {
        // A negative offset clamps the target at 0, so Index 3 with offset -5 calls qbs(3, 0).
        if (offset < 0)
        {
            int from = Index;
            int to = Index + offset;
            if (to < 0)
            {
                to = 0;
            }

            Sheet.qbs(from, to);
        }
        else
        {
            // Zero or positive offsets take this branch, with one extra step added; Index 2,
            // offset 1 and qbr() 10 give end 4, and the end is capped at qbr() - 1.
            int start = Index;
            int end = start + offset + 1;
            if (end >= Sheet.qbr())
            {
                end = Sheet.qbr() - 1;
            }

            Sheet.qbq(start, end);
        }
    }

    internal bool IsItalic
    {
        get
        {
            return HasFlag(2);
        }
        set
        {
            SetFlag(value, 2);
        }
    }

    internal bool IsUnderlined
    {
        get
        {
            return HasFlag(8);
        }
        set
        {
            SetFlag(value, 8);
        }
    }

    internal bool IsStrikethrough
    {
        get
        {
            return HasFlag(16);
        }
        set
        {
            SetFlag(value, 16);
        }
    }

    internal bool HasFlag(int flag)
    {
        return (Options & flag) != 0;
    }

    internal void SetFlag(bool enabled, int flag)
    {
        // The bit is cleared and then ORed back only when enabled, so Options 11 with
        // SetFlag(false, 8) becomes 3.
        Options &= (ushort)(~flag);
        Options = (ushort)(Options | (enabled ? flag : 0));
    }

    internal CacheDefinition GetSheetData()
    {
        return Sheet.qbo.qbz;
    }

    public string GetText()
    {
        object raw = Value;
        if (raw == null)
        {
            return "";
        }

        return raw.ToString();
    }

    public double GetNumber()
    {
        object raw = Value;
        if (raw == null)
        {
            return 0.0;
        }

        // Int and double values are returned as they are, a DateTime is converted through
        // DateConverter3.atxt, and any other type yields 0.
        if (raw is int)
        {
            return (int)raw;
        }

        if (raw is double)
        {
            return (double)raw;
        }

        if (raw is DateTime)
        {
            return DateConverter3.atxt((DateTime)raw, false);
        }

        return 0.0;
    }

    public DateTime GetDate()
    {
        object raw = Value;
        if (raw == null)
        {
            return DateTime.MinValue;
        }

        // Numeric values are converted to a DateTime, and missing or other types yield
        // DateTime.MinValue.
        if (raw is double)
        {
            return DateConverter3.atxt((double)raw, false);
        }

        if (raw is int)
        {
            return DateConverter3.atxt((double)(int)raw, false);
        }

        if (raw is DateTime)
        {
            return (DateTime)raw;
        }

        return DateTime.MinValue;
    }

    public object Value
    {
        get
        {
            // The apgl.elk list is consulted first, and apge is tried only when that lookup finds
            // no entry.
            if (GetSheetData() != null && GetSheetData().apgl != null && GetSheetData().apgl.elk != null && index < GetSheetData().apgl.elk.Count && GetSheetData().apgl.elk[index] != null)
            {
                return ((CacheValue)GetSheetData().apgl.elk[index]).lnf;
            }

            if (GetSheetData() != null && GetSheetData().apge != null && index < GetSheetData().apge.Count && GetSheetData().apge[index] != null)
            {
                return ((CacheValue)GetSheetData().apge[index]).lnf;
            }

            return null;
        }
    }

    public string DisplayText
    {
        get
        {
            // A stored Text overrides the cached value, and the lookup below may also fill Text
            // in.
            if (Text != null)
            {
                return Text;
            }

            if (Index == -1)
            {
                Text = Sheet.qbo.qbt.apll.gbk();
                if (Text == null)
                {
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
                }
            }

            // When aphi() is true, only apgl.elk is consulted and apge is never used as a
            // fallback.
            if (GetSheetData().aphi())
            {
                if (GetSheetData().apgl != null && GetSheetData().apgl.elk != null && GetSheetData().apgl.elk[Index] != null)
                {
                    return ((CacheValue)GetSheetData().apgl.elk[index]).lnf.ToString();
                }

                return null;
            }

            // A null entry or a null lnf both give null rather than the fallback text.
            if (GetSheetData().apge != null && GetSheetData().apge[Index] != null && ((CacheValue)GetSheetData().apge[Index]).lnf != null)
            {
                return ((CacheValue)GetSheetData().apge[Index]).lnf.ToString();
            }

            return null;
        }
    }

    internal string GetDisplayText()
    {
        if (Text != null)
        {
            return Text;
        }

        // Unlike Value, this reads only apge and does no null or range checks on the cache
        // definition.
        if (GetSheetData().apge[Index] != null)
        {
            return ((CacheValue)GetSheetData().apge[Index]).lnf.ToString();
        }

        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
    }

    public int Index
    {
        get
        {
            return index;
        }
        set
        {
            index = value;
        }
    }
}
