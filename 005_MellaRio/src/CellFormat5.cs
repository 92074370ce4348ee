/*
 * Holds one cell's formatting state: an optional property bag for keyed styles, a colour spec, a
 * line width and a packed flags word. The flags word packs several things: the colour mode in bits
 * 0–3, a style code in bits 4–7, a mode-assigned marker (256), a width marker (512), a colour
 * marker (1024) and a style marker (2048). Most setters call MarkChanged, which notifies the
 * source object and promotes an Automatic colour mode to Solid, so setting a property can also
 * change Direction. CopyFrom clones all of this from another instance, re-resolving RGB colours
 * when the two renderers use different formula contexts.
 */
using System;

internal class CellFormat5
{
    /// <summary>
    /// Object told about changes by MarkChanged; also exposed through Value.
    /// </summary>
    protected object Source;
    private SheetRenderer renderer;
    private PropertyBag properties;
    internal ColorSpec Palette;
    /// <summary>
    /// Width in the same units as the LineWeight thresholds, where 3175 maps to Hairline and 38100
    /// to Wide.
    /// </summary>
    private int lineWidth;
    /// <summary>
    /// Packed bit field described at the top; read and written by the properties below and replaced
    /// wholesale by CopyFrom.
    /// </summary>
    private int flags;
    /// <summary>
    /// Lazily built by Cache only while Direction is Gradient, and kept afterwards even if the mode
    /// changes.
    /// </summary>
    private Descriptor cache;

    internal object Value
    {
        get { return Source; }
        set { Source = value; }
    }

    /// <summary>
    /// The property bag stays null here and is created on first use through EnsureProperties.
    /// </summary>
    internal CellFormat5(SheetRenderer renderer, object source)
    {
        Source = source;
        this.renderer = renderer;
        Palette = new ColorSpec(true);
    }

    internal PropertyBag Properties()
    {
        return properties;
    }

    /// <summary>
    /// Creates the bag on first access, so every getter that goes through here allocates one even
    /// when it only reads.
    /// </summary>
    internal PropertyBag EnsureProperties
    {
        get
        {
            if (properties == null)
            {
                properties = new PropertyBag();
            }
            return properties;
        }
    }

    internal FillStyle FillStyle
    {
        get
        {
            // Unlike the getters below, this one checks the raw field, so reading FillStyle never
            // creates a bag.
            if (properties == null)
                return FillStyle.None;
            Object prop = properties.GetValue(PropertyKey.FillStyle);
            if (prop == null)
                return FillStyle.None;
            else
                return (FillStyle)prop;
        }
        set
        {
            EnsureProperties.SetValue(PropertyKey.FillStyle, value);
            MarkChanged();
        }
    }

    internal Alignment Alignment
    {
        get
        {
            Object prop = EnsureProperties.GetValue(PropertyKey.Alignment);
            if (prop == null)
                return Alignment.Default;
            else
                return (Alignment)prop;
        }
        set
        {
            EnsureProperties.SetValue(PropertyKey.Alignment, value);
            MarkChanged();
        }
    }

    internal BorderStyle BorderStyle
    {
        get
        {
            Object prop = EnsureProperties.GetValue(PropertyKey.BorderStyle);
            if (prop == null)
                return BorderStyle.Default;
            else
                return (BorderStyle)prop;
        }
        set
        {
            EnsureProperties.SetValue(PropertyKey.BorderStyle, value);
            MarkChanged();
        }
    }

    internal ProtectionStyle Protection
    {
        get
        {
            Object prop = EnsureProperties.GetValue(PropertyKey.Protection);
            if (prop == null)
                return ProtectionStyle.Default;
            else
                return (ProtectionStyle)prop;
        }
        set
        {
            EnsureProperties.SetValue(PropertyKey.Protection, value);
            MarkChanged();
        }
    }

    internal FontStyle2 Font
    {
        get
        {
            Object prop = EnsureProperties.GetValue(PropertyKey.Font);
            if (prop == null)
                return FontStyle2.None;
            else
                return (FontStyle2)prop;
        }
        // This setter and those of Shadow, Pattern, Indent, Gradient and Texture store the value
        // without calling MarkChanged, so the source is not notified and Direction is not
        // promoted.
        set
        {
            EnsureProperties.SetValue(PropertyKey.Font, value);
        }
    }

    internal FontStyle2 Shadow
    {
        get
        {
            Object prop = EnsureProperties.GetValue(PropertyKey.Shadow);
            if (prop == null)
                return FontStyle2.None;
            else
                return (FontStyle2)prop;
        }
        set
        {
            EnsureProperties.SetValue(PropertyKey.Shadow, value);
        }
    }

