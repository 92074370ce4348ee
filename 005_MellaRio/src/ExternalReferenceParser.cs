using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal class ExternalReferenceParser : FormatterBase
{
    private const char ShieldingChar = '\\';
    private const char DefaultSeparator = '@';
    public ExternalReferenceParser()
    {

    }

    /// <summary>
    /// Parses text from a string to produce the literal.
    /// </summary>
    /// <param name="text">The text to parse.</param>
    /// <param name="start">The beginning position within text to be parsed.</param>
    /// <returns>The position after the last char was read.</returns>
    public override int ParsePattern(string text, int start)
    {
        if(text == null)
            throw new ArgumentNullException(RecordTableEnumerator.b("鋓⏕뵗텙咛㕝㙟", 15));

        int len = text.Length;

        if(len == 0)
            throw new ArgumentException(RecordTableEnumerator.b("鋓⏕뵗텙咛㕝㙟", 15), RecordTableEnumerator.b("鋓⏕뵗텙咛㕝㙟", 15));

        if(text[start] == ShieldingChar)
        {
            SheetName = text[start+1].ToString();
            if(SheetName == DefaultSeparator.ToString())
                SheetName = DefaultSeparator.ToString();
            else
                start += 2;
        }
        // Shall we over-ride the default separator?
        else if(text[start] == '[' && text[start + 1] == '$')
        {
            SheetName = text.Substring(start+2, text.IndexOf('-', start)-(start+2));
            start = text.IndexOf(']', start+3)+1;
        }

        return start;
    }

    public override string Print(ref double value, bool isInteger, CultureInfo ci, FormatOptions nfi)
    {
        return SheetName;
    }

    public override string Print(string value, bool isText)
    {
        return SheetName;
    }
    
    internal override TokenKind2 PatternType
    {
        get { return TokenKind2.Group; }
    }
}
