/*
 * Implements IPageSetupWriter with properties that each return RecordTableEnumerator.b for the
 * index in the property's name, with an empty first argument. Each get calls b again and stores
 * nothing.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class LocalizedStrings : IPageSetupWriter
{

    public string Caption1
    {
        get { return RecordTableEnumerator.b("", 1); }
    }

    public string Caption6
    {
        get { return RecordTableEnumerator.b("", 6); }
    }

    public string Caption2
    {
        get { return RecordTableEnumerator.b("", 2); }
    }

    public string Caption9
    {
        get { return RecordTableEnumerator.b("", 9); }
    }

    public string Caption13
    {
        get { return RecordTableEnumerator.b("", 13); }
    }

    public string Caption17
    {
        get { return RecordTableEnumerator.b("", 17); }
    }

    public string Caption19
    {
        get { return RecordTableEnumerator.b("", 19); }
    }

    public string Caption0
    {
        get { return RecordTableEnumerator.b("", 0); }
    }

    public LocalizedStrings()
    {
    }

}
