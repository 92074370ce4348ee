/*
 * Converts between the stored integer or byte codes and the enum values used elsewhere: each Parse
 * method turns a code into an enum value, and the matching ToCode method turns it back. Most pairs
 * are plain switch tables that fall back to a default on unknown input, so an unrecognized code is
 * read as some enum value and is then written back as that value's code, not as the original
 * number. The ShapeKind and FunctionKind tables and WriteRecordBody throw SpreadsheetException
 * instead. GetBadxIndex fills the shared LookupTables.badx dictionary on its first non-null call
 * and reuses it afterwards. All conversion methods are static except StyleKindToCode, which needs
 * an instance.
 */
using System;
using System.Collections.Generic;


/// <summary>
/// Holds only constants and conversion methods and has no instance fields, so every result depends
/// only on the arguments, apart from the dictionary GetBadxIndex keeps in LookupTables.
/// </summary>
internal class ExcelContentTypeMap
{
    #region fields

    /// <summary>
    /// Fixed content-type strings that name the styles, macro-enabled main, worksheet, chartsheet,
    /// comments, table and shared-strings parts in one place. Being const, each value is compiled
    /// into the code that uses it.
    /// </summary>
    internal const string StylesContentType = "application/vnd.ms-excel.styles";
    internal const string MacroEnabledMainContentType = "application/vnd.ms-excel.sheet.binary.macroEnabled.main";
    internal const string WorksheetContentType = "application/vnd.ms-excel.worksheet";
    internal const string ChartsheetContentType = "application/vnd.ms-excel.chartsheet";
    internal const string CommentsContentType = "application/vnd.ms-excel.comments";
    internal const string TableContentType = "application/vnd.ms-excel.table";
    internal const string SharedStringsContentType = "application/vnd.ms-excel.sharedStrings";

    #endregion fields

    #region methods

    /// <summary>
    /// Reads a part-kind code. Codes 0 to 8 each map to a distinct PartKind in a scrambled order,
    /// and PartKindToCode below is the exact inverse of this table, for example 6 → Value4 → 6.
    /// </summary>
    internal static PartKind ParsePartKind(int value)
    {
        switch (value)
        {
            case 0:
                return PartKind.Value6;
            case 1:
                return PartKind.Value0;
            case 2:
                return PartKind.Value7;
            case 3:
                return PartKind.Value1;
            case 4:
                return PartKind.Value8;
            case 5:
                return PartKind.Value2;
            case 6:
                return PartKind.Value4;
            case 7:
                return PartKind.Value3;
            case 8:
                return PartKind.Value5;
        }
        // Negative codes and codes above 8 land here and get the same result as code 0.
        // PartKindToCode has a case for Value6, so an unknown code such as 12 is read as Value6
        // and written back as 0.
        return PartKind.Value6;
    }

    /// <summary>
    /// Inverse of ParsePartKind: each listed member returns the code that parses back to it, for
    /// example Value8 → 4 → Value8. An unlisted value, such as an integer cast to PartKind, reaches
    /// the final return and is written as 0.
    /// </summary>
    internal static int PartKindToCode(PartKind kind)
    {
        switch (kind)
        {
            case PartKind.Value0:
                return 1;
            case PartKind.Value1:
                return 3;
            case PartKind.Value2:
                return 5;
            case PartKind.Value3:
                return 7;
            case PartKind.Value4:
                return 6;
            case PartKind.Value5:
                return 8;
            case PartKind.Value6:
                return 0;
            case PartKind.Value7:
                return 2;
            case PartKind.Value8:
                return 4;
        }
        return 0;
    }

    /// <summary>
    /// Builds a text from a kind code and an index. Kinds 1 and 2 append the decimal index to a
    /// fixed text. Kinds 16 to 19 append kind minus 15 and ignore the index. Kinds 12 to 14, and
    /// any code outside 0 to 19, return null. The remaining kinds return a fixed text and also
    /// ignore the index.
    /// </summary>
    internal static string BuildCellReference(int kind, int index)
    {
        switch (kind)
        {
            case 0:
                return "";
            case 1:
                return "" + index;
            case 2:
                return "" + index;
            case 3:
                return "";
            case 4:
                return "";
            case 5:
                return "";
            case 6:
                return "";
            case 7:
                return "";
            case 8:
                return "";
            case 9:
                return "";
            case 10:
                return "";
            case 11:
                return "";
            // These three kinds return null rather than a text, so callers must handle null for
            // them as well as for codes outside the switch.
            case 12:
            case 13:
            case 14:
                return null;
            case 15:
                return "";
            // For kind 18 the appended number is 18 - 15 = 3, whatever the index is; kinds 16 to
            // 19 give 1 to 4 in turn.
            case 16:
            case 17:
            case 18:
            case 19:
                return "" + (kind - 15);
        }
        return null;
    }

    /// <summary>
    /// Maps a name to a number in two steps. The name is first looked up in a 17-entry dictionary
    /// to get a slot from 0 to 16. The slot is then translated: slots 0 to 11 are returned
    /// unchanged and slots 12 to 16 are shifted up by 3 to 15 to 19. A null name, or a name not in
    /// the dictionary, gives -1.
    /// </summary>
    internal static int GetBadxIndex(string name)
    {
        // Checked before the dictionary is touched, so a null name never triggers the lazy build
        // and never reaches TryGetValue.
        if (name == null)
        {
            return -1;
        }
        // The table is built on the first non-null call and stored in the shared LookupTables.badx
        // field, so every later call reuses that one instance. The capacity of 17 matches the
        // number of entries added.
        if (LookupTables.badx == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(17);
            dictionary.Add("", 0);
            dictionary.Add("", 1);
            dictionary.Add("", 2);
            dictionary.Add("", 3);
            dictionary.Add("", 4);
            dictionary.Add("", 5);
            dictionary.Add("", 6);
            dictionary.Add("", 7);
            dictionary.Add("", 8);
            dictionary.Add("", 9);
            dictionary.Add("", 10);
            dictionary.Add("", 11);
            dictionary.Add("", 12);
            dictionary.Add("", 13);
            dictionary.Add("", 14);
            dictionary.Add("", 15);
            dictionary.Add("", 16);
            LookupTables.badx = dictionary;
        }
        int index;
        // TryGetValue reports an unknown name through its bool result, with no exception. The out
        // value is only the dictionary slot; the switch below turns it into the result.
        if (!LookupTables.badx.TryGetValue(name, out index))
        {
            return -1;
        }
        switch (index)
        {
            case 0:
                return 0;
            case 1:
                return 1;
            case 2:
                return 2;
            case 3:
                return 3;
            case 4:
                return 4;
            case 5:
                return 5;
            case 6:
                return 6;
            case 7:
                return 7;
            case 8:
                return 8;
            case 9:
                return 9;
            case 10:
                return 10;
            case 11:
                return 11;
            // From slot 12 on, the result is the slot plus 3, so slot 14 returns 17. The values
            // 12, 13 and 14 are never returned, and those are the kinds for which
            // BuildCellReference returns null.
            case 12:
                return 15;
            case 13:
                return 16;
            case 14:
                return 17;
            case 15:
                return 18;
            case 16:
                return 19;
        }
        // Reached only if the dictionary held a slot outside 0 to 16, which the entries added
        // above do not.
        return -1;
    }

