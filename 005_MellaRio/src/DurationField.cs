/// <summary>
/// Renders a day-based value as a whole count of hours, minutes or seconds, picked by unit code 0,
/// 1 or 2 (any other code counts whole days). The count gets a leading minus sign when negative and
/// is zero-padded to the given minimum digits.
/// </summary>
internal class DurationField : DurationBase {
    private double unitsPerDay;
    private int minDigits;

    internal DurationField(FormatContext context, string text, string pattern, int unit, int digits) : base(context, text, pattern) {
        minDigits = digits;
        switch (unit) {
            case 0:
                unitsPerDay = 24.0;
                break;
            case 1:
                unitsPerDay = 1440.0;
                break;
            case 2:
                unitsPerDay = 86400.0;
                break;
            default:
                unitsPerDay = 1.0;
                break;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override bool __n5feceb66ffc86f38d952786c() {
        return true;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsVariable() {
        return false;
    }
    protected override void __n5feceb66ffc86f38d952786c(FormatContext2 context, global::System.DateTime date, double value, global::System.Text.StringBuilder builder) {
        int num;
        // Only the seconds scale passes this test. It rounds half away from zero, so 0.5 day gives
        // 43200.
        if (unitsPerDay > 72000.0) {
            num = ((value < 0.0) ? ((int)(value * unitsPerDay - 0.5)) : ((int)(value * unitsPerDay + 0.5)));
        } else {
            // Other scales round to whole milliseconds first, then truncate toward zero: 0.0625
            // day in hours gives 1.5, written as 1.
            num = (int)(global::System.Math.Round(value * 8.64E+07, 0) / 8.64E+07 * unitsPerDay);
        }
        string text = global::System.Math.Abs(num).ToString();
        if (num < 0) {
            builder.Append('-');
        }
        // Zeros go after the sign, so -5 with two minimum digits prints -05.
        for (int i = text.Length; i < minDigits; i++) {
            builder.Append('0');
        }
        builder.Append(text);
    }
}
