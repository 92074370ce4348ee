/*
 * Evaluates spreadsheet formula functions for modulo, rounding to a multiple, text length, and
 * left, right and middle substrings, each given a parsed node and an evaluation context. Each
 * method checks the argument count of node.ᜃ() and throws xm when it is wrong. It then evaluates
 * every argument through this.ឫ with the same context and returns a bfq value or other non-double
 * result unchanged. Numeric arguments pass through bbj.ᜁ with this.mrd.ᜧ().mem() before use, and
 * useBytes routes the text functions to bbl helpers instead of char counts.
 */
using System;

internal partial class sprᮤ
{
    // Methods
    private object CalculateMod(wu node, abp context)
    {
        // Exactly two arguments are required; the exception message joins context.kdx().owl().ᜮ()
        // and context.ᝀ() between text from RecordTableEnumerator.b.
        if (node.ᜃ() == null || node.ᜃ().Count != 2)
        {
            throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + context.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) + context.ᝀ());
        }
        object dividendValue = this.ឫ((wu) node.ᜃ()[0], context);
        object divisorValue = this.ឫ((wu) node.ᜃ()[1], context);
        // Nulls are checked before conversion and the divisor first, so when both arguments are
        // null the result is bfq.ᜀ rather than 0.0.
        if (divisorValue == null)
        {
            return bfq.ᜀ;
        }
        if (dividendValue == null)
        {
            return 0.0;
        }
        dividendValue = bbj.ᜁ(dividendValue, this.mrd.ᜧ().mem());
        divisorValue = bbj.ᜁ(divisorValue, this.mrd.ᜧ().mem());
        if (!(dividendValue is double))
        {
            return dividendValue;
        }
        if (!(divisorValue is double))
        {
            return divisorValue;
        }
        double dividend = (double) dividendValue;
        double divisor = (double) divisorValue;
        // No positive double is smaller than double.Epsilon, so this matches only a zero divisor
        // (including -0.0), as does the dividend test below.
        if (Math.Abs(divisor) < double.Epsilon)
        {
            return bfq.ᜀ;
        }
        if (Math.Abs(dividend) < double.Epsilon)
        {
            return 0.0;
        }
        double result = dividend % divisor;
        // C# % takes the sign of the dividend, so the divisor is added when the signs differ to
        // give the result the divisor's sign: -7 mod 3 gives -1 + 3 = 2, and 7 mod -3 gives 1 + -3
        // = -2.
        if (result != 0.0 && Math.Sign(dividend) != Math.Sign(divisor))
        {
            result += divisor;
        }
        return result;
    }

    private object CalculateMRound(wu node, abp context)
    {
        if (node.ᜃ() == null || node.ᜃ().Count != 2)
        {
            throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + context.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0) + context.ᝀ());
        }
        object numberValue = this.ឫ((wu) node.ᜃ()[0], context);
        numberValue = bbj.ᜁ(numberValue, this.mrd.ᜧ().mem());
        if (numberValue is bfq)
        {
            return numberValue;
        }
        object multipleValue = bbj.ᜁ(this.ឫ((wu) node.ᜃ()[1], context), this.mrd.ᜧ().mem());
        if (multipleValue is bfq)
        {
            return multipleValue;
        }
        double number = (double) numberValue;
        double multiple = (double) multipleValue;
        // Zero checks run before the sign test, so a zero number or zero multiple yields 0.0 even
        // when the other value is negative.
        if (number == 0.0)
        {
            return 0.0;
        }
        if (multiple == 0.0)
        {
            return 0.0;
        }
        // A positive product means number and multiple share a sign, so the quotient below is
        // positive and the int cast truncates it downward.
        if ((number * multiple) < 0.0)
        {
            return bfq.ᜅ;
        }
        // Adding 0.5 and truncating rounds half up: 7 and 3 give 2.83, so 2 and the result 6; 8
        // and 3 give 3.17, so 3 and the result 9; -7 and -3 give 6 negated, that is -6.
        int count = (int) ((number / multiple) + 0.5);
        return (multiple * ((double) count));
    }

    private object CalculateWithEvaluator(wu node, abp context)
    {
        // A new sprᰚ is built on each call from this instance and this.mrd, so no evaluator state
        // carries over between calls.
        sprᰚ evaluator = new sprᰚ(this, this.mrd);
        return evaluator.ᜀ(node, context);
    }

    private object CalculateLength(wu node, abp context, bool useBytes)
    {
        if (node.ᜃ() == null || node.ᜃ().Count != 1)
        {
            throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + context.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6) + context.ᝀ());
        }
        object value = this.ឫ((wu) node.ᜃ()[0], context);
        if (value == null)
        {
            return 0.0;
        }
        if (value is bfq)
        {
            return value;
        }
        // An array result is read as rows of rows, and the same shape is returned with each cell
        // replaced by its length; a null row leaves its slot in results null, and a null cell
        // counts as 0.0.
        if (value is Array)
        {
            Array rows = (Array) value;
            object[][] results = new object[rows.Length][];
            for (int i = 0; i < rows.Length; i++)
            {
                Array row = (Array) rows.GetValue(i);
                if (row == null)
                {
                    continue;
                }
                results[i] = new object[row.Length];
                for (int j = 0; j < row.Length; j++)
                {
                    value = row.GetValue(j);
                    if (value == null)
                    {
                        results[i][j] = 0.0;
                    }
                    else if (useBytes)
                    {
                        results[i][j] = (double) bbl.ᜂ(value.ToString());
                    }
                    else
                    {
                        results[i][j] = (double) value.ToString().Length;
                    }
                }
            }
            return results;
        }
        // A DateTime is turned into text through bpr.ᜀ with the same setting used for numbers, so
        // its length is measured on that text and not on DateTime.ToString.
        if (value is DateTime)
        {
            value = bpr.ᜀ((DateTime) value, this.mrd.ᜧ().mem());
        }
        string text = value.ToString();
        if (useBytes)
        {
            return (double) bbl.ᜂ(text);
        }
        return (double) text.Length;
    }

    private object CalculateLeft(wu node, abp context, bool useBytes)
    {
        if (node.ᜃ() == null || (node.ᜃ().Count != 1 && node.ᜃ().Count != 2))
        {
            throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + context.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + context.ᝀ());
        }
        int argumentCount = node.ᜃ().Count;
        // With one argument only the first character is returned, or "" for empty text; in byte
        // mode bbl.ᜁ gets the text without a count.
        if (argumentCount == 1)
        {
            object singleValue = this.ឫ((wu) node.ᜃ()[0], context);
            singleValue = bbj.ᜀ(singleValue);
            if (singleValue is bfq)
            {
                return singleValue;
            }
            string singleText = singleValue.ToString();
            if (useBytes)
            {
                return bbl.ᜁ(singleText);
            }
            if (singleText.Length <= 0)
            {
                return "";
            }
            return singleText.Substring(0, 1);
        }
        object textValue = this.ឫ((wu) node.ᜃ()[0], context);
        textValue = bbj.ᜀ(textValue);
        if (textValue is bfq)
        {
            return textValue;
        }
        object countValue = this.ឫ((wu) node.ᜃ()[1], context);
        countValue = bbj.ᜁ(countValue, this.mrd.ᜧ().mem());
        if (countValue is bfq)
        {
            return countValue;
        }
        string text = textValue.ToString();
        int count = (int) hs.ᜃ(countValue);
        // The byte branch runs before the negative-count check, so bbl.ᜁ receives negative counts
        // as they are.
        if (useBytes)
        {
            return bbl.ᜁ(text, count);
        }
        if (count < 0)
        {
            return bfq.ᜈ;
        }
        // A count at or past the end returns the whole text: "abcdef" with 3 gives "abc", with 10
        // gives "abcdef".
        if (count >= text.Length)
        {
            return text;
        }
        return text.Substring(0, count);
    }

    private object CalculateRight(wu node, abp context, bool useBytes)
    {
        if (node.ᜃ() == null || (node.ᜃ().Count != 1 && node.ᜃ().Count != 2))
        {
            throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + context.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3) + context.ᝀ());
        }
        int argumentCount = node.ᜃ().Count;
        // One argument returns just the last character, or "" when the text is empty.
        if (argumentCount == 1)
        {
            object singleValue = this.ឫ((wu) node.ᜃ()[0], context);
            singleValue = bbj.ᜀ(singleValue);
            if (singleValue is bfq)
            {
                return singleValue;
            }
            string singleText = singleValue.ToString();
            if (useBytes)
            {
                return bbl.ᜀ(singleText);
            }
            if (singleText.Length <= 0)
            {
                return "";
            }
            return singleText.Substring(singleText.Length - 1, 1);
        }
        object textValue = this.ឫ((wu) node.ᜃ()[0], context);
        textValue = bbj.ᜀ(textValue);
        if (textValue is bfq)
        {
            return textValue;
        }
        string text = (string) textValue;
        object countValue = this.ឫ((wu) node.ᜃ()[1], context);
        countValue = bbj.ᜁ(countValue, this.mrd.ᜧ().mem());
        if (countValue is bfq)
        {
            return countValue;
        }
        int count = (int) hs.ᜃ(countValue);
        if (useBytes)
        {
            return bbl.ᜀ(text, count);
        }
        if (count < 0)
        {
            return bfq.ᜈ;
        }
        if (count >= text.Length)
        {
            return text;
        }
        // The substring starts count characters from the end: "abcdef" with 2 starts at index 4
        // and gives "ef".
        return text.Substring(text.Length - count, count);
    }

    private object CalculateMid(wu node, abp context, bool useBytes)
    {
        if (node.ᜃ() == null || node.ᜃ().Count != 3)
        {
            throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + context.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + context.ᝀ());
        }
        object textValue = this.ឫ((wu) node.ᜃ()[0], context);
        object startValue = this.ឫ((wu) node.ᜃ()[1], context);
        object lengthValue = this.ឫ((wu) node.ᜃ()[2], context);
        // A null start or length yields bfq.ᜈ before the text is looked at, so these win over a
        // null text that would otherwise give "".
        if (startValue == null)
        {
            return bfq.ᜈ;
        }
        if (lengthValue == null)
        {
            return bfq.ᜈ;
        }
        if (textValue == null)
        {
            return "";
        }
        if (textValue is bfq)
        {
            return textValue;
        }
        // An array is accepted only as a single row holding a single cell; that cell's value
        // replaces the argument, and a null cell gives "".
        if (textValue is Array)
        {
            Array array = (Array) textValue;
            if (array.Length > 1)
            {
                return bfq.ᜈ;
            }
            array = (Array) array.GetValue(0);
            if (array.Length > 1)
            {
                return bfq.ᜈ;
            }
            textValue = array.GetValue(0);
            if (textValue == null)
            {
                return "";
            }
        }
        string text;
        if (Type.GetTypeCode(textValue.GetType()) == TypeCode.Boolean)
        {
            text = ((bool) textValue) ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        }
        else
        {
            text = textValue.ToString();
        }
        startValue = bbj.ᜁ(startValue, this.mrd.ᜧ().mem());
        if (!(startValue is double))
        {
            return startValue;
        }
        // The start argument is 1-based and is shifted to a 0-based index here, so any position
        // below 1 yields bfq.ᜈ; this happens before the length is converted, so a bad start is
        // reported ahead of a bad length.
        int start = (int) hs.ᜃ(startValue) - 1;
        if (start < 0)
        {
            return bfq.ᜈ;
        }
        lengthValue = bbj.ᜁ(lengthValue, this.mrd.ᜧ().mem());
        if (!(lengthValue is double))
        {
            return lengthValue;
        }
        int length = (int) hs.ᜃ(lengthValue);
        if (useBytes)
        {
            // Byte mode gets the original 1-based position back as start + 1 and is called before
            // the negative-length check.
            return bbl.ᜀ(text, start + 1, length);
        }
        if (length < 0)
        {
            return bfq.ᜈ;
        }
        if (start >= text.Length)
        {
            return "";
        }
        // A span that runs past the end is cut at the end: "abcdef" with start 5 and length 10
        // gives index 4, and 14 > 6, so the result is "ef"; with start 10 the index 9 is past the
        // end and gives "".
        if ((start + length) > text.Length)
        {
            return text.Substring(start);
        }
        // Inside the text: "abcdef" with start 2 and length 3 gives Substring(1, 3), which is
        // "bcd".
        return text.Substring(start, length);
    }
}
