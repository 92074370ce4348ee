using System;
using System.Text;

/**
 * Writes the first letter of the month name of a date.
 */
internal class MonthNamePart : FormatElement
{
    private PatternFormatter dateTimeAnalyzer;

    #region Constructors...

    /**
     * Constructs an instance with the specified context and format text.
     */
    internal MonthNamePart(FormatContext conversionContext, String formatText, String node)
        : base(conversionContext, formatText, node)
    {
        int format = 4;
        dateTimeAnalyzer = new PatternFormatter(conversionContext, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", format), false);
    }
    #endregion
	#region Override Methods...

    /**
     * Formats the month name with the inner analyzer and appends its first character. If the
     * analyzer yields no text, the first letter of the English month name is appended.
     */
    protected override void Format(DateInfo conversionContext, DateTime v, double d, StringBuilder result)
    {            
        FormatResult5 analyzerResult = dateTimeAnalyzer.Format(conversionContext, v, d, false);
        char[] characters = analyzerResult.adfq();
        if (characters != null && characters.Length > 0)
        {
            result.Append(characters[0]);
            return;
        }
        int month = v.Month;
        switch (month)
        {
            case 1:
            case 6:
            case 7:
                result.Append('J');
                break;
            case 2:
                result.Append('F');
                break;
            case 3:
            case 5:
                result.Append('M');
                break;
            case 4:
            case 8:
                result.Append('A');
                break;
            case 9:
                result.Append('S');
                break;
            case 10:
                result.Append('O');
                break;
            case 11:
                result.Append('N');
                break;
            case 12:
                result.Append('D');
                break;
        }
    }
	#endregion
}
