/*
 * Holds an untyped, publicly settable list of items that starts empty.
 */
using System.Collections;

internal partial class ItemHolder
{
    public ArrayList Items;

    internal ItemHolder()
    {
        // The list starts empty rather than null, but callers can reassign the public field.
        Items = new ArrayList();
    }
}
