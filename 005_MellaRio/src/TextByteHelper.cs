/*
 * Text helpers that count each character up to 0x7F as one byte and every other character as two,
 * so positions and lengths can be handled in bytes. GetCharByteCount and GetByteCount feed
 * SubstringByBytes, which the left, right and replace helpers wrap. They also feed the search
 * routines, which turn a found character position into a 1-based byte position. Most failures come
 * back as ErrorValue.errNA inside an object result rather than as exceptions. ResolveArrayValues
 * runs EvaluateOperand over each cell of a jagged array, and EvaluateOperand chooses a positional,
 * wildcard or regular-expression search.
 */
using System;
using System.Text;

internal
partial class TextByteHelper
{
    /// <summary>
    /// This function removes the space from the beginning and end of the string. 
    /// In addition, it reduces each run of inner spaces to a single space.
    /// </summary>
    /// <param name="str">要处理的字符串</param>
    /// <returns>消除前后空格的字符串</returns>
    internal static string CollapseSpaces(string str)
    {
        // A space run becomes one space only when it follows earlier text and precedes more text,
        // so leading and trailing runs add nothing. Trace "  a  b ": the first run is skipped and
        // 'a' appended, the inner run becomes " b", and the trailing run reaches the end and is
        // dropped, giving "a b".
        StringBuilder result = new StringBuilder(str.Length);
        char[] charArray = str.ToCharArray();
        int index = 0;
        for (int i = 0; i < charArray.Length; i++)
        {
            if (charArray[i] != ' ')
            {
                result.Append(charArray[i]);
                continue;
            }
            // index records where the run began; zero means the run is leading.
            index = i;
            i++;
            while (i < charArray.Length && charArray[i] == ' ')
                i++;
            if (i < charArray.Length)
            {
                if (index != 0)
                    result.Append(' ');
                // The first non-space after the run is appended here, so the for loop's own
                // increment steps past it.
                result.Append(charArray[i]);
            }
        }
        return result.ToString();
    }

    internal static int GetCharByteCount(char value)
    {
        if (value <= 0x7f)
        {
            return 1;
        }
        return 2;
    }

    /// <summary>
    /// Sums per-character widths; for example "a中" counts 1 + 2 = 3.
    /// </summary>
    internal static int GetByteCount(string input)
    {
        char[] chars = input.ToCharArray();
        int length = 0;
        for (int i = 0; i < chars.Length; i++)
        {
            length += GetCharByteCount(chars[i]);
        }
        return length;
    }

    /// <summary>
    /// startIndex is a 1-based byte position and length a byte count. When the range begins or ends
    /// inside a two-byte character, that half is replaced by one space. Trace "a中b" with start 3
    /// and length 2: byte 3 is the second half of 中, so " " is added, one byte is left, and 'b'
    /// fills it, giving " b".
    /// </summary>
    internal static object SubstringByBytes(string value, int startIndex, int length)
    {
        StringBuilder result;
        int currIndex = 0;
        if (startIndex < 1)
            return ErrorValue.errNA;
        if (length < 0)
            return ErrorValue.errNA;
        result = new StringBuilder(length);
        char[] chars = value.ToCharArray();
        int index = 0;
        startIndex--;//0 based.
        int charLength = 0;
        //The index of first character is 0.
        while (true)
        {
            // currIndex is the exclusive byte end of the current character; running out of
            // characters means the start lies beyond the string's byte count.
            if (index >= chars.Length)
                return ErrorValue.errNA;
            charLength = GetCharByteCount(chars[index]);
            currIndex += charLength;
            if (currIndex > startIndex)
                break;
            index++;
        }
        //The first byte may fall on the second half of a double-byte character.
        if (charLength != 2)
        {
            result.Append(chars[index]);
            length--;
        }
        else if (currIndex - startIndex == 1)
        {
            result.Append(' ');
            length--;
        }
        else if (length == 1)
        {
            result.Append(' ');
            return result.ToString();
        }
        else
        {
            result.Append(chars[index]);
            length -= 2;
        }
        // Whole characters are appended while bytes remain; reaching the end of the string just
        // stops with what was collected.
        while (length > 0)
        {
            index++;
            if (index >= chars.Length)
                break;
            charLength = GetCharByteCount(chars[index]);
            length -= charLength;
            //When we meet double-bytes character with only one byte left, there must be a blank.
            if (length < 0)
            {
                result.Append(' ');
                return result.ToString();
            }
            result.Append(chars[index]);
        }
        return result.ToString();
    }

