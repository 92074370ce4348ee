/*
 * Pairs an untyped ArrayList of items with a name, both set when constructed.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class NamedList
{
    internal ArrayList Items;
    internal string Name;

    internal NamedList()
    {
        Items = new ArrayList();
        Name = RecordTableEnumerator.b("", 12);
    }
}