    /// <summary>
    /// The accepted codes are sparse: 1, 2, 33 and 34. Everything else, including 0 and 3 to 32,
    /// becomes Value0, which ValueKindToCode writes back as 0. For example, a stored 5 does not
    /// survive a read and a write.
    /// </summary>
    internal static ValueKind2 ParseValueKind(int value)
    {
        switch (value)
        {
            case 1:
                return ValueKind2.Value1;
            case 2:
                return ValueKind2.Value2;
            case 33:
                return ValueKind2.Value3;
            case 34:
                return ValueKind2.Value4;
        }
        return ValueKind2.Value0;
    }

    /// <summary>
    /// Inverse of ParseValueKind, for example Value3 → 33 → Value3. Value0 has no case and leaves
    /// by the final return of 0, which matches the parser's fallback.
    /// </summary>
    internal static int ValueKindToCode(ValueKind2 kind)
    {
        switch (kind)
        {
            case ValueKind2.Value1:
                return 1;
            case ValueKind2.Value2:
                return 2;
            case ValueKind2.Value3:
                return 33;
            case ValueKind2.Value4:
                return 34;
        }
        return 0;
    }

    /// <summary>
    /// First of two AlignMode code tables, covering codes 0 to 4; NodeKindToIndex is its inverse.
    /// Unknown codes become Value1, the same result as code 1.
    /// </summary>
    internal static AlignMode ParseNodeKind(int value)
    {
        switch (value)
        {
            case 0:
                return AlignMode.Value9;
            case 1:
                return AlignMode.Value1;
            case 2:
                return AlignMode.Value0;
            case 3:
                return AlignMode.Value6;
            case 4:
                return AlignMode.Value3;
        }
        return AlignMode.Value1;
    }

    /// <summary>
    /// Returns the ParseNodeKind code for an AlignMode. Only Value0, Value1, Value3, Value6 and
    /// Value9 round-trip. Value2, Value4 and Value5 are written as 1, and so is any other member
    /// through the default. For example, Value4 → 1 → ParseNodeKind gives Value1, not Value4.
    /// </summary>
    internal static int NodeKindToIndex(AlignMode kind)
    {
        switch (kind)
        {
            case AlignMode.Value0:
                return 2;
            case AlignMode.Value1:
                return 1;
            case AlignMode.Value2:
                return 1;
            case AlignMode.Value3:
                return 4;
            case AlignMode.Value4:
                return 1;
            case AlignMode.Value5:
                return 1;
            case AlignMode.Value6:
                return 3;
            case AlignMode.Value9:
                return 0;
        }
        return 1;
    }

    /// <summary>
    /// Second AlignMode table, using a different code space: codes 1 to 7 map to seven distinct
    /// members, and every other code, 0 included, maps to Value5. The same member gets different
    /// codes in the two tables; Value1 is 1 for NodeKindToIndex but 2 for NodeKindToCode. Always
    /// pair each parser with its own encoder.
    /// </summary>
    internal static AlignMode ParseNodeKindAlt(int value)
    {
        switch (value)
        {
            case 1:
                return AlignMode.Value7;
            case 2:
                return AlignMode.Value1;
            case 3:
                return AlignMode.Value8;
            case 4:
                return AlignMode.Value4;
            case 5:
                return AlignMode.Value6;
            case 6:
                return AlignMode.Value2;
            case 7:
                return AlignMode.Value3;
        }
        return AlignMode.Value5;
    }

    /// <summary>
    /// Inverse of ParseNodeKindAlt: Value5 gives 0, which parses back to Value5. Members this table
    /// never produces, such as Value0 and Value9, also fall to 0 and come back as Value5 after a
    /// round trip.
    /// </summary>
    internal static int NodeKindToCode(AlignMode kind)
    {
        switch (kind)
        {
            case AlignMode.Value1:
                return 2;
            case AlignMode.Value2:
                return 6;
            case AlignMode.Value3:
                return 7;
            case AlignMode.Value4:
                return 4;
            case AlignMode.Value5:
                return 0;
            case AlignMode.Value6:
                return 5;
            case AlignMode.Value7:
                return 1;
            case AlignMode.Value8:
                return 3;
        }
        return 0;
    }

    /// <summary>
    /// Codes 1 to 13 each map to a distinct FillKind in a scrambled order, and FillKindToCode
    /// reverses them exactly, for example 8 → Value10 → 8. Code 0 and anything outside the range
    /// give Value0.
    /// </summary>
    internal static FillKind ParseFillKind(int value)
    {
        switch (value)
        {
            case 1:
                return FillKind.Value6;
            case 2:
                return FillKind.Value11;
            case 3:
                return FillKind.Value5;
            case 4:
                return FillKind.Value2;
            case 5:
                return FillKind.Value12;
            case 6:
                return FillKind.Value13;
            case 7:
                return FillKind.Value1;
            case 8:
                return FillKind.Value10;
            case 9:
                return FillKind.Value4;
            case 10:
                return FillKind.Value9;
            case 11:
                return FillKind.Value3;
            case 12:
                return FillKind.Value7;
            case 13:
                return FillKind.Value8;
        }
        return FillKind.Value0;
    }

    /// <summary>
    /// Value0 has no case and leaves by the final return of 0. That matches the parser's fallback,
    /// so Value0 round-trips through code 0.
    /// </summary>
    internal static int FillKindToCode(FillKind kind)
    {
        switch (kind)
        {
            case FillKind.Value1:
                return 7;
            case FillKind.Value2:
                return 4;
            case FillKind.Value3:
                return 11;
            case FillKind.Value4:
                return 9;
            case FillKind.Value5:
                return 3;
            case FillKind.Value6:
                return 1;
            case FillKind.Value7:
                return 12;
            case FillKind.Value8:
                return 13;
            case FillKind.Value9:
                return 10;
            case FillKind.Value10:
                return 8;
            case FillKind.Value11:
                return 2;
            case FillKind.Value12:
                return 5;
            case FillKind.Value13:
                return 6;
        }
        return 0;
    }

