/// <summary>
/// Darkens or lightens a color by a signed factor and keeps its alpha: negative factors scale each
/// channel toward black, positive ones move it toward white. The static fields hold preset shadow
/// and highlight amounts.
/// </summary>
internal struct ColorAdjuster2 {
    public static readonly float ShadowFactor;
    public static readonly float HighlightFactor;
    public static System.Drawing.Color Adjust(System.Drawing.Color color, float factor) {
        if (factor == 0f) {
            return color;
        }
        float num = color.R;
        float num2 = color.G;
        float num3 = color.B;
        if (factor < 0f) {
            // A factor of -0.3 becomes 0.7, so a channel of 200 becomes 140.
            factor = 1f + factor;
            num *= factor;
            num2 *= factor;
            num3 *= factor;
        } else {
            // Moves the channel part of the way toward 255; with factor 0.5, a channel of 100
            // becomes 177.5.
            num = (255f - num) * factor + num;
            num2 = (255f - num2) * factor + num2;
            num3 = (255f - num3) * factor + num3;
        }
        // The int casts truncate, so 177.5 becomes 177.
        return System.Drawing.Color.FromArgb((int)color.A, (int)num, (int)num2, (int)num3);
    }
    static ColorAdjuster2() {
        ShadowFactor = 0.3f;
        HighlightFactor = 0.5f;
    }
}
