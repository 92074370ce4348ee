/*
 * Static text helpers for building and testing string fragments: wrapping values in quotes,
 * brackets or spaces, trimming prefixes and suffixes, searching, counting and slicing. Null and
 * empty inputs are screened by IsStringEmpty/IsStringNonEmpty in many members, which then hand
 * back a default or the input unchanged rather than throwing. The slicing helpers GetTextBetween,
 * GetTextAfter and GetFirstNChars all route through GetSubstringOf and so through
 * String.Substring, which throws when the range falls outside the string. Positions are
 * zero-based, and GetTextBetween treats its stop position as inclusive. Every member is static, no
 * state is shared, and calls may come in any order.
 */
using System;
using System.Text.RegularExpressions;


namespace Spire.TransKing.VBCS
{
    public class PStrs
    {
        /// <summary>
        /// Only the plain space character is removed; tabs and line breaks remain, unlike
        /// RemoveSpaces, which strips every \s match. A null input throws.
        /// </summary>
        public static string MakeOneWord(string InputString)
        {
            return InputString.Replace(" ", "");
        }

        /// <summary>
        /// The same delimiter goes on both sides, so ("x", "'") gives "'x'". QuoteAround,
        /// SpaceAround and DateAround are built on this.
        /// </summary>
        public static string AroundString(string InputString, string AddString)
        {
            return (AddString + InputString + AddString);
        }

        public static bool ExistsInString(string InputString, string SearchString)
        {
            bool exists;
            // A null or empty InputString yields false before any search, so SearchString is only
            // examined when there is text to search.
            if (!IsStringNonEmpty(InputString))
            {
                exists = false;
            }
            else
            {
                exists = InputString.IndexOf(SearchString) > -1;
            }
            return exists;
        }

        /// <summary>
        /// Returns the zero-based index of the first match at or after FirstPos, or -1 for a null
        /// or empty input or no match. For example, (2, "a|b|c", "|") gives 3. A FirstPos beyond
        /// the string's length makes IndexOf throw.
        /// </summary>
        public static int StringPosition(int FirstPos, string InputString, string SearchString)
        {
            int position;
            int index;
            position = -1;
            if (IsStringNonEmpty(InputString))
            {
                index = InputString.IndexOf(SearchString, FirstPos);
                if (index > -1)
                {
                    position = index;
                }
            }
            return position;
        }

        public static int StringPosition(string InputString, string SearchString)
        {
            return StringPosition(0, InputString, SearchString);
        }

        /// <summary>
        /// Advances i past consecutive whitespace and returns the index of the first non-whitespace
        /// character, or sLen if none is met. For example, ("  ab", 0, 4) gives 2.
        /// GetTextBetween(i, i) extracts a one-character string, so sLen must not exceed the string
        /// length.
        /// </summary>
        public static int MeasureWhiteSpace(string InputString, int i, int sLen)
        {
            while (true)
            {
                if (i >= sLen)
                {
                    break;
                }
                if (!IsWhiteSpace(GetTextBetween(InputString, i, i)))
                {
                    break;
                }
                checked
                {
                    i++;
                }
            }
            return i;
        }

        /// <summary>
        /// Also true when InputString is null or empty, because ExistsInString returns false for
        /// those.
        /// </summary>
        public static bool DoesNotExistInString(string InputString, string SearchString)
        {
            return !ExistsInString(InputString, SearchString);
        }

        /// <summary>
        /// Each new search starts one character after the previous match, so overlapping matches
        /// are counted: "aaa" searched for "aa" matches at 0 and 1, giving 2. An empty
        /// WhatToLookFor matches at every index, so "abc" gives 3. A null InputString throws.
        /// </summary>
        public static int CountOccurranceOf(string InputString, string WhatToLookFor)
        {
            int count;
            int position;
            count = 0;
            position = InputString.IndexOf(WhatToLookFor);
            while (true)
            {
                if (position == -1)
                {
                    break;
                }
                checked
                {
                    count++;
                }
                // Stops once a match sits on the last character, so the next IndexOf never starts
                // past the end of the string.
                if (position >= checked(InputString.Length - 1))
                {
                    break;
                }
                position = InputString.IndexOf(WhatToLookFor, position + 1);
            }
            return count;
        }

        /// <summary>
        /// These wrappers and OpposingStringsAround add a delimiter only where it is missing, so an
        /// already bracketed value is not wrapped twice.
        /// </summary>
        public static string BracketsAround(string InputString)
        {
            return OpposingStringsAround(InputString, "[", "]");
        }