    /// <summary>
    /// Identity table: CellPattern ValueN returns N for N from 0 to 18. An unlisted value is
    /// written as 0, which ParseFontKind reads as Value0.
    /// </summary>
    internal static int FontKindToCode(CellPattern kind)
    {
        switch (kind)
        {
            case CellPattern.Value0:
                return 0;
            case CellPattern.Value1:
                return 1;
            case CellPattern.Value2:
                return 2;
            case CellPattern.Value3:
                return 3;
            case CellPattern.Value4:
                return 4;
            case CellPattern.Value5:
                return 5;
            case CellPattern.Value6:
                return 6;
            case CellPattern.Value7:
                return 7;
            case CellPattern.Value8:
                return 8;
            case CellPattern.Value9:
                return 9;
            case CellPattern.Value10:
                return 10;
            case CellPattern.Value11:
                return 11;
            case CellPattern.Value12:
                return 12;
            case CellPattern.Value13:
                return 13;
            case CellPattern.Value14:
                return 14;
            case CellPattern.Value15:
                return 15;
            case CellPattern.Value16:
                return 16;
            case CellPattern.Value17:
                return 17;
            case CellPattern.Value18:
                return 18;
        }
        return 0;
    }

    /// <summary>
    /// Mirror of FontKindToCode: codes 0 to 18 give the member with the same number. Any other
    /// code, negative codes included, gives Value0, so a stored 19 is read as Value0 and written
    /// back as 0.
    /// </summary>
    internal static CellPattern ParseFontKind(int value)
    {
        switch (value)
        {
            case 0:
                return CellPattern.Value0;
            case 1:
                return CellPattern.Value1;
            case 2:
                return CellPattern.Value2;
            case 3:
                return CellPattern.Value3;
            case 4:
                return CellPattern.Value4;
            case 5:
                return CellPattern.Value5;
            case 6:
                return CellPattern.Value6;
            case 7:
                return CellPattern.Value7;
            case 8:
                return CellPattern.Value8;
            case 9:
                return CellPattern.Value9;
            case 10:
                return CellPattern.Value10;
            case 11:
                return CellPattern.Value11;
            case 12:
                return CellPattern.Value12;
            case 13:
                return CellPattern.Value13;
            case 14:
                return CellPattern.Value14;
            case 15:
                return CellPattern.Value15;
            case 16:
                return CellPattern.Value16;
            case 17:
                return CellPattern.Value17;
            case 18:
                return CellPattern.Value18;
        }
        return CellPattern.Value0;
    }

    /// <summary>
    /// Codes 0 to 16 each give a distinct BorderKind. Most keep their number, but codes 3 to 7 are
    /// rotated (3 → Value6, 4 → Value7, 5 → Value3, 6 → Value4, 7 → Value5), and the pairs 10/11
    /// and 15/16 are swapped. Unknown codes give Value0, the same result as code 0.
    /// </summary>
    internal static BorderKind ParseBorderKind(int value)
    {
        switch (value)
        {
            case 0:
                return BorderKind.Value0;
            case 1:
                return BorderKind.Value1;
            case 2:
                return BorderKind.Value2;
            case 3:
                return BorderKind.Value6;
            case 4:
                return BorderKind.Value7;
            case 5:
                return BorderKind.Value3;
            case 6:
                return BorderKind.Value4;
            case 7:
                return BorderKind.Value5;
            case 8:
                return BorderKind.Value8;
            case 9:
                return BorderKind.Value9;
            case 10:
                return BorderKind.Value11;
            case 11:
                return BorderKind.Value10;
            case 12:
                return BorderKind.Value12;
            case 13:
                return BorderKind.Value13;
            case 14:
                return BorderKind.Value14;
            case 15:
                return BorderKind.Value16;
            case 16:
                return BorderKind.Value15;
        }
        return BorderKind.Value0;
    }

    /// <summary>
    /// Inverse of ParseBorderKind, for example Value6 → 3 and Value16 → 15. Unlike the parser,
    /// which defaults to Value0, an unlisted value here returns -1, so code that stores this result
    /// must allow for a negative number.
    /// </summary>
    internal static int BorderKindToCode(BorderKind kind)
    {
        switch (kind)
        {
            case BorderKind.Value0:
                return 0;
            case BorderKind.Value1:
                return 1;
            case BorderKind.Value2:
                return 2;
            case BorderKind.Value3:
                return 5;
            case BorderKind.Value4:
                return 6;
            case BorderKind.Value5:
                return 7;
            case BorderKind.Value6:
                return 3;
            case BorderKind.Value7:
                return 4;
            case BorderKind.Value8:
                return 8;
            case BorderKind.Value9:
                return 9;
            case BorderKind.Value10:
                return 11;
            case BorderKind.Value11:
                return 10;
            case BorderKind.Value12:
                return 12;
            case BorderKind.Value13:
                return 13;
            case BorderKind.Value14:
                return 14;
            case BorderKind.Value15:
                return 16;
            case BorderKind.Value16:
                return 15;
        }
        return -1;
    }

    /// <summary>
    /// Returns a fixed text literal for each code from 1 to 12. Any other code, including 0 and
    /// negative codes, reaches the final return instead of throwing. Every branch returns a
    /// literal, so the result is never null.
    /// </summary>
    internal static string BuildErrorText(int code)
    {
        switch (code)
        {
            case 1:
                return "";
            case 2:
                return "";
            case 3:
                return "";
            case 4:
                return "";
            case 5:
                return "";
            case 6:
                return "";
            case 7:
                return "";
            case 8:
                return "";
            case 9:
                return "";
            case 10:
                return "";
            case 11:
                return "";
            case 12:
                return "";
        }
        return "";
    }

