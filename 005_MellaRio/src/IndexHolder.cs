/*
 * Groups two untyped Hashtables; nothing here adds keys or values.
 */
using System.Collections;

internal class IndexHolder
{
    internal Hashtable PrimaryTable;

    internal Hashtable SecondaryTable;

    internal IndexHolder()
    {
        // Both tables start empty, so neither field is null after construction.
        this.PrimaryTable = new Hashtable();
        this.SecondaryTable = new Hashtable();
    }
}
