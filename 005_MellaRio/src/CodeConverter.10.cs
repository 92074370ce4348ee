internal partial class CodeConverter
{
    // Methods
    internal static Alignment ParseAlignment(string text)
    {
        // String == compares content ordinally and case-sensitively, so the input must equal one
        // of the strings from RecordTableEnumerator.b exactly. The first match in this order wins,
        // so only Alignment values 0, 1, 2, 5, 8 and 9 can come back.
        string s = text;
        if(s == null)
        {
            // Null input and any unmatched string both give (Alignment)0. ToText(Alignment) writes
            // that value through its default branch as the empty string, so a null read comes back
            // as "" rather than null.
            return (Alignment)0;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
        {
            return (Alignment)1;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
        {
            return (Alignment)2;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
        {
            return (Alignment)5;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
        {
            return (Alignment)8;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
        {
            return (Alignment)9;
        }
        return (Alignment)0;
    }

    /// <summary>
    /// Counterpart of ParseAlignment. The five values that parser can produce from a match each get
    /// a string from RecordTableEnumerator.b with second argument 14. Value 0 and every other value
    /// yield the empty string.
    /// </summary>
    internal static string ToText(Alignment value)
    {
        switch(value)
        {
            case (Alignment)1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
            case (Alignment)2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
            // ParseAlignment never produces values 3, 4, 6 and 7; they share the empty-string
            // result with the default branch below.
            case (Alignment)3:
            case (Alignment)4:
            case (Alignment)6:
            case (Alignment)7:
                return "";
            case (Alignment)5:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
            case (Alignment)8:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
            case (Alignment)9:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
        }
        return "";
    }

    /// <summary>
    /// Only values 0 and 2 have their own branches. Value 1, which ParseDirection returns for null
    /// and unmatched input, falls to the default call, as does any other number.
    /// </summary>
    internal static string ToText(Direction value)
    {
        switch(value)
        {
            case (Direction)0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
            case (Direction)2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
    }

    /// <summary>
    /// Returns null instead of a string for (Orientation)2, the value ParseOrientation gives for
    /// null or unknown text, so a missing value stays missing when written back. (Orientation)6 has
    /// no branch and also ends in null.
    /// </summary>
    internal static string ToText(Orientation value)
    {
        switch(value)
        {
            case (Orientation)0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case (Orientation)1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case (Orientation)2:
                return null;
            case (Orientation)3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case (Orientation)4:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
            case (Orientation)5:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
        }
        return null;
    }

    /// <summary>
    /// Maps text to an Orientation in two steps: a string-to-index table kept in LookupTables.bbgf,
    /// then a switch from index to value. The index order is not the enum order; for example, the
    /// first key gives index 0 and (Orientation)3, and the fourth gives index 3 and (Orientation)0.
    /// </summary>
    internal static Orientation ParseOrientation(string text)
    {
        string s = text;
        // Null must return before the lookup, because Dictionary.TryGetValue throws on a null key.
        if(s == null)
        {
            return (Orientation)2;
        }
        // The table is built by the first call that passes the null check and is stored in the
        // static field, so later calls only look up. Dictionary.Add throws on a repeated key, so
        // the seven keys must stay distinct, and the capacity of 7 matches their count.
        if(LookupTables.bbgf == null)
        {
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(7);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 0);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 1);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 2);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 3);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 4);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 5);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), 6);
            LookupTables.bbgf = dictionary;
        }
        int num;
        // Text that is not in the table gives (Orientation)2, the same value as null input and as
        // the sixth key (index 5); after parsing, those three cases look the same.
        if(!LookupTables.bbgf.TryGetValue(s, out num))
        {
            return (Orientation)2;
        }
        switch(num)
        {
            case 0:
                return (Orientation)3;
            case 1:
                return (Orientation)5;
            case 2:
                return (Orientation)1;
            case 3:
                return (Orientation)0;
            case 4:
                return (Orientation)4;
            case 5:
                return (Orientation)2;
            // Index 6 yields (Orientation)6. ToText(Orientation) has no branch for it and returns
            // null, so text parsed to this value is not written back as a string.
            case 6:
                return (Orientation)6;
        }
        return (Orientation)2;
    }

    /// <summary>
    /// Null, the third string and any unmatched text all give (Direction)1, so only the first two
    /// comparisons change the result. ToText(Direction) writes value 1 through its default call.
    /// </summary>
    internal static Direction ParseDirection(string text)
    {
        string s = text;
        if(s == null)
        {
            return (Direction)1;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
        {
            return (Direction)0;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
        {
            return (Direction)2;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10))
        {
            return (Direction)1;
        }
        return (Direction)1;
    }

    /// <summary>
    /// Values 0 to 2 each take their own string from RecordTableEnumerator.b with argument 8. Any
    /// other value falls to the default call, so the result is never null.
    /// </summary>
    internal static string ToText(Weight value)
    {
        switch(value)
        {
            case (Weight)0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            case (Weight)1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            case (Weight)2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
    }

    /// <summary>
    /// Null, unmatched text and the second string all give (Weight)0. The first string gives 1 and
    /// the third gives 2, so the comparison order differs from the enum order.
    /// </summary>
    internal static Weight ParseWeight(string text)
    {
        string s = text;
        if(s == null)
        {
            return (Weight)0;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
        {
            return (Weight)1;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
        {
            return (Weight)0;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
        {
            return (Weight)2;
        }
        return (Weight)0;
    }

    /// <summary>
    /// (Shape)0 has no branch and is written by the default call. ParseShape returns that value for
    /// null, for unmatched text and for its fourth string.
    /// </summary>
    internal static string ToText(Shape value)
    {
        switch(value)
        {
            case (Shape)1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
            case (Shape)2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
            case (Shape)3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
    }

    /// <summary>
    /// Checks four strings in order with exact, case-sensitive comparison. The fourth maps
    /// explicitly to (Shape)0, the same value as the fallback, so it changes nothing about the
    /// result.
    /// </summary>
    internal static Shape ParseShape(string text)
    {
        string s = text;
        if(s == null)
        {
            return (Shape)0;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
        {
            return (Shape)1;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
        {
            return (Shape)2;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
        {
            return (Shape)3;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
        {
            return (Shape)0;
        }
        return (Shape)0;
    }

    /// <summary>
    /// Values 0 to 8 each have a branch. Anything outside that range falls to the default call, so
    /// even out-of-range values are written as text rather than null.
    /// </summary>
    internal static string ToText(Pattern value)
    {
        switch(value)
        {
            case (Pattern)0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
            case (Pattern)1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
            case (Pattern)2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
            case (Pattern)3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
            case (Pattern)4:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
            case (Pattern)5:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
            case (Pattern)6:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
            case (Pattern)7:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
            case (Pattern)8:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
    }

    /// <summary>
    /// Uses the same lazily built table scheme as ParseOrientation, here held in LookupTables.bbgg
    /// with nine keys. The index equals the enum value; for example, the third key gives index 2
    /// and (Pattern)2.
    /// </summary>
    internal static Pattern ParsePattern(string text)
    {
        string s = text;
        // (Pattern)6 is returned for null, which must be caught before TryGetValue, for unknown
        // text and for the seventh key. These cases cannot be told apart after parsing.
        if(s == null)
        {
            return (Pattern)6;
        }
        // Built once on first use and then reused. Because Dictionary.Add throws on a repeated
        // key, the nine keys must remain distinct; the capacity of 9 matches their count.
        if(LookupTables.bbgg == null)
        {
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(9);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 0);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 1);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 2);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 3);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 4);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 5);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 6);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 7);
            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), 8);
            LookupTables.bbgg = dictionary;
        }
        int num;
        if(!LookupTables.bbgg.TryGetValue(s, out num))
        {
            return (Pattern)6;
        }
        switch(num)
        {
            case 0:
                return (Pattern)0;
            case 1:
                return (Pattern)1;
            case 2:
                return (Pattern)2;
            case 3:
                return (Pattern)3;
            case 4:
                return (Pattern)4;
            case 5:
                return (Pattern)5;
            case 6:
                return (Pattern)6;
            case 7:
                return (Pattern)7;
            case 8:
                return (Pattern)8;
        }
        return (Pattern)6;
    }

    /// <summary>
    /// Values 0 to 2 each have a branch. Any other value goes to the default call with the same
    /// second argument 11.
    /// </summary>
    internal static string ToText(Position value)
    {
        switch(value)
        {
            case (Position)0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
            case (Position)1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
            case (Position)2:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
        }
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
    }

    /// <summary>
    /// Null, the first string and unmatched text all yield (Position)0. ToText(Position) writes
    /// that value through its first branch.
    /// </summary>
    internal static Position ParsePosition(string text)
    {
        string s = text;
        if(s == null)
        {
            return (Position)0;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
        {
            return (Position)0;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
        {
            return (Position)1;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
        {
            return (Position)2;
        }
        return (Position)0;
    }

    /// <summary>
    /// (Visibility)2 and any value without a branch return null. This matches ParseVisibility,
    /// which returns 2 for null or unmatched text, so a missing value stays null through parse and
    /// write.
    /// </summary>
    internal static string ToText(Visibility value)
    {
        switch(value)
        {
            case (Visibility)0:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            case (Visibility)1:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            case (Visibility)2:
                return null;
            case (Visibility)3:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
        }
        return null;
    }

    /// <summary>
    /// The three strings map to 0, 1 and 3 in that order. Value 2 is reached only through null or a
    /// string that matches none of them.
    /// </summary>
    internal static Visibility ParseVisibility(string text)
    {
        string s = text;
        if(s == null)
        {
            return (Visibility)2;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
        {
            return (Visibility)0;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
        {
            return (Visibility)1;
        }
        if(s == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
        {
            return (Visibility)3;
        }
        return (Visibility)2;
    }
}
