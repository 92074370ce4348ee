/*
 * Holds two public Hashtable fields, each created empty with the registry.
 */
using System.Collections;
internal class StyleRegistry
{
    internal Hashtable NameTable = new Hashtable();
    internal Hashtable SecondTable = new Hashtable();
}
