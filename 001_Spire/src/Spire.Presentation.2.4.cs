internal partial class ShapeGeometry3 {
    /// <summary>
    /// Codes at or above the threshold yield Option5; lower codes select an entry counting down
    /// from it, so -27273042329601 gives index 0 and -27273042329602 gives index 1.
    /// </summary>
    private static ShapeGeometry3.GuideValue FindSegment(ShapeGeometry3.GuideValue[] values, long code) {
        int index;
        if (code >= -27273042329600L) {
            return ShapeGeometry3.GuideValue.Option5;
        }
        if (code <= 27273042316900L) {
            index = (int)(-27273042329600L - code - 1L);
            return values[index];
        }
        return ShapeGeometry3.GuideValue.Option5;
    }
    internal void LoadAdjustments(ShapeGeometry geometry) {
        this.BuildGeometry(geometry.CoordWidth, geometry.CoordHeight, geometry.GetFormulas(), geometry.GetPath(), geometry.GetHandles(), geometry.GetTextBoxes(), geometry.GetConnectors());
        // A null AdjustValues leaves Adjustments as BuildGeometry left them.
        if (geometry.AdjustValues != null) {
            for (int i = 0; i < geometry.AdjustValues.Length; i++) {
                // Each value is scaled by 100000/21600 and truncated toward zero, so 10800 becomes
                // 50000; the name is a decoded prefix followed by the index.
                Adjustments[i] = new Spire.Presentation.ShapeAdjust(Spire.Presentation.Collections.TextLineFormatCollection.DecodeString("", 17) + i, (long)(geometry.AdjustValues[i] / 21600d * 100000d));
            }
        }
    }
}
