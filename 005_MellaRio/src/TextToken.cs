/*
 * Text-section format token marked by '@': numbers get the culture's default rendering, and
 * strings pass through unchanged.
 */
using System.Globalization;
using MellaRio.Core.FormatParser.FormatTokens;

internal class TextToken : FormatTokenBase
{
    private const char DEF_FORMAT_CHAR = '@';
    public TextToken()
        : base()
    {
    }

    public override string ApplyFormat(ref double value, bool bShowHiddenSymbols, CultureInfo culture, FormatContext section)
    {
        // The hidden-symbol flag and section are ignored; with a German culture, 1.5 becomes
        // "1,5".
        return value.ToString(culture);
    }

    public override string ApplyFormat(string value, bool bShowHiddenSymbols)
    {
        // Gives null instead of the input whenever m_strFormat is null.
        return m_strFormat == null ? null : value;
    }
    
    internal override TokenType TokenType
    {
        get
        {
            return TokenType.Text;
        }
    }

    public override char Marker
    {
        get
        {
            return DEF_FORMAT_CHAR;
        }
    }
}
