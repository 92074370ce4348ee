/*
 * Supplies element names through ElementNameProvider. Each method returns whatever
 * RecordTableEnumerator.b yields for its own fixed index, so repeated calls to one method ask for
 * the same entry and hold no state of their own.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class StringLookupTable : ElementNameProvider
{
    public string LookupString1()
    {
        return RecordTableEnumerator.b("", 4);
    }

    public string LookupString2()
    {
        return RecordTableEnumerator.b("", 0);
    }

    public string LookupString3()
    {
        return RecordTableEnumerator.b("", 17);
    }

    public string LookupString4()
    {
        return RecordTableEnumerator.b("", 12);
    }

    public string LookupString5()
    {
        return RecordTableEnumerator.b("", 15);
    }

    public string LookupString6()
    {
        return RecordTableEnumerator.b("", 19);
    }

    public string LookupString7()
    {
        return RecordTableEnumerator.b("", 2);
    }

    public string LookupString8()
    {
        return RecordTableEnumerator.b("", 16);
    }

    public StringLookupTable()
    {
    }
}
