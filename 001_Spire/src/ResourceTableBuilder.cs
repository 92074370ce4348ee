/// <summary>
/// Fills a caller-supplied dictionary with eight DateFormatter2 entries, each keyed and named by a
/// string from Text() and each holding a CalendarData array plus a final 13-string array.
/// PopulateTable is the only entry point, and the private constructor leaves the class with static
/// use only. Every non-empty string in the table comes from Text(), so the keys and contents depend
/// wholly on what that helper returns. The only cross-entry rule is that of IDictionary.Add: if
/// Text() yields a key equal to one already present, a Hashtable or Dictionary throws and the
/// remaining entries are never added.
/// </summary>
internal class ResourceTableBuilder {
    /// <summary>
    /// Builds each value fully before calling Add, so a null table fails only at the first Add,
    /// after the first entry's arguments have been evaluated. No existing entries are checked or
    /// removed beforehand.
    /// </summary>
    public static void PopulateTable(System.Collections.IDictionary table) {
        // The first entry's single CalendarData fills only its fourth argument: 12 Text() values
        // followed by a literal empty string, giving 13 elements. Its second, third and last four
        // arguments are null. Counting every call here, the key, name, calendar string and arrays
        // use 28 Text() calls.
        table.Add(Text(), new DateFormatter2(Text(), new CalendarData[] {
            new CalendarData(Text(), null, null,
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), "" },
                null, null, null, null) },
            null,
            new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text() }));
        // This entry and the five that follow it share one shape. Each CalendarData takes a
        // 7-string array second and null third. Its fourth and fifth arguments are two 13-element
        // arrays, each ending in an empty string. Any change to one of these six entries has to be
        // repeated by hand in the others.
        table.Add(Text(), new DateFormatter2(Text(), new CalendarData[] {
            new CalendarData(Text(),
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text() },
                null,
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), "" },
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), "" },
                null, null, null) },
            null,
            new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text() }));
        table.Add(Text(), new DateFormatter2(Text(), new CalendarData[] {
            new CalendarData(Text(),
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text() },
                null,
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), "" },
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), "" },
                null, null, null) },
            null,
            new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text() }));
        table.Add(Text(), new DateFormatter2(Text(), new CalendarData[] {
            new CalendarData(Text(),
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text() },
                null,
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), "" },
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), "" },
                null, null, null) },
            null,
            new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text() }));
        table.Add(Text(), new DateFormatter2(Text(), new CalendarData[] {
            new CalendarData(Text(),
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text() },
                null,
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), "" },
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), "" },
                null, null, null) },
            null,
            new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text() }));
        table.Add(Text(), new DateFormatter2(Text(), new CalendarData[] {
            new CalendarData(Text(),
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text() },
                null,
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), "" },
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), "" },
                null, null, null) },
            null,
            new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text() }));
        table.Add(Text(), new DateFormatter2(Text(), new CalendarData[] {
            new CalendarData(Text(),
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text() },
                null,
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), "" },
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), "" },
                null, null, null) },
            null,
            new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text() }));
        // The last entry is the only one with two CalendarData objects. Both have the same layout,
        // with a 7-string array and a single 13-element array. The fifth argument is null in each,
        // unlike the six entries above.
        table.Add(Text(), new DateFormatter2(Text(), new CalendarData[] {
            new CalendarData(Text(),
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text() },
                null,
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), "" },
                null, null, null, null),
            new CalendarData(Text(),
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text() },
                null,
                new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), "" },
                null, null, null, null) },
            null,
            new string[] { Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text(), Text() }));
    }

    /// <summary>
    /// Each call passes the same arguments, an empty string and 5, to b, so whether results differ
    /// between calls is decided entirely by b.
    /// </summary>
    private static string Text() {
        return Spire.Presentation.Collections.TextLineFormatCollection.b("", 5);
    }

    /// <summary>
    /// A private constructor blocks instantiation, so callers use PopulateTable statically.
    /// </summary>
    private ResourceTableBuilder() {
    }
}
