/*
 * Holds a height, a label and an owner for a column style; the height is either given directly or
 * read from a sheet's font height, and equality is tested on height alone.
 */
using System;

internal class ColumnStyle
{

    private double _height;
    private string _name;
    private RecordOwner _owner;


    internal double Number
    {
        get { return _height; }
        set { _height = value; }
    }
    internal string Label
    {
        get { return _name; }
        set { _name = value; }
    }
    internal RecordOwner Owner
    {
        get { return _owner; }
        set { _owner = value; }
    }


    internal ColumnStyle()
    {
        _owner = default(RecordOwner);
    }
    internal ColumnStyle(MemoryChannel record, double height)
    {
        _height = height;
        _owner = default(RecordOwner);
    }
    /// <summary>
    /// Height comes from the sheet's FontHeight, the int argument becomes the label text, and the
    /// owner keeps its default.
    /// </summary>
    internal ColumnStyle(Worksheet2 subRecord, int height)
    {
        _height = subRecord.FontHeight();
        _name = "" + CellTypeFormatter.ConvertString(height);

    }

    /// <summary>
    /// Only the stored height is compared through double.Equals, so two NaN heights count as equal;
    /// record is not read.
    /// </summary>
    internal bool IsValueEqual(MemoryChannel record, double height)
    {
        if (_height.Equals(height))
        {
            return true;
        }
        return false;
    }
}
