internal partial struct LayoutEngine
{
    /// <summary>
    /// These mutable static fields are shared by every LayoutEngine value and start at zero.
    /// </summary>
    public static int EdgeMargin;
    public static int ExtraGap;
    public static int ResetState;
}
