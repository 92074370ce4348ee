/*
 * Pairs an empty ArrayList of items with a string that RecordTableEnumerator.b builds from an
 * empty string and a capacity of 10.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordTable4
{
    internal RecordTable4()
    {
        int capacity = 10;
        this.Items = new ArrayList();
        this.Filler = RecordTableEnumerator.b("", capacity);
    }

    internal ArrayList Items;

    internal string Filler;
}
