internal partial class AxisScaleCalculator
{
    /// <summary>
    /// Public mutable statics shared by every caller, each starting at zero.
    /// </summary>
    public static int ClearanceMargin = 0;
    public static int ExtraSpacing = 0;
    public static int ThirdValue = 0;
    public static int FourthValue = 0;
}
