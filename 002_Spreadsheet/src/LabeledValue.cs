/*
 * Pairs an integer code with a text label, each read and replaced through get and set methods, and
 * ToString renders them as the label, a space, then the code.
 */
using System;
using Spire.Spreadsheet.Forms;

internal class LabeledValue
{
    public const int KindDefault = 0;
    public const int KindAlternate = 1;
    public static readonly int InvalidValue = -1;
    private int _type;
    private String _name;
    /// <summary>
    /// One shared instance with code 0 and an empty label; every reader gets the same object.
    /// </summary>
    public static LabeledValue Empty = new LabeledValue(0, "");

    /// <summary>
    /// Leaves the label null, so ToString gives " 0", since concatenation treats null as empty.
    /// </summary>
    public LabeledValue()
    {
        _type = 0;
    }
    public LabeledValue(int type)
    {
        _type = type;
    }
    public LabeledValue(int type, String name)
    {
        _type = type;
        SetLabel(name);

    }
    public static LabeledValue Create()
    {
        return new LabeledValue();
    }
    public int GetCode()
    {
        return _type;
    }
    public void SetCode(int value)
    {
        _type = value;
    }
    public String GetLabel()
    {
        return _name;
    }
    public void SetLabel(String value)
    {
        _name = value;
    }
    public override string ToString()
    {
        return GetLabel() + " " + _type;
    }

  
}
