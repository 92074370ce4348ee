/// <summary>
/// Static lookup helpers with no fields and no shared state. Two builders return a fresh array of
/// enum values on every call. The other methods each switch on one enum value, from the program's
/// own enums or from System.Drawing's ImageFlags and FontStyle, and return a string or, in one
/// case, an integer. Each string lookup gets its text by calling RecordTableEnumerator.b with an
/// empty string and a number that is fixed for that method. The lookups differ mostly in what they
/// return for a value outside their cases: an empty string, null, or one more call to b. None of
/// the methods depends on another, so they can be called in any order.
/// </summary>
internal class SpreadsheetEnumLabels
{
    /// <summary>
    /// Builds the ordered list of PivotFieldType values and returns it. There is no loop or
    /// filtering, so the result holds exactly the values written in the literal below, in that
    /// order.
    /// </summary>
    internal static PivotFieldType[] BuildCellValueKinds()
    {
        // The literal has 25 entries. Index 0 is default(PivotFieldType), the enum's zero value,
        // whether or not a named member has that value. The 24 named members follow at indexes 1
        // to 24 in source order. A caller indexing by position gets that order, so inserting or
        // reordering an entry shifts every later index.
        PivotFieldType[] kinds = new PivotFieldType[] {
            default(PivotFieldType),
            PivotFieldType.XlsEscher,
            PivotFieldType.XlsPalette,
            PivotFieldType.XlsMergedCells,
            PivotFieldType.XlsHSplit,
            PivotFieldType.XlsCellTable,
            PivotFieldType.XlsLeftMargin,
            PivotFieldType.XlsRightMargin,
            PivotFieldType.XlsTopMargin,
            PivotFieldType.XlsBottomMargin,
            PivotFieldType.XlsEXTERNSHEET,
            PivotFieldType.XlsEXTERNCOUNT,
            PivotFieldType.XlsFONT,
            PivotFieldType.XlsCODENAME,
            PivotFieldType.XlsFORMAT,
            PivotFieldType.XlsXF,
            PivotFieldType.XlsLHRecord,
            PivotFieldType.XlsLHNGraph,
            PivotFieldType.XlsStyle,
            PivotFieldType.XlsGridLine,
            PivotFieldType.XlsPrintHeaders,
            PivotFieldType.XlsFilePass,
            PivotFieldType.XlsWriteAccess,
            PivotFieldType.XlsFnGroupCount,
            PivotFieldType.XlsPhylicsPrintSize
        };
        // A new array is allocated on every call. A caller that overwrites an element changes only
        // its own copy, and later calls still get the original 25 entries.
        return kinds;
    }

    /// <summary>
    /// Builds the ordered list of CellValueCategory values in the same way as BuildCellValueKinds.
    /// The result is a fixed array literal with no computation.
    /// </summary>
    internal static CellValueCategory[] BuildCellValueCategories()
    {
        // Also 25 entries: default(CellValueCategory) at index 0, then 24 named members at indexes
        // 1 to 24. Position is the only link between an index and a category, so keep the order if
        // callers index into the result.
        CellValueCategory[] categories = new CellValueCategory[] {
            default(CellValueCategory),
            CellValueCategory.XlsHeader,
            CellValueCategory.XlsFooter,
            CellValueCategory.XlsVerticalPageBreaks,
            CellValueCategory.XlsHorizontalPageBreaks,
            CellValueCategory.XlsSelection,
            CellValueCategory.XlsDefaultRowHeight,
            CellValueCategory.XlsDimensions,
            CellValueCategory.XlsRow,
            CellValueCategory.XlsDbCell,
            CellValueCategory.XlsBlank,
            CellValueCategory.XlsMulBlank,
            CellValueCategory.XlsNumber,
            CellValueCategory.XlsLabelSst,
            CellValueCategory.XlsFormula,
            CellValueCategory.XlsString,
            CellValueCategory.XlsRk,
            CellValueCategory.XlsMulRk,
            CellValueCategory.XlsBoolErr,
            CellValueCategory.XlsShrFmla,
            CellValueCategory.XlsArray,
            CellValueCategory.XlsTable,
            CellValueCategory.XlsHyperlink,
            CellValueCategory.XlsCondFmt,
            CellValueCategory.XlsCf
        };
        // Like BuildCellValueKinds, this returns a newly allocated array each time, so callers may
        // modify it without affecting other callers.
        return categories;
    }

