internal partial class CellStyle4
{
    /// <summary>
    /// Starts at -1 in the constructor, as does FillPattern, while the five border fields start at
    /// 0.
    /// </summary>
    internal int Index;
    internal bool IsLocked;
    internal AlignMode2 HorizontalAlignment;
    internal AlignMode2 VerticalAlignment;
    internal int Indent;
    internal bool IsWrapped;
    internal int Rotation;
    internal bool ShrinkToFit;
    internal bool IsVisible;
    internal bool IsItalic;
    /// <summary>
    /// IsUnderlined, IsStrikethrough and FontInfo are not set by the constructor and keep their
    /// language defaults.
    /// </summary>
    internal bool IsUnderlined;
    internal bool IsStrikethrough;
    internal short LeftBorder;
    internal short TopBorder;
    internal short RightBorder;
    internal short BottomBorder;
    internal short DiagonalBorder;
    internal short FillPattern;
    /// <summary>
    /// FontInfo is typed AlignmentMode2, unlike the two AlignMode2 alignment fields.
    /// </summary>
    internal AlignmentMode2 FontInfo;
    internal bool HasLeftBorderColor;
    internal bool HasTopBorderColor;
    internal bool HasRightBorderColor;
    internal bool HasBottomBorderColor;
    internal bool HasDiagonalBorderColor;
    internal bool IsProtected;

    /// <summary>
    /// Sets explicit defaults: horizontal alignment General, vertical Bottom, and no indent, wrap,
    /// rotation or shrink, with every border-color flag off. IsVisible is the only flag that starts
    /// true.
    /// </summary>
    internal CellStyle4()
    {
        this.Index = -1;
        this.IsLocked = false;
        this.LeftBorder = (short)0;
        this.TopBorder = (short)0;
        this.RightBorder = (short)0;
        this.BottomBorder = (short)0;
        this.DiagonalBorder = (short)0;
        this.FillPattern = (short)-1;
        this.HasLeftBorderColor = false;
        this.HasTopBorderColor = false;
        this.HasRightBorderColor = false;
        this.HasBottomBorderColor = false;
        this.HasDiagonalBorderColor = false;
        this.IsProtected = false;
        this.HorizontalAlignment = AlignMode2.General;
        this.VerticalAlignment = AlignMode2.Bottom;
        this.Indent = 0;
        this.IsWrapped = false;
        this.Rotation = 0;
        this.ShrinkToFit = false;
        this.IsVisible = true;
        this.IsItalic = false;
    }
}
