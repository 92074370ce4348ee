/*
 * Builds per-workbook cell styles for a set of TokenKind4 values and maps between small integer
 * codes and strings. CreateCellStyle makes a new CellStyle2 for the workbook, reads a template
 * style from workbook.tex(), and then applies font, fill and border settings for the requested
 * kind. Most cases copy font values from that template. The twenty-four Accent cases share their
 * setup through ApplyStyleFrom and ApplyLineStyle. GetFunctionName maps an index to a string;
 * GetFunctionIndex looks a string up in a dictionary that is built on first use, cached in
 * LookupTables.bdbu, and then renumbered. ComposeReference derives a string from an index and a
 * name, and that dictionary is the only state these members share.
 */
using System;
using System.Drawing;
        

/// <summary>
/// All members are static apart from an empty public constructor, so the class holds no
/// per-instance state.
/// </summary>
class StyleFactory
{
    /// <summary>
    /// Maps an index to a string through a switch with no lookup table. Indices 0 to 14 give named
    /// strings, 15 to 22 and 37 to 49 give a fixed literal, and anything else, including 23 to 36
    /// and negative values, gives null.
    /// </summary>
    public static string GetFunctionName(int index)
    {
        
        // For example, index 3 returns "Auto Close" directly, while index 0 returns whatever
        // StringsEn.spr17 holds at call time.
        switch (index)
        {
            case 0: return StringsEn.spr17;
            case 1: return StringsEn.spr19;
            // Index 2 and index 5 both return StringsEn.spr4, so two different indices map to the
            // same string here.
            case 2: return StringsEn.spr4;
            case 3: return "Auto Close";
            case 4: return StringsEn.spr18;
            case 5: return StringsEn.spr4;
            case 6: return "Criteria";
            case 7: return StringsEn.spr20;
            case 8: return StringsEn.spr21;
            case 9: return "Recorder";
            case 10: return "Data Form";
            case 11: return StringsEn.spr22;
            case 12: return "Auto Deactivate";
            case 13: return StringsEn.spr23;
            case 14: return StringsEn.spr24;
            // Cases 15 through 22 all return the same literal. A caller cannot tell them apart
            // from the result.
            case 15: return "";
            case 16: return "";
            case 17: return "";
            case 18: return "";
            case 19: return "";
            case 20: return "";
            case 21: return "";
            case 22: return "";
            // The jump from 22 to 37 is deliberate in the switch layout: indices 23 to 36 have no
            // case and reach the null return below.
            case 37: return "";
            case 38: return "";
            case 39: return "";
            case 40: return "";
            case 41: return "";
            case 42: return "";
            case 43: return "";
            case 44: return "";
            case 45: return "";
            case 46: return "";
            case 47: return "";
            case 48: return "";
            case 49: return "";
        }

        // Null marks an index with no case. Callers must check for null rather than for the empty
        // literal.
        return null;
    }

    /// <summary>
    /// Derives a string from an index and a name. Most indices return a fixed literal regardless of
    /// name. Indices 1 and 2 return text taken from name, and 12 to 14 or any index above 53 or
    /// below 0 return name unchanged.
    /// </summary>
    internal static string ComposeReference(int index, string name)
    {

        switch (index)
        {
            case 0: return "";

            case 1:
                // For index 1 the name is used only when it is non-null. A null name breaks out of
                // the switch and reaches the final return name, which yields null.
                if (name != null)
                {
                    
                    // The position i found here decides what is kept: everything after i is
                    // returned. For example, a match at position 3 keeps the characters from index
                    // 4 to the end.
                    int i = name.IndexOf("");
                    // A failed search returns the case's literal instead of any part of name.
                    if (i == -1)
                        return "";
                    // Substring(i + 1) is appended to the literal prefix, so the character at i
                    // itself is dropped from the result.
                    return "" + name.Substring(i + 1);
                }
                // Reached only when name is null, leading to the shared return name at the end.
                break;

            // Index 2 follows the same steps as index 1: null falls through to return name, a
            // failed search returns the literal, and otherwise the tail after the match is
            // appended.
            case 2:
                if (name != null)
                {
                    
                    int i = name.IndexOf("");
                    if (i == -1)
                        return "";
                    return "" + name.Substring(i + 1);
                }
                break;

            case 3: return "";
            case 4: return "";
            case 5: return "";
            case 6: return "";
            case 7: return "";
            case 8: return "";
            case 9: return "";
            case 10: return "";
            case 11: return "";

            // Indices 12, 13 and 14 take no action in this switch and return name as given, so
            // they pass the caller's value straight through.
            case 12:
            case 13:
            case 14:
                break;

            // Cases 15 through 53 each return a fixed literal and ignore name entirely, including
            // a null name.
            case 15: return "";
            case 16: return "";
            case 17: return "";
            case 18: return "";
            case 19: return "";
            case 20: return "";
            case 21: return "";
            case 22: return "";
            case 23: return "";
            case 24: return "";
            case 25: return "";
            case 26: return "";
            case 27: return "";
            case 28: return "";
            case 29: return "";
            case 30: return "";
            case 31: return "";
            case 32: return "";
            case 33: return "";
            case 34: return "";
            case 35: return "";
            case 36: return "";
            case 37: return "";
            case 38: return "";
            case 39: return "";
            case 40: return "";
            case 41: return "";
            case 42: return "";
            case 43: return "";
            case 44: return "";
            case 45: return "";
            case 46: return "";
            case 47: return "";
            case 48: return "";
            case 49: return "";
            case 50: return "";
            case 51: return "";
            case 52: return "";
            case 53: return "";

        }
        // Reached for null names under index 1 or 2, for 12 to 14, and for every index with no
        // case. The caller gets back exactly what it passed in.
        return name;
    }