    /// <summary>
    /// Maps a PaletteIndex to a string for twenty listed members. Each listed case returns the
    /// result of calling b with an empty string and 18. Any other value returns an empty string.
    /// </summary>
    internal static string GetConditionName(PaletteIndex index)
    {
        switch (index)
        {
            case PaletteIndex.XlsEscher: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsPalette: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsMergedCells: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsHSplit: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsCellTable: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsLeftMargin: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsRightMargin: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsTopMargin: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsBottomMargin: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsEXTERNSHEET: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsEXTERNCOUNT: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsFONT: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsCODENAME: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsFORMAT: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsXF: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsLHRecord: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsLHNGraph: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsStyle: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsGridLine: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case PaletteIndex.XlsPrintHeaders: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
        }

        // Reached by any PaletteIndex outside the twenty cases. That includes an integer cast to
        // the enum with no matching member, which C# allows. Callers can treat an empty result as
        // "not one of the listed indexes".
        return "";
    }

    /// <summary>
    /// Maps a single System.Drawing.Imaging.ImageFlags value to a string. A match is found only
    /// when the argument equals one listed member exactly.
    /// </summary>
    internal static string GetImageFlagName(System.Drawing.Imaging.ImageFlags flag)
    {
        // Starts as an empty string, so a value that matches no case falls straight to the return
        // unchanged. The cases overwrite it only on an exact match.
        string image_type = "";

        // ImageFlags is a flags enum, and an image usually reports several bits together. For
        // example, HasAlpha | ColorSpaceRgb is one combined value that equals no case label, so it
        // leaves image_type empty. To name the individual bits, a caller must split the value
        // first and pass each flag separately.
        switch (flag)
        {
            // None is the zero value, so this case matches only when no flag bit is set at all.
            case System.Drawing.Imaging.ImageFlags.None:
                image_type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
                break;
            case System.Drawing.Imaging.ImageFlags.Scalable:
                image_type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
                break;
            case System.Drawing.Imaging.ImageFlags.HasAlpha:
                image_type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
                break;
            case System.Drawing.Imaging.ImageFlags.HasTranslucent:
                image_type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
                break;
            case System.Drawing.Imaging.ImageFlags.PartiallyScalable:
                image_type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
                break;
            case System.Drawing.Imaging.ImageFlags.ColorSpaceRgb:
                image_type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
                break;
            case System.Drawing.Imaging.ImageFlags.ColorSpaceCmyk:
                image_type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
                break;
            case System.Drawing.Imaging.ImageFlags.ColorSpaceGray:
                image_type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
                break;
            case System.Drawing.Imaging.ImageFlags.HasRealDpi:
                image_type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
                break;
            case System.Drawing.Imaging.ImageFlags.HasRealPixelSize:
                image_type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
                break;
            case System.Drawing.Imaging.ImageFlags.ColorSpaceYcbcr:
                image_type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
                break;
            case System.Drawing.Imaging.ImageFlags.ColorSpaceYcck:
                image_type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
                break;
            case System.Drawing.Imaging.ImageFlags.ReadOnly:
                image_type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
                break;
            case System.Drawing.Imaging.ImageFlags.Caching:
                image_type = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
                break;
        }

        // Holds either the result of b for the matched flag or the initial empty string. The
        // method never returns null.
        return image_type;
    }

    /// <summary>
    /// Maps a NodeKind to a string for 23 listed members. Each case calls b with an empty string
    /// and 0, and any other value yields an empty string.
    /// </summary>
    internal static string GetDataTypeName(NodeKind index)
    {
        switch (index)
        {
            case NodeKind.Paperbin: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.LegalPaperLetter: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.Env9: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.LdgCardPostcard: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.Folio: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.QuartoPaperLetter: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.Env10: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.Env11: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.DName: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.Executive: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.EName: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.LTALetterTransverse: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.LnLetterTransverse: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.D3: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.Executive_Transverse: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.PaperbinTransverse: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.OtherCustomPaperSize: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.Env12: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.Env14: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.CSheet: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.DSheet: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.ESheet: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
            case NodeKind.LetterSmall: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
        }

        // Fallback for any NodeKind not among the 23 cases, including cast integers with no named
        // member.
        return "";
    }

