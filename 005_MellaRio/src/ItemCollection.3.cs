/*
 * Holds a labeled group of items with string metadata and a style. ContainsItem scans Items
 * linearly and casts each entry to string, so a non-string entry throws InvalidCastException; it
 * matches by ordinal, case-sensitive string equality.
 */
using System;
using System.Collections;
internal class ItemCollection
{
    internal string Label;
    internal string Description;
    internal string Category;
    internal string Tag;
    internal string Key;
    internal int Index;
    internal ArrayList Items = new ArrayList();
    internal CellStyle Style;

    internal bool ContainsItem(string value)
    {
        int count = this.Items.Count;
        for (int index = 0; index < count; index++)
        {
            string item = (string)this.Items[index];
            if (item == value)
            {
                return true;
            }
        }
        return false;
    }
}