    /// <summary>
    /// Reads codes 1 to 39 into CellFill members; all codes except 3 to 7 map to a member of their
    /// own and round-trip, for example 13 → Value4 → 13. Value22 is also the fallback for 0, for
    /// negative codes and for codes above 39.
    /// </summary>
    internal static CellFill ParseErrorKind(int value)
    {
        switch (value)
        {
            case 1:
                return CellFill.Value0;
            case 2:
                return CellFill.Value1;
            // Codes 3 to 7 all collapse into Value22, which ErrorKindToCode writes as 0. A stored
            // 5 is therefore read as Value22 and written back as 0, not 5.
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
                return CellFill.Value22;
            case 8:
                return CellFill.Value32;
            case 9:
                return CellFill.Value31;
            case 10:
                return CellFill.Value34;
            case 11:
                return CellFill.Value20;
            case 12:
                return CellFill.Value29;
            case 13:
                return CellFill.Value4;
            case 14:
                return CellFill.Value18;
            case 15:
                return CellFill.Value27;
            case 16:
                return CellFill.Value2;
            case 17:
                return CellFill.Value19;
            case 18:
                return CellFill.Value28;
            case 19:
                return CellFill.Value3;
            case 20:
                return CellFill.Value21;
            case 21:
                return CellFill.Value30;
            case 22:
                return CellFill.Value5;
            case 23:
                return CellFill.Value33;
            case 24:
                return CellFill.Value23;
            case 25:
                return CellFill.Value24;
            case 26:
                return CellFill.Value25;
            case 27:
                return CellFill.Value26;
            case 28:
                return CellFill.Value6;
            case 29:
                return CellFill.Value10;
            case 30:
                return CellFill.Value11;
            case 31:
                return CellFill.Value12;
            case 32:
                return CellFill.Value13;
            case 33:
                return CellFill.Value14;
            case 34:
                return CellFill.Value15;
            case 35:
                return CellFill.Value16;
            case 36:
                return CellFill.Value17;
            case 37:
                return CellFill.Value7;
            case 38:
                return CellFill.Value8;
            case 39:
                return CellFill.Value9;
        }
        return CellFill.Value22;
    }

    /// <summary>
    /// Inverse of ParseErrorKind, with a case for each of the 35 members Value0 to Value34. Value22
    /// returns 0, and any value outside the listed members also returns 0.
    /// </summary>
    internal static int ErrorKindToCode(CellFill kind)
    {
        switch (kind)
        {
            case CellFill.Value0:
                return 1;
            case CellFill.Value1:
                return 2;
            case CellFill.Value2:
                return 16;
            case CellFill.Value3:
                return 19;
            case CellFill.Value4:
                return 13;
            case CellFill.Value5:
                return 22;
            case CellFill.Value6:
                return 28;
            case CellFill.Value7:
                return 37;
            case CellFill.Value8:
                return 38;
            case CellFill.Value9:
                return 39;
            case CellFill.Value10:
                return 29;
            case CellFill.Value11:
                return 30;
            case CellFill.Value12:
                return 31;
            case CellFill.Value13:
                return 32;
            case CellFill.Value14:
                return 33;
            case CellFill.Value15:
                return 34;
            case CellFill.Value16:
                return 35;
            case CellFill.Value17:
                return 36;
            case CellFill.Value18:
                return 14;
            case CellFill.Value19:
                return 17;
            case CellFill.Value20:
                return 11;
            case CellFill.Value21:
                return 20;
            case CellFill.Value22:
                return 0;
            case CellFill.Value23:
                return 24;
            case CellFill.Value24:
                return 25;
            case CellFill.Value25:
                return 26;
            case CellFill.Value26:
                return 27;
            case CellFill.Value27:
                return 15;
            case CellFill.Value28:
                return 18;
            case CellFill.Value29:
                return 12;
            case CellFill.Value30:
                return 21;
            case CellFill.Value31:
                return 9;
            case CellFill.Value32:
                return 8;
            case CellFill.Value33:
                return 23;
            case CellFill.Value34:
                return 10;
        }
        return 0;
    }

    /// <summary>
    /// Codes 1 to 6 map to six AlignKind members, with code 3 going to Value0. Any other code, 0
    /// included, gives Value2, the same result as code 2.
    /// </summary>
    internal static AlignKind ParseAlignKind(int value)
    {
        switch (value)
        {
            case 1:
                return AlignKind.Value1;
            case 2:
                return AlignKind.Value2;
            case 3:
                return AlignKind.Value0;
            case 4:
                return AlignKind.Value3;
            case 5:
                return AlignKind.Value4;
            case 6:
                return AlignKind.Value5;
        }
        return AlignKind.Value2;
    }

    /// <summary>
    /// Returns a byte, not the int most encoders here return. The listed members give 1 to 6, so 0
    /// comes only from an unlisted value. Because the parser maps 0 to Value2, a stored 0 is read
    /// and then written back as 2.
    /// </summary>
    internal static byte AlignKindToCode(AlignKind kind)
    {
        switch (kind)
        {
            case AlignKind.Value0:
                return 3;
            case AlignKind.Value1:
                return 1;
            case AlignKind.Value2:
                return 2;
            case AlignKind.Value3:
                return 4;
            case AlignKind.Value4:
                return 5;
            case AlignKind.Value5:
                return 6;
        }
        return 0;
    }

    /// <summary>
    /// Accepts -1 as well as 0 to 5. Code -1, code 2 and every unknown code all give Value0, which
    /// PatternKindToCode writes as 2, so any of them is stored as 2 after a round trip.
    /// </summary>
    internal static BorderStyle3 ParsePatternKind(int value)
    {
        switch (value)
        {
            case -1:
                return BorderStyle3.Value0;
            case 0:
                return BorderStyle3.Value5;
            case 1:
                return BorderStyle3.Value3;
            case 2:
                return BorderStyle3.Value0;
            case 3:
                return BorderStyle3.Value1;
            case 4:
                return BorderStyle3.Value2;
            case 5:
                return BorderStyle3.Value4;
        }
        return BorderStyle3.Value0;
    }

    /// <summary>
    /// Inverse of ParsePatternKind: each of the six listed members gets a code from 0 to 5, and an
    /// unlisted value returns -1.
    /// </summary>
    internal static int PatternKindToCode(BorderStyle3 kind)
    {
        switch (kind)
        {
            case BorderStyle3.Value0:
                return 2;
            case BorderStyle3.Value1:
                return 3;
            case BorderStyle3.Value2:
                return 4;
            case BorderStyle3.Value3:
                return 1;
            case BorderStyle3.Value4:
                return 5;
            case BorderStyle3.Value5:
                return 0;
        }
        return -1;
    }