        public static string CurliesAround(string InputString)
        {
            return OpposingStringsAround(InputString, "{", "}");
        }

        public static string QuestionsAround(string InputString)
        {
            return OpposingStringsAround(InputString, "¿", "?");
        }

        /// <summary>
        /// The begin and end markers are checked separately: "[x]" comes back unchanged, "x]"
        /// becomes "[x]" and "x" becomes "[x]".
        /// </summary>
        public static string OpposingStringsAround(string InputString, string BeginStr, string EndStr)
        {
            string str;
            str = "";
            InputString.Trim();
            if (!InputString.StartsWith(BeginStr))
            {
                str = BeginStr;
            }
            str += InputString;
            if (!str.EndsWith(EndStr))
            {
                str += EndStr;
            }
            return str;
        }

        /// <summary>
        /// True only when both objects are non-null, PSystem.SimpleType reports the same name for
        /// both, and that name is "String" or "Integer". Any other type gives false even for equal
        /// values.
        /// </summary>
        public static bool AreObjectValuesEqual(object O1, object O2)
        {
            string str;
            bool areEqual;
            string[] strArray;
            areEqual = false;
            strArray = new string[2];

            if (O1 != null)
            {
                if (O2 != null)
                {
                    strArray[0] = PSystem.SimpleType(O1);
                    strArray[1] = PSystem.SimpleType(O2);
                    if (strArray[0] == strArray[1])
                    {
                        str = strArray[0];
                        if (str == "String")
                        {
                            areEqual = (string)O1 == (string)O2;
                        }
                        else if (str == "Integer")
                        {
                            areEqual = (int)O1 == (int)O2;
                        }
                    }
                }
            }
            return areEqual;
        }

        /// <summary>
        /// ("file", ".txt") gives "file.txt" and "file.txt" is returned unchanged. An empty suffix
        /// always counts as present, so nothing is appended.
        /// </summary>
        public static string AppendSuffixIfNecessary(string InputString, string SuffixString)
        {
            string str;
            str = InputString;
            if (!str.EndsWith(SuffixString))
            {
                str += SuffixString;
            }
            return str;
        }

        /// <summary>
        /// Includes the character at StartPosition: ("abcdef", 2) gives "cdef". A StartPosition
        /// equal to the length gives an empty string.
        /// </summary>
        public static string GetTextAfter(string InputString, int StartPosition)
        {
            return GetTextBetween(InputString, StartPosition, InputString.Length - 1);
        }

        /// <summary>
        /// Both ends are inclusive, so the length is Stop - Start + 1: ("abcdef", 1, 3) gives
        /// "bcd". A stop one below the start gives an empty string, which GetTextBeforeLast relies
        /// on when the match is at index 0.
        /// </summary>
        public static string GetTextBetween(string InputString, int StartPosition, int StopPosition)
        {
            return GetSubstringOf(InputString, StartPosition, StopPosition - StartPosition + 1);
        }

        public static string GetFirstNChars(string InputString, int InputLength)
        {
            return GetSubstringOf(InputString, 0, InputLength);
        }

        public static string GetSubstringOf(string InputString, int StartPosition, int InputLength)
        {
            return InputString.Substring(StartPosition, InputLength);
        }

        /// <summary>
        /// An empty string counts as one word because \s has nothing to match. A null input makes
        /// IsMatch throw.
        /// </summary>
        public static bool IsOneWord(string InputString)
        {
            return !new Regex("\\s").IsMatch(InputString);
        }

        /// <summary>
        /// Doubles each single quote, the escape used inside SQL string literals: "O'Brien" becomes
        /// "O''Brien". No surrounding quotes are added here; QuoteAround adds them. Null and empty
        /// inputs pass through.
        /// </summary>
        public static string InternalAndExternalQuote(string InputString)
        {
            string str;
            str = InputString;
            if (IsStringNonEmpty(InputString))
            {
                str = InputString.Replace("'", "''");
            }
            return str;
        }

        /// <summary>
        /// Null and "" are empty. Any object that is not a string fails the cast, the exception is
        /// swallowed and isEmpty stays true, so a boxed 5 also counts as empty.
        /// </summary>
        public static bool IsStringEmpty(object InputString)
        {
            bool isEmpty;
            isEmpty = true;
            try
            {
                if (InputString != null)
                {
                    isEmpty = (string)InputString == "";
                }
            }
            catch
            {
            }
            return isEmpty;
        }

