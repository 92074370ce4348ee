/// <summary>
/// Keeps two independent scale values: a double stored in thousandths, and a percentage stored
/// times 1000 that defaults to 100. Its color options are handed to a color bound to the owner's
/// workbook context by GetColor, and ApplyScale and GetRemainingPercent convert between a 0 to 1
/// fraction and the stored percentage.
/// </summary>
internal class ColorSettings
{
    GradientStopList owner;
    int scale = 0;
    internal global::ColorValue colorOptions;
    int rawScale = 100 * 1000;

    internal ColorSettings(global::GradientStopList owner)
    {
        this.owner = owner;
        colorOptions = new global::ColorValue(true);
    }

    public double GetScale()
    {
        return scale / 1000.0d;
    }

    public void SetScale(double value)
    {
        // Stored in thousandths and rounded half up for positive input, so 0.1234 becomes 123 and
        // reads back as 0.123.
        scale = (int)(value * 1000.0d + 0.5);
    }

    public MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor GetColor()
    {
        WorkbookContext3 context = owner.apiw().tvj;
        MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color = new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(context);
        color.bhk = colorOptions;
        return color;
    }

    internal int GetRawScale()
    {
        return rawScale;
    }

    internal void SetRawScale(int value)
    {
        rawScale = value;
    }

    internal int GetWholeScale()
    {
        return rawScale / 1000;
    }

    internal void SetWholeScale(int value)
    {
        rawScale = value * 1000;
    }

    public double GetRemainingPercent()
    {
        return System.Math.Round((100 - GetWholeScale()) / 100.0, 2);
    }

    public void ApplyScale(double value)
    {
        if (value > 1)
            throw new global::FormulaException(global::ErrorCode3.InvalidArgument, "Value must be between 0 and 1.");
        if (value < 0)
            throw new global::FormulaException(global::ErrorCode3.InvalidArgument, "Value must be between 0 and 1.");

        // The fraction is truncated to a whole percent and then complemented, so 0.257 stores 75
        // and GetRemainingPercent returns 0.25.
        int whole = 100 - (int)(value * 100);
        SetWholeScale(whole);
    }

    internal void CopyFrom(ColorSettings other)
    {
        rawScale = other.rawScale;
        colorOptions.CopyFrom(other.colorOptions);
        scale = other.scale;
    }
}