    /// <summary>
    /// Chooses what to pass to writer from three numbers: group picks the main branch, kind refines
    /// group 2, and subKind refines kind 8 of group 2. Only group 2 kinds 25, 26, 29 and 30, and
    /// group 5, read data. Groups outside 1 to 6 throw SpreadsheetException, while unknown kinds in
    /// group 2 and unknown subKinds fall back to a default record type.
    /// </summary>
    internal static void WriteRecordBody(byte[] data, int group, int kind, int subKind, RecordWriter2 writer)
    {
        switch (group)
        {
            case 1:
                writer.vnc(RecordType.Value0);
                return;

            case 2:
                switch (kind)
                {
                    case 7:
                        writer.vnc(RecordType.Value6);
                        return;

                    case 8:
                        // subKind 0 to 3 selects RecordType.Value8 to Value11. Any other subKind
                        // also writes Value8, the same result as 0.
                        switch (subKind)
                        {
                            case 0:
                                writer.vnc(RecordType.Value8);
                                return;
                            case 1:
                                writer.vnc(RecordType.Value9);
                                return;
                            case 2:
                                writer.vnc(RecordType.Value10);
                                return;
                            case 3:
                                writer.vnc(RecordType.Value11);
                                return;
                        }
                        writer.vnc(RecordType.Value8);
                        return;

                    case 9:
                        writer.vnc(RecordType.Value12);
                        return;

                    case 10:
                        writer.vnc(RecordType.Value13);
                        return;

                    case 11:
                        writer.vnc(RecordType.Value14);
                        return;

                    case 12:
                        writer.vnc(RecordType.Value15);
                        return;

                    // Kinds 15 to 24 each pass a distinct RecordTag and then the same
                    // RecordType.Value16. The tags do not follow the kind order (16 uses Value2,
                    // 17 uses Value1, 24 uses Value4), so keep each case's tag as listed.
                    case 15:
                        writer.vnc(RecordTag.Value0);
                        writer.vnc(RecordType.Value16);
                        return;

                    case 16:
                        writer.vnc(RecordTag.Value2);
                        writer.vnc(RecordType.Value16);
                        return;

                    case 17:
                        writer.vnc(RecordTag.Value1);
                        writer.vnc(RecordType.Value16);
                        return;

                    case 18:
                        writer.vnc(RecordTag.Value3);
                        writer.vnc(RecordType.Value16);
                        return;

                    case 19:
                        writer.vnc(RecordTag.Value5);
                        writer.vnc(RecordType.Value16);
                        return;

                    case 20:
                        writer.vnc(RecordTag.Value6);
                        writer.vnc(RecordType.Value16);
                        return;

                    case 21:
                        writer.vnc(RecordTag.Value7);
                        writer.vnc(RecordType.Value16);
                        return;

                    case 22:
                        writer.vnc(RecordTag.Value9);
                        writer.vnc(RecordType.Value16);
                        return;

                    case 23:
                        writer.vnc(RecordTag.Value8);
                        writer.vnc(RecordType.Value16);
                        return;

                    case 24:
                        writer.vnc(RecordTag.Value4);
                        writer.vnc(RecordType.Value16);
                        return;

                    // Kinds 25, 26, 29 and 30 write RecordType.Value17, then two flags, then a
                    // 32-bit integer. The first flag is true for 25 and 29, and the second is true
                    // for 29 and 30, so the four kinds cover all four flag combinations. The
                    // integer comes from bytes 16 to 19 of data in the machine's byte order, so
                    // data must hold at least 20 bytes or BitConverter throws.
                    case 25:
                        writer.vnc(RecordType.Value17);
                        writer.vnt().kqq(true);
                        writer.vnt().kqo(false);
                        writer.vnt().kqo(BitConverter.ToInt32(data, 16));
                        return;

                    case 26:
                        writer.vnc(RecordType.Value17);
                        writer.vnt().kqq(false);
                        writer.vnt().kqo(false);
                        writer.vnt().kqo(BitConverter.ToInt32(data, 16));
                        return;

                    case 27:
                        writer.vnc(RecordType.Value7);
                        return;

                    case 29:
                        writer.vnc(RecordType.Value17);
                        writer.vnt().kqq(true);
                        writer.vnt().kqo(true);
                        writer.vnt().kqo(BitConverter.ToInt32(data, 16));
                        return;

                    case 30:
                        writer.vnc(RecordType.Value17);
                        writer.vnt().kqq(false);
                        writer.vnt().kqo(true);
                        writer.vnt().kqo(BitConverter.ToInt32(data, 16));
                        return;
                }
                // Any other group-2 kind, including the gaps at 13, 14 and 28, writes
                // RecordType.Value1 and ignores data and subKind.
                writer.vnc(RecordType.Value1);
                return;

            case 3:
                writer.vnc(RecordType.Value2);
                return;

            case 4:
                writer.vnc(RecordType.Value3);
                return;

            // Group 5 writes RecordType.Value5, then a new DataBlock, and only afterwards sets the
            // block's values. Bits 0x08 and 0x10 of data[28] become two booleans, and bytes 16 to
            // 19 become an integer. Reading data[28] needs at least 29 bytes; with fewer,
            // IndexOutOfRangeException is thrown after the record type has already been passed to
            // writer.
            case 5:
                writer.vnc(RecordType.Value5);
                DataBlock block = new DataBlock();
                writer.vnc(block);
                block.avdf((data[28] & 8) != 0);
                block.avdg((data[28] & 16) != 0);
                block.avdf(BitConverter.ToInt32(data, 16));
                return;

            case 6:
                writer.vnc(RecordType.Value4);
                return;
        }
        // Reached for any group outside 1 to 6. Nothing has been passed to writer at this point,
        // so the throw leaves writer untouched.
        throw new SpreadsheetException(ErrorCode.Value6, "");
    }

    /// <summary>
    /// Strict parser: codes 1 to 5 and 7 are accepted, and everything else, including 0 and 6,
    /// throws SpreadsheetException instead of falling back to a default.
    /// </summary>
    internal static ShapeKind ParseShapeKind(int value)
    {
        switch (value)
        {
            case 1:
                return ShapeKind.Value3;
            case 2:
                return ShapeKind.Value2;
            case 3:
                return ShapeKind.Value1;
            case 4:
                return ShapeKind.Value4;
            case 5:
                return ShapeKind.Value5;
            case 7:
                return ShapeKind.Value0;
        }
        throw new SpreadsheetException(ErrorCode.Value6, "");
    }

    /// <summary>
    /// Inverse of ParseShapeKind, for example Value1 → 3 → Value1 and Value0 → 7. It also throws on
    /// an unlisted member, and code 6 is unused in both directions.
    /// </summary>
    internal static int ShapeKindToCode(ShapeKind kind)
    {
        switch (kind)
        {
            case ShapeKind.Value0:
                return 7;
            case ShapeKind.Value1:
                return 3;
            case ShapeKind.Value2:
                return 2;
            case ShapeKind.Value3:
                return 1;
            case ShapeKind.Value4:
                return 4;
            case ShapeKind.Value5:
                return 5;
        }
        throw new SpreadsheetException(ErrorCode.Value6, "");
    }