        public static bool IsStringNonEmpty(object InputString)
        {
            return !IsStringEmpty(InputString);
        }

        public static string MakeSimpleAssignment(string S1, string S2)
        {
            return (S1 + " = " + S2);
        }

        /// <summary>
        /// Null, or any value that is not a boxed Guid (the cast throws and is caught), comes back
        /// as Guid.Empty.
        /// </summary>
        public static Guid NullToEmptyGuid(object InputGuid)
        {
            Guid empty;
            Guid guid;
            empty = Guid.Empty;
            try
            {
                if (InputGuid != null)
                {
                    empty = (Guid)InputGuid;
                }
                guid = empty;
            }
            catch
            {
                guid = empty;
            }
            return guid;
        }

        /// <summary>
        /// Since IsStringNonEmpty treats non-string objects as empty, only a non-empty string
        /// produces text here; a boxed number gives string.Empty.
        /// </summary>
        public static string NullToEmptyString(object InputString)
        {
            string empty;
            string str;
            empty = string.Empty;
            try
            {
                if (IsStringNonEmpty(InputString))
                {
                    empty = InputString.ToString();
                }
                str = empty;
            }
            catch
            {
                str = empty;
            }
            return str;
        }

        /// <summary>
        /// Null, "", and non-string objects all fall back to the string assigned to str at the
        /// start, because NullToEmptyString reduces each of them to empty.
        /// </summary>
        public static string NullToNonbreakingSpace(object InputString)
        {
            string emptyString;
            string str;
            str = " ";
            emptyString = NullToEmptyString(InputString);
            if (IsStringNonEmpty(emptyString))
            {
                str = emptyString;
            }
            return str;
        }

        /// <summary>
        /// The pattern matches only ASCII 0 to 9, whereas char.IsDigit also accepts digits from
        /// other scripts.
        /// </summary>
        public static bool IsANumber(char c)
        {
            return new Regex("[0-9]").IsMatch(c.ToString());
        }

        /// <summary>
        /// Keeps digits in order and drops everything else, including signs and decimal points:
        /// "(555) 123-4567" gives "5551234567" and "-1.5" gives "15".
        /// </summary>
        public static string NumbersOnly(string InputString)
        {
            string source;
            char ch;
            char[] chars;
            int index;
            source = "";
            chars = InputString.ToCharArray();
            for (index = 0; index < chars.Length; index++)
            {
                ch = chars[index];
                if (IsANumber(ch))
                {
                    source = string.Concat(source, ch);
                }
            }
            return source;
        }

        public static string ParenAround(string InputString)
        {
            return ("(" + InputString + ")");
        }

        public static string QuoteAround(string InputString)
        {
            return AroundString(InputString, "'");
        }

        /// <summary>
        /// Removes one leading occurrence only, case-sensitively: ("prepre", "pre") gives "pre".
        /// HasPrefix, by contrast, ignores case.
        /// </summary>
        public static string RemovePrefix(string InputString, string PrefixString)
        {
            string str;
            str = InputString;
            if (IsStringNonEmpty(str))
            {
                if (IsStringNonEmpty(PrefixString))
                {
                    if (str.StartsWith(PrefixString))
                    {
                        str = str.Substring(PrefixString.Length);
                    }
                }
            }
            return str;
        }

        /// <summary>
        /// Removes one trailing occurrence only: ("file.txt.txt", ".txt") gives "file.txt". Null or
        /// empty arguments leave the input unchanged.
        /// </summary>
        public static string RemoveSuffix(string InputString, string SuffixString)
        {
            string str;
            int suffixLength;
            str = InputString;
            if (IsStringNonEmpty(str))
            {
                if (IsStringNonEmpty(SuffixString))
                {
                    if (str.EndsWith(SuffixString))
                    {
                        suffixLength = SuffixString.Length;
                        str = str.Substring(0, str.Length - suffixLength);
                    }
                }
            }
            return str;
        }

        public static string SpaceAfter(string InputString)
        {
            return (InputString + " ");
        }

        public static string SpaceAround(string InputString)
        {
            return AroundString(InputString, " ");
        }

        public static string SpaceBefore(string InputString)
        {
            checked
            {
                return ("   " + InputString);
            }
        }

        /// <summary>
        /// Produces the same result as QuoteAround; the char operands are converted to strings by
        /// concatenation.
        /// </summary>
        public static string SingleQuoteAround(string InputString)
        {
            return '\'' + InputString + '\'';
        }