    /// <summary>
    /// Maps a BorderSide to a string for eight listed members, using b with an empty string and 18.
    /// The switch tests for equality, so All and Inside are matched only as their own values.
    /// </summary>
    internal static string GetPatternName(BorderSide type)
    {
        switch (type)
        {
            case BorderSide.Left: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case BorderSide.Right: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case BorderSide.Top: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case BorderSide.Bottom: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case BorderSide.DiagonalDown: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case BorderSide.DiagonalUp: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case BorderSide.All: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
            case BorderSide.Inside: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
        }

        // Any BorderSide value other than the eight cases, for example a cast integer, returns an
        // empty string.
        return "";
    }

    /// <summary>
    /// Maps a PatternKind to a string for 14 listed members, each through b with an empty string
    /// and 10. Unlisted values return an empty string.
    /// </summary>
    internal static string GetAlignmentName(PatternKind type)
    {
        switch (type)
        {
            case PatternKind.ChartStyle: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case PatternKind.ElectronicAccounting: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case PatternKind.Past3: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case PatternKind.FileProtection: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case PatternKind.CornerToCenter: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case PatternKind.FileData: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case PatternKind.WsOpt: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case PatternKind.Str3: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case PatternKind.BezierArcX: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case PatternKind.Np4: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case PatternKind.Tie_off_2: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case PatternKind.TableBase: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case PatternKind.Pro1: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
            case PatternKind.NoFileNothing: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10);
        }

