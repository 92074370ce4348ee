/*
 * Implements IPageSetupOptions with methods that each return RecordTableEnumerator.b called with
 * an empty string and a fixed number, except EmptyRecordName, which returns null.
 */
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordNameTable : IPageSetupOptions
{
    [SpecialName]
    public string RecordName13()
    {
        return RecordTableEnumerator.b("", 13);
    }

    [SpecialName]
    public string RecordName10()
    {
        return RecordTableEnumerator.b("", 10);
    }

    [SpecialName]
    public string RecordName12()
    {
        return RecordTableEnumerator.b("", 12);
    }

    [SpecialName]
    public string RecordName3()
    {
        return RecordTableEnumerator.b("", 3);
    }

    [SpecialName]
    public string RecordName11()
    {
        return RecordTableEnumerator.b("", 11);
    }

    [SpecialName]
    public string RecordName15()
    {
        return RecordTableEnumerator.b("", 15);
    }

    [SpecialName]
    public string RecordName11Alt()
    {
        // Calls b with the same arguments as RecordName11 does.
        return RecordTableEnumerator.b("", 11);
    }

    [SpecialName]
    public string EmptyRecordName()
    {
        // Returns null rather than a lookup result, so callers must handle a null name.
        return null;
    }
}