    internal PatternStyle Pattern
    {
        get
        {
            Object prop = EnsureProperties.GetValue(PropertyKey.Pattern);
            if (prop == null)
                return PatternStyle.None;
            else
                return (PatternStyle)prop;
        }
        set
        {
            EnsureProperties.SetValue(PropertyKey.Pattern, value);
        }
    }

    internal PatternStyle Indent
    {
        get
        {
            Object prop = EnsureProperties.GetValue(PropertyKey.Indent);
            if (prop == null)
                return PatternStyle.None;
            else
                return (PatternStyle)prop;
        }
        set
        {
            EnsureProperties.SetValue(PropertyKey.Indent, value);
        }
    }

    internal TextureStyle Gradient
    {
        get
        {
            Object prop = EnsureProperties.GetValue(PropertyKey.Gradient);
            if (prop == null)
                return TextureStyle.None;
            else
                return (TextureStyle)prop;
        }
        set
        {
            EnsureProperties.SetValue(PropertyKey.Gradient, value);
        }
    }

    internal TextureStyle Texture
    {
        get
        {
            Object prop = EnsureProperties.GetValue(PropertyKey.Texture);
            if (prop == null)
                return TextureStyle.None;
            else
                return (TextureStyle)prop;
        }
        set
        {
            EnsureProperties.SetValue(PropertyKey.Texture, value);
        }
    }

    public System.Drawing.Color ForeColor
    {
        get
        {
            // Resolves the stored colour against the renderer's current workbook, so an indexed
            // colour can yield different results in different workbooks.
            return Palette.ResolveColor(renderer.FormulaContext.GetWorkbook());
        }
        set
        {
            // An empty colour is stored as indexed entry 0, while any other colour is stored as
            // its ARGB value.
            if (value.IsEmpty)
            {
                Palette.SetColor(BorderSide2.Indexed, 0);
            }
            else
            {
                Palette.SetColor(BorderSide2.Rgb, value.ToArgb());
                // A visible colour forces a Hidden or Automatic mode to Solid, so assigning a
                // colour also makes it shown.
                if (Direction == ColorMode2.Hidden || Direction == ColorMode2.Automatic)
                    Direction = ColorMode2.Solid;
            }
            MarkChanged();
            // Bit 0x400 is the one IsHeightSet reads, so after this IsAutoHeight reports false.
            flags |= 0x400;
        }
    }

    /// <summary>
    /// Writes the same Palette as the ForeColor setter but never touches Direction beyond what
    /// MarkChanged does.
    /// </summary>
    internal void BackColor(System.Drawing.Color value)
    {
        if (value.IsEmpty)
            Palette.SetColor(BorderSide2.Indexed, 0);
        else
            Palette.SetColor(BorderSide2.Rgb, value.ToArgb());
        MarkChanged();
        flags |= 0x400;
    }

    internal int Scale
    {
        get
        {
            Object prop = EnsureProperties.GetValue(PropertyKey.Scale);
            if (prop == null)
                return 100;
            else
                return (Int32)prop / 1000;
        }
        set
        {
            // Updates an existing entry in place rather than adding a second one, and calls no
            // MarkChanged.
            PropertyEntry entry = EnsureProperties.GetEntry(PropertyKey.Scale);
            if (entry == null)
                EnsureProperties.SetValue(PropertyKey.Scale, value * 1000);
            else
                entry.Value = value * 1000;
        }
    }

    public double Discount
    {
        get
        {
            // Derived from Scale: a Scale of 75 gives (100 - 75) / 100 = 0.25, and the default 100
            // gives 0.
            return Math.Round((100 - Scale) / 100d, 2);
        }
        set
        {
            if (value < 0 || value > 1)
                throw new FormulaException(ErrorCode2.ArgumentOutOfRange, "dimFooBarValue");
            // The cast truncates, so 0.333 becomes 33 and Scale becomes 67; values outside 0 to 1
            // are rejected before this.
            Scale = 100 - ((Int32)(value * 100.0));
        }
    }

    internal void MarkChanged()
    {
        if (Source != null)
        {
            if (Source is ViewItem)
            {
                ((ViewItem)Source).Detach(null);
            }
            else if (Source is DateTime)
            {
                ((ChangeListener)Source).Notify(null);
            }
        }

        // Runs after the notification and writes Direction, which also sets bit 256; any caller
        // relying on Automatic loses it here.
        if (Direction == ColorMode2.Automatic)
        {
            Direction = ColorMode2.Solid;
        }
    }