    /// <summary>
    /// Takes the first length bytes; LeftOneByte on a string that starts with a two-byte character
    /// returns a single space.
    /// </summary>
    internal static object LeftBytes(string value, int length)
    {
        return SubstringByBytes(value, 1, length);
    }

    internal static object LeftOneByte(string value)
    {
        return LeftBytes(value, 1);
    }

    /// <summary>
    /// startIndex is used as the number of bytes to take from the end. A count larger than the
    /// total returns the whole string. For "a中" (3 bytes) a count of 2 starts at byte 2 and yields
    /// "中", while a count of 1 starts on its second half and yields " ". An empty value gives errNA
    /// in either branch because SubstringByBytes finds no character.
    /// </summary>
    internal static object RightBytes(string value, int startIndex)
    {
        int length = GetByteCount(value);
        if (length - startIndex < 0)
        {
            return SubstringByBytes(value, 1, length);
        }
        return SubstringByBytes(value, length - startIndex + 1, startIndex);
    }

    internal static object RightOneByte(string text)
    {
        return RightBytes(text, 1);
    }
    /// <summary>
    /// The column count is taken from the first row and used for every row; a null row stays null
    /// in the result. Null cells become 1, error cells pass through, and other cells are uppercased
    /// and searched by EvaluateOperand with the same target and options.
    /// </summary>
    internal static System.Object ResolveArrayValues(System.Object[][] values, System.String thisArray, System.Object indexes, System.Boolean arrays, EvaluationContext context)
    {
        System.Object[] thisArrayValues;
        System.Object result;
        int rowNumber = values[0].Length;
        var fresult = new System.Object[values.Length][];
        for (int row = 0; row < values.Length; row++)
        {
            thisArrayValues = values[row];
            if (thisArrayValues == null)
                continue;
            fresult[row] = new System.Object[thisArrayValues.Length];
            for (int rowvalue = 0; rowvalue < rowNumber; rowvalue++)
            {
                result = thisArrayValues[rowvalue];
                if (result == null)
                {
                    fresult[row][rowvalue] = 1;
                }
                else if (result is ErrorValue)
                {
                    fresult[row][rowvalue] = result;
                }
                else
                {
                    fresult[row][rowvalue] = EvaluateOperand(result.ToString().ToUpper(), thisArray, indexes, arrays, context);
                }
            }
        }
        return fresult;
    }
    internal static object EvaluateOperand(string thisText, string thisArray, object indexes, bool arrays, EvaluationContext context)
    {
        bool f1 = false, f2 = false;
        // Empty search text returns 1 before the target is checked; an empty target then gives
        // errNA.
        if (thisText == "")
            return 1;
        if (thisArray == "")
            return ErrorValue.errNA;
        int index = -1;
        // A supplied index is converted, any error is returned as is, and the number is truncated
        // and made 0-based.
        if (indexes != null)
        {
            indexes = ValueConverter.amjs(indexes, context.zqz());
            if (indexes is ErrorValue)
            {
                return indexes;
            }
            index = (int)ValueConverter3.ToDouble(indexes) - 1;
            if (arrays)
            {
                // SearchWildcard receives the 1-based start again and returns a byte position.
                return SearchWildcard(thisText, thisArray, index + 1);
            }
            // Without arrays, index must lie inside the target; a plain IndexOf from there returns
            // a 1-based character position, not a byte position, as a double.
            if (index < 0 || index >= thisArray.Length)
                return ErrorValue.errNA;
            if ((index = thisArray.IndexOf(thisText, index)) == -1)
                return ErrorValue.errNA;

            return (double)++index;
        }
        if (arrays)
        {
            return ValueConverter.amjs(SearchWildcardFirst(thisText, thisArray), false);
        }
        // The text becomes a regular-expression pattern via ConvertWildcard. '=' is removed only
        // if the text had no '*', and "<>" only if it had no '?', with both checks made on the
        // already converted text. A match returns boxed true; no match returns errNA, never false.
        if (thisText.IndexOf("*") > -1)
        {
            f1 = true;
            thisText = ConvertWildcard(thisText, "*");
        }
        if (thisText.IndexOf("?") > -1)
        {
            f2 = true;
            thisText = ConvertWildcard(thisText, "?");
        }
        if (!f1 && thisText.IndexOf("=") > -1)
        {
            thisText = thisText.Replace("=", string.Empty);
        }
        if (!f2 && thisText.IndexOf("<>") > -1)
        {
            thisText = thisText.Replace("<>", string.Empty);
        }
        System.Boolean asterisk = System.Text.RegularExpressions.Regex.IsMatch(thisArray, thisText);

        if (asterisk)
            return asterisk;