        // Reached by every PatternKind outside the 14 cases. As in the other lookups, an empty
        // result means no case matched.
        return "";
    }

    /// <summary>
    /// Maps a ValueKind2 to a string for 19 listed members, each through b with an empty string and
    /// 4. Any other ValueKind2 returns an empty string.
    /// </summary>
    internal static string GetErrorName(ValueKind2 type)
    {
        switch (type)
        {
            case ValueKind2.SolutionRemain: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case ValueKind2.Pacto: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case ValueKind2.MacroCF: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case ValueKind2.PopUp: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case ValueKind2.RadioButtons_G_: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case ValueKind2.Occultation: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case ValueKind2.ObjectDynamicStorage: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case ValueKind2.InnerShadowConvex: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case ValueKind2.ScarabaeidDefenseConfirmation: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case ValueKind2.Pills_Capsules: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case ValueKind2.ExtendedError: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case ValueKind2.BoundingBoxesFormatEEPA: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case ValueKind2.ParentLineSince: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case ValueKind2.SpinIntegral: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case ValueKind2.SecondEnrlSpinGroup: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case ValueKind2.FreeParlEstimate: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case ValueKind2.DivideByZero: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case ValueKind2.NotAvailable: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
            case ValueKind2.NullIntersection: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
        }

        // Fallback for ValueKind2 values outside the 19 cases.
        return "";
    }

    /// <summary>
    /// Maps a System.Drawing.FontStyle to a string. Only Regular, which is zero, and the four
    /// single style bits are recognised.
    /// </summary>
    internal static string GetFontStyleName(System.Drawing.FontStyle style)
    {
        // FontStyle is a flags enum, and the switch needs an exact match. For example, Bold |
        // Italic has the value 3, which equals none of Regular 0, Bold 1, Italic 2, Underline 4 or
        // Strikeout 8. It therefore falls through to the empty-string return. A caller with
        // combined styles must test each bit and call this once per bit.
        switch (style)
        {
            case System.Drawing.FontStyle.Regular: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            case System.Drawing.FontStyle.Bold: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            case System.Drawing.FontStyle.Italic: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            case System.Drawing.FontStyle.Underline: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
            case System.Drawing.FontStyle.Strikeout: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16);
        }

        // Returned for combined styles, as in the Bold | Italic example above, and for any other
        // value that is not one of the five members.
        return "";
    }

    /// <summary>
    /// Maps a CellKind6 to a string for six listed members, each through b with an empty string and
    /// 15. Unlike most of the other string lookups, an unlisted value does not return an empty
    /// string.
    /// </summary>
    internal static string GetTextDirectionName(CellKind6 type)
    {
        switch (type)
        {
            case CellKind6.Access: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
            case CellKind6.StyleExtBOF: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
            case CellKind6.prt: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
            case CellKind6.GStructure: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
            case CellKind6.NofileReaded: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
            case CellKind6.FactListClosed: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
        }

        // Fallback for any CellKind6 outside the six cases. It is also answered by calling b with
        // an empty string and 15, so an empty-string check cannot tell a listed value from an
        // unlisted one.
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15);
    }

    /// <summary>
    /// Maps an AggregateKind to an integer. The eleven listed kinds get distinct values that
    /// together cover 1 through 11, each used once. For example, ThaiNumerats gives 1, Header gives
    /// 2 and XmldpBAMrg gives 11.
    /// </summary>
    internal static int GetColorIndex(AggregateKind type)
    {
        switch (type)
        {
            // The case order differs from the numeric order. Read the returned number from each
            // case, not from where the case sits in the list.
            case AggregateKind.UninitializedCollapsed: return 7;
            case AggregateKind.Comments: return 6;
            case AggregateKind.Header: return 2;
            case AggregateKind.MccTemp: return 10;
            // Error returns 9, the same number as the fallback below.
            case AggregateKind.Error: return 9;
            case AggregateKind.Toather: return 3;
            case AggregateKind.XmldpBAMrg: return 11;
            case AggregateKind.Recip: return 4;
            case AggregateKind.SectorLabel: return 8;
            case AggregateKind.Tir: return 5;
            case AggregateKind.ThaiNumerats: return 1;
        }

        // Any AggregateKind outside the eleven cases returns 9, which is also Error's value. The
        // result alone therefore cannot tell an unlisted kind from Error. Changing either number
        // changes what callers see for both.
        return 9;
    }

    /// <summary>
    /// Maps an AggregateKind to a string for the same eleven kinds that GetColorIndex lists, each
    /// through b with an empty string and 6.
    /// </summary>
    internal static string GetColorName(AggregateKind type)
    {
        switch (type)
        {
            case AggregateKind.UninitializedCollapsed: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            case AggregateKind.Comments: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            case AggregateKind.Header: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            case AggregateKind.MccTemp: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            case AggregateKind.Error: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            case AggregateKind.Toather: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            case AggregateKind.XmldpBAMrg: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            case AggregateKind.Recip: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            case AggregateKind.SectorLabel: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            case AggregateKind.Tir: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
            case AggregateKind.ThaiNumerats: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6);
        }

        // Unlisted kinds return null here rather than an empty string, unlike most string lookups
        // in this class. A caller must check for null before using the result as a string.
        return null;
    }

    /// <summary>
    /// Maps an AggregateKind to a string through b with an empty string and 13. The switch lists
    /// ten kinds: the same set as GetColorName minus Error.
    /// </summary>
    internal static string GetColorNameForTarget(AggregateKind type, EvaluationContext target)
    {
        switch (type)
        {
            case AggregateKind.UninitializedCollapsed: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            case AggregateKind.Comments: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            case AggregateKind.Header: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            case AggregateKind.MccTemp: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            // Error has no case in this switch, so it reaches the fallback below with the unlisted
            // kinds.
            case AggregateKind.Toather: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            case AggregateKind.XmldpBAMrg: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            case AggregateKind.Recip: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            case AggregateKind.SectorLabel: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            case AggregateKind.Tir: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
            case AggregateKind.ThaiNumerats: return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
        }

        // Fallback for Error and for any kind outside the ten cases, again calling b with an empty
        // string and 13. Unlike GetColorName, this method never returns null on its own; the
        // result is whatever b returns.
        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
    }
}
