using System;
using System.Text;

/**
 * Writes the AM or PM text of a time.
 */
internal class AmPmPart : FormatElement
{
    private String amLiteral;
    private String pmLiteral;

    #region Constructors...

    /**
     * Constructs an instance with the specified context, format text and AM/PM texts.
     */
    internal AmPmPart(FormatContext conversionContext, String formatText, String node, String amText, String pmText)
        : base(conversionContext, formatText, node)
    {
        this.amLiteral = amText;
        this.pmLiteral = pmText;
    }
    #endregion
	#region Override Methods...

    /**
     * Appends the AM text before noon and the PM text otherwise.
     */
    protected override void Format(DateInfo conversionContext, DateTime v, double d, StringBuilder result)
    {
        if ((v.Hour < 12))
            result.Append(amLiteral);
        else
            result.Append(pmLiteral);
    }
	#endregion
}