    /// <summary>
    /// Codes 0 and 1 both give Value0, and so does any unknown code, so this method never returns
    /// ScopeKind.Value1.
    /// </summary>
    internal static ScopeKind ParseScopeKind(int value)
    {
        switch (value)
        {
            case 0:
            case 1:
                return ScopeKind.Value0;
            case 2:
                return ScopeKind.Value2;
            case 3:
                return ScopeKind.Value3;
        }
        return ScopeKind.Value0;
    }

    /// <summary>
    /// Writes Value0 and Value1 alike as 0, so a stored 1 is read as Value0 and comes back as 0.
    /// Value2 and Value3 round-trip as 2 and 3.
    /// </summary>
    internal static int ScopeKindToCode(ScopeKind kind)
    {
        switch (kind)
        {
            case ScopeKind.Value0:
            case ScopeKind.Value1:
                return 0;
            case ScopeKind.Value2:
                return 2;
            case ScopeKind.Value3:
                return 3;
        }
        return 0;
    }

    /// <summary>
    /// Identity mapping for codes 0 to 9. Anything else is read as Value0, so an out-of-range code
    /// such as 12 is written back as 0 by ProtectionKindToCode.
    /// </summary>
    internal static ProtectionKind ParseProtectionKind(int value)
    {
        switch (value)
        {
            case 0:
                return ProtectionKind.Value0;
            case 1:
                return ProtectionKind.Value1;
            case 2:
                return ProtectionKind.Value2;
            case 3:
                return ProtectionKind.Value3;
            case 4:
                return ProtectionKind.Value4;
            case 5:
                return ProtectionKind.Value5;
            case 6:
                return ProtectionKind.Value6;
            case 7:
                return ProtectionKind.Value7;
            case 8:
                return ProtectionKind.Value8;
            case 9:
                return ProtectionKind.Value9;
        }
        return ProtectionKind.Value0;
    }

    /// <summary>
    /// Returns N for ProtectionKind ValueN, for N from 0 to 9, and 0 for an unlisted value.
    /// </summary>
    internal static int ProtectionKindToCode(ProtectionKind kind)
    {
        switch (kind)
        {
            case ProtectionKind.Value0:
                return 0;
            case ProtectionKind.Value1:
                return 1;
            case ProtectionKind.Value2:
                return 2;
            case ProtectionKind.Value3:
                return 3;
            case ProtectionKind.Value4:
                return 4;
            case ProtectionKind.Value5:
                return 5;
            case ProtectionKind.Value6:
                return 6;
            case ProtectionKind.Value7:
                return 7;
            case ProtectionKind.Value8:
                return 8;
            case ProtectionKind.Value9:
                return 9;
        }
        return 0;
    }

    /// <summary>
    /// Strict table for codes 0 to 27 in a scrambled order (for example 1 → Value9, 19 → Value18
    /// and 26 → Value1). Codes outside that range throw SpreadsheetException instead of falling
    /// back to a default.
    /// </summary>
    internal static FunctionKind ParseFunctionKind(int value)
    {
        switch (value)
        {
            case 0:
                return FunctionKind.Value0;
            case 1:
                return FunctionKind.Value9;
            case 2:
                return FunctionKind.Value10;
            case 3:
                return FunctionKind.Value8;
            case 4:
                return FunctionKind.Value7;
            case 5:
                return FunctionKind.Value5;
            case 6:
                return FunctionKind.Value6;
            case 7:
                return FunctionKind.Value3;
            case 8:
                return FunctionKind.Value4;
            case 9:
                return FunctionKind.Value11;
            case 10:
                return FunctionKind.Value12;
            case 11:
                return FunctionKind.Value13;
            case 12:
                return FunctionKind.Value14;
            case 13:
                return FunctionKind.Value15;
            case 14:
                return FunctionKind.Value16;
            case 15:
                return FunctionKind.Value17;
            case 16:
                return FunctionKind.Value19;
            case 17:
                return FunctionKind.Value20;
            case 18:
                return FunctionKind.Value21;
            case 19:
                return FunctionKind.Value18;
            case 20:
                return FunctionKind.Value22;
            case 21:
                return FunctionKind.Value23;
            case 22:
                return FunctionKind.Value24;
            case 23:
                return FunctionKind.Value25;
            case 24:
                return FunctionKind.Value26;
            case 25:
                return FunctionKind.Value27;
            case 26:
                return FunctionKind.Value1;
            case 27:
                return FunctionKind.Value2;
        }
        throw new SpreadsheetException(ErrorCode.Value6, "");
    }

    /// <summary>
    /// Inverse of ParseFunctionKind, for example Value9 → 1 → Value9. It also encodes Value28 and
    /// Value29 as 28 and 29, codes that ParseFunctionKind does not accept, so those two members can
    /// be written but reading the result back throws. Any unlisted member throws.
    /// </summary>
    internal static int FunctionKindToCode(FunctionKind kind)
    {
        switch (kind)
        {
            case FunctionKind.Value0:
                return 0;
            case FunctionKind.Value1:
                return 26;
            case FunctionKind.Value2:
                return 27;
            case FunctionKind.Value3:
                return 7;
            case FunctionKind.Value4:
                return 8;
            case FunctionKind.Value5:
                return 5;
            case FunctionKind.Value6:
                return 6;
            case FunctionKind.Value7:
                return 4;
            case FunctionKind.Value8:
                return 3;
            case FunctionKind.Value9:
                return 1;
            case FunctionKind.Value10:
                return 2;
            case FunctionKind.Value11:
                return 9;
            case FunctionKind.Value12:
                return 10;
            case FunctionKind.Value13:
                return 11;
            case FunctionKind.Value14:
                return 12;
            case FunctionKind.Value15:
                return 13;
            case FunctionKind.Value16:
                return 14;
            case FunctionKind.Value17:
                return 15;
            case FunctionKind.Value18:
                return 19;
            case FunctionKind.Value19:
                return 16;
            case FunctionKind.Value20:
                return 17;
            case FunctionKind.Value21:
                return 18;
            case FunctionKind.Value22:
                return 20;
            case FunctionKind.Value23:
                return 21;
            case FunctionKind.Value24:
                return 22;
            case FunctionKind.Value25:
                return 23;
            case FunctionKind.Value26:
                return 24;
            case FunctionKind.Value27:
                return 25;
            case FunctionKind.Value28:
                return 28;
            case FunctionKind.Value29:
                return 29;
        }
        throw new SpreadsheetException(ErrorCode.Value6, "");
    }

