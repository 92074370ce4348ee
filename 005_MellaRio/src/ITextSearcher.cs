/*
 * Scanning contract over a char array. Every method takes the buffer and a start index and returns
 * an int. It finds and counts characters forwards and backwards, skips whitespace, digits, letters
 * and symbols, and reads tokens, lines, numbers, quoted and escaped text, headers and footers.
 */
using System.Text;

internal interface ITextSearcher
{
    // Methods
    int FindFirst(char[] chars, int start);
    int FindLast(char[] chars, int start);
    /// <summary>
    /// The flagged variants add a bool that the unflagged FindFirst and FindLast do not have.
    /// </summary>
    int FindFirstFlagged(char[] chars, int start, bool flag);
    int FindLastFlagged(char[] chars, int start, bool flag);
    int FindNext(char[] chars, int start);
    int FindPrevious(char[] chars, int start);
    int CountMatches(char[] chars, int start);
    int SkipWhitespace(char[] chars, int start);
    int SkipDigits(char[] chars, int start);
    int SkipLetters(char[] chars, int start);
    int SkipSymbols(char[] chars, int start);
    int ReadToken(char[] chars, int start);
    int ReadLine(char[] chars, int start);
    int ReadNumber(char[] chars, int start);
    int ReadQuoted(char[] chars, int start);
    int ReadEscaped(char[] chars, int start);
    int ReadHeader(char[] chars, int start);
    int ReadFooter(char[] chars, int start);
    /// <summary>
    /// ScanInto and ScanIntoFlagged also take a StringBuilder from the caller, along with the
    /// returned int.
    /// </summary>
    int ScanInto(char[] chars, int start, StringBuilder builder);
    int ScanIntoFlagged(char[] chars, int start, StringBuilder builder);
    int ScanAll(char[] chars, int start);
}