    /// <summary>
    /// Resolves a string to an integer code in two steps. The first step looks the name up in a
    /// shared dictionary to get a raw position from 0 to 48. The second step renumbers that
    /// position through the switch below. Null or unknown names give -1.
    /// </summary>
    internal static int GetFunctionIndex(string name)
    {
        // A null name skips both the table build and the lookup and returns -1, so a first call
        // with null does not populate the cache.
        if (name != null)
        {
            // The dictionary is built only once, on the first non-null call. Later calls in the
            // process reuse the instance held in LookupTables.bdbu.
            if (LookupTables.bdbu == null)
            {
             
                // The capacity of 49 matches the number of Add calls that follow, whose values run
                // 0 to 48.
                var table = new System.Collections.Generic.Dictionary<string, int>(49);
                // Each entry's value is its position in this list, from 0 to 48. Those positions
                // are the raw values the switch below renumbers.
                table.Add(StringsEn.spr17, 0);
                table.Add(StringsEn.spr19, 1);
                table.Add(StringsEn.spr4, 2);
                table.Add(StringsEn.spr21, 3);
                table.Add(StringsEn.spr18, 4);
                table.Add(StringsEn.spr4, 5);
                table.Add("Criteria", 6);
                table.Add(StringsEn.spr20, 7);
                table.Add(StringsEn.spr21, 8);
                table.Add("Recorder", 9);
                table.Add("Data Form", 10);
                table.Add(StringsEn.spr22, 11);
                table.Add("Auto Deactivate", 12);
                table.Add(StringsEn.spr23, 13);
                table.Add(StringsEn.spr24, 14);
               table.Add(StringsEn.spr15, 15);
               table.Add("Level 8", 16);
               table.Add(StringsEn.spr24, 17);
                table.Add(StringsEn.spr16, 18);
                table.Add(StringsEn.spr17, 19);
                table.Add(StringsEn.spr4, 20);
                table.Add(StringsEn.spr19, 21);
                table.Add(StringsEn.spr4, 22);
                table.Add(StringsEn.spr21, 23);
               table.Add(StringsEn.spr18, 24);
               table.Add(StringsEn.spr4, 25);
               table.Add("Criteria", 26);
               table.Add(StringsEn.spr20, 27);
                table.Add(StringsEn.spr21, 28);
                table.Add(StringsEn.spr15, 29);
                table.Add("Level 8", 30);
                table.Add("Recorder", 31);
                table.Add("Data Form", 32);
                table.Add(StringsEn.spr22, 33);
                table.Add("Auto Deactivate", 34);
               table.Add(StringsEn.spr23, 35);
               table.Add(StringsEn.spr15, 36);
               table.Add("Level 8", 37);
               table.Add(StringsEn.spr24, 38);
                table.Add(StringsEn.spr16, 39);
                table.Add(StringsEn.spr17, 40);
               table.Add(StringsEn.spr4, 41);
                table.Add(StringsEn.spr19, 42);
                table.Add(StringsEn.spr4, 43);
                table.Add(StringsEn.spr21, 44);
               table.Add(StringsEn.spr18, 45);
               table.Add(StringsEn.spr4, 46);
               table.Add("Criteria", 47);
               table.Add(StringsEn.spr20, 48);
                // The table is stored in the shared field only after every entry has been added,
                // so a lookup never sees a partly filled dictionary through this path.
                LookupTables.bdbu = table;
            }

            // A name that is not a key fails TryGetValue and falls through to return -1. A name
            // that is found yields a raw position i for the switch.
            if (LookupTables.bdbu.TryGetValue(name, out int i))
            {
          
                // Renumbers the raw position i into the returned code. Position 0 stays 0,
                // positions 1 to 9 gain 2 (1 becomes 3, 9 becomes 11), and positions 10 to 48 gain
                // 5 (10 becomes 15, 48 becomes 53). As a result, the codes 1, 2, 12, 13 and 14 are
                // never returned, which are the same indices ComposeReference handles without a
                // fixed literal.
                switch (i)
                {
                    case 0:
                        return 0;
                    // Start of the plus-two band: positions 1 through 9 map to codes 3 through 11.
                    case 1:
                        return 3;
                    case 2:
                        return 4;
                    case 3:
                        return 5;
                    case 4:
                        return 6;
                    case 5:
                        return 7;
                    case 6:
                        return 8;
                    case 7:
                        return 9;
                    case 8:
                        return 10;
                    case 9:
                        return 11;
                    // Start of the plus-five band: position 10 maps to 15, which skips codes 12 to
                    // 14. Every later position keeps the same offset, so 48 maps to 53.
                    case 10:
                        return 15;
                    case 11:
                        return 16;
                    case 12:
                        return 17;
                    case 13:
                        return 18;
                    case 14:
                        return 19;
                    case 15:
                        return 20;
                    case 16:
                        return 21;
                    case 17:
                        return 22;
                    case 18:
                        return 23;
                    case 19:
                        return 24;
                    case 20:
                        return 25;
                    case 21:
                        return 26;
                    case 22:
                        return 27;
                    case 23:
                        return 28;
                    case 24:
                        return 29;
                    case 25:
                        return 30;
                    case 26:
                        return 31;
                    case 27:
                        return 32;
                    case 28:
                        return 33;
                    case 29:
                        return 34;
                    case 30:
                        return 35;
                    case 31:
                        return 36;
                    case 32:
                        return 37;
                    case 33:
                        return 38;
                    case 34:
                        return 39;
                    case 35:
                        return 40;
                    case 36:
                        return 41;
                    case 37:
                        return 42;
                    case 38:
                        return 43;
                    case 39:
                        return 44;
                    case 40:
                        return 45;
                    case 41:
                        return 46;
                    case 42:
                        return 47;
                    case 43:
                        return 48;
                    case 44:
                        return 49;
                    case 45:
                        return 50;
                    case 46:
                        return 51;
                    case 47:
                        return 52;
                    case 48:
                        return 53;
            }

           }
        }
        // Returned for a null name or a name that is not a key. With the full 0 to 48 switch,
        // every found name returns earlier.
        return -1;
    }

