/*
 * Orders SortableItem objects in ascending order of the value returned by
 * __n6b86b273ff34fce19d6b804e, for use with non-generic sorting.
 */
using System.Collections;

internal class ValueComparer2 : IComparer
{
    public int Compare(object x, object y)
    {
        // An argument of any other type makes the cast throw.
        SortableItem first = (SortableItem)x;
        SortableItem second = (SortableItem)y;
        if (first.__n6b86b273ff34fce19d6b804e() < second.__n6b86b273ff34fce19d6b804e())
        {
            return -1;
        }
        if (first.__n6b86b273ff34fce19d6b804e() > second.__n6b86b273ff34fce19d6b804e())
        {
            return 1;
        }
        return 0;
    }

    public ValueComparer2()
    {
    }
}
