/*
 * Holds two hashtables, one keyed by id and one by name, both created empty.
 */
using System.Collections;
partial class LookupTables
{
    internal Hashtable entriesById;
    internal Hashtable entriesByName;
    internal LookupTables()
    {
        this.entriesById = new Hashtable();
        this.entriesByName = new Hashtable();
    }
}