    /// <summary>
    /// Creates a new CellStyle2 for workbook, configured according to kind. The template style from
    /// workbook.tex() supplies the font values that most cases copy, and each case then sets its
    /// own font colour, fill and borders. A kind with no case returns null instead of a partly
    /// built style.
    /// </summary>
    internal static CellStyle2 CreateCellStyle(TokenKind4 kind, Workbook2 workbook)
    {
   
        // A new style object is made on each call, so changes the caller makes to the result do
        // not affect other styles returned by this method.
        CellStyle2 r = new CellStyle2(workbook);
        // apcq(false) runs before the switch, so every kind starts from that setting, including
        // the Normal case.
        r.apcq(false);
        // F is read once and reused by every case that copies font values through F.apdg().
        CellStyle2 F = workbook.tex();
        switch (kind)
        {
            // Normal hands the template style itself to apch and sets no font, fill or border
            // values of its own.
            case TokenKind4.Normal:
                r.apch(F);
                r.apce("");
                return r;

            // The five numeric kinds (Comma, Currency, Percent, Comma0, Currency0) differ only in
            // the integer passed to apcw. All of them pass StringsEn.spr19 to apce and touch no
            // font, fill or border.
            case TokenKind4.Comma:
                r.apcw(43);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Currency:
                r.apcw(44);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Percent:
                r.apcw(9);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Comma0:
                r.apcw(41);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Currency0:
                r.apcw(42);
                r.apce(StringsEn.spr19);
                return r;

            // Copies font values from F, sets the font colour to Color.Blue's ARGB value, and ends
            // with xqp(ColorKind.Single). Only the two hyperlink cases make that xqp call.
            case TokenKind4.Hyperlink:
                r.apce(StringsEn.spr4);
                r.apdg().xqp(F.apdg().xrd(), F.apdg().xrl());
                r.apdg().xqy(F.apdg().xrg());
                r.apdg().xpx.SetKind(BorderLineStyle.Rgb, Color.Blue.ToArgb());
                r.apce(CellFlag.Font);
                r.apdg().xqp(ColorKind.Single);
                return r;

            // Runs exactly the same steps as Hyperlink. A change meant for both kinds has to be
            // made in both cases.
            case TokenKind4.FollowedHyperlink:
                r.apce(StringsEn.spr4);
                r.apdg().xqp(F.apdg().xrd(), F.apdg().xrl());
                r.apdg().xqy(F.apdg().xrg());
                r.apdg().xpx.SetKind(BorderLineStyle.Rgb, Color.Blue.ToArgb());
                r.apce(CellFlag.Font);
                r.apdg().xqp(ColorKind.Single);
                return r;

            // Takes the font values from F but passes HorizontalAlignment3.Minor instead of F's
            // own. It then sets a solid RGB fill and gives all four sides a thin border in one
            // shared RGB colour.
            case TokenKind4.Note:
                r.apce("");
                r.apdg().xqp(F.apdg().xrd(), HorizontalAlignment3.Minor);
                r.apdg().xqy(F.apdg().xrg());
                r.apdg().xqp((byte)2);
                r.apdg().xpx.SetKind(BorderLineStyle.Theme, 1);
                r.apce(CellFlag.Font);
                r.apce(ValueKind2.Solid);
                // The fill colour goes through apbk, while font colours go through apdg().xpx.
                // This is how the cases keep fill and font colour separate.
                r.apbk.SetKind(BorderLineStyle.Rgb, 16777164);
                r.apce(CellFlag.Fill);
                // Each border side needs two calls: bbcf sets its PatternKind and bbca sets its
                // colour. Leaving out either call leaves that side only partly set.
                r.apcl().abai(BorderSide.Left).bbcf(PatternKind.Thin);
                r.apcl().abai(BorderSide.Left).bbca.SetKind(BorderLineStyle.Rgb, 11711154);
                r.apcl().abai(BorderSide.Top).bbcf(PatternKind.Thin);
                r.apcl().abai(BorderSide.Top).bbca.SetKind(BorderLineStyle.Rgb, 11711154);
                r.apcl().abai(BorderSide.Right).bbcf(PatternKind.Thin);
                r.apcl().abai(BorderSide.Right).bbca.SetKind(BorderLineStyle.Rgb, 11711154);
                r.apcl().abai(BorderSide.Bottom).bbcf(PatternKind.Thin);
                r.apcl().abai(BorderSide.Bottom).bbca.SetKind(BorderLineStyle.Rgb, 11711154);
                return r;

            // Same font setup as Note, but with Color.Red's ARGB value as the font colour. It sets
            // no fill or border.
            case TokenKind4.WarningText:
                r.apce(StringsEn.spr4);
                r.apdg().xqp(F.apdg().xrd(), HorizontalAlignment3.Minor);
                r.apdg().xqy(F.apdg().xrg());
                r.apdg().xqp((byte)2);
                r.apdg().xpx.SetKind(BorderLineStyle.Rgb, Color.Red.ToArgb());
                r.apce(CellFlag.Font);
                return r;

            // The only case that passes StringsEn.spr4 rather than F's value as the first xqp
            // argument. It uses HorizontalAlignment3.Major and an explicit xqy value of 18 instead
            // of F's.
            case TokenKind4.Title:
                r.apce("");
                r.apdg().xqp(StringsEn.spr4, HorizontalAlignment3.Major);
                r.apdg().xqs(true);
                r.apdg().xqy(18);
                r.apdg().xqp((byte)2);
                r.apdg().xpx.SetKind(BorderLineStyle.Theme, 3);
                r.apce(CellFlag.Font);
                return r;

            // Heading1 to Heading3 share the same shape: bold through xqs(true), an explicit xqy
            // value (15, 13, 11), a theme font colour, and a bottom border using theme colour 4
            // flagged with CellFlag.BottomBorder.
            case TokenKind4.Heading1:
                r.apce("");
                r.apdg().xqp(F.apdg().xrd(), F.apdg().xrl());
                r.apdg().xqs(true);
                r.apdg().xqy(15);
                r.apdg().xqp((byte)2);
                r.apdg().xpx.SetKind(BorderLineStyle.Theme, 3);
                r.apce(CellFlag.Font);
                r.apcl().abai(BorderSide.Bottom).bbcf(PatternKind.Thick);
                r.apcl().abai(BorderSide.Bottom).bbca.SetKind(BorderLineStyle.Theme, 4);
                r.apce(CellFlag.BottomBorder);
                return r;

            // Heading2 differs from Heading1 by passing 13 to xqy and by an extra Amount call on
            // the bottom border colour. That Amount value is the same one used by the Accent
            // Percent20 fills.
            case TokenKind4.Heading2:
                r.apce("");
                r.apdg().xqp(F.apdg().xrd(), F.apdg().xrl());
                r.apdg().xqs(true);
                r.apdg().xqy(13);
                r.apdg().xqp((byte)2);
                r.apdg().xpx.SetKind(BorderLineStyle.Theme, 3);
                r.apce(CellFlag.Font);
                r.apcl().abai(BorderSide.Bottom).bbcf(PatternKind.Thick);
                r.apcl().abai(BorderSide.Bottom).bbca.SetKind(BorderLineStyle.Theme, 4);
                r.apcl().abai(BorderSide.Bottom).bbca.Amount(0.499984740745262);
                r.apce(CellFlag.BottomBorder);
                return r;

            // Heading3 uses a Medium bottom border instead of Thick, and its Amount value matches
            // the one used by the Accent Percent60 fills.
            case TokenKind4.Heading3:
                r.apce(StringsEn.spr4);
                r.apdg().xqp(F.apdg().xrd(), F.apdg().xrl());
                r.apdg().xqs(true);
                r.apdg().xqy(11);
                r.apdg().xqp((byte)2);
                r.apdg().xpx.SetKind(BorderLineStyle.Theme, 3);
                r.apce(CellFlag.Font);
                r.apcl().abai(BorderSide.Bottom).bbcf(PatternKind.Medium);
                r.apcl().abai(BorderSide.Bottom).bbca.SetKind(BorderLineStyle.Theme, 4);
                r.apcl().abai(BorderSide.Bottom).bbca.Amount(0.3999755851924192);
                r.apce(CellFlag.BottomBorder);
                return r;

            // Heading4 has the same bold theme-coloured font as the other headings but keeps F's
            // xqy value and sets no border.
            case TokenKind4.Heading4:
                r.apce("");
                r.apdg().xqp(F.apdg().xrd(), F.apdg().xrl());
                r.apdg().xqs(true);
                r.apdg().xqy(F.apdg().xrg());
                r.apdg().xqp((byte)2);
                r.apdg().xpx.SetKind(BorderLineStyle.Theme, 3);
                r.apce(CellFlag.Font);
                return r;

            // Input, Output and Calculation each set a bold font with Minor, a solid RGB fill, and
            // thin borders on all four sides. They differ only in the RGB colours they pass.
            case TokenKind4.Input:
                r.apce("");
                r.apdg().xqs(true);
                r.apdg().xqp(F.apdg().xrd(), HorizontalAlignment3.Minor);
                r.apdg().xqy(F.apdg().xrg());
                r.apdg().xqp((byte)2);
                r.apdg().xpx.SetKind(BorderLineStyle.Rgb, 4145014);
                r.apce(CellFlag.Font);
                r.apce(ValueKind2.Solid);
                r.apbk.SetKind(BorderLineStyle.Rgb, 16764057);
                r.apce(CellFlag.Fill);
                r.apcl().abai(BorderSide.Left).bbcf(PatternKind.Thin);
                r.apcl().abai(BorderSide.Left).bbca.SetKind(BorderLineStyle.Rgb, 8355711);
                r.apcl().abai(BorderSide.Top).bbcf(PatternKind.Thin);
                r.apcl().abai(BorderSide.Top).bbca.SetKind(BorderLineStyle.Rgb, 8355711);
                r.apcl().abai(BorderSide.Right).bbcf(PatternKind.Thin);
                r.apcl().abai(BorderSide.Right).bbca.SetKind(BorderLineStyle.Rgb, 8355711);
                r.apcl().abai(BorderSide.Bottom).bbcf(PatternKind.Thin);
                r.apcl().abai(BorderSide.Bottom).bbca.SetKind(BorderLineStyle.Rgb, 8355711);
                return r;

            // Output and Calculation share the same fill colour and border colour and differ only
            // in the font colour.
            case TokenKind4.Output:
                r.apce(StringsEn.spr4);
                r.apdg().xqs(true);
                r.apdg().xqp(F.apdg().xrd(), HorizontalAlignment3.Minor);
                r.apdg().xqy(F.apdg().xrg());
                r.apdg().xqp((byte)2);
                r.apdg().xpx.SetKind(BorderLineStyle.Rgb, 4144959);
                r.apce(CellFlag.Font);
                r.apce(ValueKind2.Solid);
                r.apbk.SetKind(BorderLineStyle.Rgb, 15921906);
                r.apce(CellFlag.Fill);
                r.apcl().abai(BorderSide.Left).bbcf(PatternKind.Thin);
                r.apcl().abai(BorderSide.Left).bbca.SetKind(BorderLineStyle.Rgb, 4144959);
                r.apcl().abai(BorderSide.Top).bbcf(PatternKind.Thin);
                r.apcl().abai(BorderSide.Top).bbca.SetKind(BorderLineStyle.Rgb, 4144959);
                r.apcl().abai(BorderSide.Right).bbcf(PatternKind.Thin);
                r.apcl().abai(BorderSide.Right).bbca.SetKind(BorderLineStyle.Rgb, 4144959);
                r.apcl().abai(BorderSide.Bottom).bbcf(PatternKind.Thin);
                r.apcl().abai(BorderSide.Bottom).bbca.SetKind(BorderLineStyle.Rgb, 4144959);
                return r;

            case TokenKind4.Calculation:
                r.apce(StringsEn.spr4);
                r.apdg().xqs(true);
                r.apdg().xqp(F.apdg().xrd(), HorizontalAlignment3.Minor);
                r.apdg().xqy(F.apdg().xrg());
                r.apdg().xqp((byte)2);
                r.apdg().xpx.SetKind(BorderLineStyle.Rgb, 16416000);
                r.apce(CellFlag.Font);
                r.apce(ValueKind2.Solid);
                r.apbk.SetKind(BorderLineStyle.Rgb, 15921906);
                r.apce(CellFlag.Fill);
                r.apcl().abai(BorderSide.Left).bbcf(PatternKind.Thin);
                r.apcl().abai(BorderSide.Left).bbca.SetKind(BorderLineStyle.Rgb, 4144959);
                r.apcl().abai(BorderSide.Top).bbcf(PatternKind.Thin);
                r.apcl().abai(BorderSide.Top).bbca.SetKind(BorderLineStyle.Rgb, 4144959);
                r.apcl().abai(BorderSide.Right).bbcf(PatternKind.Thin);
                r.apcl().abai(BorderSide.Right).bbca.SetKind(BorderLineStyle.Rgb, 4144959);
                r.apcl().abai(BorderSide.Bottom).bbcf(PatternKind.Thin);
                r.apcl().abai(BorderSide.Bottom).bbca.SetKind(BorderLineStyle.Rgb, 4144959);
                return r;

            // CheckCell is the only kind with Double borders on all four sides, and it uses theme
            // colour 0 for the font.
            case TokenKind4.CheckCell:
                r.apce("");
                r.apdg().xqs(true);
                r.apdg().xqp(F.apdg().xrd(), HorizontalAlignment3.Minor);
                r.apdg().xqy(F.apdg().xrg());
                r.apdg().xqp((byte)2);
                r.apdg().xpx.SetKind(BorderLineStyle.Theme, 0);
                r.apce(CellFlag.Font);
                r.apce(ValueKind2.Solid);
                r.apbk.SetKind(BorderLineStyle.Rgb, 10855845);
                r.apce(CellFlag.Fill);
                r.apcl().abai(BorderSide.Left).bbcf(PatternKind.Double);
                r.apcl().abai(BorderSide.Left).bbca.SetKind(BorderLineStyle.Rgb, 4144959);
                r.apcl().abai(BorderSide.Top).bbcf(PatternKind.Double);
                r.apcl().abai(BorderSide.Top).bbca.SetKind(BorderLineStyle.Rgb, 4144959);
                r.apcl().abai(BorderSide.Right).bbcf(PatternKind.Double);
                r.apcl().abai(BorderSide.Right).bbca.SetKind(BorderLineStyle.Rgb, 4144959);
                r.apcl().abai(BorderSide.Bottom).bbcf(PatternKind.Double);
                r.apcl().abai(BorderSide.Bottom).bbca.SetKind(BorderLineStyle.Rgb, 4144959);
                return r;

            // LinkedCell adds only a Double bottom border in its own RGB colour, flagged through
            // CellFlag.BottomBorder, and sets no fill.
            case TokenKind4.LinkedCell:
                r.apce(StringsEn.spr4);
                r.apdg().xqp(F.apdg().xrd(), HorizontalAlignment3.Minor);
                r.apdg().xqy(F.apdg().xrg());
                r.apdg().xqp((byte)2);
                r.apdg().xpx.SetKind(BorderLineStyle.Rgb, 16416000);
                r.apce(CellFlag.Font);
                r.apcl().abai(BorderSide.Bottom).bbcf(PatternKind.Double);
                r.apcl().abai(BorderSide.Bottom).bbca.SetKind(BorderLineStyle.Rgb, 16744449);
                r.apce(CellFlag.BottomBorder);
                return r;

            // Total is the only case that sets both a top and a bottom border. Each side gets its
            // own CellFlag, with a Double line below and a Thin line above, both in theme colour
            // 4.
            case TokenKind4.Total:
                r.apce(StringsEn.spr4);
                r.apdg().xqp(F.apdg().xrd(), F.apdg().xrl());
                r.apdg().xqs(true);
                r.apdg().xqy(F.apdg().xrg());
                r.apdg().xqp((byte)2);
                r.apdg().xpx.SetKind(BorderLineStyle.Theme, 3);
                r.apce(CellFlag.Font);
                r.apcl().abai(BorderSide.Bottom).bbcf(PatternKind.Double);
                r.apcl().abai(BorderSide.Bottom).bbca.SetKind(BorderLineStyle.Theme, 4);
                r.apce(CellFlag.BottomBorder);
                r.apcl().abai(BorderSide.Top).bbcf(PatternKind.Thin);
                r.apcl().abai(BorderSide.Top).bbca.SetKind(BorderLineStyle.Theme, 4);
                r.apce(CellFlag.TopBorder);
                return r;

            // Neutral, Bad and Good share the same shape: F's font values with an RGB font colour,
            // plus a solid RGB fill. They differ in the apce string and the two colours.
            case TokenKind4.Neutral:
                r.apce("");
                r.apdg().xqp(F.apdg().xrd(), F.apdg().xrl());
                r.apdg().xqy(F.apdg().xrg());
                r.apdg().xpx.SetKind(BorderLineStyle.Rgb, 10249472);
                r.apce(CellFlag.Font);
                r.apce(ValueKind2.Solid);
                r.apbk.SetKind(BorderLineStyle.Rgb, 16771996);
                r.apce(CellFlag.Fill);
                return r;

            case TokenKind4.Bad:
                r.apce(StringsEn.spr17);
                r.apdg().xqp(F.apdg().xrd(), F.apdg().xrl());
                r.apdg().xqy(F.apdg().xrg());
                r.apdg().xpx.SetKind(BorderLineStyle.Rgb, 10223622);
                r.apce(CellFlag.Font);
                r.apce(ValueKind2.Solid);
                r.apbk.SetKind(BorderLineStyle.Rgb, 16762830);
                r.apce(CellFlag.Fill);
                return r;

            case TokenKind4.Good:
                r.apce(StringsEn.spr16);
                r.apdg().xqp(F.apdg().xrd(), F.apdg().xrl());
                r.apdg().xqy(F.apdg().xrg());
                r.apdg().xpx.SetKind(BorderLineStyle.Rgb, 24832);
                r.apce(CellFlag.Font);
                r.apce(ValueKind2.Solid);
                r.apbk.SetKind(BorderLineStyle.Rgb, 13037518);
                r.apce(CellFlag.Fill);
                return r;

            // Each Accent kind is built from two helpers. ApplyStyleFrom sets the font theme
            // colour (0 or 1), and ApplyLineStyle sets a theme fill with a tint (Accent1 uses
            // theme 4, with tint 0 for the plain kind).
            case TokenKind4.Accent1:
                ApplyStyleFrom(r, F, 0);
                ApplyLineStyle(r, 4, 0d);
                r.apce(StringsEn.spr19);
                return r;

            // Percent20 and Percent40 pass font theme 1 and the two largest tint values, while
            // Percent60 and the plain kind pass font theme 0.
            case TokenKind4.Accent1Percent20:
                ApplyStyleFrom(r, F, 1);
                ApplyLineStyle(r, 4, 0.7999816888943144);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Accent1Percent40:
                ApplyStyleFrom(r, F, 1);
                ApplyLineStyle(r, 4, 0.5999938962981048);
                r.apce(StringsEn.spr19);
                return r;

            // Percent60 passes the smallest non-zero tint of the four variants and returns to font
            // theme 0.
            case TokenKind4.Accent1Percent60:
                ApplyStyleFrom(r, F, 0);
                ApplyLineStyle(r, 4, 0.3999755851924192);
                r.apce(StringsEn.spr19);
                return r;

            // Accent2 repeats the Accent1 pattern with fill theme colour 5. Each later AccentN
            // uses N + 3, so Accent6 uses 9.
            case TokenKind4.Accent2:
                ApplyStyleFrom(r, F, 0);
                ApplyLineStyle(r, 5, 0d);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Accent2Percent20:
                ApplyStyleFrom(r, F, 1);
                ApplyLineStyle(r, 5, 0.7999816888943144);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Accent2Percent40:
                ApplyStyleFrom(r, F, 1);
                ApplyLineStyle(r, 5, 0.5999938962981048);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Accent2Percent60:
                ApplyStyleFrom(r, F, 0);
                ApplyLineStyle(r, 5, 0.3999755851924192);
                r.apce(StringsEn.spr19);
                return r;

            // Accent3 follows the same four-variant pattern with fill theme colour 6.
            case TokenKind4.Accent3:
                ApplyStyleFrom(r, F, 0);
                ApplyLineStyle(r, 6, 0d);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Accent3Percent20:
                ApplyStyleFrom(r, F, 1);
                ApplyLineStyle(r, 6, 0.7999816888943144);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Accent3Percent40:
                ApplyStyleFrom(r, F, 1);
                ApplyLineStyle(r, 6, 0.5999938962981048);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Accent3Percent60:
                ApplyStyleFrom(r, F, 0);
                ApplyLineStyle(r, 6, 0.3999755851924192);
                r.apce(StringsEn.spr19);
                return r;

            // Accent4 follows the same pattern with fill theme colour 7.
            case TokenKind4.Accent4:
                ApplyStyleFrom(r, F, 0);
                ApplyLineStyle(r, 7, 0d);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Accent4Percent20:
                ApplyStyleFrom(r, F, 1);
                ApplyLineStyle(r, 7, 0.7999816888943144);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Accent4Percent40:
                ApplyStyleFrom(r, F, 1);
                ApplyLineStyle(r, 7, 0.5999938962981048);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Accent4Percent60:
                ApplyStyleFrom(r, F, 0);
                ApplyLineStyle(r, 7, 0.3999755851924192);
                r.apce(StringsEn.spr19);
                return r;

            // Accent5 follows the same pattern with fill theme colour 8.
            case TokenKind4.Accent5:
                ApplyStyleFrom(r, F, 0);
                ApplyLineStyle(r, 8, 0d);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Accent5Percent20:
                ApplyStyleFrom(r, F, 1);
                ApplyLineStyle(r, 8, 0.7999816888943144);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Accent5Percent40:
                ApplyStyleFrom(r, F, 1);
                ApplyLineStyle(r, 8, 0.5999938962981048);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Accent5Percent60:
                ApplyStyleFrom(r, F, 0);
                ApplyLineStyle(r, 8, 0.3999755851924192);
                r.apce(StringsEn.spr19);
                return r;

            // Accent6 follows the same pattern with fill theme colour 9, the last in the 4 to 9
            // sequence.
            case TokenKind4.Accent6:
                ApplyStyleFrom(r, F, 0);
                ApplyLineStyle(r, 9, 0d);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Accent6Percent20:
                ApplyStyleFrom(r, F, 1);
                ApplyLineStyle(r, 9, 0.7999816888943144);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Accent6Percent40:
                ApplyStyleFrom(r, F, 1);
                ApplyLineStyle(r, 9, 0.5999938962981048);
                r.apce(StringsEn.spr19);
                return r;

            case TokenKind4.Accent6Percent60:
                ApplyStyleFrom(r, F, 0);
                ApplyLineStyle(r, 9, 0.3999755851924192);
                r.apce(StringsEn.spr19);
                return r;

            // ExplanatoryText is the only case that calls xqm(true). It otherwise sets a Minor
            // font in an RGB colour, with no fill or border.
            case TokenKind4.ExplanatoryText:
                r.apce("");
                r.apdg().xqm(true);
                r.apdg().xqp(F.apdg().xrd(), HorizontalAlignment3.Minor);
                r.apdg().xqy(F.apdg().xrg());
                r.apdg().xqp((byte)2);
                r.apdg().xpx.SetKind(BorderLineStyle.Rgb, 8355711);
                r.apce(CellFlag.Font);
                return r;

        }
        // Any TokenKind4 value without a case, including values added to the enum later, returns
        // null. The style made above is then discarded.
        return null;
    }