        /// <summary>
        /// "x" gives " (x) ". Sprackets and SpurlyAround work the same way, but their inner
        /// wrappers skip delimiters that are already present.
        /// </summary>
        public static string Sparens(string InputString)
        {
            return SpaceAround(ParenAround(InputString));
        }

        public static string Sprackets(string InputString)
        {
            return SpaceAround(BracketsAround(InputString));
        }

        public static string SpurlyAround(string InputString)
        {
            return SpaceAround(CurliesAround(InputString));
        }

        /// <summary>
        /// "a" gives " a  = ", with two spaces before the equals sign because SpaceAround already
        /// adds a trailing space.
        /// </summary>
        public static string OpenAssignment(string InputString)
        {
            return (SpaceAround(InputString) + " = ");
        }

        /// <summary>
        /// The result keeps the first character of the match: ("key=value", "=") gives "key=". If
        /// nothing matches, or either argument is null or empty, the input is returned whole.
        /// </summary>
        public static string ExtractUntil(string InputString, string UntilString)
        {
            int position;
            string str;
            str = InputString;
            if (IsStringNonEmpty(str))
            {
                if (IsStringNonEmpty(UntilString))
                {
                    position = str.IndexOf(UntilString);
                    if (position > -1)
                    {
                        str = str.Substring(0, position + 1);
                    }
                }
            }
            return str;
        }

        /// <summary>
        /// Compares the same range in both strings; either string being too short for the range
        /// makes Substring throw.
        /// </summary>
        public static bool AreSubstringsEqual(string InputString, string OtherInputString, int StartPosition, int InputLength)
        {
            return GetSubstringOf(InputString, StartPosition, InputLength) == GetSubstringOf(OtherInputString, StartPosition, InputLength);
        }

        /// <summary>
        /// ("ab", 3) gives "ababab". A count of zero or less skips the loop and gives "".
        /// </summary>
        public static string RepeatingString(string InputString, int NumRepeats)
        {
            string str;
            str = "";
            while (NumRepeats-- > 0)
            {
                str += InputString;
            }
            return str;
        }

        public static bool IsNotWhiteSpace(string InputString)
        {
            return !IsWhiteSpace(InputString);
        }

        /// <summary>
        /// Needs at least one character and nothing but whitespace, so "" is false and
        /// IsNotWhiteSpace("") is true.
        /// </summary>
        public static bool IsWhiteSpace(string InputString)
        {
            return new Regex("^\\s+$").IsMatch(InputString);
        }

        /// <summary>
        /// Builds the result one char at a time from the end: "abc" gives "cba".
        /// </summary>
        public static string Reverse(string InputString)
        {
            string str;
            char[] charArray;
            int index;
            str = "";
            charArray = InputString.ToCharArray();
            for (index = charArray.Length - 1; index > -1; index += -1)
            {
                str += charArray[index];
            }
            return str;
        }

        public static string FromRight(string InputString, int InputLength)
        {
            return GetSubstringOf(Reverse(InputString), 0, InputLength);
        }

        public static string StripWhiteSpace(string source)
        {
            int position;
            int length;
            source = source.Trim();
            length = source.Length;
            position = 1;
            while (position < length && IsWhiteSpace(source[position].ToString()))
            {
                position++;
            }
            if (position > 1)
            {
                source = GetTextAfter(source, position);
                length = source.Length;
            }
            position = length;
            while (position > 1 && IsWhiteSpace(source[position].ToString()))
            {
                position--;
            }
            if (position < length)
            {
                source = GetFirstNChars(source, position);
                length = source.Length;
            }
            return source;
        }

        /// <summary>
        /// Returns the single character at the zero-based index as a string. An index outside the
        /// string throws IndexOutOfRangeException.
        /// </summary>
        public static string StrSub(string InputString, int StartPosition)
        {
            return InputString[StartPosition].ToString();
        }

        /// <summary>
        /// Keeps only ASCII letters and digits, so spaces, ampersands and punctuation all go:
        /// "&amp;Save As..." gives "SaveAs".
        /// </summary>
        public static string CleanMenuItem(string rawString)
        {
            return new Regex("[^a-zA-Z0-9]").Replace(rawString, "");
        }

        public static string CleanMenuItem(string rawString, bool RemoveSpaces)
        {
            string str;
            str = CleanMenuItem(rawString);
            if (RemoveSpaces)
            {
                str = new Regex("\\s").Replace(str, "");
            }
            return str;
        }

