/*
 * Turns a spreadsheet-style number format string into a list of FormatPatternToken objects and
 * sorts the format into a BorderStyle9 category such as Number, Currency, Percent, Date, Time or
 * Text. ParseFormula reads the characters once and switches on each one. The static scan helpers
 * find where a run of placeholders, repeated letters or quoted text ends and return the index just
 * past it, so the loop sets pos to one less, because it adds one at the bottom. The local `token`
 * keeps the last token made, so later characters such as '.', 'E' or plain text can extend it.
 * BuildRows later appends Section tokens, and SetReference rewrites the label and index.
 */
using System.Collections;
using System.Drawing;

internal partial class FormulaParser
{
    /// <summary>
    /// Set by ParseFormula, or rewritten by SetReference to "=" followed by the index.
    /// </summary>
    internal string Label;
    /// <summary>
    /// Set to true only by SetReference.
    /// </summary>
    internal bool IsFlagged;
    internal int Index;
    /// <summary>
    /// Starts as General and only ParseFormula changes it; nothing resets it, so a second parse on
    /// the same instance starts from the previous category.
    /// </summary>
    internal BorderStyle9 State;
    /// <summary>
    /// Receives one blank row for each "[h]" elapsed-hours bracket found while parsing.
    /// </summary>
    internal ArrayList Rows;
    internal ArrayList Tokens;
    /// <summary>
    /// One shared two-element array is added by reference to many tokens, so changing its contents
    /// would change every token holding it.
    /// </summary>
    internal static string[] BlankRow;
    /// <summary>
    /// Set by BuildRows, even when the count it gets adds no tokens.
    /// </summary>
    internal bool IsPrepared;

    /// <summary>
    /// Label stays null until ParseFormula or SetReference runs.
    /// </summary>
    internal FormulaParser()
    {
        this.State = BorderStyle9.General;
        this.Tokens = new ArrayList();
        this.Rows = new ArrayList();
    }

    /// <summary>
    /// Searches from start + 1 and returns the first index whose char equals value, or whose code
    /// plus 32 equals it, so 'D' (68) matches 'd' (100); returns chars.Length when nothing matches.
    /// </summary>
    internal static int FindCharIgnoreCase(char[] chars, char value, int start)
    {
        start++;
        while (start < chars.Length)
        {
            char c = chars[start];
            if (c == value || c + 32 == value)
            {
                return start;
            }
            start++;
        }
        return start;
    }

    /// <summary>
    /// Searches from start + 1 for an exact match and returns its index, or chars.Length if there
    /// is none; for "\"kg\"" from 0 it returns 3.
    /// </summary>
    internal static int FindChar(char[] chars, char value, int start)
    {
        start++;
        while (start < chars.Length && chars[start] != value)
        {
            start++;
        }
        return start;
    }

    /// <summary>
    /// Skips the run of value that follows start and returns the first index that differs; for
    /// "?/??x" from 1 it returns 4.
    /// </summary>
    internal static int FindCharOrEnd(char[] chars, char value, int start)
    {
        start++;
        while (start < chars.Length && chars[start] == value)
        {
            start++;
        }
        return start;
    }

    /// <summary>
    /// Skips the run that follows start where each char is value or its uppercase form; because the
    /// caller's pos is the first letter, end - pos is the run length, so "dddd" from 0 gives 4.
    /// </summary>
    internal static int ScanKeyword(char[] chars, char value, int start)
    {
        start++;
        while (start < chars.Length)
        {
            char c = chars[start];
            if (c != value && c + 32 != value)
            {
                return start;
            }
            start++;
        }
        return start;
    }

    /// <summary>
    /// Counts from start itself. '#' and '0' add to digitCount, '0' also adds to zeroCount, and ','
    /// marks thousands. It stops on '.', returning that index so the main loop handles the point
    /// next. For "#,##0.00" it gives digitCount 4, zeroCount 1 and returns 5. The ref counters are
    /// never reset by the caller, so they add up over every digit run in one format.
    /// </summary>
    internal static int ScanNumber(char[] chars, int start, ref bool hasThousands, ref bool hasDecimalPoint, ref int zeroCount, ref int digitCount)
    {
        while (start < chars.Length)
        {
            switch (chars[start])
            {
                case '#':
                    digitCount++;
                    break;
                case '0':
                    zeroCount++;
                    digitCount++;
                    break;
                case ',':
                    hasThousands = true;
                    break;
                case '.':
                    hasDecimalPoint = true;
                    return start;
                default:
                    return start;
            }
            start++;
        }
        return start;
    }

