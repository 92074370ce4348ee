internal partial class sprᮦ {
    /// <summary>
    /// Computes the remainder with the sign of the divisor. Both arguments are evaluated first, and
    /// each is converted through bbc.ᜁ with the culture-like value from mpo.ᜧ().mcx(). A non-double
    /// conversion result is returned as it is, and an exactly zero divisor gives bfg.ᜀ.
    /// </summary>
    private object ᝰ(wt node, abs context)  // Mod
    {
        int key = 6;
        // Exactly two arguments are required, and the count is checked before anything is
        // evaluated; any other count throws with a message built from the context.
        if (node.ᜃ() == null || node.ᜃ().Count != 2)
        {
            throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.ᝀ());
        }

        wt argument = (wt) node.ᜃ()[0];
        object number = ឫ(argument, context);
        argument = (wt) node.ᜃ()[1];
        object divisor = ឫ(argument, context);
        // The divisor is tested before the number, so when both evaluate to null the result is
        // bfg.ᜀ rather than 0.
        if (divisor == null)
        {
            return bfg.ᜀ;
        }

        if (number == null)
        {
            return 0d;
        }

        number = bbc.ᜁ(number, mpo.ᜧ().mcx());
        divisor = bbc.ᜁ(divisor, mpo.ᜧ().mcx());
        // The number is checked first, so if both conversions fail, the number's conversion result
        // is the one returned.
        if (!(number is double))
        {
            return number;
        }

        if (!(divisor is double))
        {
            return divisor;
        }

        double dividendValue = (double) number;
        double divisorValue = (double) divisor;
        // No nonzero double has a magnitude below double.Epsilon, so this test and the one below
        // match only zero (either sign); NaN does not match.
        if (System.Math.Abs(divisorValue) < double.Epsilon)
        {
            return bfg.ᜀ;
        }

        if (System.Math.Abs(dividendValue) < double.Epsilon)
        {
            return 0d;
        }

        double result = dividendValue % divisorValue;
        // C# % keeps the dividend's sign, so it is shifted by the divisor when the signs differ:
        // -7 mod 3 gives -1 + 3 = 2, and 7 mod -3 gives 1 + -3 = -2; a zero remainder is left as
        // 0.
        if (result != 0d && System.Math.Sign(dividendValue) != System.Math.Sign(divisorValue))
        {
            result += divisorValue;
        }

        return result;
    }

    /// <summary>
    /// Rounds the first argument to the nearest multiple of the second. Each argument is returned
    /// at once if its conversion yields bfg, and the number is converted before the multiple is
    /// even evaluated.
    /// </summary>
    private object ᝯ(wt node, abs context)  // MRound
    {
        int key = 8;
        if (node.ᜃ() == null || node.ᜃ().Count != 2)
        {
            throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.ᝀ());
        }

        wt argument = (wt) node.ᜃ()[0];
        object number = ឫ(argument, context);
        number = bbc.ᜁ(number, mpo.ᜧ().mcx());
        if (number is bfg)
        {
            return number;
        }

        argument = (wt) node.ᜃ()[1];
        object multiple = bbc.ᜁ(ឫ(argument, context), mpo.ᜧ().mcx());
        if (multiple is bfg)
        {
            return multiple;
        }

        double numberValue = (double) number;
        double multipleValue = (double) multiple;
        // A zero on either side returns 0 before the sign test, so MRound(5, 0) is 0 rather than
        // an error.
        if (numberValue == 0d || multipleValue == 0d)
        {
            return 0d;
        }

        // A negative product means the signs differ, and that case returns bfg.ᜅ.
        if (numberValue * multipleValue < 0d)
        {
            return bfg.ᜅ;
        }

        // The quotient is positive here, so adding 0.5 and truncating rounds halves up in
        // magnitude: 10 and 3 give 3.83 → 3 → 9, and -7.5 and -5 give 1.5 + 0.5 = 2 → -10.
        int count = (int) (numberValue / multipleValue + 0.5);
        return multipleValue * count;
    }

    /// <summary>
    /// Builds a new sprᰞ over this instance and mpo on every call and hands the node and context to
    /// its ᜀ method.
    /// </summary>
    private object ᝮ(wt node, abs context)
    {
        sprᰞ evaluator = new sprᰞ(this, mpo);
        return evaluator.ᜀ(node, context);
    }

    /// <summary>
    /// Returns a length measure: the string's character count, or bbd.ᜂ of the text when inBytes is
    /// set. A null argument counts as 0 and a bfg value is passed through.
    /// </summary>
    private object ᜈ(wt node, abs context, bool inBytes)  // Len
    {
        int key = 14;
        if (node.ᜃ() == null || node.ᜃ().Count != 1)
        {
            throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.ᝀ());
        }

        object value = ឫ((wt) node.ᜃ()[0], context);
        if (value == null)
        {
            return 0d;
        }

        if (value is bfg)
        {
            return value;
        }

        // An array result is treated as an array of row arrays and yields a jagged array of the
        // same shape, with each cell measured through its ToString; a null row stays null in the
        // output and a null cell counts 0.
        if (value is System.Array)
        {
            System.Array rows = (System.Array) value;
            object[][] lengths = new object[rows.Length][];
            for (int row = 0; row < rows.Length; row++)
            {
                System.Array cells = (System.Array) rows.GetValue(row);
                if (cells == null)
                {
                    continue;
                }

                lengths[row] = new object[cells.Length];
                for (int column = 0; column < cells.Length; column++)
                {
                    object cell = cells.GetValue(column);
                    if (cell == null)
                    {
                        lengths[row][column] = 0d;
                    }
                    else if (!inBytes)
                    {
                        lengths[row][column] = (double) cell.ToString().Length;
                    }
                    else
                    {
                        lengths[row][column] = (double) bbd.ᜂ(cell.ToString());
                    }
                }
            }

            return lengths;
        }

        // A single DateTime is formatted by bpo.ᜀ with mpo's culture value before it is measured,
        // so its length is that of the formatted text.
        if (value is System.DateTime)
        {
            value = bpo.ᜀ((System.DateTime) value, mpo.ᜧ().mcx());
        }

        string text = value.ToString();
        if (!inBytes)
        {
            return (double) text.Length;
        }

        return (double) bbd.ᜂ(text);
    }

    /// <summary>
    /// Takes one or two arguments; with one it returns the first character, or the result of bbd.ᜁ
    /// on the whole text in byte mode. The source passes through bbc.ᜀ, while the length passes
    /// through bbc.ᜁ and then hr.ᜃ.
    /// </summary>
    private object ᜇ(wt node, abs context, bool inBytes)  // Left
    {
        int key = 6;
        if (node.ᜃ() == null || (node.ᜃ().Count != 1 && node.ᜃ().Count != 2))
        {
            throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.ᝀ());
        }

        int count = node.ᜃ().Count;
        if (count == 1)
        {
            object value = ឫ((wt) node.ᜃ()[0], context);
            value = bbc.ᜀ(value);
            if (value is bfg)
            {
                return value;
            }

            string text = value.ToString();
            if (inBytes)
            {
                return bbd.ᜁ(text);
            }

            // With no count, an empty string gives "" rather than a Substring failure.
            if (text.Length <= 0)
            {
                return "";
            }

            return text.Substring(0, 1);
        }

        object source = ឫ((wt) node.ᜃ()[0], context);
        source = bbc.ᜀ(source);
        if (source is bfg)
        {
            return source;
        }

        object length = ឫ((wt) node.ᜃ()[1], context);
        length = bbc.ᜁ(length, mpo.ᜧ().mcx());
        if (length is bfg)
        {
            return length;
        }

        string sourceText = source.ToString();
        int characters = (int) hr.ᜃ(length);
        // Byte mode hands the raw count straight to bbd.ᜁ, so the negative-count rule below
        // applies only to character mode.
        if (inBytes)
        {
            return bbd.ᜁ(sourceText, characters);
        }

        if (characters < 0)
        {
            return bfg.ᜈ;
        }

        // A count at or beyond the length returns the whole text: "abc" with 2 gives "ab", with 5
        // gives "abc".
        if (characters >= sourceText.Length)
        {
            return sourceText;
        }

        return sourceText.Substring(0, characters);
    }

    /// <summary>
    /// Mirrors Left, but takes characters from the end and uses bbd.ᜀ in byte mode; with one
    /// argument it returns the last character.
    /// </summary>
    private object ᜆ(wt node, abs context, bool inBytes)  // Right
    {
        int key = 14;
        if (node.ᜃ() == null || (node.ᜃ().Count != 1 && node.ᜃ().Count != 2))
        {
            throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.ᝀ());
        }

        int count = node.ᜃ().Count;
        if (count == 1)
        {
            object value = ឫ((wt) node.ᜃ()[0], context);
            value = bbc.ᜀ(value);
            if (value is bfg)
            {
                return value;
            }

            string text = value.ToString();
            if (inBytes)
            {
                return bbd.ᜀ(text);
            }

            if (text.Length <= 0)
            {
                return "";
            }

            return text.Substring(text.Length - 1, 1);
        }

        object source = ឫ((wt) node.ᜃ()[0], context);
        source = bbc.ᜀ(source);
        if (source is bfg)
        {
            return source;
        }

        // Unlike Left, the source is cast rather than turned into text with ToString, so it must
        // already be a string when it gets here.
        string sourceText = (string) source;
        object length = ឫ((wt) node.ᜃ()[1], context);
        length = bbc.ᜁ(length, mpo.ᜧ().mcx());
        if (length is bfg)
        {
            return length;
        }

        int characters = (int) hr.ᜃ(length);
        if (inBytes)
        {
            return bbd.ᜀ(sourceText, characters);
        }

        if (characters < 0)
        {
            return bfg.ᜈ;
        }

        if (characters >= sourceText.Length)
        {
            return sourceText;
        }

        // The start index is the length minus the count: "abcdef" with 2 gives Substring(4, 2),
        // which is "ef".
        return sourceText.Substring(sourceText.Length - characters, characters);
    }

    /// <summary>
    /// Extracts a run of characters using a 1-based start and a count. All three arguments are
    /// evaluated before any checks run, so a null start or length gives bfg.ᜈ even when the text is
    /// null.
    /// </summary>
    private object ᜅ(wt node, abs context, bool inBytes)  // Mid
    {
        int key = 15;
        if (node.ᜃ() == null || node.ᜃ().Count != 3)
        {
            throw new xl(bse.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.kch().ous().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + context.ᝀ());
        }

        object value = ឫ((wt) node.ᜃ()[0], context);
        object start = ឫ((wt) node.ᜃ()[1], context);
        object length = ឫ((wt) node.ᜃ()[2], context);
        if (start == null)
        {
            return bfg.ᜈ;
        }

        if (length == null)
        {
            return bfg.ᜈ;
        }

        if (value == null)
        {
            return "";
        }

        if (value is bfg)
        {
            return value;
        }

        string text;
        // A boolean value gets its text from RecordTableEnumerator.b rather than from ToString,
        // and the same applies to a boolean cell in the array branch.
        if (System.Type.GetTypeCode(value.GetType()) == System.TypeCode.Boolean)
        {
            if ((bool) value)
            {
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            }
            else
            {
                text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
            }
        }
        else if (value is System.Array)
        {
            System.Array rows = (System.Array) value;
            if (rows.Length > 1)
            {
                return bfg.ᜈ;
            }

            System.Array cells = (System.Array) rows.GetValue(0);
            if (cells.Length > 1)
            {
                return bfg.ᜈ;
            }

            object cell = cells.GetValue(0);
            if (cell == null)
            {
                return "";
            }

            if (cell is bool)
            {
                if ((bool) cell)
                {
                    text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                }
                else
                {
                    text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                }
            }
            else
            {
                text = cell.ToString();
            }
        }
        else
        {
            text = value.ToString();
        }

        start = bbc.ᜁ(start, mpo.ᜧ().mcx());
        if (!(start is double))
        {
            return start;
        }

        // The start is converted only after the text has been built, and it is made zero-based
        // here, so a start of 0 or below gives bfg.ᜈ.
        int offset = (int) hr.ᜃ(start) - 1;
        if (offset < 0)
        {
            return bfg.ᜈ;
        }

        length = bbc.ᜁ(length, mpo.ᜧ().mcx());
        if (!(length is double))
        {
            return length;
        }

        int count = (int) hr.ᜃ(length);
        if (inBytes)
        {
            // Byte mode gets the 1-based start back along with the raw count, before the count's
            // sign is checked.
            return bbd.ᜀ(text, offset + 1, count);
        }

        if (count < 0)
        {
            return bfg.ᜈ;
        }

        // The result is clamped at the end of the text: "abcdef" from 5 for 10 has offset 4 and 14
        // > 6, giving "ef"; from 7 for 2 it gives ""; from 2 for 3 it gives "bcd".
        if (offset >= text.Length)
        {
            return "";
        }

        if (count + offset > text.Length)
        {
            return text.Substring(offset);
        }

        return text.Substring(offset, count);
    }
}