        /// <summary>
        /// Prepends the Windows Forms accelerator marker unless an ampersand appears anywhere
        /// already: "File" gives "&amp;File" and "Save &amp;As" is unchanged. Null or "" gives
        /// "&amp;".
        /// </summary>
        public static string AmpersandMenuItem(string InputString)
        {
            string str;
            if (!ExistsInString(InputString, "&"))
            {
                str = "&" + InputString;
            }
            else
            {
                str = InputString;
            }
            return str;
        }

        public static string ReplaceBarWithArg(string InputString, params object[] optarg)
        {
            string str;
            int argCount;
            int barPosition;
            str = "";
            barPosition = StringPosition(InputString, "|");
            argCount = 0;
            while (barPosition != 0)
            {
                if (optarg.Length <= argCount)
                {
                    break;
                }
                str += GetSubstringOf(InputString, 0, barPosition - 1);
                str += AddArgumentToString(InputString, optarg[1].ToString(), barPosition, "|".Length);
                StringPosition(barPosition + 1, InputString, "|");
                argCount++;
            }
            if (argCount == 0)
            {
                str = InputString;
            }
            return str;
        }

        /// <summary>
        /// Replaces OriginalLength characters at MatchPosition with ReplacementString: ("a|b", "X",
        /// 1, 1) gives "a" + "X" + "b" = "aXb".
        /// </summary>
        private static string AddArgumentToString(string InputString, string ReplacementString, int MatchPosition, int OriginalLength)
        {
            string str = GetFirstNChars(InputString, MatchPosition);
            str += ReplacementString;
            return (str + GetTextAfter(InputString, MatchPosition + OriginalLength));
        }

        public static string ReplacePlus(string InputString, string WhatToLookFor, string ReplacementString, int InputStartPosition, int RepeatCount)
        {
            string str;
            int matchPosition;
            int repeat;
            str = "";
            matchPosition = -1;
            for (repeat = 0; repeat < RepeatCount; repeat++)
            {
                matchPosition = StringPosition(InputStartPosition, InputString, WhatToLookFor);
                if (matchPosition == -1)
                {
                    break;
                }
                str += AddArgumentToString(InputString, WhatToLookFor, InputStartPosition, WhatToLookFor.Length);
                InputStartPosition += WhatToLookFor.Length;
            }
            return str;
        }

        /// <summary>
        /// Only runs of plain spaces collapse; tabs and newlines are untouched: "a   b" gives "a
        /// b".
        /// </summary>
        public static string ReplaceMultipleSpaces(string InputString)
        {
            return Regex.Replace(InputString, "[ ]+", " ");
        }

        /// <summary>
        /// Uppercases only the first character and leaves the rest as is: "hELLO" gives "HELLO". An
        /// empty string makes Substring(0, 1) throw.
        /// </summary>
        public static string SentenceCase(string InputString)
        {
            return InputString.Substring(0, 1).ToUpper() + InputString.Substring(1);
        }

        /// <summary>
        /// A space is inserted only where a lowercase letter is followed by an uppercase one:
        /// "CustomerID" gives "Customer ID", while "XMLFile" and digits cause no split. previous
        /// starts as '\0', so the first character never gets a space before it.
        /// </summary>
        public static string SeparateIndividualWords(string InputString)
        {
            string target;
            char current;
            char previous;
            char[] chars;
            int index;
            target = string.Empty;
            previous = '\0';
            chars = InputString.ToCharArray();
            for (index = 0; index < chars.Length; index++)
            {
                current = chars[index];
                if (char.IsLower(previous) && char.IsUpper(current))
                {
                    target += " ";
                }
                target = string.Concat(target, current);
                previous = current;
            }
            // Inserted spaces can sit next to spaces that were already there, so runs are
            // collapsed and the ends trimmed.
            target = ReplaceMultipleSpaces(target).Trim();
            return target;
        }

        /// <summary>
        /// Drops the final character whatever it is. Null and "" are returned unchanged instead of
        /// reaching Remove, which would throw.
        /// </summary>
        public static string RemoveLastLetter(string InputString)
        {
            string str;
            str = InputString;
            if (IsStringNonEmpty(str))
            {
                str = str.Remove(str.Length - 1, 1);
            }
            return str;
        }

