/*
 * Implements IPageSetupContext with no state. Each Lookup method except LookupEmptyName passes an
 * empty string and a fixed number to RecordTableEnumerator.b and returns its result.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class RecordNameLookup : IPageSetupContext
{
    public string LookupName9()
    {
        return RecordTableEnumerator.b("", 9);
    }

    public string LookupName14()
    {
        return RecordTableEnumerator.b("", 14);
    }

    public string LookupName19()
    {
        return RecordTableEnumerator.b("", 19);
    }

    /// <summary>
    /// Passes the same arguments as LookupName14.
    /// </summary>
    public string LookupAlternateName14()
    {
        return RecordTableEnumerator.b("", 14);
    }

    public string LookupName10()
    {
        return RecordTableEnumerator.b("", 10);
    }

    public string LookupName1()
    {
        return RecordTableEnumerator.b("", 1);
    }

    public string LookupName11()
    {
        return RecordTableEnumerator.b("", 11);
    }

    /// <summary>
    /// Returns null instead of a string, so callers must handle null.
    /// </summary>
    public string LookupEmptyName()
    {
        return null;
    }

    public RecordNameLookup()
    {
    }
}
