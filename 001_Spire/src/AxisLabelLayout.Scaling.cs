internal partial struct AxisLabelLayout {
    /// <summary>
    /// Multiplies by 0.4, so 10 becomes 4.
    /// </summary>
    internal static float ScaleByPointFour(float value) {
        return value * 0.4f;
    }
    
    /// <summary>
    /// Multiplies by 0.28, so 10 becomes 2.8.
    /// </summary>
    internal static float ScaleByPointTwoEight(float value) {
        return value * 0.28f;
    }
}
