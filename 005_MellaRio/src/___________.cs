/*
 * Implements several formula functions as private methods of sprᮤ, each taking A_0 and A_1. Every
 * method first checks that A_0.ᜃ() holds its exact argument count. If the count is wrong, it
 * throws xm with a message built from values read off A_1. Each argument is then evaluated through
 * ឫ. The numeric functions convert each result with bbj.ᜁ using mrd.ᜧ().mem() and pass the doubles
 * to spr⃑, while the text functions work on the strings directly. In the numeric functions, the
 * first argument that does not convert to a double is returned as the result, so later arguments
 * are never evaluated.
 */
using System;
using System.Text;

internal partial class sprᮤ
{
    /// <summary>
    /// Takes exactly two arguments. The first argument's converted value is returned unchanged
    /// unless it is a double, so the second argument is evaluated only after the first succeeds.
    /// The two doubles then go to spr⃑.ᜂ.
    /// </summary>
    private object mrk(wu A_0, abp A_1)
    {
        int count = A_0.ᜃ().Count;
        if (A_0.ᜃ() == null || count != 2)
            throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + A_1.ᝀ());
        object firstValue = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[0], A_1), mrd.ᜧ().mem());
        if (!(firstValue is double))
            return firstValue;
        double first = (double)firstValue;
        object secondValue = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[1], A_1), mrd.ᜧ().mem());
        if (!(secondValue is double))
            return secondValue;
        double second = (double)secondValue;
        return spr⃑.ᜂ(first, second);
    }

    /// <summary>
    /// Follows the same two-argument pattern as mrk, but the doubles go to the two-parameter
    /// spr⃑.ᜁ.
    /// </summary>
    private object mrl(wu A_0, abp A_1)
    {
        if (A_0.ᜃ() == null || A_0.ᜃ().Count != 2)
            throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13) + A_1.ᝀ());
        object firstValue = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[0], A_1), mrd.ᜧ().mem());
        if (!(firstValue is double))
            return firstValue;
        double first = (double)firstValue;
        object secondValue = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[1], A_1), mrd.ᜧ().mem());
        if (!(secondValue is double))
            return secondValue;
        double second = (double)secondValue;
        return spr⃑.ᜁ(first, second);
    }

    /// <summary>
    /// Follows the same two-argument pattern as mrk, but the doubles go to the two-parameter
    /// spr⃑.ᜀ.
    /// </summary>
    private object mrm(wu A_0, abp A_1)
    {
        if (A_0.ᜃ() == null || A_0.ᜃ().Count != 2)
            throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4) + A_1.ᝀ());
        object firstValue = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[0], A_1), mrd.ᜧ().mem());
        if (!(firstValue is double))
            return firstValue;
        double first = (double)firstValue;
        object secondValue = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[1], A_1), mrd.ᜧ().mem());
        if (!(secondValue is double))
            return secondValue;
        double second = (double)secondValue;
        return spr⃑.ᜀ(first, second);
    }

    /// <summary>
    /// Three-argument form: the arguments are evaluated and converted strictly in order. The three
    /// doubles go to the three-parameter spr⃑.ᜁ overload.
    /// </summary>
    private object mrn(wu A_0, abp A_1)
    {
        if (A_0.ᜃ() == null || A_0.ᜃ().Count != 3)
            throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + A_1.ᝀ());
        object firstValue = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[0], A_1), mrd.ᜧ().mem());
        if (!(firstValue is double))
            return firstValue;
        double first = (double)firstValue;
        object secondValue = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[1], A_1), mrd.ᜧ().mem());
        if (!(secondValue is double))
            return secondValue;
        double second = (double)secondValue;
        object thirdValue = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[2], A_1), mrd.ᜧ().mem());
        if (!(thirdValue is double))
            return thirdValue;
        double third = (double)thirdValue;
        return spr⃑.ᜁ(first, second, third);
    }

    /// <summary>
    /// Three-argument form like mrn, but the doubles go to the three-parameter spr⃑.ᜀ overload.
    /// </summary>
    private object mro(wu A_0, abp A_1)
    {
        if (A_0.ᜃ() == null || A_0.ᜃ().Count != 3)
            throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2) + A_1.ᝀ());
        object firstValue = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[0], A_1), mrd.ᜧ().mem());
        if (!(firstValue is double))
            return firstValue;
        double first = (double)firstValue;
        object secondValue = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[1], A_1), mrd.ᜧ().mem());
        if (!(secondValue is double))
            return secondValue;
        double second = (double)secondValue;
        object thirdValue = bbj.ᜁ(ឫ((wu)A_0.ᜃ()[2], A_1), mrd.ᜧ().mem());
        if (!(thirdValue is double))
            return thirdValue;
        double third = (double)thirdValue;
        return spr⃑.ᜀ(first, second, third);
    }

    /// <summary>
    /// Both arguments are evaluated without numeric conversion, and A_2 picks the operation. An
    /// object[][] first operand hands the whole job, including A_2, to sprᩚ.ᜀ. The switch below
    /// therefore sees only non-array first operands, and any A_2 other than -1, 0 or 1 yields null.
    /// </summary>
    private object ᜃ(wu A_0, abp A_1, int A_2)
    {
        if (A_0.ᜃ() == null || A_0.ᜃ().Count != 2)
            throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16) + A_1.ᝀ());
        object objectValue1 = ឫ((wu)A_0.ᜃ()[0], A_1);
        object objectValue = ឫ((wu)A_0.ᜃ()[1], A_1);
        if (objectValue1 != null && objectValue1 is object[][])
            return sprᩚ.ᜀ((object[][])objectValue1, objectValue, mrd, A_2);
        switch (A_2)
        {
            case -1:
                return abi.ᜂ(objectValue1, objectValue, mrd);
            case 0:
                return abi.ᜁ(objectValue1, objectValue, mrd);
            case 1:
                return abi.ᜀ(objectValue1, objectValue, mrd);
            default:
                return null;
        }
    }

    /// <summary>
    /// Uppercases the first ASCII letter of each run of ASCII letters and lowercases the rest. Any
    /// other character, including digits and non-ASCII letters, ends the run. Example: "hELLO
    /// o'neil" becomes "Hello O'Neil" because the space and the apostrophe each restart a word.
    /// </summary>
    private object mrp(wu A_0, abp A_1)
    {
        if (A_0.ᜃ() == null || A_0.ᜃ().Count != 1)
            throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + A_1.ᝀ());
        object objectValue = ឫ((wu)A_0.ᜃ()[0], A_1);
        // A bfq result is passed back as is; anything else is cast to String, so it must be a
        // string at this point.
        objectValue = bbj.ᜀ(objectValue);
        if (objectValue is bfq)
            return objectValue;
        String str1 = (String)objectValue;
        StringBuilder stringBuilder = new StringBuilder();
        bool inWord = false;
        for (int index = 0; index < str1.Length; index++)
        {
            char ch = str1[index];
            if (ch >= 'A' && ch <= 'Z')
            {
                if (!inWord)
                {
                    stringBuilder.Append(ch);
                    inWord = true;
                }
                else
                {
                    // Adding 32 maps A–Z onto a–z in ASCII, and subtracting 32 further down does
                    // the reverse.
                    stringBuilder.Append((char)(ch + 32));
                }
            }
            else if (ch >= 'a' && ch <= 'z')
            {
                if (inWord)
                {
                    stringBuilder.Append(ch);
                }
                else
                {
                    stringBuilder.Append((char)(ch - 32));
                    inWord = true;
                }
            }
            else
            {
                // Non-letters are copied unchanged and clear inWord, so the next letter is
                // capitalized.
                stringBuilder.Append(ch);
                inWord = false;
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Repeats the first argument's text the number of times given by the second. Example: "ab" and
    /// 3 give "ababab".
    /// </summary>
    private object mrq(wu A_0, abp A_1)
    {
        if (A_0.ᜃ() == null || A_0.ᜃ().Count != 2)
            throw new xm(bsi.ᜅ, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + A_1.kdx().owl().ᜮ() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14) + A_1.ᝀ());
        object objectValue = ឫ((wu)A_0.ᜃ()[0], A_1);
        objectValue = bbj.ᜀ(objectValue);
        if (objectValue is bfq)
            return objectValue;
        object objectValue2 = ឫ((wu)A_0.ᜃ()[1], A_1);
        // A null in either argument yields null before the count is converted. An error in the
        // first argument is already returned above, but the second argument is still evaluated
        // first.
        if (objectValue == null || objectValue2 == null)
            return null;
        objectValue2 = bbj.ᜁ(objectValue2, mrd.ᜧ().mem());
        if (objectValue2 is bfq)
            return objectValue2;
        int num = (int)hs.ᜃ(objectValue2);
        // A zero count gives the empty string whatever the text is.
        if (num == 0)
            return "";
        // A negative count, or a result longer than 32767 characters, returns bfq.ᜈ instead of
        // text. With "ab", a count of 16383 gives 32766 characters and passes, while 16384 gives
        // 32768 and is rejected.
        if (num < 0)
            return bfq.ᜈ;
        if (((string)objectValue).Length * num > 32767)
            return bfq.ᜈ;
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < num; i++)
        {
            stringBuilder.Append((string)objectValue);
        }
        return stringBuilder.ToString();
    }
}
