/// <summary>
/// Holds the formatting of one formatted item: font-like attributes in a lazily created
/// FormulaOptions table, a ColorRecord color, a width, an optional gradient and a packed int of
/// flags. Getters return a default whenever a key is unset, so an empty table reads the same as a
/// default format. Most setters that change what is drawn call Invalidate, which updates the
/// payload object and turns an Automatic pattern into Solid. The flags int packs the pattern kind
/// in bits 0-3 and the style code in bits 4-7. Bits 8-11 record what has been set, and HasContent,
/// Reset and CopyFrom read or replace those bits as a group.
/// </summary>
internal class CellFormat6 {
    /// <summary>
    /// Object that Invalidate updates after a visible change; it may be null, in which case
    /// Invalidate only touches the pattern.
    /// </summary>
    protected object PayloadValue;
    private WorkbookContext2 context;
    private FormulaOptions properties;
    internal ColorRecord Format;
    /// <summary>
    /// Line width in the units Length converts through AngleScale.EmuPerPoint; Unit buckets it into
    /// four sizes.
    /// </summary>
    private int width;
    /// <summary>
    /// Bits 0-3 hold the pattern code, bits 4-7 the style code, bit 8 is set by Pattern, bit 9 by
    /// Unit and Length, bit 10 by Color and ApplyColor, bit 11 by Style and ApplyStyle.
    /// </summary>
    private int flags;
    /// <summary>
    /// Created only by Subview or CopyFrom, and tied to the palette of this instance's workbook.
    /// </summary>
    private GradientElement gradient;
    [System.Runtime.CompilerServices.SpecialName]
    internal object Payload() {
        return PayloadValue;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Payload(object value) {
        PayloadValue = value;
    }
    internal CellFormat6(WorkbookContext2 context, object payload) {
        PayloadValue = payload;
        this.context = context;
        Format = new ColorRecord(true);
    }
    /// <summary>
    /// Returns the table without creating it, so callers can test for null before using getters
    /// that would allocate it.
    /// </summary>
    internal FormulaOptions GetCellTable() {
        return properties;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal FormulaOptions Attributes() {
        if (properties == null) properties = new FormulaOptions();
        return properties;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal Justify Justification() {
        if (properties == null) return Justify.Default;
        object value;
        value = properties.GetValue(PropertyKey.Justification);
        if (value == null) return Justify.Default;
        return (Justify)value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Justification(Justify value) {
        Attributes().SetValue(PropertyKey.Justification, value);
        Invalidate();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal PaneKind Alignment() {
        object value;
        value = Attributes().GetValue(PropertyKey.Alignment);
        if (value != null) return (PaneKind)value;
        return PaneKind.Solid;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Alignment(PaneKind value) {
        Attributes().SetValue(PropertyKey.Alignment, value);
        Invalidate();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal RotationKind Rotation() {
        object value;
        value = Attributes().GetValue(PropertyKey.Rotation);
        if (value != null) return (RotationKind)value;
        return RotationKind.Default;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Rotation(RotationKind value) {
        Attributes().SetValue(PropertyKey.Rotation, value);
        Invalidate();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal FillKind3 Fill() {
        object value;
        value = Attributes().GetValue(PropertyKey.Fill);
        if (value != null) return (FillKind3)value;
        return FillKind3.Default;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Fill(FillKind3 value) {
        Attributes().SetValue(PropertyKey.Fill, value);
        Invalidate();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal PrintKind Bold() {
        object value;
        value = Attributes().GetValue(PropertyKey.Bold);
        if (value != null) return (PrintKind)value;
        return PrintKind.None;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Bold(PrintKind value) {
        Attributes().SetValue(PropertyKey.Bold, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal PrintKind Italic() {
        object value;
        value = Attributes().GetValue(PropertyKey.Italic);
        if (value != null) return (PrintKind)value;
        return PrintKind.None;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Italic(PrintKind value) {
        Attributes().SetValue(PropertyKey.Italic, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal LineEndKind Underline() {
        object value;
        value = Attributes().GetValue(PropertyKey.Underline);
        if (value != null) return (LineEndKind)value;
        return LineEndKind.None;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Underline(LineEndKind value) {
        Attributes().SetValue(PropertyKey.Underline, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal LineEndKind Strikeout() {
        object value;
        value = Attributes().GetValue(PropertyKey.Strikeout);
        if (value != null) return (LineEndKind)value;
        return LineEndKind.None;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Strikeout(LineEndKind value) {
        Attributes().SetValue(PropertyKey.Strikeout, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ChartPartFlag Script() {
        object value;
        value = Attributes().GetValue(PropertyKey.Script);
        if (value != null) return (ChartPartFlag)value;
        return ChartPartFlag.None;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Script(ChartPartFlag value) {
        Attributes().SetValue(PropertyKey.Script, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ChartPartFlag Wrapping() {
        object value;
        value = Attributes().GetValue(PropertyKey.Wrapping);
        if (value != null) return (ChartPartFlag)value;
        return ChartPartFlag.None;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Wrapping(ChartPartFlag value) {
        Attributes().SetValue(PropertyKey.Wrapping, value);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.Color Color() {
        return Format.GetColor(context.GetWorkbook().GetPalette());
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Color(System.Drawing.Color value) {
        // An empty color means automatic; any other color is stored as a custom ARGB value.
        if (!value.IsEmpty)
        {
            Format.SetColor(ColorChannel.Custom, value.ToArgb());
            // A custom color would not show under a None or Automatic pattern, so the pattern is
            // switched to Solid; Gradient is left alone.
            if (Pattern() == ColorKind.None || Pattern() == ColorKind.Automatic) Pattern(ColorKind.Solid);
        }
        else
        {
            Format.SetColor(ColorChannel.Automatic, 0);
        }
        Invalidate();
        flags |= 1024;
    }
    /// <summary>
    /// Same as the Color setter but never switches a None pattern to Solid, although Invalidate
    /// still turns Automatic into Solid.
    /// </summary>
    internal void ApplyColor(System.Drawing.Color value) {
        if (value.IsEmpty)
        {
            Format.SetColor(ColorChannel.Automatic, 0);
        }
        else
        {
            Format.SetColor(ColorChannel.Custom, value.ToArgb());
        }
        Invalidate();
        flags |= 1024;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int Size() {
        object o = Attributes().GetValue(PropertyKey.Size);
        if (o != null) return (int)o / 1000;
        return 100;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Size(int value) {
        // Updates an existing holder in place, otherwise adds the key; 75 is stored as 75000.
        ValueHolder holder = Attributes().GetHolder(PropertyKey.Size);
        if (holder == null) Attributes().SetValue(PropertyKey.Size, value * 1000);
        else holder.Value = value * 1000;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public double Transparency() {
        // Size 75 gives (100 - 75) / 100 = 0.25, and unset size 100 gives 0.
        return System.Math.Round((100 - Size()) / 100d, 2);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Transparency(double value) {
        // Only 0 through 1 is accepted; the cast truncates, so 0.333 becomes 33, Size 67, and
        // reads back as 0.33.
        if (value < 0 || value > 1) throw new FormulaException(ErrorCode2.ArgumentOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 19));
        Size(100 - (int)(value * 100d));
    }
    /// <summary>
    /// Bumps the payload object, then makes sure the pattern is never left Automatic after a
    /// visible change.
    /// </summary>
    internal void Invalidate() {
        if (PayloadValue != null)
        {
            if (PayloadValue is BaseRecord3)
            {
                ((BaseRecord3)PayloadValue).Update(null);
            }
            else if (PayloadValue is System.DateTime)
            {
                ((ItemWrapper)PayloadValue).Update(null);
            }
        }
        // Because of this step, SetAutoMode(true) and every setter that invalidates leave the
        // pattern Solid rather than Automatic.
        if (Pattern() == ColorKind.Automatic)
        {
            Pattern(ColorKind.Solid);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public ShapeLayerKind Style() {
        if (GetCellTable() != null && Alignment() != PaneKind.Solid)
        {
            PaneKind pane = Alignment();
            switch (pane)
            {
                case PaneKind.Dash:
                case PaneKind.LongDash:
                case PaneKind.SystemDash:
                    return ShapeLayerKind.Dash;
                case PaneKind.DashDot:
                    return ShapeLayerKind.DashDot;
                case PaneKind.LongDashDotDot:
                    return ShapeLayerKind.DashDotDot;
                case PaneKind.RoundDot:
                case PaneKind.SquareDot:
                    return ShapeLayerKind.Dot;
            }
        }
        // Takes bits 4-7: flags 0x30 gives kind 3, DashDot; codes 0, 5 and anything above 8 fall
        // through to Solid.
        int kind = (flags & 240) >> 4;
        switch (kind)
        {
            case 1:
                return ShapeLayerKind.Dash;
            case 2:
                return ShapeLayerKind.Dot;
            case 3:
                return ShapeLayerKind.DashDot;
            case 4:
                return ShapeLayerKind.DashDotDot;
            case 6:
                return ShapeLayerKind.DarkGray;
            case 7:
                return ShapeLayerKind.MediumGray;
            case 8:
                return ShapeLayerKind.LightGray;
        }
        return ShapeLayerKind.Solid;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Style(ShapeLayerKind value) {
        flags &= ~0xF0;
        if (GetCellTable() != null && Alignment() != PaneKind.Solid)
        {
            Alignment(PaneKind.Solid);
        }
        // SetAutoMode invalidates, so the pattern ends Solid here before the style code is
        // written.
        SetAutoMode(true);
        switch (value)
        {
            case ShapeLayerKind.Dash:
                flags |= 16;
                Alignment(PaneKind.Dash);
                break;
            case ShapeLayerKind.Dot:
                flags |= 32;
                Alignment(PaneKind.RoundDot);
                break;
            case ShapeLayerKind.DashDot:
                flags |= 48;
                Alignment(PaneKind.DashDot);
                break;
            case ShapeLayerKind.DashDotDot:
                flags |= 64;
                Alignment(PaneKind.LongDashDotDot);
                break;
            case ShapeLayerKind.DarkGray:
                flags |= 96;
                break;
            case ShapeLayerKind.MediumGray:
                flags |= 112;
                break;
            case ShapeLayerKind.LightGray:
                flags |= 128;
                break;
        }
        // Bit 11 marks that a style was set explicitly, which HasPendingUpdate reports.
        Invalidate();
        flags |= 1 << 11;
    }
    /// <summary>
    /// Same encoding as the Style setter but leaves the pattern bits untouched and skips the final
    /// Invalidate; dash kinds still invalidate through the Alignment setter.
    /// </summary>
    internal void ApplyStyle(ShapeLayerKind value) {
        flags &= ~0xF0;
        if (GetCellTable() != null && Alignment() != PaneKind.Solid)
        {
            Alignment(PaneKind.Solid);
        }
        switch (value)
        {
            case ShapeLayerKind.Dash:
                flags |= 16;
                Alignment(PaneKind.Dash);
                break;
            case ShapeLayerKind.Dot:
                flags |= 32;
                Alignment(PaneKind.RoundDot);
                break;
            case ShapeLayerKind.DashDot:
                flags |= 48;
                Alignment(PaneKind.DashDot);
                break;
            case ShapeLayerKind.DashDotDot:
                flags |= 64;
                Alignment(PaneKind.LongDashDotDot);
                break;
            case ShapeLayerKind.DarkGray:
                flags |= 96;
                break;
            case ShapeLayerKind.MediumGray:
                flags |= 112;
                break;
            case ShapeLayerKind.LightGray:
                flags |= 128;
                break;
        }
        flags |= 1 << 11;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public MeasureUnit Unit() {
        if (width <= 3175) return MeasureUnit.Hairline;
        else if (width <= 12700) return MeasureUnit.Narrow;
        else if (width <= 25400) return MeasureUnit.Medium;
        else return MeasureUnit.Wide;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Unit(MeasureUnit value) {
        switch (value)
        {
            case MeasureUnit.Hairline:
                width = 3175;
                break;
            case MeasureUnit.Narrow:
                width = 12700;
                break;
            case MeasureUnit.Medium:
                width = 25400;
                break;
            case MeasureUnit.Wide:
                width = 38100;
                break;
        }
        Invalidate();
        flags |= 1 << 9;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public double Length() {
        return width / AngleScale.EmuPerPoint;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void Length(double value) {
        // Adding 0.5 before the int cast rounds non-negative values to the nearest unit instead of
        // truncating.
        width = (int)(value * AngleScale.EmuPerPoint + 0.5);
        Invalidate();
        flags |= 1 << 9;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ColorKind Pattern() {
        switch (flags & 0b1111)
        {
            case 0:
                return ColorKind.Automatic;
            case 1:
                return ColorKind.None;
            case 2:
                return ColorKind.Solid;
            case 3:
                return ColorKind.Gradient;
        }
        return ColorKind.Automatic;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Pattern(ColorKind value) {
        // Automatic is stored as code 0, so it is the only value that leaves the bits clear after
        // this step.
        flags &= ~0b1111;
        switch (value)
        {
            case ColorKind.Solid:
                flags |= 0b0010;
                break;
            case ColorKind.None:
                flags |= 0b0001;
                break;
            case ColorKind.Gradient:
                flags |= 0b0011;
                break;
        }
        // Bit 8 records that a pattern was set, even when it is Automatic.
        flags |= 1 << 8;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsDirty() {
        return ((flags & (1 << 8)) != 0);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasSizeChange() {
        return ((flags & (1 << 9)) != 0);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool NeedsRefresh() {
        return ((flags & (1 << 10)) != 0);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void NeedsRefresh(bool value) {
        if (value)
        {
            flags |= 1 << 10;
        }
        else
        {
            flags &= ~(1 << 10);
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasPendingUpdate() {
        return ((flags & (1 << 11)) != 0);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasContent() {
        if ((flags & 0b111100000000) == 0) return false;
        if (properties == null) return false;
        return properties.Count > 0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Reset(bool value) {
        flags &= ~0b111100000000;
        if (value) flags = (1 << 8);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsVisible() {
        return ((flags & (1 << 10)) == 0);
    }
    /// <summary>
    /// Masking with 0xFF0F zeroes the style code in bits 4-7 and every bit above 15.
    /// </summary>
    internal void ClearAlignment() {
        flags &= 0xFF0F;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool HasMode() {
        return (Pattern() != ColorKind.None);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetAutoMode(bool value) {
        Pattern(value ? ColorKind.Automatic : ColorKind.None);
        Invalidate();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsAutoMode() {
        return Pattern() == ColorKind.Automatic;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetAlternateMode(bool value) {
        Pattern(value ? ColorKind.Automatic : ColorKind.Solid);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public GradientElement Subview() {
        if (Pattern() == ColorKind.Gradient)
        {
            if (gradient == null)
            {
                gradient = new GradientElement(this, context.GetWorkbook().GetPalette());
            }
            return gradient;
        }
        return null;
    }
    /// <summary>
    /// Copies attributes, color, gradient, width and flags from other; when other has no table,
    /// this instance keeps its own.
    /// </summary>
    internal void CopyFrom(CellFormat6 other) {
        if (other.properties != null)
        {
            properties = new FormulaOptions();
            properties.CopyFrom(other.properties);
        }
        // A custom color from a different workbook is resolved to ARGB through the source palette,
        // so it no longer depends on the source workbook.
        if (other.Format.GetChannel() == ColorChannel.Custom && !object.ReferenceEquals(other.context.GetWorkbook(), context.GetWorkbook()))
            Format.SetColor(ColorChannel.Custom, other.Format.GetArgb(other.context.GetWorkbook().GetPalette()));
        else
            Format.CopyFrom(other.Format);
        // The gradient is rebuilt against this workbook's palette before its settings are copied.
        if (other.gradient != null)
        {
            gradient = new GradientElement(this, context.GetWorkbook().GetPalette());
            gradient.CopyFrom(other.gradient);
        }
        // Flags are copied as a whole, overwriting the pattern, style and set bits of this
        // instance.
        width = other.width;
        flags = other.flags;
    }
}
