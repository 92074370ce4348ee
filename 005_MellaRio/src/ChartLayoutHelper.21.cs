internal partial class ChartLayoutHelper {
    /// <summary>
    /// Each of these public static fields is shared by every caller and starts at zero until
    /// something assigns it.
    /// </summary>
    public static int FirstValue;
    public static int LayoutSpacing;
    public static int ThirdValue;
    public static int FourthValue;
}
