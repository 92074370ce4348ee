// Other copies of members that are built from another file (moved out of AxisLabelLayout.6.cs; listed in Copies.props).
internal partial struct AxisLabelLayout {
    public static int DefaultMargin;
    public static int ItemSpacing;
}
