/*
 * Implements spreadsheet text functions that measure and cut strings in byte widths, where any
 * character above code 127 counts as two and every other character as one. MidBytes does the byte
 * slicing, and LeftBytes, RightBytes and ReplaceMidBytes build their results from it. The search
 * routines find a pattern with a failure-table scan over characters, then turn the 1-based
 * character position into a byte position with TextByteWidth. FindPosition handles the start
 * argument and the wildcard syntax before it calls those scans, and FindInRows applies
 * FindPosition to each cell of a jagged array.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Common functions for text processing.
/// </summary>
internal class TextFunctions
{
    /// <summary>
    /// Collapses runs of spaces into one space and drops leading and trailing spaces.
    /// </summary>
    internal static string TrimSpaces(string strMain)
    {
        StringBuilder sb = new StringBuilder(strMain.Length);
        char[] charMain = strMain.ToCharArray();
        for (int i = 0; i < charMain.Length; i++)
        {
            if (charMain[i] == ' ')
            {
                // Notes where the run of spaces began. A run reaching the end of the text is
                // dropped at the continue, and a run starting at index 0 adds no space, so "  a  b
                // " becomes "a b".
                int b = i;
                i++;
                for (; i < charMain.Length; i++)
                {
                    if (charMain[i] != ' ')
                        break;
                }
                if (i == charMain.Length)
                    continue;
                if (b != 0)
                    sb.Append(' ');
                sb.Append(charMain[i]);
            }
            else
            {
                sb.Append(charMain[i]);
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Return the count of character.
    /// </summary>
    internal static int CharByteWidth(char c)
    {
        // Any character above code 127 takes two byte positions; TextByteWidth sums these widths,
        // so "a中" measures 3.
        return c > (char)127 ? 2 : 1;
    }

    /// <summary>
    /// Return the count of string.
    /// </summary>
    internal static int TextByteWidth(string str)
    {
        char[] charSource = str.ToCharArray();
        int len = 0;
        for (int i = 0; i < charSource.Length; i++)
            len += CharByteWidth(charSource[i]);
        return len;
    }
    
    /// <summary>
    /// Returns a substring of a string,starting at a specified position and has a specified length.
    /// </summary>
    internal static object MidBytes(string str, int start, int len)
    {
        if (start >= 1 && len >= 0)
        {
            StringBuilder sb = new StringBuilder(len);
            char[] charSource = str.ToCharArray();
            int strlen = 0;
            // Makes start zero-based so that it can be compared with the running width: the
            // character whose cumulative width first exceeds start is the first one in the slice.
            // If no character gets that far, sb stays empty and the result is NA.
            start--;
            for (int i = 0; i < charSource.Length; i++)
            {
                int currLen = CharByteWidth(charSource[i]);
                strlen += currLen;
                if (strlen > start)
                {
                    // A zero length gives an empty string only when start lies inside the text.
                    if (len == 0)
                        return string.Empty;
                    if (currLen == 2)
                    {

                        // A start on the second half of a double-width character gives a space for
                        // that half. Example: "a中b", start 3, len 2 gives " b", and len 1 from the
                        // first half gives just a space.
                        if (strlen - start == 1)
                        {
                            sb.Append(' ');
                            len--;
                        }
                        else
                        {
                            if (len == 1)
                            {
                                sb.Append(' ');
                                return sb.ToString();
                            }
                            else
                            {
                                sb.Append(charSource[i]);
                                len = len - 2;
                            }
                        }
                    }
                    else
                    {
                        sb.Append(charSource[i]);
                        len--;
                    }

                    // Appends whole characters until the byte budget ends; a double-width
                    // character that would overrun it by one becomes a trailing space.
                    if (len > 0)
                    {
                        i++;
                        for (; i < charSource.Length; i++)
                        {
                            currLen = CharByteWidth(charSource[i]);
                            len = len - currLen;
                            if (len == 0)
                            {
                                sb.Append(charSource[i]);
                                break;
                            }
                            else if (len < 0)
                            {
                                sb.Append(' ');
                                break;
                            }
                            else
                                sb.Append(charSource[i]);
                        }

                        return sb.ToString();
                    }
                    break;
                }
            }
            if (sb.Length == 0)
                return FormulaError.NA;
            else
            return sb.ToString();
        }
        return FormulaError.NA;
    }
    
    /// <summary>
    /// Returns the leftmost letters of a string.
    /// </summary>
    internal static object LeftBytes(string str, int len)
    {
        return MidBytes(str, 1, len);
    }
    
    /// <summary>
    /// Returns the first character of a string.
    /// </summary>
    internal static object FirstBytes(string str)
    {      
        return LeftBytes(str, 1);
    }

    /// <summary>
    /// Returns the rightmost letters of a string.
    /// </summary>
    internal static object RightBytes(string str, int len)
    {
       int strlen = TextByteWidth(str);
       // A length wider than the text returns the whole text; otherwise the slice starts len bytes
       // from the end, so "ab中" with len 2 reads from byte 3 and gives "中".
       if (strlen-len<0)
            return MidBytes(str, 1, strlen);
       else
            return MidBytes(str, strlen-len+1, len);
                      
    }

    /// <summary>
    /// Returns the last letter of a string.
    /// </summary>
    internal static object LastBytes(string str)
    {
        return RightBytes(str, 1);
    }

    /// <summary>
    /// Search, SEARCH(find_text, within_text, start_num), Find(find_text, within_text, start_num).
    /// Returns the position of a text string within another text string, for each cell of the rows.
    /// </summary>
    internal static object FindInRows(object[][] arrVars, string strTemplate, object oBase, bool Wildcard, CellFormat2 oResultBook)
    {
        object[][] retr = new object[arrVars.Length][];
        // The column count is taken from the first row and used for every row, so each non-null
        // row must be at least that long. A null row leaves a null entry in the result.
        int width = (arrVars[0]).Length;
        for (int i = 0; i < arrVars.Length; i++)
        {
            object[] tmp = arrVars[i];
            if (tmp != null)
            {
                retr[i] = new object[tmp.Length];

                for (int j = 0; j < width; j++)
                {
                    object obj = tmp[j];

                    if (obj == null)
                    {
                        // An empty cell gives position 1, and a FormulaError in a cell passes
                        // through unchanged.
                        retr[i][j] = 1;
                        continue;
                    }

                    if (obj is FormulaError)
                    {
                        retr[i][j] = obj;
                        continue;
                    }
                    else
                    {
                        // The cell text, in upper case, goes in as FindPosition's first argument,
                        // the text that is turned into the search pattern.
                        retr[i][j] = FindPosition(obj.ToString().ToUpper(), strTemplate, oBase, Wildcard, oResultBook);
                    }
                }
            }
        }

        return retr;
    }



    /// <summary>
    /// Search, SEARCH(find_text, within_text, start_num), Find(find_text, within_text, start_num).
    /// Returns the position of a text string within another text string.
    /// </summary>
    internal static object FindPosition(string strTemplate, string str1, object oBase, bool Wildcard, CellFormat2 oResultBook)
    {
        if (strTemplate == "")
            return 1;

        if (str1 == "")
            return FormulaError.NA;

        if (oBase == null)
        {
            if (Wildcard)
            {
                return ValueConverter.smethod_31(SearchFirst(strTemplate, str1), false);
            }
            else
            {
                bool flag1 = false;
                bool flag2 = false;
                bool special = false;
                string strLiteral = strTemplate;
                // Regex.Escape turns * and ? into \* and \?; these are restored to plain * and ?
                // so the tilde and wildcard handling below can see them.
                strTemplate = Regex.Escape(strTemplate).Replace(@"\*", "*").Replace(@"\?", "?");

                if (strTemplate.IndexOf("~*") != -1)
                {
                    flag1 = true;
                    strTemplate = StrReplace(strTemplate, "~*");

                    special = true;
                }
                if (strTemplate.IndexOf("~?") != -1)
                {
                    flag2 = true;
                    strTemplate = StrReplace(strTemplate, "~?");
                    special = true;
                }

                // Skipped when ~* was present, because StrReplace has already turned every star
                // into either .* or an escaped literal.
                if (!flag1 && strTemplate.IndexOf("*") != -1)
                {
                    strTemplate = strTemplate.Replace("*", ".*");
                    special = true;
                }

                if (!flag2 && strTemplate.IndexOf("?") != -1)
                {
                    strTemplate = strTemplate.Replace("?", ".?");
                    special = true;
                }
                int iRetr = -1;


                if (special)
                {
                    Match match = Regex.Match(str1, strTemplate);
                    // The reported position is the first occurrence of the matched text, plus one
                    // to make it 1-based.
                    iRetr = match.Success ? str1.IndexOf(match.Value) : -1;
                }
                else
                    iRetr = str1.IndexOf(strLiteral);

                if (iRetr == -1)
                    return FormulaError.NA;
                else
                    iRetr++;
                
                return (double)iRetr;
            }

        }

        // The start argument goes through ValueConverter.smethod_31, and any FormulaError it
        // produces is returned as it is.
        oBase = ValueConverter.smethod_31(oBase, oResultBook.AutoFit());

        if (oBase is FormulaError)
        {
            return oBase;
        }


        int start_num = (int)NumberConverter.smethod_1(oBase);
        start_num--;
        if (Wildcard)
        {
            return SearchFromByteOffset(strTemplate, str1, start_num + 1);
        }

        // The zero-based start must fall inside the text, or the result is NA.
        if (start_num >= 0 && start_num < str1.Length)
        {
            int iRetr = str1.IndexOf(strTemplate, start_num);

            if (iRetr == -1)
                return FormulaError.NA;
            else
                iRetr++;

            return (double)iRetr;
        }

        return FormulaError.NA;
    }

    /// <summary>
    /// Replace pattern
    /// </summary>
    private static string StrReplace(string strFirst, string strPattern)
    {
        string[] arrPattern;
        string strCharA;
        string strCharB;
        string strCharC;
        int i;



        if (strFirst == null)
            return null;

        arrPattern = null;
        strCharA = "";
        strCharB = "";
        strCharC = "";

        if ("~*" == strPattern)
        {
            // Splits on the tilde form, replaces the plain wildcards left in each piece with a
            // regex, and joins the pieces back with an escaped literal. For example, "a~*b*"
            // becomes "a\*b.*".
            arrPattern = Regex.Split(strFirst, @"\~\*");
            strCharA = "*";
            strCharB = ".*";
            strCharC = @"\*";
        }
        else if ("~?" == strPattern)
        {
            arrPattern = Regex.Split(strFirst, @"\~\?");
            strCharA = "?";
            strCharB = ".?";
            strCharC = @"\?";
        }

        strFirst = "";
        if (arrPattern != null)
        {
            for (i = 0; i < arrPattern.Length; i++)
            {
                if (arrPattern[i].IndexOf(strCharA) != -1)
                    arrPattern[i] = arrPattern[i].Replace(strCharA, strCharB);

                if (i != arrPattern.Length - 1)
                    arrPattern[i] += strCharC;

                strFirst += arrPattern[i];

            }
        }


        return strFirst;
    }

    /// <summary>
    /// Search, SEARCH(find_text, within_text, [start_num])
    /// </summary>
    internal static object SearchFirst( string str1, string str2 )
    {
        return SearchFromByteOffset( str1, str2, 1 );
    }



    /// <summary>
    /// Search, SEARCH(find_text, within_text, start_num), Find(find_text, within_text, start_num)
    /// </summary>
    internal static object SearchFromByteOffset( string str1, string str2, int start_num )
    {

        string strSource;
        string strTA;

        strSource = str2.ToUpper();
        strTA  = str1.ToUpper();

        int num = strSource.Length;
        int len = strTA.Length;
        // NA when too few characters remain from start_num to hold the pattern, or when start_num
        // is not positive; an empty pattern matches at start_num.
        if (start_num + len - 1 > num)
            return FormulaError.NA;
        
        if (start_num <= 0)
            return FormulaError.NA;

        if (len == 0)
            return (double)(start_num);

        int[] arr = new int[len];
        len--;
        int j, i;
        i = 0;
        int k = -1;

        // obtain next
        arr[0] = -1;
        // Builds the failure table in arr, where a ? in the pattern counts as a match with any
        // earlier character.
        while (i < len)
        {
            if (k == -1 || strTA[k] == '?') // ?位匹配，和负一比较
            {
                i++;
                k++;
                arr[i] = k;
            }
            else
            {
                if (strTA[i] == strTA[k])
                {
                    i++;
                    k++;
                    arr[i] = k;
                }
                else
                {
                    k = arr[k];
                }
            }
        }

        len++;
        i = start_num - 1;
        j = 0;

        while (i < num)
        {
            if (j >= len)
                break;

            // A ? in the pattern matches any character; the comparison uses the upper-cased
            // copies, so the search ignores case.
            if (j == -1 || strTA[j] == '?') //?位匹配，和负一比较
            {
                i++;
                j++;
            }
            else
            {
                if (strSource[i] == strTA[j])
                {
                    i++;
                    j++;
                }
                else
                {
                    j = arr[j];
                }
            }
        }

        int iRetr = 0;
        if (j >= len)
        {
            // Gives the 1-based character index where the match starts, which is then turned into
            // a byte position. For "中ab" and pattern "A", the index is 2, the prefix "中" is 2
            // bytes wide, and the result is 3.
            iRetr = i - len + 1;
            return (double)(TextByteWidth(str2.Substring(0, (iRetr - 1))) + 1);

        }
        else
            return FormulaError.NA;

    }

    /// <summary>
    /// Find, FIND(find_text, within_text, start_num)
    /// </summary>
    internal static object FindFirst(string str1, string str2)
    {
        return FindFromPosition(str1, str2, 1);
    }

    /// <summary>
    /// Find, FIND(find_text, within_text, start_num)
    /// </summary>
    internal static object FindFromPosition(string subStr, string str, int start_num)
    {
        int num = str.Length;
        int len = subStr.Length;

        if (start_num + len - 1 > num)
            return FormulaError.NA;

        // Unlike SEARCH, this version compares characters exactly and has no wildcards. It also
        // requires start_num to lie inside the text.
        if (start_num > 0 && start_num <= num)
        {
            if (len == 0)
                return (double)(start_num);

            int[] arr = new int[len];
            len--;
            int j, i;
            i = 0;
            int k = -1;

            arr[0] = -1;
            while (i < len)
            {
                if (k != -1)
                {
                    if (subStr[i] == subStr[k])
                    {
                        i++;
                        k++;
                        arr[i] = k;
                    }
                    else
                    {
                        k = arr[k];
                    }
                }
                else
                {
                    i++;
                    k++;
                    arr[i] = k;
                }
            }

            len++;
            i = start_num - 1;
            j = 0;

            while (i < num)
            {
                if (j >= len)
                    break;
                if (j != -1)
                {
                    if (str[i] == subStr[j])
                    {
                        i++;
                        j++;
                    }
                    else
                    {
                        j = arr[j];
                    }
                }
                else
                {
                    i++;
                    j++;
                }
            }

            int iRetr = 0;
            if (j >= len)
            {
                iRetr = i - len + 1;
                // Turns the character index of the match into a 1-based byte position, in the same
                // way as the search.
                return (double)(TextByteWidth(str.Substring(0, (iRetr - 1))) + 1);
            }
            else
                return FormulaError.NA;

        }

        return FormulaError.NA;
    }

    /// <summary>
    /// Replace, REPLACE(old_text, start_num, num_chars, new_text)
    /// </summary>
    internal static object ReplaceMidBytes(string strOldText, int startNum, int numChars, string strNewText)
    {
        // Slicing the old text first checks that startNum and numChars are valid; an NA slice
        // makes the whole result NA.
        object objTemp = MidBytes(strOldText, startNum, numChars);

        if (!objTemp.Equals(FormulaError.NA))
        {
            string strResult = (string)objTemp;

            // Only the slice at startNum is replaced; the text before and after it is kept.
            string strHead = startNum > 1 ? ((LeftBytes(strOldText, startNum - 1) as string) ?? string.Empty) : string.Empty;
            // Asking for the full text width always reaches the end. A start past the end gives
            // NA, and "as string" turns that into an empty tail.
            string strTail = (MidBytes(strOldText, startNum + numChars, TextByteWidth(strOldText)) as string) ?? string.Empty;
            return strHead + strNewText + strTail;
        }
        else
            return FormulaError.NA;
    }

}
