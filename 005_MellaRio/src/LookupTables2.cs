/*
 * Holds two separate untyped Hashtables, both created empty by the constructor.
 */
using System.Collections;

internal partial class LookupTables2
{
    internal Hashtable PrimaryTable;
    internal Hashtable SecondaryTable;
    internal LookupTables2()
    {
        PrimaryTable = new Hashtable();
        SecondaryTable = new Hashtable();
    }
}