    /// <summary>
    /// Counts '#' and '0' until any other char; a '0' sets optional to false and nothing here sets
    /// it to true.
    /// </summary>
    internal static int ScanDigits(char[] chars, int start, ref int count, ref bool optional)
    {
        while (start < chars.Length)
        {
            char c = chars[start];
            if (c == '#')
            {
                count++;
            }
            else if (c == '0')
            {
                count++;
                optional = false;
            }
            else
            {
                return start;
            }
            start++;
        }
        return start;
    }

    /// <summary>
    /// Skips '+' and '-' and counts '#' and '0'; for "+00" it counts 2 and returns the index after
    /// the last zero.
    /// </summary>
    internal static int ScanSign(char[] chars, int start, ref int count)
    {
        while (start < chars.Length)
        {
            char c = chars[start];
            if (c == '#' || c == '0')
            {
                count++;
            }
            else if (c != '+' && c != '-')
            {
                return start;
            }
            start++;
        }
        return start;
    }

    internal void ParseFormula(string label, int index, string format)
    {
        // Only Tokens is replaced on each call; State and Rows carry over from earlier calls.
        this.Tokens = new ArrayList();
        this.Label = label;
        this.Index = index;
        char[] chars = format.ToCharArray();
        // Holds the last token created, which may be an earlier token of any type.
        FormatPatternToken token = null;
        int end = -1;
        string bracket = null;
        int decimalDigits = 0;
        int zeroCount = 0;
        int digitCount = 0;
        bool hasThousands = false;
        bool optionalDecimals = false;
        bool hasDecimalPoint = false;
        int pos = 0;
        while (pos < chars.Length)
        {
            char ch = chars[pos];
            switch (ch)
            {
                case '"':
                    // An unclosed quote makes FindChar return chars.Length, so the literal runs to
                    // the end of the format.
                    end = FindChar(chars, ch, pos);
                    // The text between the quotes becomes the literal; for "\"kg\"" pos 0 and end
                    // 3 give Substring(1, 2) = "kg".
                    token = new FormatPatternToken(TokenType.Literal, format.Substring(pos + 1, end - pos - 1));
                    this.Tokens.Add(token);
                    pos = end;
                    break;
                case '#':
                case '0':
                    // Cleared so that ScanNumber reports only whether this run stopped at a '.'.
                    hasDecimalPoint = false;
                    if (this.State == BorderStyle9.General)
                    {
                        this.State = BorderStyle9.Number;
                    }
                    end = ScanNumber(chars, pos, ref hasThousands, ref hasDecimalPoint, ref zeroCount, ref digitCount);
                    token = new FormatPatternToken(TokenType.Digits, null);
                    this.Tokens.Add(token);
                    // Rows are added in order: the zero count, then a blank row if a ',' was seen.
                    // A blank row goes in front when no '.' follows, so "0,000" yields [blank,
                    // text of 4, blank].
                    token.Values.Add(new string[] { "", NumberFormatter.ToText(zeroCount) });
                    if (hasThousands)
                    {
                        token.Values.Add(new string[] { "", "" });
                    }
                    if (!hasDecimalPoint)
                    {
                        token.Values.Insert(0, new string[] { "", "" });
                    }
                    pos = end - 1;
                    break;
                case '$':
                // Dollar, euro, fullwidth pound and fullwidth yen each become a Currency token
                // holding the symbol.
                case '\u20AC':
                case '\uFFE1':
                case '\uFFE5':
                    token = new FormatPatternToken(TokenType.Currency, ch.ToString());
                    this.Tokens.Add(token);
                    this.State = BorderStyle9.Currency;
                    break;
                case '%':
                    // Sets Percent whatever the earlier category was.
                    this.State = BorderStyle9.Percent;
                    token = new FormatPatternToken(TokenType.Literal, "");
                    this.Tokens.Add(token);
                    break;
                // The '*' alone is dropped; the char after it goes through the switch as usual.
                case '*':
                    break;
                case '.':
                    if (this.State == BorderStyle9.General)
                    {
                        this.State = BorderStyle9.Number;
                    }
                    // After a date or time part, a point only adds an empty literal; fractional
                    // seconds are read by the 's' case instead.
                    if (this.State == BorderStyle9.Date || this.State == BorderStyle9.Time)
                    {
                        token = new FormatPatternToken(TokenType.Literal, "");
                        this.Tokens.Add(token);
                        break;
                    }
                    // Counts the placeholders after the point. decimalDigits, like the other
                    // counters, is not reset between runs.
                    end = ScanDigits(chars, pos + 1, ref decimalDigits, ref optionalDecimals);
                    // The usual path reaches here with the Digits token from ScanNumber, so "0.00"
                    // adds the text of 2 to that token; a leading ".00" builds a fresh Digits
                    // token with a blank integer row.
                    if (token == null)
                    {
                        token = new FormatPatternToken(TokenType.Digits, null);
                        this.Tokens.Add(token);
                        token.Values.Add(new string[] { "", "" });
                    }
                    token.Values.Add(new string[] { "", NumberFormatter.ToText(decimalDigits) });
                    if (optionalDecimals)
                    {
                        token.Values.Add(new string[] { "", "" });
                    }
                    pos = end - 1;
                    break;
                case '?':
                    // The numerator width is the distance from the '?' to the '/'. The denominator
                    // width is measured from the '/' to the end of the '?' run after it. For
                    // "??/??" that gives 2, then 5 - 2 = 3. Without a '/', the '?' is dropped.
                    end = FindChar(chars, '/', pos);
                    if (end < chars.Length)
                    {
                        this.State = BorderStyle9.Number;
                        token = new FormatPatternToken(TokenType.Fraction, null);
                        token.Values.Add(new string[] { "", NumberFormatter.ToText(end - pos) });
                        pos = end;
                        end = FindCharOrEnd(chars, '?', end);
                        token.Values.Add(new string[] { "", NumberFormatter.ToText(end - pos) });
                        this.Tokens.Add(token);
                        pos = end - 1;
                    }
                    break;
                case '@':
                    if (this.State == BorderStyle9.General)
                    {
                        this.State = BorderStyle9.Text;
                    }
                    token = new FormatPatternToken(TokenType.Text, null);
                    this.Tokens.Add(token);
                    break;
                case 'A':
                case 'a':
                    // Only the second letter is checked. pos += 4 plus the loop's increment skips
                    // five chars, which covers "AM/PM".
                    if (pos != chars.Length - 1 && (chars[pos + 1] == 'M' || chars[pos + 1] == 'm'))
                    {
                        token = new FormatPatternToken(TokenType.AmPm, null);
                        this.Tokens.Add(token);
                        pos += 4;
                    }
                    else
                    {
                        token = new FormatPatternToken(TokenType.Literal, ch.ToString());
                        this.Tokens.Add(token);
                    }
                    break;
                case 'D':
                case 'd':
                    end = ScanKeyword(chars, 'd', pos);
                    this.State = BorderStyle9.Date;
                    // Exactly four d's give DayName and any other run gives Day; runs of two or
                    // more also get BlankRow, so "ddd" is a Day with BlankRow.
                    if (end - pos == 4)
                    {
                        token = new FormatPatternToken(TokenType.DayName, null);
                    }
                    else
                    {
                        token = new FormatPatternToken(TokenType.Day, null);
                    }
                    if (end - pos >= 2)
                    {
                        token.Values.Add(BlankRow);
                    }
                    this.Tokens.Add(token);
                    pos = end - 1;
                    break;
                case 'E':
                case 'e':
                    // Retypes whatever token came last, normally the Digits token, as Exponent and
                    // adds the exponent digit count read by ScanSign.
                    if (token != null)
                    {
                        token.Type = TokenType.Exponent;
                        int exponentDigits = 0;
                        end = ScanSign(chars, pos + 1, ref exponentDigits);
                        token.Values.Add(new string[] { "", NumberFormatter.ToText(exponentDigits) });
                    }
                    else
                    {
                        token = new FormatPatternToken(TokenType.Literal, ch.ToString());
                        this.Tokens.Add(token);
                    }
                    // When some integer placeholders were '#', the first row is removed and the
                    // full digit count is appended. Every row built here has an empty first
                    // element, so the first row is always the one moved. For "##0.0E+0", rows [1,
                    // 1, 1] become [1, 1, 3].
                    if (digitCount != zeroCount)
                    {
                        for (int i = 0; i < token.Values.Count; i++)
                        {
                            string[] row = (string[])token.Values[i];
                            if (row[0] == "")
                            {
                                token.Values.RemoveAt(i);
                                token.Values.Add(new string[] { "", NumberFormatter.ToText(digitCount) });
                                break;
                            }
                        }
                    }
                    pos = end - 1;
                    break;
                case 'H':
                case 'h':
                    end = ScanKeyword(chars, 'h', pos);
                    token = new FormatPatternToken(TokenType.Hour, null);
                    if (this.State == BorderStyle9.General)
                    {
                        this.State = BorderStyle9.Time;
                    }
                    if (end - pos >= 2)
                    {
                        token.Values.Add(BlankRow);
                    }
                    this.Tokens.Add(token);
                    pos = end - 1;
                    break;
                case 'M':
                case 'm':
                    end = ScanKeyword(chars, 'm', pos);
                    // A run of m's counts as minutes when a ':' follows it, a ':' comes just
                    // before it, or a time part was already seen. So "h:mm" means minutes and a
                    // leading "mm/dd" means month.
                    bool isMinute = (end < chars.Length && chars[end] == ':')
                        || (pos != 0 && chars[pos - 1] == ':')
                        || this.State == BorderStyle9.Time;
                    if (isMinute)
                    {
                        if (this.State == BorderStyle9.General)
                        {
                            this.State = BorderStyle9.Time;
                        }
                        token = new FormatPatternToken(TokenType.Minute, null);
                        if (end - pos >= 2)
                        {
                            token.Values.Add(BlankRow);
                        }
                        this.Tokens.Add(token);
                    }
                    else
                    {
                        this.State = BorderStyle9.Date;
                        token = new FormatPatternToken(TokenType.Month, null);
                        // The row count encodes the run length: 1 adds nothing, 2 adds BlankRow, 3
                        // and 5 add one new blank row, and 4 or longer runs other than 5 add a new
                        // blank row and BlankRow.
                        switch (end - pos)
                        {
                            case 1:
                                break;
                            case 2:
                                token.Values.Add(BlankRow);
                                break;
                            case 3:
                                token.Values.Add(new string[] { "", "" });
                                break;
                            case 5:
                                token.Values.Add(new string[] { "", "" });
                                break;
                            case 4:
                            default:
                                token.Values.Add(new string[] { "", "" });
                                token.Values.Add(BlankRow);
                                break;
                        }
                        this.Tokens.Add(token);
                    }
                    pos = end - 1;
                    break;
                case 'S':
                case 's':
                    end = ScanKeyword(chars, 's', pos);
                    token = new FormatPatternToken(TokenType.Second, null);
                    if (this.State == BorderStyle9.General)
                    {
                        this.State = BorderStyle9.Time;
                    }
                    if (end - pos >= 2)
                    {
                        token.Values.Add(BlankRow);
                    }
                    // pos moves to the first char after the s's so that a fractional part can be
                    // measured from the '.'.
                    pos = end;
                    if (end != chars.Length && chars[end] == '.')
                    {
                        // The number of zeros after the point is end - pos - 1; for "ss.000", pos
                        // is 2, end is 6 and the width is 3.
                        end = FindCharOrEnd(chars, '0', pos);
                        token.Values.Add(new string[] { "", NumberFormatter.ToText(end - pos - 1) });
                    }
                    this.Tokens.Add(token);
                    pos = end - 1;
                    break;
                case 'Y':
                case 'y':
                    end = ScanKeyword(chars, 'y', pos);
                    this.State = BorderStyle9.Date;
                    token = new FormatPatternToken(TokenType.Year, null);
                    // Only runs longer than two get BlankRow, so "yy" adds nothing and "yyyy" adds
                    // BlankRow.
                    if (end - pos > 2)
                    {
                        token.Values.Add(BlankRow);
                    }
                    this.Tokens.Add(token);
                    pos = end - 1;
                    break;
                case '[':
                    end = FindChar(chars, ']', pos);
                    bracket = format.Substring(pos + 1, end - pos - 1);
                    // A one-letter "[h]" or "[H]" adds an Hour token and also a row to Rows.
                    if (bracket.Length == 1 && (bracket[0] == 'H' || bracket[0] == 'h'))
                    {
                        this.Rows.Add(new string[] { "", "" });
                        token = new FormatPatternToken(TokenType.Hour, null);
                        this.Tokens.Add(token);
                    }
                    else if (bracket[0] != '$' && FormulaConverter.IsKnownName(bracket.ToLower()))
                    {
                        Color color = Color.FromName(bracket);
                        if (!color.IsEmpty)
                        {
                            token = new FormatPatternToken(TokenType.Color, null);
                            token.Values.Add(new string[] { "", NumberFormatter.ToText(color) });
                            this.Tokens.Add(token);
                        }
                    }
                    pos = end;
                    break;
                // The escaped char becomes its own literal token and is never merged with a nearby
                // literal; a trailing backslash is dropped.
                case '\\':
                    pos++;
                    if (pos < format.Length)
                    {
                        token = new FormatPatternToken(TokenType.Literal, format[pos].ToString());
                        this.Tokens.Add(token);
                    }
                    break;
                case '_':
                    // The char after '_' is skipped, so it never reaches the output.
                    pos++;
                    if (token != null && token.Type == TokenType.Literal)
                    {
                        token.Text = token.Text + "";
                    }
                    else
                    {
                        token = new FormatPatternToken(TokenType.Literal, "");
                        this.Tokens.Add(token);
                    }
                    break;
                default:
                    // Runs of plain characters join the previous literal, which may also be a
                    // quoted literal, so "\"kg\"x" extends "kg" to "kgx".
                    if (token != null && token.Type == TokenType.Literal)
                    {
                        token.Text = token.Text + ch;
                    }
                    else
                    {
                        token = new FormatPatternToken(TokenType.Literal, ch.ToString());
                        this.Tokens.Add(token);
                    }
                    break;
            }
            pos++;
        }
    }

