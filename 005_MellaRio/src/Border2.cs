internal partial class Border2 : MellaRio.Core.IBorder, System.ICloneable {
    private MellaRio.LineStyleType lineStyle;
    private MellaRio.OColor color;
    /// <summary>
    /// Reports a known color only when the color's ColorType is zero, casting its Value to
    /// ExcelColors; any other color type reads back as ExcelColors.None.
    /// </summary>
    MellaRio.ExcelColors MellaRio.Core.IBorder.KnownColor {
        get {
            return color.ColorType != 0 ? MellaRio.ExcelColors.None : (MellaRio.ExcelColors)color.Value; 
        }
        set {
            color.SetKnownColor(value); 
        }
    }
    MellaRio.OColor MellaRio.Core.IBorder.OColor {
        get {
            return color; 
        }
    }
    System.Drawing.Color MellaRio.Core.IBorder.Color {
        get {
            // Only RGB colors are converted from their Value through DefaultColors.faa; any other
            // color type yields the fixed DefaultColors.ezp.
            return color.ColorType != MellaRio.ColorType.RGB ? DefaultColors.ezp : DefaultColors.faa(color.Value); 
        }
        set {
            color.ajp(value); 
        }
    }
    MellaRio.LineStyleType MellaRio.Core.IBorder.LineStyle {
        get {
            return lineStyle; 
        }
        set {
            lineStyle = value; 
        }
    }
    private bool showDiagonalLine;
    bool MellaRio.Core.IBorder.ShowDiagonalLine {
        get {
            return showDiagonalLine; 
        }
        set {
            showDiagonalLine = value; 
        }
    }
    public Border2() {
        // A new border starts with its color set to ExcelColors.None, so the color accessors above
        // have an object to read from the start.
        color = new MellaRio.OColor(MellaRio.ExcelColors.None);
    }
    public object Clone() {
        // MemberwiseClone makes a shallow copy of the line style, color and diagonal flag fields.
        return MemberwiseClone(); 
    }
}
