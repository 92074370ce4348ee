/*
 * Renders the percent token: numeric formatting yields a literal "%" without touching the value,
 * text formatting yields nothing, and the token identifies itself by type and format character.
 */
using System.Globalization;

namespace MellaRio.Core.FormatParser.FormatTokens
{
    internal class PercentFormatter : BaseNumberFormatter
    {
        private const char PercentSymbol = '%';

        public PercentFormatter()
        {
        }

        public override string ApplyFormat(ref double value, bool showHiddenSymbols, CultureInfo culture, FormatContext context)
        {
            // The symbol is returned whatever the culture, context or hidden-symbol flag, and the
            // ref value is left unchanged here.
            return PercentSymbol.ToString();
        }

        public override string ApplyFormat(string value, bool showHiddenSymbols)
        {
            // Text values get no percent sign, so this token adds nothing to text output.
            return string.Empty;
        }

        internal override TokenType TokenType
        {
            get
            {
                return TokenType.Percent;
            }
        }

        public override char FormatChar
        {
            get
            {
                return PercentSymbol;
            }
        }
    }
}
