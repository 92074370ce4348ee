/*
 * Fills a caller-supplied dictionary with nine DateFormatter2 entries. Each key and almost every
 * string literal goes through Decode, which hands it to TextLineFormatCollection.b with the shared
 * Key constant. Each entry is one DateFormatter2 built from a name string, a one-element
 * CalendarData array, an optional ValueKind3 and a 13-element string array. The entries differ
 * only in which encoded strings fill these slots and in which optional CalendarData arguments are
 * given or left null. Nothing is cached, so every call to Populate rebuilds all strings and
 * objects.
 */
using System.Collections;
using Spire.Presentation.Collections;

/// <summary>
/// Has only static members and a private constructor, so it is used only through Populate.
/// </summary>
internal class FunctionTable {
    /// <summary>
    /// The second argument given to TextLineFormatCollection.b for every string in this class.
    /// Changing it changes every key and value that Populate produces.
    /// </summary>
    private const int Key = 5;

    /// <summary>
    /// Adds the entries in a fixed order through IDictionary.Add, which rejects a key already
    /// present. Calling this twice on the same table, or on one that already holds any of these
    /// keys, therefore fails partway through. The entries added before the failing one stay in the
    /// table. A null table fails at the first Add.
    /// </summary>
    public static void Populate(IDictionary table) {
        // The first argument to Add is the lookup key, and the first constructor argument is a
        // separate name string. The CalendarData here fills its fourth and eighth slots, a
        // 13-element array and a 2-element array, and leaves the fifth through seventh null. The
        // last item of the 13-element array is a literal empty string that is not passed through
        // Decode. The outer 13-element array passes all 13 items through Decode.
        table.Add(Decode("ξᩥࡨⱫ듭踯朱"), new DateFormatter2(
            Decode("ξᩥࡨⱫ듭骱昨氲Ⱜ舽"),
            new CalendarData[] {
                new CalendarData(Decode(""), DayNames(), null,
                    new string[] { Decode("ꥭ"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱笳扵Ⱑ"), Decode("骱昨氲Ⱜ舽"), Decode("骱笳扵Ⱑ"), Decode("骱歨♷"), Decode("骱砨扵Ⱑ"), Decode("骱祳漵♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), "" },
                    null, null, null,
                    new string[] { Decode("骱挨氲Ⱜ舽"), Decode("") })
            },
            null,
            new string[] { Decode(""), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱笳扵Ⱑ"), Decode("骱昨氲Ⱜ舽"), Decode("骱笳扵Ⱑ"), Decode("骱歨♷"), Decode("骱砨扵Ⱑ"), Decode("骱祳漵♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽") }));

        // Built the same way as the first entry, with a 13-element array and a trailing 2-element
        // array. Only the encoded strings in the key, the name and the array slots differ.
        table.Add(Decode("ξᩥࡨⱫ듭踯朱λ殩愱"), new DateFormatter2(
            Decode("ξᩥࡨⱫ듭骱昨氲Ⱜ舽漵扨ဳ"),
            new CalendarData[] {
                new CalendarData(Decode(""), DayNames(), null,
                    new string[] { Decode("ꥭ"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱\x672g\x65ebȗ♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱\x672g\x65ebȗ♷"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), "" },
                    null, null, null,
                    new string[] { Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽") })
            },
            null,
            new string[] { Decode("骱挨氲Ⱜ舽"), Decode("骱\x672g\x65ebȗ♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱\x672g\x65ebȗ♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽") }));

        // Unlike the first two entries, this CalendarData fills its fifth slot with a second
        // 13-element array and leaves the last three slots null. That second array also ends in an
        // unencoded empty string.
        table.Add(Decode("ξᩥࡨⱫ듭踯朱湩樱Ι愷氵"), new DateFormatter2(
            Decode("ξᩥࡨⱫ듭骱昨氲Ⱜ舽愵筥Ȇ񢜪퉘"),
            new CalendarData[] {
                new CalendarData(Decode(""), DayNames(), null,
                    new string[] { Decode("ꥭ"), Decode("骱\x672g\x65ebȗ♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱\x672g\x65ebȗ♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱\x672g\x65ebȗ♷"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), "" },
                    new string[] { Decode("骱挨氲Ⱜ舽"), Decode("骱\x672g\x65ebȗ♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱\x672g\x65ebȗ♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), "" },
                    null, null, null)
            },
            null,
            new string[] { Decode("骱挨氲Ⱜ舽"), Decode("骱\x672g\x65ebȗ♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱\x672g\x65ebȗ♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽") }));

        // The only entry that passes a ValueKind3 value, aslt, instead of null as the third
        // DateFormatter2 argument. Its CalendarData otherwise has the same shape as the previous
        // entry.
        table.Add(Decode("ξᩥࡨⱫ듭踯朱昩漱㉵愷氵"), new DateFormatter2(
            Decode("ξᩥࡨⱫ듭骱昨氲Ⱜ舽氵僷潩湃ဳ"),
            new CalendarData[] {
                new CalendarData(Decode(""), DayNames(), null,
                    new string[] { Decode("ꥭ"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱祳漵♷"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), "" },
                    new string[] { Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), "" },
                    null, null, null)
            },
            ValueKind3.aslt,
            new string[] { Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽") }));

        // Same shape as the previous entry except that the ValueKind3 argument is null again. It
        // also starts its outer array with a different string.
        table.Add(Decode("ξᩥࡨⱫ듭踯朱昩漱㉝愷氵"), new DateFormatter2(
            Decode("ξᩥࡨⱫ듭骱昨氲Ⱜ舽氵僷潩湃Ⱗ㩺"),
            new CalendarData[] {
                new CalendarData(Decode(""), DayNames(), null,
                    new string[] { Decode("ꥭ"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱祳漵♷"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), "" },
                    new string[] { Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), "" },
                    null, null, null)
            },
            null,
            new string[] { Decode("骱\x672g\x65ebȗ♷"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽") }));

        // The only CalendarData here that fills both the fifth slot, with a 13-element array, and
        // the eighth slot, with a 2-element array.
        table.Add(Decode("ξᩥࡨⱫ듭踯朱漩"), new DateFormatter2(
            Decode("ξᩥࡨⱫ듭骱昨氲Ⱜ舽漩漫H"),
            new CalendarData[] {
                new CalendarData(Decode(""), DayNames(), null,
                    new string[] { Decode("ꥭ"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱祳漵♷"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), "" },
                    new string[] { Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), "" },
                    null, null,
                    new string[] { Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽") })
            },
            null,
            new string[] { Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽") }));

        // Uses a name string that also appears as an array element in other entries; the key
        // string is different from all others in the table.
        table.Add(Decode("ξᩥࡨⱫ듭踯朱湩愱"), new DateFormatter2(
            Decode("ξᩥࡨⱫ듭骱昨氲Ⱜ舽"),
            new CalendarData[] {
                new CalendarData(Decode(""), DayNames(), null,
                    new string[] { Decode("ꥭ"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱祳漵♷"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), "" },
                    new string[] { Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), "" },
                    null, null, null)
            },
            null,
            new string[] { Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽") }));

        // Same shape as the entries before it, with only the encoded strings in the second inner
        // array and the outer array differing.
        table.Add(Decode("ξᩥࡨⱫ듭踯朱昩漱㉝沷昩郫艵婷"), new DateFormatter2(
            Decode("ξᩥࡨⱫ듭骱昨氲Ⱜ舽氵僷潩潦藩豫沷"),
            new CalendarData[] {
                new CalendarData(Decode(""), DayNames(), null,
                    new string[] { Decode("ꥭ"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱祳漵♷"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), "" },
                    new string[] { Decode("骱昨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱\x672g\x65ebȗ♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), "" },
                    null, null, null)
            },
            null,
            new string[] { Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱\x672g\x65ebȗ♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽") }));

        // The last entry added. A failure here, such as a duplicate key, leaves the previous eight
        // entries in the table.
        table.Add(Decode("ξᩥࡨⱫ듭踯朱昩漱㉝氷樵愹"), new DateFormatter2(
            Decode("ξᩥࡨⱫ듭骱昨氲Ⱜ舽氵僷潩倫ဳ"),
            new CalendarData[] {
                new CalendarData(Decode(""), DayNames(), null,
                    new string[] { Decode("ꥭ"), Decode("骱\x672g\x65ebȗ♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱\x672g\x65ebȗ♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱\x672g\x65ebȗ♷"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), "" },
                    new string[] { Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), "" },
                    null, null, null)
            },
            null,
            new string[] { Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱歨♷"), Decode("骱挨氲Ⱜ舽"), Decode("骱祳漵♷"), Decode("骱昨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽"), Decode("骱挨氲Ⱜ舽") }));
    }

    /// <summary>
    /// Returns seven items, each Decode of the same string. A new array is built on every call, so
    /// the CalendarData objects of different entries never share one mutable array.
    /// </summary>
    private static string[] DayNames() {
        return new string[] { Decode("ꥭ"), Decode("ꥭ"), Decode("ꥭ"), Decode("ꥭ"), Decode("ꥭ"), Decode("ꥭ"), Decode("ꥭ") };
    }

    /// <summary>
    /// Gathers every string conversion in one place so all of them use the same Key. The result is
    /// whatever TextLineFormatCollection.b returns for that string and key.
    /// </summary>
    private static string Decode(string value) {
        return TextLineFormatCollection.b(value, Key);
    }

    /// <summary>
    /// Private and empty, so no code outside this class can create an instance.
    /// </summary>
    private FunctionTable() {
    }
}