    /// <summary>
    /// Takes a byte and maps codes 2 to 12 onto eleven FlagKind members in an order that does not
    /// follow the code, for example 3 → Value128 and 8 → Value4. Codes 0, 1 and 13 to 255 give
    /// Value1.
    /// </summary>
    internal static FlagKind ParseFlagKind(byte value)
    {
        switch (value)
        {
            case 2:
                return FlagKind.Value2;
            case 3:
                return FlagKind.Value128;
            case 4:
                return FlagKind.Value8;
            case 5:
                return FlagKind.Value16;
            case 6:
                return FlagKind.Value32;
            case 7:
                return FlagKind.Value64;
            case 8:
                return FlagKind.Value4;
            case 9:
                return FlagKind.Value256;
            case 10:
                return FlagKind.Value512;
            case 11:
                return FlagKind.Value1024;
            case 12:
                return FlagKind.Value2048;
        }
        return FlagKind.Value1;
    }

    /// <summary>
    /// Inverse of ParseFlagKind, returning a byte, for example Value128 → 3 and Value8 → 4. Value1
    /// and any unlisted member fall to 1, which parses back to Value1.
    /// </summary>
    internal static byte FlagKindToCode(FlagKind kind)
    {
        switch (kind)
        {
            case FlagKind.Value2:
                return 2;
            case FlagKind.Value4:
                return 8;
            case FlagKind.Value8:
                return 4;
            case FlagKind.Value16:
                return 5;
            case FlagKind.Value32:
                return 6;
            case FlagKind.Value64:
                return 7;
            case FlagKind.Value128:
                return 3;
            case FlagKind.Value256:
                return 9;
            case FlagKind.Value512:
                return 10;
            case FlagKind.Value1024:
                return 11;
            case FlagKind.Value2048:
                return 12;
        }
        return 1;
    }

    /// <summary>
    /// Codes 0 to 3 map to Value1, Value2, Value4 and Value8. Any other code gives Value1, the same
    /// result as 0.
    /// </summary>
    internal static StyleKind ParseStyleKind(int value)
    {
        switch (value)
        {
            case 0:
                return StyleKind.Value1;
            case 1:
                return StyleKind.Value2;
            case 2:
                return StyleKind.Value4;
            case 3:
                return StyleKind.Value8;
        }
        return StyleKind.Value1;
    }

    /// <summary>
    /// The only instance method here, so it must be called on an ExcelContentTypeMap object, unlike
    /// its static counterpart ParseStyleKind, even though it reads no instance state. It inverts
    /// ParseStyleKind, and unlisted members give 0.
    /// </summary>
    internal int StyleKindToCode(StyleKind kind)
    {
        switch (kind)
        {
            case StyleKind.Value1:
                return 0;
            case StyleKind.Value2:
                return 1;
            case StyleKind.Value4:
                return 2;
            case StyleKind.Value8:
                return 3;
        }
        return 0;
    }

    /// <summary>
    /// Codes 1 to 65 each map to a distinct ColorKind in a scrambled order; 0, negative codes and
    /// codes above 65 give Value55.
    /// </summary>
    internal static ColorKind ParseColorKind(int value)
    {
        switch (value)
        {
            case 1:
                return ColorKind.Value14;
            case 2:
                return ColorKind.Value43;
            case 3:
                return ColorKind.Value48;
            case 4:
                return ColorKind.Value4;
            case 5:
                return ColorKind.Value13;
            case 6:
                return ColorKind.Value0;
            case 7:
                return ColorKind.Value9;
            case 8:
                return ColorKind.Value3;
            case 9:
                return ColorKind.Value12;
            case 10:
                return ColorKind.Value2;
            case 11:
                return ColorKind.Value11;
            case 12:
                return ColorKind.Value5;
            case 13:
                return ColorKind.Value6;
            case 14:
                return ColorKind.Value7;
            case 15:
                return ColorKind.Value8;
            case 16:
                return ColorKind.Value1;
            case 17:
                return ColorKind.Value10;
            case 18:
                return ColorKind.Value57;
            case 19:
                return ColorKind.Value63;
            case 20:
                return ColorKind.Value58;
            case 21:
                return ColorKind.Value59;
            case 22:
                return ColorKind.Value60;
            case 23:
                return ColorKind.Value61;
            case 24:
                return ColorKind.Value56;
            case 25:
                return ColorKind.Value62;
            case 26:
                return ColorKind.Value16;
            case 27:
                return ColorKind.Value21;
            case 28:
                return ColorKind.Value17;
            case 29:
                return ColorKind.Value15;
            case 30:
                return ColorKind.Value54;
            case 31:
                return ColorKind.Value53;
            case 32:
                return ColorKind.Value65;
            case 33:
                return ColorKind.Value41;
            case 34:
                return ColorKind.Value51;
            case 35:
                return ColorKind.Value25;
            case 36:
                return ColorKind.Value39;
            case 37:
                return ColorKind.Value49;
            case 38:
                return ColorKind.Value23;
            case 39:
                return ColorKind.Value40;
            case 40:
                return ColorKind.Value50;
            case 41:
                return ColorKind.Value24;
            case 42:
                return ColorKind.Value42;
            case 43:
                return ColorKind.Value52;
            case 44:
                return ColorKind.Value26;
            case 45:
                return ColorKind.Value64;
            case 46:
                return ColorKind.Value44;
            case 47:
                return ColorKind.Value45;
            case 48:
                return ColorKind.Value46;
            case 49:
                return ColorKind.Value47;
            case 50:
                return ColorKind.Value27;
            case 51:
                return ColorKind.Value28;
            case 52:
                return ColorKind.Value29;
            case 53:
                return ColorKind.Value30;
            case 54:
                return ColorKind.Value31;
            case 55:
                return ColorKind.Value32;
            case 56:
                return ColorKind.Value33;
            case 57:
                return ColorKind.Value34;
            case 58:
                return ColorKind.Value35;
            case 59:
                return ColorKind.Value36;
            case 60:
                return ColorKind.Value37;
            case 61:
                return ColorKind.Value38;
            case 62:
                return ColorKind.Value20;
            case 63:
                return ColorKind.Value22;
            case 64:
                return ColorKind.Value18;
            case 65:
                return ColorKind.Value19;
        }
        // Value55 is the one member ColorKindToCode writes as -1, so an unknown code such as 70 is
        // read as Value55 and written back as -1.
        return ColorKind.Value55;
    }