        return ErrorValue.errNA;
    }
    internal static object SearchWildcardFirst(string thisText, string thisArray)
    {
        return SearchWildcard(thisText, thisArray, 1);
    }

    /// <summary>
    /// Both strings are uppercased, so matching ignores case, and '?' in the pattern matches any
    /// character. index is a 1-based character start; an empty pattern returns index once it is in
    /// range.
    /// </summary>
    internal static object SearchWildcard(string thisText, string thisArray, int index)
    {
        string upperText = thisText.ToUpper();
        string upperArray = thisArray.ToUpper();
        int thisArrayLength = upperArray.Length;
        int thisLength = upperText.Length;
        if (index - 1 + thisLength > thisArrayLength)
            return ErrorValue.errNA;
        if (index <= 0)
            return ErrorValue.errNA;
        if (thisLength == 0)
            return (double)index;
        // KMP fallback table: next[k] is where matching resumes after a mismatch at pattern
        // position k, with '?' treated as equal to any character in the prefix comparison.
        int[] next = new int[thisLength];
        thisLength--;
        int i = 0;
        int j = -1;
        next[0] = -1;
        while (i < thisLength)
        {
            if (j == -1 || upperText[j] == '?' || upperText[i] == upperText[j])
            {
                i++;
                j++;
                next[i] = j;
            }
            else
                j = next[j];
        }
        thisLength++;
        i = index - 1;
        j = 0;
        // The scan starts at index - 1; j reaches the pattern length only on a full match.
        while (i < thisArrayLength && j < thisLength)
        {
            if (j == -1 || upperText[j] == '?' || upperArray[i] == upperText[j])
            {
                i++;
                j++;
            }
            else
                j = next[j];
        }
        if (j < thisLength)
            return ErrorValue.errNA;
        // k is the match's 1-based character position, turned into a byte position by counting the
        // bytes before it. Trace "中ab" with "a?": the match starts at character 2, the preceding
        // "中" is 2 bytes, so 3 is returned.
        int k = i - thisLength + 1;
        int l = GetByteCount(thisArray.Substring(0, k - 1)) + 1;
        return (double)l;
    }

    internal static object IndexOfExactFirst(string thisText, string thisArray)
    {
        return IndexOfExact(thisText, thisArray, 1);
    }

    /// <summary>
    /// The same KMP search as SearchWildcard, but case-sensitive, without wildcards, and with i
    /// walking the pattern while j walks the text. An index past the last character is rejected
    /// even for an empty pattern, so an empty target always gives errNA.
    /// </summary>
    internal static object IndexOfExact(string thisText, string thisArray, int index)
    {
        int thisArrayLength = thisArray.Length;
        int thisLength = thisText.Length;
        if (index - 1 + thisLength > thisArrayLength)
            return ErrorValue.errNA;
        if (index <= 0)
            return ErrorValue.errNA;
        if (index > thisArrayLength)
            return ErrorValue.errNA;
        if (thisLength == 0)
            return (double)index;
        int[] next = new int[thisLength];
        thisLength--;
        int i = 0;
        int j = -1;
        next[0] = -1;

        while (i < thisLength)
        {
            if (j == -1 || thisText[i] == thisText[j])
            {
                i++;
                j++;
                next[i] = j;
            }
            else
                j = next[j];
        }
        thisLength++;
        i = 0;
        j = index - 1;
        while (j < thisArrayLength && i < thisLength)
        {
            if (i == -1 || thisArray[j] == thisText[i])
            {
                i++;
                j++;
            }
            else
                i = next[i];
        }
        if (i < thisLength)
            return ErrorValue.errNA;
        // j is one past the match end, so result is the match's 1-based character position.
        int result = j - thisLength + 1;
        int matchNumber = GetByteCount(thisArray.Substring(0, result - 1)) + 1;  //MatchNumber is the byte count of the text before the match, plus one.
        return (double)matchNumber;
    }

    /// <summary>
    /// The byte range only selects text; string.Replace then swaps every occurrence of that text,
    /// not just the one at the given position. For "abab" with start 3 and length 2 the extracted
    /// "ab" is replaced in both places. If the range splits a two-byte character, the padding space
    /// is part of the searched text.
    /// </summary>
    internal static object ReplaceSubstringByBytes(string search_text, int old_textStart, int old_textlength, string New_Text)
    {
        object res = SubstringByBytes(search_text, old_textStart, old_textlength);
        if (!res.Equals(ErrorValue.errNA))
        {
            string oldtext = (string)res;
            return search_text.Replace(oldtext, New_Text);
        }
        else
            return ErrorValue.errNA;
    }
}
