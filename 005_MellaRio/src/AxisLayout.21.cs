internal partial struct AxisLayout
{
    /// <summary>
    /// Static, so every AxisLayout shares these; each stays zero until assigned.
    /// </summary>
    public static int DepthLimit;
    public static int ColumnWidth;
    public static int IndentWidth;
}
