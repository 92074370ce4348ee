/*
 * Parses a number-format string in the style of spreadsheet cell formats into an ordered list of
 * ItemGroup tokens, such as literals, digit placeholders, currency, fractions, colors and date and
 * time parts, and records the format's overall category in State. ParseFormat walks the format one
 * character at a time. The static scanners find where each run ends and report counts, and each
 * case builds a group whose Items rows carry widths or counts as invariant strings. Later
 * characters such as '.', 'E', '_' or plain text can extend or retype the most recent token
 * instead of starting a new one. SetError and AppendLevelRows then annotate the same instance
 * after parsing.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class RecordParser
{
    /// <summary>
    /// Holds the source argument of the last ParseFormat call, or the error position as text once
    /// SetError has run.
    /// </summary>
    internal string Source;

    /// <summary>
    /// Set only by SetError; ParseFormat never clears it.
    /// </summary>
    internal bool HasError;

    internal int Position;

    /// <summary>
    /// Starts as None. Digits, '@', 'h', 's' and minute runs set it only while it is still None,
    /// whereas '$', '%', '?', 'd', 'y' and month runs overwrite it.
    /// </summary>
    internal ItemKind2 State;

    /// <summary>
    /// Receives one row per "[h]" section and is never cleared by ParseFormat.
    /// </summary>
    internal ArrayList HeadingRows;

    /// <summary>
    /// Tokens in format order; replaced at the start of each ParseFormat, and AppendLevelRows adds
    /// further tokens at the end.
    /// </summary>
    internal ArrayList Tokens;

    internal static string[] EmptyRow;

    internal bool Completed;

    internal RecordParser()
    {
        this.State = ItemKind2.None;
        this.Tokens = new ArrayList();
        this.HeadingRows = new ArrayList();
    }

    /// <summary>
    /// Searches from the position after start for the first character equal to target or whose code
    /// is 32 below it, so an uppercase ASCII letter matches a lowercase target. Returns
    /// chars.Length when nothing matches.
    /// </summary>
    internal static int IndexOfCharIgnoreCase(char[] chars, char target, int start)
    {
        start++;
        while (start < chars.Length)
        {
            char c = chars[start];
            if (c == target || c + 32 == target)
            {
                return start;
            }
            start++;
        }
        return start;
    }

    /// <summary>
    /// Returns the index of the first exact match strictly after start, or chars.Length when there
    /// is none. Callers use that length both as "not found" and as a substring end.
    /// </summary>
    internal static int IndexOfChar(char[] chars, char target, int start)
    {
        start++;
        while (start < chars.Length)
        {
            if (chars[start] == target)
            {
                return start;
            }
            start++;
        }
        return start;
    }

    /// <summary>
    /// Skips the run of target characters that begins just after start and returns the first index
    /// past it. For "ss.00" with start at the '.' (index 2) and target '0', it returns 5.
    /// </summary>
    internal static int IndexOfCharSkip(char[] chars, char target, int start)
    {
        start++;
        while (start < chars.Length && chars[start] == target)
        {
            start++;
        }
        return start;
    }

    /// <summary>
    /// Measures a letter run: the character at start always counts as part of the run, following
    /// characters equal to target or its uppercase form are skipped, and the first other index is
    /// returned. For "Dddd" from 0 it returns 4, so end minus start is the run length.
    /// </summary>
    internal static int IndexOfCharAnyCase(char[] chars, char target, int start)
    {
        start++;
        while (start < chars.Length)
        {
            char c = chars[start];
            if (c != target && c + 32 != target)
            {
                return start;
            }
            start++;
        }
        return start;
    }

    /// <summary>
    /// Reads a placeholder run starting at index itself, counting '#' and '0' as digits, '0' also
    /// as a zero, and ',' as a thousands flag. It stops on '.' with hasDecimal set and returns that
    /// index. For "#,##0.00" it gives digitCount 4, zeroCount 1, hasThousands true and returns 5.
    /// The counters are incremented and never reset.
    /// </summary>
    internal static int ScanNumericField(char[] chars, int index, ref bool hasThousands, ref bool hasDecimal, ref int zeroCount, ref int digitCount)
    {
        while (index < chars.Length)
        {
            char c = chars[index];
            if (c == '#')
            {
                digitCount++;
            }
            else
            {
                switch (c)
                {
                    case ',':
                        hasThousands = true;
                        break;
                    case '.':
                        hasDecimal = true;
                        return index;
                    case '0':
                        zeroCount++;
                        digitCount++;
                        break;
                    default:
                        return index;
                }
            }
            index++;
        }
        return index;
    }

    /// <summary>
    /// Counts '#' and '0' from index onward, clears optional on any '0', and returns the index of
    /// the first other character.
    /// </summary>
    internal static int ScanDigits(char[] chars, int index, ref int digitCount, ref bool optional)
    {
        while (index < chars.Length)
        {
            char c = chars[index];
            if (c == '#')
            {
                digitCount++;
            }
            else if (c == '0')
            {
                digitCount++;
                optional = false;
            }
            else
            {
                return index;
            }
            index++;
        }
        return index;
    }

    /// <summary>
    /// Counts digit placeholders while stepping over '+' and '-' anywhere in the run, so scanning
    /// "+00" after an 'E' counts 2.
    /// </summary>
    internal static int ScanSign(char[] chars, int index, ref int digitCount)
    {
        while (index < chars.Length)
        {
            char c = chars[index];
            if (c == '#' || c == '0')
            {
                digitCount++;
            }
            else if (c != '+' && c != '-')
            {
                return index;
            }
            index++;
        }
        return index;
    }

    /// <summary>
    /// Leaves State and HeadingRows as they were, so a second call on the same instance starts from
    /// the previous category and adds to earlier heading rows. Each case leaves index on the last
    /// character it consumed, because the loop increments it at the bottom.
    /// </summary>
    internal void ParseFormat(string source, int position, string format)
    {
        this.Tokens = new ArrayList();
        this.Source = source;
        this.Position = position;
        char[] array = format.ToCharArray();
        // Holds the most recently created token, which the '.', 'E', '_' and default cases inspect
        // or extend.
        ItemGroup group = null;
        int end = -1;
        string text = null;
        int decimalDigits = 0;
        int zeroDigits = 0;
        // These counters are declared once per call, so later digit runs in the same format keep
        // adding to the earlier counts, and hasThousands stays set once any ',' was seen.
        int totalDigits = 0;
        bool hasThousands = false;
        bool optionalDecimals = false;
        int index = 0;
        while (index < array.Length)
        {
            char c = array[index];
            switch (c)
            {
                case '"':
                    // The text between this quote and the next becomes one literal token. If there
                    // is no closing quote, end is the format length and the rest of the format is
                    // taken.
                    end = RecordParser.IndexOfChar(array, c, index);
                    group = new ItemGroup(ElementKind2.Literal, format.Substring(index + 1, end - index - 1));
                    this.Tokens.Add(group);
                    index = end;
                    break;
                case '#':
                case '0':
                    {
                        bool hasDecimal = false;
                        if (this.State == ItemKind2.None)
                        {
                            this.State = ItemKind2.Number;
                        }
                        // The scanner stops on '.', so index = end - 1 makes the next pass land on
                        // the '.' and append the decimal row to this same group.
                        end = RecordParser.ScanNumericField(array, index, ref hasThousands, ref hasDecimal, ref zeroDigits, ref totalDigits);
                        group = new ItemGroup(ElementKind2.Digits, null);
                        this.Tokens.Add(group);
                        group.Items.Add(new string[]
                        {
                            "",
                            SpreadsheetTextHelper.IntToInvariantString(zeroDigits)
                        });
                        if (hasThousands)
                        {
                            group.Items.Add(new string[]
                            {
                                "",
                                ""
                            });
                        }
                        // When no decimal point follows, an extra row is inserted at the front,
                        // which moves the zero-count row to position 1.
                        if (!hasDecimal)
                        {
                            group.Items.Insert(0, new string[]
                            {
                                "",
                                ""
                            });
                        }
                        index = end - 1;
                        break;
                    }
                case '$':
                case '\u20ac':
                case '\uffe1':
                case '\uffe5':
                    group = new ItemGroup(ElementKind2.Currency, c.ToString());
                    this.Tokens.Add(group);
                    this.State = ItemKind2.Currency;
                    break;
                case '%':
                    this.State = ItemKind2.Percentage;
                    group = new ItemGroup(ElementKind2.Literal, "%");
                    this.Tokens.Add(group);
                    break;
                // '*' emits nothing itself; the character after it is processed as an ordinary
                // character on the next pass.
                case '*':
                    break;
                case '.':
                    if (this.State == ItemKind2.None)
                    {
                        this.State = ItemKind2.Number;
                    }
                    // In date or time formats a '.' becomes a literal token and no decimal scan is
                    // done.
                    if (this.State == ItemKind2.Date || this.State == ItemKind2.Time)
                    {
                        group = new ItemGroup(ElementKind2.Literal, "");
                        this.Tokens.Add(group);
                        break;
                    }
                    end = RecordParser.ScanDigits(array, index + 1, ref decimalDigits, ref optionalDecimals);
                    // The decimal row attaches to whatever token came last. Only when no token
                    // exists yet, as in ".00", is a new digit group made with a leading row.
                    if (group == null)
                    {
                        group = new ItemGroup(ElementKind2.Digits, null);
                        this.Tokens.Add(group);
                        group.Items.Add(new string[]
                        {
                            "",
                            ""
                        });
                    }
                    group.Items.Add(new string[]
                    {
                        "",
                        SpreadsheetTextHelper.IntToInvariantString(decimalDigits)
                    });
                    index = end - 1;
                    break;
                case '?':
                    end = RecordParser.IndexOfChar(array, '/', index);
                    // Without a '/' after the '?', the '?' produces no token and parsing continues
                    // with the next character.
                    if (end >= array.Length)
                    {
                        break;
                    }
                    this.State = ItemKind2.Number;
                    group = new ItemGroup(ElementKind2.Fraction, null);
                    // The first width is the distance from the first '?' to the '/', which is 2
                    // for "??/??". The second is the distance from the '/' to the first non-'?'
                    // after it.
                    group.Items.Add(new string[]
                    {
                        "",
                        SpreadsheetTextHelper.IntToInvariantString(end - index)
                    });
                    index = end;
                    end = RecordParser.IndexOfCharSkip(array, '?', end);
                    group.Items.Add(new string[]
                    {
                        "",
                        SpreadsheetTextHelper.IntToInvariantString(end - index)
                    });
                    this.Tokens.Add(group);
                    index = end - 1;
                    break;
                case '@':
                    if (this.State == ItemKind2.None)
                    {
                        this.State = ItemKind2.Text;
                    }
                    group = new ItemGroup(ElementKind2.Text, null);
                    this.Tokens.Add(group);
                    break;
                case 'A':
                case 'a':
                    // Adding 4 plus the loop increment skips five characters, the length of
                    // "AM/PM". Any other 'a' becomes a one-character literal that is not merged
                    // with its neighbours.
                    if (index != array.Length - 1 && (array[index + 1] == 'M' || array[index + 1] == 'm'))
                    {
                        group = new ItemGroup(ElementKind2.AmPm, null);
                        this.Tokens.Add(group);
                        index += 4;
                    }
                    else
                    {
                        group = new ItemGroup(ElementKind2.Literal, c.ToString());
                        this.Tokens.Add(group);
                    }
                    break;
                case 'D':
                case 'd':
                    end = RecordParser.IndexOfCharAnyCase(array, 'd', index);
                    this.State = ItemKind2.Date;
                    // A run of exactly four gives a day-name token and every other length a day
                    // token. A run of two or more adds the shared EmptyRow, so "d" has no rows
                    // while "dd", "ddd" and "dddd" have one.
                    if (end - index != 4)
                    {
                        group = new ItemGroup(ElementKind2.Day, null);
                    }
                    else
                    {
                        group = new ItemGroup(ElementKind2.DayName, null);
                    }
                    if (end - index >= 2)
                    {
                        group.Items.Add(RecordParser.EmptyRow);
                    }
                    this.Tokens.Add(group);
                    index = end - 1;
                    break;
                case 'E':
                case 'e':
                    // Retypes the preceding token, normally the digit group, as Exponent and adds
                    // a row with the digit count after the sign; for "0.00E+00" that count is 2.
                    if (group != null)
                    {
                        group.Owner = ElementKind2.Exponent;
                        int exponentDigits = 0;
                        end = RecordParser.ScanSign(array, index + 1, ref exponentDigits);
                        group.Items.Add(new string[]
                        {
                            "",
                            SpreadsheetTextHelper.IntToInvariantString(exponentDigits)
                        });
                    }
                    else
                    {
                        group = new ItemGroup(ElementKind2.Literal, c.ToString());
                        this.Tokens.Add(group);
                    }
                    // When any '#' placeholder was counted, so the totals differ, the first row
                    // that passes the first-element check is removed and a row carrying
                    // totalDigits is appended at the end of the list.
                    if (totalDigits != zeroDigits)
                    {
                        for (int k = 0; k < group.Items.Count; k++)
                        {
                            string[] row = (string[])group.Items[k];
                            if (row[0] == "")
                            {
                                group.Items.RemoveAt(k);
                                group.Items.Add(new string[]
                                {
                                    "",
                                    SpreadsheetTextHelper.IntToInvariantString(totalDigits)
                                });
                                break;
                            }
                        }
                    }
                    index = end - 1;
                    break;
                case 'H':
                case 'h':
                    end = RecordParser.IndexOfCharAnyCase(array, 'h', index);
                    group = new ItemGroup(ElementKind2.Hour, null);
                    if (this.State == ItemKind2.None)
                    {
                        this.State = ItemKind2.Time;
                    }
                    if (end - index >= 2)
                    {
                        group.Items.Add(RecordParser.EmptyRow);
                    }
                    this.Tokens.Add(group);
                    index = end - 1;
                    break;
                case 'M':
                case 'm':
                    end = RecordParser.IndexOfCharAnyCase(array, 'm', index);
                    // An m-run counts as minutes when a ':' directly follows or precedes it, or
                    // when the format is already in the Time state. So "h:mm" and "mm:ss" give
                    // minutes, while "mmm" alone gives a month.
                    if ((end < array.Length && array[end] == ':') || (index != 0 && array[index - 1] == ':') || this.State == ItemKind2.Time)
                    {
                        if (this.State == ItemKind2.None)
                        {
                            this.State = ItemKind2.Time;
                        }
                        group = new ItemGroup(ElementKind2.Minute, null);
                        if (end - index >= 2)
                        {
                            group.Items.Add(RecordParser.EmptyRow);
                        }
                        this.Tokens.Add(group);
                    }
                    else
                    {
                        this.State = ItemKind2.Date;
                        group = new ItemGroup(ElementKind2.Month, null);
                        // Month rows depend on run length: 1 gives none, 2 the shared EmptyRow, 3
                        // and 5 one new row, and 4 or 6 and more a new row followed by EmptyRow.
                        switch (end - index)
                        {
                            case 1:
                                break;
                            case 2:
                                group.Items.Add(RecordParser.EmptyRow);
                                break;
                            case 3:
                                group.Items.Add(new string[]
                                {
                                    "",
                                    ""
                                });
                                break;
                            case 5:
                                group.Items.Add(new string[]
                                {
                                    "",
                                    ""
                                });
                                break;
                            default:
                                group.Items.Add(new string[]
                                {
                                    "",
                                    ""
                                });
                                group.Items.Add(RecordParser.EmptyRow);
                                break;
                        }
                        this.Tokens.Add(group);
                    }
                    index = end - 1;
                    break;
                case 'S':
                case 's':
                    end = RecordParser.IndexOfCharAnyCase(array, 's', index);
                    group = new ItemGroup(ElementKind2.Second, null);
                    if (this.State == ItemKind2.None)
                    {
                        this.State = ItemKind2.Time;
                    }
                    if (end - index >= 2)
                    {
                        group.Items.Add(RecordParser.EmptyRow);
                    }
                    index = end;
                    // A '.' right after the seconds is consumed here together with the zeros after
                    // it. "ss.00" adds a row of 2, and the loop resumes after the last zero, so
                    // the '.' case never sees that point.
                    if (end != array.Length && array[end] == '.')
                    {
                        end = RecordParser.IndexOfCharSkip(array, '0', index);
                        group.Items.Add(new string[]
                        {
                            "",
                            SpreadsheetTextHelper.IntToInvariantString(end - index - 1)
                        });
                    }
                    this.Tokens.Add(group);
                    index = end - 1;
                    break;
                case 'Y':
                case 'y':
                    end = RecordParser.IndexOfCharAnyCase(array, 'y', index);
                    this.State = ItemKind2.Date;
                    group = new ItemGroup(ElementKind2.Year, null);
                    // Only a run longer than two adds a row, so "yy" has none and "yyyy" has one.
                    if (end - index > 2)
                    {
                        group.Items.Add(RecordParser.EmptyRow);
                    }
                    this.Tokens.Add(group);
                    index = end - 1;
                    break;
                case '[':
                    // Without a ']', end is the format length and the rest of the format becomes
                    // the bracket text.
                    end = RecordParser.IndexOfChar(array, ']', index);
                    text = format.Substring(index + 1, end - index - 1);
                    // "[h]" adds a row to HeadingRows as well as an hour token, and leaves State
                    // untouched.
                    if (text.Length == 1 && (text[0] == 'H' || text[0] == 'h'))
                    {
                        this.HeadingRows.Add(new string[]
                        {
                            "",
                            ""
                        });
                        group = new ItemGroup(ElementKind2.Hour, null);
                        this.Tokens.Add(group);
                    }
                    else if (text[0] != '$' && FormulaParser4.IsKnownFunctionName(text.ToLower()))
                    {
                        Color color = Color.FromName(text);
                        if (!color.IsEmpty)
                        {
                            group = new ItemGroup(ElementKind2.Color, null);
                            group.Items.Add(new string[]
                            {
                                "",
                                SpreadsheetTextHelper.ColorToHexPrefixed(color)
                            });
                            this.Tokens.Add(group);
                        }
                    }
                    // Setting index to end consumes the ']' along with the bracket contents.
                    index = end;
                    break;
                case '\\':
                    // The next character is escaped and always becomes a new literal token. A
                    // trailing backslash emits nothing.
                    index++;
                    if (index < format.Length)
                    {
                        group = new ItemGroup(ElementKind2.Literal, string.Concat(format[index]));
                        this.Tokens.Add(group);
                    }
                    break;
                case '_':
                    // The character after '_' is consumed and not output; the step then extends
                    // the previous literal or creates a new one.
                    index++;
                    if (group != null && group.Owner == ElementKind2.Literal)
                    {
                        group.Key = group.Key + "";
                    }
                    else
                    {
                        group = new ItemGroup(ElementKind2.Literal, "");
                        this.Tokens.Add(group);
                    }
                    break;
                default:
                    // Plain characters merge into the previous literal token, including one made
                    // by a quoted string or '%', so " kg" yields a single token.
                    if (group != null && group.Owner == ElementKind2.Literal)
                    {
                        group.Key = group.Key + c;
                    }
                    else
                    {
                        group = new ItemGroup(ElementKind2.Literal, c.ToString());
                        this.Tokens.Add(group);
                    }
                    break;
            }
            index++;
        }
    }

    /// <summary>
    /// Marks the parser as failed and overwrites Source with text made from position, so the
    /// earlier source string is no longer held.
    /// </summary>
    internal void SetError(int position)
    {
        this.HasError = true;
        this.Position = position;
        this.Source = "" + position;
    }

    internal void AppendLevelRows(int level)
    {
        // Completed is set before the range check, so it becomes true even when level is outside
        // 2..4 and nothing is appended.
        this.Completed = true;
        string text = "";
        string text2 = "";
        if (level < 2 || level > 4)
        {
            return;
        }
        // Appends level - 1 Level tokens after whatever ParseFormat produced. Level 3 adds two,
        // whose second rows are built from Position and the loop indexes 0 and 1.
        for (int i = 0; i < level - 1; i++)
        {
            ItemGroup group = new ItemGroup(ElementKind2.Level, null);
            group.Items.Add(new string[]
            {
                text,
                ""
            });
            group.Items.Add(new string[]
            {
                text2,
                string.Concat(new object[]
                {
                    "",
                    this.Position,
                    "",
                    i
                })
            });
            this.Tokens.Add(group);
        }
    }

    /// <summary>
    /// Returns null whatever HasError holds.
    /// </summary>
    internal string GetMessage()
    {
        return null;
    }

    /// <summary>
    /// EmptyRow is created once, and the same array instance is added to many groups, so writing to
    /// that row changes it in every group that holds it.
    /// </summary>
    static RecordParser()
    {
        RecordParser.EmptyRow = new string[]
        {
            "",
            ""
        };
    }
}
