/*
 * Holds the two negative-value color settings of a data bar, one for the bar fill and one for its
 * border, and lets one instance take both settings from another.
 */
using MellaRio;

internal class DataBarColors
{
    private MellaRio.Core.Spreadsheet.ConditionalFormatting.DataBarNegativeColorType negativeBarColor;

    private MellaRio.Core.Spreadsheet.ConditionalFormatting.DataBarNegativeColorType negativeBorderColor;

    internal DataBarColors(MellaRio.DataBar dataBar)
    {
    }

    /// <summary>
    /// Copies both negative color settings from the source in one step; the source must not be
    /// null, since its fields are read directly.
    /// </summary>
    internal void CopyFrom(DataBarColors source)
    {
        this.negativeBarColor = source.negativeBarColor;
        this.negativeBorderColor = source.negativeBorderColor;
    }

    public MellaRio.Core.Spreadsheet.ConditionalFormatting.DataBarNegativeColorType NegativeBarColor
    {
        get { return this.negativeBarColor; }
        set { this.negativeBarColor = value; }
    }

    public MellaRio.Core.Spreadsheet.ConditionalFormatting.DataBarNegativeColorType NegativeBorderColor
    {
        get { return this.negativeBorderColor; }
        set { this.negativeBorderColor = value; }
    }
}
