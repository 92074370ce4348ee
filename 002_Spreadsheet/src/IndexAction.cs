/// <summary>
/// An undoable action tied to one Worksheet2 and a non-negative index; Undo calls the sheet's ᜀ and
/// Redo calls its ᜄ, each with the stored index and false, and each wrapped between the base's ᜂ
/// and ᜃ calls. Create returns null instead of throwing when the sheet is null or the index is
/// negative, so callers must check the result. ContainsCell answers true only for the same sheet
/// instance with both i and j equal to -1.
/// </summary>
class IndexAction : sprÅ
{
    private Worksheet2 sheet;
    private int index;

    private IndexAction(Worksheet2 sheet, int index)
    {
        this.sheet = sheet;
        this.index = index;

        base.ᜀ(sheet.ᜅ(), sheet);
    }

    internal static IndexAction Create(Worksheet2 sheet, int index)
    {
        if (sheet == null)
            return null;

        if (index < 0)
            return null;

        return new IndexAction(sheet, index);
    }
    
    internal override void Undo()
    {
        ᜂ();
        sheet.ᜀ(index, false);
        ᜃ();
    }
    
    internal override void Redo()
    {
        ᜂ();
        sheet.ᜄ(index, false);
        ᜃ();
    }

    internal override bool ContainsCell(Worksheet2 sheet, int i, int j)
    {
        if (object.ReferenceEquals(this.sheet, sheet))
        {
            if (i != -1)
                return false;

            if (j != -1)
                return false;

            return true;
        }

        return false;
    }
}
