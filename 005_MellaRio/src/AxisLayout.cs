internal partial struct AxisLayout
{
    /// <summary>
    /// Static, so one value is shared by all AxisLayout values, and it is zero until assigned.
    /// </summary>
    public static int LabelPadding;
    public static int DockSpacing;
    public static int AxisOffset;
}
