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
        // Equal sizes never compare equal: Position is checked against the other item's Id, and
        // the result is 1 or -1.
        if (first.Position > second.Id)
        {
            return 1;
        }
        return -1;
    }
}
