internal partial class CodeTranslator {
    /// <summary>
    /// Gives each RecordKind2 member the string that RecordTableEnumerator.b returns for key 7.
    /// Values that are not listed fall to the default branch, which also returns a string from b,
    /// so this method never gives null.
    /// </summary>
    internal static string RecordKindToText(RecordKind2 kind) {
        switch (kind) {
            case RecordKind2.Number: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
            case RecordKind2.Text: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
            case RecordKind2.Date: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
            case RecordKind2.Time: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
            case RecordKind2.Percentage: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
            case RecordKind2.Currency: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
            case RecordKind2.General: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
            case RecordKind2.Scientific: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
            case RecordKind2.Fraction: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
            default: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
        }
    }
    /// <summary>
    /// Works the other way from RecordKindToText. C# == on strings is an ordinal, case-sensitive
    /// comparison, so text must match exactly. The checks run from top to bottom and the first
    /// match wins. Null input and unmatched input both give General.
    /// </summary>
    internal static RecordKind2 ParseRecordKind(string text) {
        if (text == null) {
            return RecordKind2.General;
        }
        // Every comparison here calls b with key 3 and compares text to the string it returns.
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
            return RecordKind2.Number;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
            return RecordKind2.Text;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
            return RecordKind2.Date;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
            return RecordKind2.Time;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
            return RecordKind2.Percentage;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
            return RecordKind2.Currency;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
            return RecordKind2.General;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
            return RecordKind2.Scientific;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) {
            return RecordKind2.Fraction;
        }
        return RecordKind2.General;
    }
    /// <summary>
    /// Gives each FlagState member a string from b with key 5. Any unlisted value goes to the
    /// default branch, so the result is always a string from b.
    /// </summary>
    internal static string FlagStateToText(FlagState state) {
        switch (state) {
            case FlagState.Off: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
            case FlagState.On: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
            case FlagState.Mixed: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
            default: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5);
        }
    }
    /// <summary>
    /// Null input and unrecognised input both give Off. The comparisons use b with key 18, are
    /// exact and ordinal, and are tried in order.
    /// </summary>
    internal static FlagState ParseFlagState(string text) {
        if (text == null) {
            return FlagState.Off;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
            return FlagState.Off;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
            return FlagState.On;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)) {
            return FlagState.Mixed;
        }
        return FlagState.Off;
    }
    /// <summary>
    /// Returns null for None and for any value other than Single, Double and Thick, where most
    /// other ToText methods here fall back to a string. ParseBorderStyle turns null back into None,
    /// so None round-trips through null.
    /// </summary>
    internal static string BorderStyleToText(BorderStyle7 style) {
        switch (style) {
            case BorderStyle7.Single: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
            case BorderStyle7.Double: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
            case BorderStyle7.Thick: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
            default: return null;
        }
    }
    /// <summary>
    /// Null gives None, which pairs with BorderStyleToText returning null for None. Text that
    /// matches none of the three strings from b with key 0 also gives None.
    /// </summary>
    internal static BorderStyle7 ParseBorderStyle(string text) {
        if (text == null) {
            return BorderStyle7.None;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) {
            return BorderStyle7.Single;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) {
            return BorderStyle7.Double;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)) {
            return BorderStyle7.Thick;
        }
        return BorderStyle7.None;
    }
    /// <summary>
    /// Sorts a shape by the NodeKind that GetAlignment returns. The eight kinds grouped first
    /// always count as controls. ComboBox depends on nesting and on what adkn returns. Every other
    /// kind gives false. A null shape throws NullReferenceException when GetAlignment is called.
    /// </summary>
    internal static bool IsControlShape(DrawingShape shape) {
        switch (shape.GetAlignment()) {
            case NodeKind.Button:
            case NodeKind.CheckBox:
            case NodeKind.OptionButton:
            case NodeKind.Label:
            case NodeKind.Spinner:
            case NodeKind.ScrollBar:
            case NodeKind.ListBox:
            case NodeKind.GroupBox:
                return true;
            case NodeKind.ComboBox:
                // A ComboBox that is not nested is always a control, so adkn is only checked for
                // nested shapes.
                if (!shape.IsNested()) {
                    return true;
                }
                // Casting through object lets this compile even if DrawingShape and CellRecord are
                // not statically related. It throws InvalidCastException at run time if the nested
                // shape is not a CellRecord.
                CellRecord cell = (CellRecord)(object)shape;
                // adkn is called again for each type test. A SheetRangeModel, BoolValue or
                // CellRecord14 result means the shape is not a control. Any other result counts as
                // a control, including null, because null fails every is test and !false is true.
                if (cell.adkn() is SheetRangeModel) {
                    return false;
                }
                if (cell.adkn() is BoolValue) {
                    return false;
                }
                return !(cell.adkn() is CellRecord14);
            default:
                return false;
        }
    }
    /// <summary>
    /// Gives Solid, Gradient and Pattern strings from b with key 16. Any other value gets the
    /// default string, so the method never returns null.
    /// </summary>
    internal static string FillTypeToText(FillType3 fill) {
        switch (fill) {
            case FillType3.Solid: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            case FillType3.Gradient: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            case FillType3.Pattern: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            default: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
        }
    }
    /// <summary>
    /// Null and unmatched text both fall back to Solid, the same as an exact match on the first
    /// string. Comparisons are ordinal and run in order.
    /// </summary>
    internal static FillType3 ParseFillType(string text) {
        if (text == null) {
            return FillType3.Solid;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
            return FillType3.Solid;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
            return FillType3.Gradient;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)) {
            return FillType3.Pattern;
        }
        return FillType3.Solid;
    }
    /// <summary>
    /// Has no null check, so text.Length throws NullReferenceException on null. One-character input
    /// is compared exactly with three strings from b with key 7 and is true on any match. Input of
    /// any other length, including the empty string, goes to the case-insensitive comparison below.
    /// </summary>
    internal static bool ParseBoolean(string text) {
        if (text.Length == 1) {
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) {
                return true;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) {
                return true;
            }
            if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)) {
                return true;
            }
            return false;
        }
        // string.Compare with ignoreCase set to true uses the current culture. The result is true
        // only when Compare reports equality, that is, 0.
        return string.Compare(text, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), true) == 0;
    }
    /// <summary>
    /// Only two strings map to Hidden and VeryHidden. Null and everything else give Visible.
    /// </summary>
    internal static BookState ParseBookState(string text) {
        if (text == null) {
            return BookState.Visible;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)) {
            return BookState.Hidden;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14)) {
            return BookState.VeryHidden;
        }
        return BookState.Visible;
    }
    /// <summary>
    /// Visible and any other unlisted value give null. ParseBookState maps null back to Visible, so
    /// that state round-trips.
    /// </summary>
    internal static string BookStateToText(BookState state) {
        switch (state) {
            case BookState.Hidden: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
            case BookState.VeryHidden: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
            default: return null;
        }
    }
    /// <summary>
    /// Null and unmatched text both give Medium. An exact match on the second string from b with
    /// key 19 gives the same result.
    /// </summary>
    internal static PatternType ParsePatternType(string text) {
        if (text == null) {
            return PatternType.Medium;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)) {
            return PatternType.Light;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)) {
            return PatternType.Medium;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)) {
            return PatternType.Dark;
        }
        return PatternType.Medium;
    }
    /// <summary>
    /// Every listed value and the default branch return a string from b with key 15, so null is
    /// never returned.
    /// </summary>
    internal static string PatternTypeToText(PatternType pattern) {
        switch (pattern) {
            case PatternType.Light: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
            case PatternType.Medium: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
            case PatternType.Dark: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
            default: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
        }
    }
    /// <summary>
    /// The branches do not follow enum order. Level9 is checked after Level3, None comes after
    /// Level5, and Level7 comes before Level6. Because the first matching branch wins, keep the
    /// order in mind when adding or moving cases. Null and unmatched text give None.
    /// </summary>
    internal static LevelKind2 ParseLevelKind(string text) {
        if (text == null) {
            return LevelKind2.None;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
            return LevelKind2.Level1;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
            return LevelKind2.Level2;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
            return LevelKind2.Level3;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
            return LevelKind2.Level9;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
            return LevelKind2.Level4;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
            return LevelKind2.Level5;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
            return LevelKind2.None;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
            return LevelKind2.Level7;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
            return LevelKind2.Level6;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
            return LevelKind2.Level8;
        }
        return LevelKind2.None;
    }
    /// <summary>
    /// Covers None and Level1 through Level9 in enum order, each with a string from b with key 2.
    /// Any other value gets the default string.
    /// </summary>
    internal static string LevelKindToText(LevelKind2 level) {
        switch (level) {
            case LevelKind2.None: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            case LevelKind2.Level1: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            case LevelKind2.Level2: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            case LevelKind2.Level3: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            case LevelKind2.Level4: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            case LevelKind2.Level5: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            case LevelKind2.Level6: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            case LevelKind2.Level7: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            case LevelKind2.Level8: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            case LevelKind2.Level9: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            default: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
        }
    }
    /// <summary>
    /// Only Right, Center and General are recognised. Null, unmatched text and the explicit General
    /// match all give General, so the third branch returns the same value as the fall-through.
    /// </summary>
    internal static AlignKind2 ParseAlignKind(string text) {
        if (text == null) {
            return AlignKind2.General;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
            return AlignKind2.Right;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
            return AlignKind2.Center;
        }
        if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10)) {
            return AlignKind2.General;
        }
        return AlignKind2.General;
    }
}
