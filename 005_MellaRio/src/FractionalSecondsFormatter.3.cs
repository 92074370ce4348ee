internal partial class FractionalSecondsFormatter : TextRecordBase
{
    internal FractionalSecondsFormatter(FormatContext context, string pattern, string text, int digits)
        : base(context, pattern, text) {
        digitCount = digits;
    }

    /// <summary>
    /// Writes the culture's decimal separator, then the milliseconds cut to digitCount digits;
    /// options and value are not read.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(ExportOptions options, System.DateTime dateTime, double value, System.Text.StringBuilder builder) {
        var fraction = dateTime.Millisecond;
        int length;
        // Truncates rather than rounds: with two digits, 57 ms becomes 5.7 and then 5.
        if (digitCount == 2)
            fraction = (int)(fraction / 10f);
        else if (digitCount == 1)
            fraction = (int)(fraction / 100f);

        builder.Append(CultureLocator.urx().rod().NumberFormat.NumberDecimalSeparator);
        var digits = fraction.ToString();
        length = digits.Length;
        // Left-pads with zeros up to digitCount, so 5 becomes "05"; output that is already longer
        // is not shortened.
        for (int index = 0; index < digitCount - length; index++)
            builder.Append('0');

        builder.Append(digits);
    }
}