    /// <summary>
    /// Leaves Tokens unchanged; index 3 gives the label "=3".
    /// </summary>
    internal void SetReference(int index)
    {
        this.IsFlagged = true;
        this.Index = index;
        this.Label = "=" + index;
    }

    /// <summary>
    /// Counts 2, 3 and 4 add 1, 2 and 3 Section tokens. Any other count returns after only setting
    /// IsPrepared. The second row of each section holds Index followed by the loop counter, so
    /// Index 5 with count 3 gives "50" and "51".
    /// </summary>
    internal void BuildRows(int count)
    {
        this.IsPrepared = true;
        string text = "";
        string str = "";
        int parts;
        switch (count)
        {
            case 2:
                parts = 1;
                break;
            case 3:
                parts = 2;
                break;
            case 4:
                parts = 3;
                break;
            default:
                return;
        }
        for (int i = 0; i < parts; i++)
        {
            FormatPatternToken token = new FormatPatternToken(TokenType.Section, null);
            token.Values.Add(new string[] { text, "" });
            token.Values.Add(new string[] { str, "" + this.Index + "" + i });
            this.Tokens.Add(token);
        }
    }

    internal string GetText()
    {
        return null;
    }

    /// <summary>
    /// Builds the shared BlankRow once, before any parsing uses it.
    /// </summary>
    static FormulaParser()
    {
        FormulaParser.BlankRow = new string[]
        {
            "",
            ""
        };
    }
}
