/*
 * Orders items by their ᜂ value and then by ᜁ, both ascending. A null x sorts first and a null y
 * sorts last, while the same reference counts as equal.
 */
using System.Collections;

internal class ItemComparer : IComparer
{
    int IComparer.Compare(object x, object y)
    {
        RankedItem a,
            b;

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

        // Arguments that are not RankedItem make the cast throw InvalidCastException.
        a = (RankedItem)x;
        b = (RankedItem)y;

        if (a.ᜂ < b.ᜂ)
        {
            return -1;
        }

        if (a.ᜂ != b.ᜂ)
        {
            return 1;
        }
        if (a.ᜁ > b.ᜁ)
        {
            return 1;
        }

        if (a.ᜁ < b.ᜁ)
        {
            return -1;
        }

        return 0;
    }
}