    public CellStyle Style
    {
        get
        {
            // Checking Properties() first avoids creating a bag just to read. An explicit dashed
            // or dotted Alignment takes precedence over the style code in the flags.
            if (Properties() != null && Alignment != Alignment.Default)
            {
                switch (Alignment)
                {
                    case Alignment.Dash:
                    case Alignment.LongDash:
                    case Alignment.LongDashDot:
                        return CellStyle.Dash;
                    case Alignment.DashDot:
                        return CellStyle.DashDot;
                    case Alignment.DashDotDot:
                        return CellStyle.DashDotDot;
                    case Alignment.RoundDot:
                    case Alignment.SquareDot:
                        return CellStyle.Dot;
                }
            }
            // Falls back to the style code in bits 4–7. Codes 0, 5 and 9–15 all give Solid.
            switch ((flags & 0xF0) >> 4)
            {
                case 1:
                    return CellStyle.Dash;
                case 2:
                    return CellStyle.Dot;
                case 3:
                    return CellStyle.DashDot;
                case 4:
                    return CellStyle.DashDotDot;
                case 6:
                    return CellStyle.DarkGray;
                case 7:
                    return CellStyle.MediumGray;
                case 8:
                    return CellStyle.LightGray;
            }
            return CellStyle.Solid;
        }
        set
        {
            // Clears the old style code and any explicit Alignment so that only the new style is
            // left.
            flags &= ~0xF0;
            if (Properties() != null && Alignment != Alignment.Default)
                Alignment = Alignment.Default;
            // SetDirection(true) sets Automatic, but its own MarkChanged turns that into Solid, so
            // this always leaves the mode Solid.
            SetDirection(true);
            switch (value)
            {
                case CellStyle.Dash:
                    flags |= 0x10;
                    Alignment = Alignment.Dash;
                    break;
                case CellStyle.Dot:
                    flags |= 0x20;
                    Alignment = Alignment.RoundDot;
                    break;
                case CellStyle.DashDot:
                    flags |= 0x30;
                    Alignment = Alignment.DashDot;
                    break;
                case CellStyle.DashDotDot:
                    flags |= 0x40;
                    Alignment = Alignment.DashDotDot;
                    break;
                // Gray styles set no Alignment, so the getter reads them back from the flag code
                // alone.
                case CellStyle.DarkGray:
                    flags |= 0x60;
                    break;
                case CellStyle.MediumGray:
                    flags |= 0x70;
                    break;
                case CellStyle.LightGray:
                    flags |= 0x80;
                    break;
            }
            MarkChanged();
            // Bit 2048 is what IsDirty reports.
            flags |= 0x800;
        }
    }

    /// <summary>
    /// Same mapping as the Style setter, but without forcing the colour mode or calling MarkChanged
    /// directly; the Alignment setter it uses for dashed and dotted styles still calls MarkChanged.
    /// </summary>
    internal void ApplyStyle(CellStyle value)
    {
        flags &= ~0xF0;
        if (Properties() != null && Alignment != Alignment.Default)
            Alignment = Alignment.Default;
        switch (value)
        {
            case CellStyle.Dash:
                flags |= 0x10;
                Alignment = Alignment.Dash;
                break;
            case CellStyle.Dot:
                flags |= 0x20;
                Alignment = Alignment.RoundDot;
                break;
            case CellStyle.DashDot:
                flags |= 0x30;
                Alignment = Alignment.DashDot;
                break;
            case CellStyle.DashDotDot:
                flags |= 0x40;
                Alignment = Alignment.DashDotDot;
                break;
            case CellStyle.DarkGray:
                flags |= 0x60;
                break;
            case CellStyle.MediumGray:
                flags |= 0x70;
                break;
            case CellStyle.LightGray:
                flags |= 0x80;
                break;
        }
        flags |= 0x800;
    }

    public LineWeight LineWeight
    {
        get
        {
            // Upper bounds are inclusive: 3175 or less is Hairline, up to 12700 Narrow, up to
            // 25400 Medium, anything larger Wide. The values the setter writes therefore read back
            // as the same weight.
            if (lineWidth > 3175)
            {
                if (lineWidth > 12700)
                {
                    if (lineWidth > 25400)
                        return LineWeight.Wide;
                    return LineWeight.Medium;
                }
                return LineWeight.Narrow;
            }
            return LineWeight.Hairline;
        }
        set
        {
            switch (value)
            {
                case LineWeight.Hairline:
                    lineWidth = 3175;
                    break;
                case LineWeight.Narrow:
                    lineWidth = 12700;
                    break;
                case LineWeight.Medium:
                    lineWidth = 25400;
                    break;
                case LineWeight.Wide:
                    lineWidth = 38100;
                    break;
            }
            MarkChanged();
            // Bit 512 is what IsWidthSet reports.
            flags |= 512;
        }
    }

    public double Width
    {
        get
        {
            return lineWidth / ValueConstants.EmuPerPoint;
        }
        set
        {
            // Adding 0.5 before truncating rounds non-negative widths to the nearest unit.
            lineWidth = (int)(value * ValueConstants.EmuPerPoint + 0.5);
            MarkChanged();
            flags |= 512;
        }
    }

