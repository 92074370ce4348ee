internal partial struct AxisLabelLayout
{
    /// <summary>
    /// Static and not readonly: one value shared by every layout, assignable anywhere in the
    /// assembly.
    /// </summary>
    public static int DefaultMargin;
    public static int ItemSpacing;
}