    /// <summary>
    /// Despite its name, this sets the cell fill, not a border line. It sets a solid value kind,
    /// turns on CellFlag.Fill, and sets apbk to a theme colour with the given tint passed to
    /// Amount. A tint of 0 is passed for the plain Accent kinds.
    /// </summary>
    internal static void ApplyLineStyle(CellStyle2 style, int themeColor, double tint)
    {
        style.apce(ValueKind2.Solid);
        style.apce(CellFlag.Fill);
        style.apbk.SetKind(BorderLineStyle.Theme, themeColor);
        style.apbk.Amount(tint);
    }

    /// <summary>
    /// Copies three font values from source into style: xrg goes through xqy, xrd goes through xqp
    /// together with HorizontalAlignment3.Minor, and xra goes through another xqp overload. It then
    /// sets the font colour to the given theme index and flags CellFlag.Font. CreateCellStyle
    /// always passes the workbook template F as source.
    /// </summary>
    internal static void ApplyStyleFrom(CellStyle2 style, CellStyle2 source, int themeColor)
    {
    
        style.apdg().xqy(source.apdg().xrg());
        style.apdg().xqp(source.apdg().xrd(), HorizontalAlignment3.Minor);
        style.apdg().xqp(source.apdg().xra());
        style.apdg().xpx.SetKind(BorderLineStyle.Theme, themeColor);
        style.apce(CellFlag.Font);
    }
    /// <summary>
    /// The constructor does nothing, because every member of this class is static.
    /// </summary>
    public StyleFactory()
    {
    }
}
