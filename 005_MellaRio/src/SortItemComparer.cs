using System.Collections;

/// <summary>
/// Orders colour stops by their position along the gradient.
/// </summary>
internal partial class SortItemComparer : IComparer
{
    public int Compare(object x, object y)
    {
        // Both arguments must be ColorStop instances; any other type throws InvalidCastException.
        ColorStop first = (ColorStop)x;
        ColorStop second = (ColorStop)y;

        if (first.GetPosition() < second.GetPosition())
        {
            return -1;
        }

        if (first.GetPosition() > second.GetPosition())
        {
            return 1;
        }

        return 0;
    }

    public SortItemComparer()
    {
    }
}
