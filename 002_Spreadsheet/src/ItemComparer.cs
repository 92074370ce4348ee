using System.Collections;

#pragma warning disable CS0108

/// <summary>
/// Orders ViewState items by Size ascending; nulls sort first.
/// </summary>
internal class ItemComparer : IComparer
{
    int IComparer.Compare(object x, object y)
    {
        if (x == null)
        {
            return -1;
        }
        if (y == null)
        {
            return 1;
        }
        if (x == y)
        {
            return 0;
        }
        ViewState first = (ViewState)x;
        ViewState second = (ViewState)y;
        if (first.Size < second.Size)
        {
            return -1;
        }
        if (first.Size != second.Size)
        {
            return 1;
        }
        // Equal sizes are ordered by Position: the item with the greater Position sorts after
        // the other, and equal Positions compare equal.
        if (first.Position > second.Position)
        {
            return 1;
        }
        if (first.Position < second.Position)
        {
            return -1;
        }
        return 0;
    }
}
