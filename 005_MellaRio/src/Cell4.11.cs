/*
 * Implements an option-button cell whose encoded text (fij) and modified flag are shared across a
 * group of OptionButton items. The group is the list from GetChildren, or, when that is null, the
 * entries of fhu that have no children themselves. When fke().uqk() is false, WriteText and the
 * Modified setter use every OptionButton in fhu instead. ReadText falls back to another member's
 * text, and WriteText copies one encoding to the whole group. Setting Modified to true clears
 * every member and writes this button's 1-based position into the cell that its text refers to.
 */
using System.Collections;

internal partial class Cell4 : CellObject
{
    private bool modified;
    private bool readOnly;

    internal Cell4(ObjectFactory factory) : base(factory, ItemKind2.OptionButton, factory)
    {
        fik = new FormattedText(this);
    }

    public override string ReadText()
    {
        // The cell's own data wins; only when it is null is the group searched, and the first
        // member with non-null data supplies the text.
        byte[] data = fij;
        if (data == null)
        {
            ItemCollection2 children = GetChildren();
            if (children == null)
            {
                foreach (CellObject item in fhu)
                {
                    if (item.fky() != ItemKind2.OptionButton || item.fms() != null)
                        continue;
                    data = ((Cell4)item).fij;
                    if (data != null)
                        break;
                }
            }
            else
            {
                ArrayList items = children.abuz();
                foreach (CellObject item in items)
                {
                    if (item.fky() != ItemKind2.OptionButton)
                        continue;
                    data = ((Cell4)item).fij;
                    if (data != null)
                        break;
                }
            }
            // No member of the group holds data, so there is no text to decode.
            if (data == null)
                return null;
        }

        string text = fkg().seo().andy(0, data.Length, data, 0, 0, false);
        // A leading '=' is dropped, so stored "=A1" reads back as "A1"; null and empty results are
        // returned unchanged.
        if (text != null && text != "" && text[0] == '=')
            return text.Substring(1);
        return text;
    }

    public override void WriteText(string value)
    {
        // Clearing affects only this cell's data, whereas a non-empty value is copied to every
        // member of the group.
        if (value == null || value == "")
        {
            fij = null;
            return;
        }

        bool isValid = false;
        // isValid reports whether encoding succeeded; on failure every member of the group gets
        // null rather than the returned bytes.
        byte[] data = TextCodec.akqq(fkg(), fkh().kws(), value, false, true, false, out isValid);

        // In this mode the group is every OptionButton in fhu, including items that have children.
        if (!fke().uqk())
        {
            foreach (CellObject item in fhu)
            {
                if (item.fky() != ItemKind2.OptionButton)
                    continue;
                if (isValid)
                    ((Cell4)item).fij = data;
                else
                    ((Cell4)item).fij = null;
            }
            return;
        }

        ItemCollection2 children = GetChildren();
        if (children == null)
        {
            foreach (CellObject item in fhu)
            {
                if (item.fky() != ItemKind2.OptionButton || item.fms() != null)
                    continue;
                if (isValid)
                    ((Cell4)item).fij = data;
                else
                    ((Cell4)item).fij = null;
            }
            return;
        }

        ArrayList items = children.abuz();
        foreach (CellObject item in items)
        {
            if (item.fky() != ItemKind2.OptionButton)
                continue;
            if (isValid)
                ((Cell4)item).fij = data;
            else
                ((Cell4)item).fij = null;
        }
    }

    /// <summary>
    /// Sets the flag directly, skipping the group reset and the linked-cell write that the Modified
    /// setter performs.
    /// </summary>
    internal void SetModified(bool value)
    {
        modified = value;
    }

    public bool Modified
    {
        get
        {
            return modified;
        }
        set
        {
            // An unchanged value returns early, so the linked cell is not rewritten.
            if (modified == value)
                return;

            // index becomes this button's zero-based position among the group's OptionButtons,
            // found with the same group rules that WriteText uses.
            int index = -1;
            if (value)
            {
                int position = 0;
                if (!fke().uqk())
                {
                    // Every member, this one included, is cleared first, so after the set at most
                    // one member of the group is modified.
                    foreach (CellObject item in fhu)
                    {
                        if (item.fky() != ItemKind2.OptionButton)
                            continue;
                        ((Cell4)item).modified = false;
                        if (item == this)
                            index = position;
                        position++;
                    }
                }
                else
                {
                    ItemCollection2 children = GetChildren();
                    if (children == null)
                    {
                        foreach (CellObject item in fhu)
                        {
                            if (item.fky() != ItemKind2.OptionButton || item.fms() != null)
                                continue;
                            ((Cell4)item).modified = false;
                            if (item == this)
                                index = position;
                            position++;
                        }
                    }
                    else
                    {
                        ArrayList items = children.abuz();
                        foreach (CellObject item in items)
                        {
                            if (item.fky() != ItemKind2.OptionButton)
                                continue;
                            ((Cell4)item).modified = false;
                            if (item == this)
                                index = position;
                            position++;
                        }
                    }
                }
            }

            modified = value;

            // If this button is not found in its group, its flag still changes but no cell is
            // written; a cell with null data has no link either.
            if (value && index == -1)
                return;
            if (fij == null)
                return;

            byte[] data = fnj();
            bool found = false;
            // The bytes from fnj() are parsed into a range, and when no range is found nothing is
            // written.
            CellRange3 range = RangeHelper.andi(fkg(), data, 0, 0, 0, out found);
            if (!found)
                return;

            Cell2 linkedCell = fkh().kui().afbo(range.acpk, range.acpm, false);
            // The linked cell receives the 1-based position, so the third button (index 2) writes
            // 3; clearing writes 0 and sets no other member.
            if (value)
                linkedCell.tda(index + 1);
            else
                linkedCell.tda(0);
        }
    }

    public bool ReadOnly
    {
        get
        {
            return readOnly;
        }
        set
        {
            readOnly = value;
        }
    }

    /// <summary>
    /// Copies state without the linked-cell write done by Modified; fij is assigned by reference,
    /// so both cells share one array, and fiv then applies source and style.
    /// </summary>
    internal void CopyFrom(Cell4 source, CellStyle2 style)
    {
        readOnly = source.readOnly;
        fij = source.fij;
        modified = source.modified;
        fiv(source, style);
    }

    /// <summary>
    /// A null result means the group is taken from the childless entries of fhu.
    /// </summary>
    public ItemCollection2 GetChildren()
    {
        return fms();
    }
}
