/// <summary>
/// Builds one culture formatting entry and adds it to a dictionary that the caller owns. Every text
/// value comes from GradientStopDataCollection.b with the same key 11, from the dictionary key to
/// each day and month name. Day names, full and short month names and a two-item designator array
/// go into a single CultureFormatData. That CultureFormatData is wrapped, together with a display
/// name and a second month-name array, into an sprṢ and stored under entryName. Only
/// RegisterEntries is public and the constructor is private, so the class is used through its
/// static method alone.
/// </summary>
internal class CultureFormatRegistry {
    public static void RegisterEntries(System.Collections.IDictionary entries) {
        // Every b call below uses this one key, so changing it changes every string of the entry
        // at once.
        int key = 11;
        string entryName = Spire.Presentation.Collections.GradientStopDataCollection.b("", key);
        string displayName = Spire.Presentation.Collections.GradientStopDataCollection.b("", key);
        CultureFormatData[] formats = new CultureFormatData[1];
        string formatName = Spire.Presentation.Collections.GradientStopDataCollection.b("", key);
        // Seven day-name slots, passed as the second CultureFormatData argument.
        string[] dayNames = new string[] {
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key)
        };
        // Twelve names from b are followed by a literal empty thirteenth slot. This is the
        // 13-element shape that .NET DateTimeFormatInfo uses for month arrays, with the last slot
        // reserved for calendars that have a thirteenth month.
        string[] monthNames = new string[] {
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            ""
        };
        // Short month names use the same twelve-plus-empty layout, so index i here lines up with
        // index i in monthNames.
        string[] shortMonthNames = new string[] {
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            ""
        };
        string[] designators = new string[] {
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key)
        };
        // The third, sixth and seventh arguments are null, and formats holds exactly this one
        // entry.
        formats[0] = new CultureFormatData(formatName, dayNames, null, monthNames, shortMonthNames, null, null, designators);
        // Unlike the two month arrays above, all thirteen slots here come from b. This array goes
        // to sprṢ, not to CultureFormatData.
        string[] otherMonthNames = new string[] {
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key),
            Spire.Presentation.Collections.GradientStopDataCollection.b("", key)
        };
        // IDictionary.Add throws ArgumentException for a key that is already present, so a second
        // call on the same dictionary fails here.
        entries.Add(entryName, new sprṢ(displayName, formats, null, otherMonthNames));
    }

    private CultureFormatRegistry() {
    }
}
