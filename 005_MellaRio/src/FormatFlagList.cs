/// <summary>
/// Pairs an integer bit mask with an ArrayList of ArrowTheme items. SetFlag(flag, true) clears the
/// flag's bits and false sets them, so IsFlagCleared returns true after SetFlag(flag, true). Add
/// returns the new item's index; GetAt and RemoveAt accept only 0 to Count() - 1 and throw
/// FormulaException with ErrorCode.IndexOutOfRange otherwise.
/// </summary>
internal class FormatFlagList
{
    internal int Flags;
    internal System.Collections.ArrayList Items = 
        new System.Collections.ArrayList();

    internal FormatFlagList()
    {
    }

    public bool IsFlagCleared(FormatFlag flag)
    {
        return (Flags & (int)flag) == 0;
    }

    public void SetFlag(FormatFlag flag, bool value)
    {
        if(value)
            Flags &= ~(int)flag;
        else
            Flags |= (int)flag;
    }

    public int Count()
    {
        return Items.Count;
    }

    public int Add(ArrowTheme theme)
    {
        Items.Add(theme);
        return Items.Count - 1;
    }

    public ArrowTheme GetAt(int index)
    {
        if(index >= 0 && index < Items.Count)
            return (ArrowTheme)Items[index];
        throw new FormulaException(ErrorCode.IndexOutOfRange, 
            MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 4));
    }

    public void RemoveAt(int index)
    {
        if(index >= 0 && index < Items.Count)
        {
            Items.RemoveAt(index);
            return;
        }
        throw new FormulaException(ErrorCode.IndexOutOfRange, 
            MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 5));
    }
}