    internal ColorMode2 Direction
    {
        get
        {
            // Codes 4–15 are never written by the setter and read back as Automatic, the same as
            // 0.
            switch (flags & 15)
            {
                case 1:
                    return ColorMode2.Hidden;
                case 2:
                    return ColorMode2.Solid;
                case 3:
                    return ColorMode2.Gradient;
            }
            return ColorMode2.Automatic;
        }
        set
        {
            // Automatic is stored as code 0, so it needs no case below.
            flags &= ~15;
            switch (value)
            {
                case ColorMode2.Solid:
                    flags |= 2;
                    break;
                case ColorMode2.Hidden:
                    flags |= 1;
                    break;
                case ColorMode2.Gradient:
                    flags |= 3;
                    break;
            }
            // Set for every assignment, including Automatic; IsFlagged reports it.
            flags |= 256;
        }
    }

    internal bool IsFlagged
    {
        get { return ((flags & 256) != 0); }
    }

    internal bool IsWidthSet
    {
        get { return ((flags & 512) != 0); }
    }

    internal bool IsHeightSet
    {
        get
        {
            return ((flags & 1024) != 0);
        }
        set
        {
            if (value)
            {
                flags |= 1024;
            }
            else
            {
                flags &= ~1024;
            }
        }
    }

    internal bool IsDirty
    {
        get { return ((flags & 2048) != 0); }
    }

    internal bool HasProperties
    {
        get
        {
            // Needs at least one of bits 8–11 and a non-empty bag; a bag with entries but no such
            // bit counts as none.
            if ((flags & 3840) == 0 || properties == null)
            {
                return false;
            }
            return properties.Count > 0;
        }
    }

    internal bool ResetMode
    {
        set
        {
            // Clears bits 8–11, the mode, width, colour and style markers, leaving bit 256 set
            // only when value is true.
            flags &= ~3840;
            if (value)
            {
                flags |= 256;
            }
        }
    }

    public bool IsAutoHeight
    {
        get { return ((flags & 1024) == 0); }
    }

    internal void ClearFlags()
    {
        // Clears the style code in bits 4–7 and keeps the colour mode and the marker bits 8–15.
        flags &= 0xFF0F;
    }

    public bool HasDirection
    {
        get { return Direction != ColorMode2.Hidden; }
    }

    public void SetDirection(bool value)
    {
        // Because MarkChanged runs next, true ends as Solid rather than Automatic; false gives
        // Hidden.
        Direction = (value ? ColorMode2.Automatic : ColorMode2.Hidden);
        MarkChanged();
    }

    public bool IsDirectionNone
    {
        get { return Direction == ColorMode2.Automatic; }
    }

    /// <summary>
    /// Unlike SetDirection, this skips MarkChanged, so Automatic is kept when value is true.
    /// </summary>
    public void SetAlternate(bool value)
    {
        Direction = (value ? ColorMode2.Automatic : ColorMode2.Solid);
    }

    public Descriptor Cache
    {
        get
        {
            // Only the Gradient mode has a descriptor; every other mode yields null even if one
            // was built earlier.
            if (Direction != ColorMode2.Gradient)
            {
                return null;
            }
            if (cache == null)
            {
                cache = new Descriptor(this, renderer.FormulaContext.GetWorkbook());
            }
            return cache;
        }
    }

    internal void CopyFrom(CellFormat5 other)
    {
        // An RGB colour from another formula context is resolved to ARGB in that context's
        // workbook and stored as a plain RGB value. Same-context or non-RGB colours are copied as
        // they are.
        if (other.Palette.Kind() == BorderSide2.Rgb &&
            !ReferenceEquals(other.renderer.FormulaContext, renderer.FormulaContext))
        {
            Palette.SetColor(BorderSide2.Rgb, other.Palette.ResolveArgb(other.renderer.FormulaContext.GetWorkbook()));
        }
        else
        {
            Palette.CopyFrom(other.Palette);
        }

        // The bag is copied into a new instance. When other has no bag, this instance keeps its
        // own.
        if (other.properties != null)
        {
            properties = new PropertyBag();
            properties.CopyFrom(other.properties);
        }

        if (other.cache != null)
        {
            // The descriptor is rebuilt against this instance and its workbook before taking
            // other's data, and is left alone when other has none.
            cache = new Descriptor(this, renderer.FormulaContext.GetWorkbook());
            cache.CopyFrom(other.cache);
        }

        lineWidth = other.lineWidth;
        // Replaces the whole flags word, including colour mode, style code and all marker bits.
        flags = other.flags;
    }
}