        /// <summary>
        /// "a=1" gives "a=1&amp;". A null or empty input gets no ampersand, so it is never left
        /// standing alone.
        /// </summary>
        public static string AndIt(string InputString)
        {
            string str;
            str = InputString;
            if (IsStringNonEmpty(str))
            {
                str += "&";
            }
            return str;
        }

        /// <summary>
        /// Strings are wrapped in single quotes and other values use ToString, with a comma always
        /// appended: "x" gives "'x',", 5 gives "5,". A null input throws at ToString.
        /// </summary>
        public static string AddAParam(object InputObject)
        {
            string str;
            str = InputObject.ToString();
            if (PSystem.SimpleType(InputObject) == "String")
            {
                str = SingleQuoteAround(str);
            }
            str += ",";
            return str;
        }

        /// <summary>
        /// Strips accelerator ampersands before title-casing: " &amp;Open file " gives "Open File".
        /// </summary>
        public static string EnumToDisplay(string InputString)
        {
            return TitleCase(InputString.Trim().Replace("&", ""));
        }

        /// <summary>
        /// Only whitespace starts a new word, and letters after the first are lowercased:
        /// "hello-world" gives "Hello-world", "o'neil" gives "O'neil" and "McDONALD" gives
        /// "Mcdonald".
        /// </summary>
        public static string TitleCase(string InputString)
        {
            char ch;
            bool atWordStart;
            string target;
            char[] chars;
            int index;
            atWordStart = true;
            target = string.Empty;
            chars = InputString.ToCharArray();
            for (index = 0; index < chars.Length; index++)
            {
                ch = chars[index];
                if (char.IsLetter(ch))
                {
                    if (atWordStart)
                    {
                        target = string.Concat(target, char.ToUpper(ch));
                        atWordStart = false;
                    }
                    else
                    {
                        target = string.Concat(target, char.ToLower(ch));
                    }
                }
                else
                {
                    if (char.IsWhiteSpace(ch))
                    {
                        atWordStart = true;
                    }
                    target = string.Concat(target, ch);
                }
            }
            return target;
        }

        public static string ExtractUntilAfter(string Target, string source)
        {
            int index;
            string substringOf;
            index = Target.IndexOf(source);
            substringOf = string.Empty;
            if (index > -1)
            {
                substringOf = GetSubstringOf(Target, index, source.Length);
            }
            return substringOf;
        }

        public static string AsteriskAround(string InputString)
        {
            return AroundString(InputString, "\x00ffcc33");
        }

        /// <summary>
        /// Drops the first and last characters without looking at them: "'x'" gives "x". A
        /// two-character string gives "" and anything shorter makes Substring throw.
        /// </summary>
        public static string RemoveBookends(string InputString)
        {
            return GetSubstringOf(InputString, 1, InputString.Length - 2);
        }

        /// <summary>
        /// Wraps the value in the # delimiters that VB and Access SQL use for date literals.
        /// </summary>
        public static string DateAround(string InputString)
        {
            return AroundString(InputString, "#");
        }

        /// <summary>
        /// "x" gives " 'x' ".
        /// </summary>
        public static string Spq(string InputString)
        {
            return SpaceAround(QuoteAround(InputString));
        }

        /// <summary>
        /// A lone "'" also counts, because the same character satisfies both StartsWith and
        /// EndsWith.
        /// </summary>
        public static bool IsQuoteStr(string InputString)
        {
            return (InputString.StartsWith("'") && InputString.EndsWith("'"));
        }

        public static bool HasPrefix(string InputString, string PrefixString)
        {
            // PrefixString is used as a regular expression pattern, so characters such as . or (
            // keep their regex meaning. Matching ignores case.
            return Regex.IsMatch(InputString, "^" + PrefixString, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Removes every whitespace character, including tabs and newlines, not just spaces.
        /// </summary>
        public static string RemoveSpaces(string InputString)
        {
            return new Regex("\\s").Replace(InputString, "");
        }

        /// <summary>
        /// ("a.b.c", ".") finds the last "." at 3 and returns GetTextBetween(0, 2) = "a.b". No
        /// match, or a null or empty input, gives "", and so does a match at index 0.
        /// </summary>
        public static string GetTextBeforeLast(string InputString, string SearchString)
        {
            string textBetween;
            int lastPosition;
            textBetween = string.Empty;
            if (ExistsInString(InputString, SearchString))
            {
                lastPosition = InputString.LastIndexOf(SearchString);
                textBetween = GetTextBetween(InputString, 0, lastPosition - 1);
            }
            return textBetween;
        }
    }
}