    /// <summary>
    /// Inverse of ParseColorKind, for example Value43 → 2 → Value43 and Value0 → 6 → Value0.
    /// Value55 and any unlisted member return -1.
    /// </summary>
    internal static int ColorKindToCode(ColorKind kind)
    {
        switch (kind)
        {
            case ColorKind.Value0:
                return 6;
            case ColorKind.Value1:
                return 16;
            case ColorKind.Value2:
                return 10;
            case ColorKind.Value3:
                return 8;
            case ColorKind.Value4:
                return 4;
            case ColorKind.Value5:
                return 12;
            case ColorKind.Value6:
                return 13;
            case ColorKind.Value7:
                return 14;
            case ColorKind.Value8:
                return 15;
            case ColorKind.Value9:
                return 7;
            case ColorKind.Value10:
                return 17;
            case ColorKind.Value11:
                return 11;
            case ColorKind.Value12:
                return 9;
            case ColorKind.Value13:
                return 5;
            case ColorKind.Value14:
                return 1;
            case ColorKind.Value15:
                return 29;
            case ColorKind.Value16:
                return 26;
            case ColorKind.Value17:
                return 28;
            case ColorKind.Value18:
                return 64;
            case ColorKind.Value19:
                return 65;
            case ColorKind.Value20:
                return 62;
            case ColorKind.Value21:
                return 27;
            case ColorKind.Value22:
                return 63;
            case ColorKind.Value23:
                return 38;
            case ColorKind.Value24:
                return 41;
            case ColorKind.Value25:
                return 35;
            case ColorKind.Value26:
                return 44;
            case ColorKind.Value27:
                return 50;
            case ColorKind.Value28:
                return 51;
            case ColorKind.Value29:
                return 52;
            case ColorKind.Value30:
                return 53;
            case ColorKind.Value31:
                return 54;
            case ColorKind.Value32:
                return 55;
            case ColorKind.Value33:
                return 56;
            case ColorKind.Value34:
                return 57;
            case ColorKind.Value35:
                return 58;
            case ColorKind.Value36:
                return 59;
            case ColorKind.Value37:
                return 60;
            case ColorKind.Value38:
                return 61;
            case ColorKind.Value39:
                return 36;
            case ColorKind.Value40:
                return 39;
            case ColorKind.Value41:
                return 33;
            case ColorKind.Value42:
                return 42;
            case ColorKind.Value43:
                return 2;
            case ColorKind.Value44:
                return 46;
            case ColorKind.Value45:
                return 47;
            case ColorKind.Value46:
                return 48;
            case ColorKind.Value47:
                return 49;
            case ColorKind.Value48:
                return 3;
            case ColorKind.Value49:
                return 37;
            case ColorKind.Value50:
                return 40;
            case ColorKind.Value51:
                return 34;
            case ColorKind.Value52:
                return 43;
            case ColorKind.Value53:
                return 31;
            case ColorKind.Value54:
                return 30;
            case ColorKind.Value55:
                return -1;
            case ColorKind.Value56:
                return 24;
            case ColorKind.Value57:
                return 18;
            case ColorKind.Value58:
                return 20;
            case ColorKind.Value59:
                return 21;
            case ColorKind.Value60:
                return 22;
            case ColorKind.Value61:
                return 23;
            case ColorKind.Value62:
                return 25;
            case ColorKind.Value63:
                return 19;
            case ColorKind.Value64:
                return 45;
            case ColorKind.Value65:
                return 32;
        }
        return -1;
    }

    /// <summary>
    /// Codes 0, 1 and 2 give Value2, Value0 and Value1. Unknown codes fall back to Value2, the same
    /// result as 0.
    /// </summary>
    internal static Mode ParseSheetKind(int value)
    {
        switch (value)
        {
            case 0:
                return Mode.Value2;
            case 1:
                return Mode.Value0;
            case 2:
                return Mode.Value1;
        }
        return Mode.Value2;
    }

    /// <summary>
    /// Inverse of ParseSheetKind. An unlisted Mode value returns 0, which parses back to Value2.
    /// </summary>
    internal static int SheetKindToCode(Mode kind)
    {
        switch (kind)
        {
            case Mode.Value0:
                return 1;
            case Mode.Value1:
                return 2;
            case Mode.Value2:
                return 0;
        }
        return 0;
    }

    /// <summary>
    /// Identity table for Tier codes 0 to 7; unknown codes give Value0.
    /// </summary>
    internal static Tier ParseCellKind(int value)
    {
        switch (value)
        {
            case 0:
                return Tier.Value0;
            case 1:
                return Tier.Value1;
            case 2:
                return Tier.Value2;
            case 3:
                return Tier.Value3;
            case 4:
                return Tier.Value4;
            case 5:
                return Tier.Value5;
            case 6:
                return Tier.Value6;
            case 7:
                return Tier.Value7;
        }
        return Tier.Value0;
    }

    /// <summary>
    /// Returns N for Tier ValueN, for N from 0 to 7, and 0 for an unlisted member, matching the
    /// parser's fallback.
    /// </summary>
    internal static int CellKindToCode(Tier kind)
    {
        switch (kind)
        {
            case Tier.Value0:
                return 0;
            case Tier.Value1:
                return 1;
            case Tier.Value2:
                return 2;
            case Tier.Value3:
                return 3;
            case Tier.Value4:
                return 4;
            case Tier.Value5:
                return 5;
            case Tier.Value6:
                return 6;
            case Tier.Value7:
                return 7;
        }
        return 0;
    }

    /// <summary>
    /// Reads a byte code: 1 and 2 give Value1 and Value2, and 0 or any other byte gives Value0.
    /// </summary>
    internal static OrientationKind ParseOrientationKind(byte value)
    {
        switch (value)
        {
            case 1:
                return OrientationKind.Value1;
            case 2:
                return OrientationKind.Value2;
        }
        return OrientationKind.Value0;
    }

    /// <summary>
    /// Works on the byte code itself, not on an OrientationKind. Codes 1 and 2 return fixed texts,
    /// while 0 and every other byte return null, so callers must accept a null result.
    /// </summary>
    internal static string OrientationKindToText(byte value)
    {
        switch (value)
        {
            case 0:
                return null;
            case 1:
                return "";
            case 2:
                return "";
        }
        return null;
    }

    /// <summary>
    /// Reverse of OrientationKindToText: null gives 0, and any other text is compared against the
    /// fixed texts in order, with the first match returning 1 or 2. Text that matches neither gives
    /// 0. String == compares ordinally, so case and exact characters matter.
    /// </summary>
    internal static byte TextToOrientationKind(string text)
    {
        if (text == null)
        {
            return 0;
        }
        if (text == "")
        {
            return 1;
        }
        if (text == "")
        {
            return 2;
        }
        return 0;
    }

    /// <summary>
    /// Public parameterless constructor with no body. The class has no instance fields, and an
    /// instance is needed only to call StyleKindToCode.
    /// </summary>
    public ExcelContentTypeMap()
    {
    }

    #endregion methods
}
