/*
 * Holds the font settings of a cell format: name, size kept in twentieths in m_cellHeight, weight,
 * a bit-packed m_flags word, a signed tint, charset, kind byte and a ThemeColor in Format. Most
 * setters call MarkChanged, which sets one bit per setting in m_changedFlags and then notifies the
 * owner held in m_oTag, either a CellStyle5 or a NameEntry. Assign reads another instance's change
 * bits to copy only what was changed there, while CopyFrom copies every stored value and the
 * Matches methods compare different subsets. LoadFromBytes fills the fields from a fixed-layout
 * byte record, and AppendTo and ToString3 produce text forms.
 */
using System;
using System.Drawing;
using System.Text;

/// <summary>
/// Represents the font data of a cell format.
/// </summary>
[Serializable]
internal class CellData3
{
    #region Fields
    /// <summary>
    /// Kind byte; the font-name setters overwrite it with 134 or 0 without marking the Kind change
    /// bit, and LoadFromBytes reads it from offset 0x0C.
    /// </summary>
    private byte m_kind;
    /// <summary>
    /// Color of the font; while Format.IsIndexed is true, GetColor returns Color.Black and
    /// GetRowCount returns 32767 without resolving anything.
    /// </summary>
    internal ThemeColor Format;
    /// <summary>
    /// Owning sheet; GetColor calls Sheet.GetContext() whenever Format is not indexed, and CopyFrom
    /// compares sheets by reference to decide how to copy the color.
    /// </summary>
    internal SheetContext3 Sheet;
    /// <summary>
    /// Owner that MarkChanged notifies; only CellStyle5 and NameEntry tags get a notification, and
    /// any other type is ignored.
    /// </summary>
    private object m_oTag;
    /// <summary>
    /// Size in twentieths: 200 reads as 10.0 from GetWidthChars and 210 as 10.5; the ushort holds 0
    /// to 65535.
    /// </summary>
    private ushort m_cellHeight;
    /// <summary>
    /// Signed tint scaled by AmPmMarkers.TintScale; its sign alone drives GetTintKind,
    /// HasPositiveTint and HasNegativeTint.
    /// </summary>
    private int m_tint;
    private byte m_charset;
    private string m_fontName;
    private string m_displayName;
    /// <summary>
    /// Bit-packed settings: bit 2 strikeout, bits 3-4 vertical alignment, bits 5-6 horizontal
    /// alignment, bits 7-8 mode, bit 9 hidden, bit 10 locked, bit 11 quote prefix, bits 12-16
    /// script and bit 17 shrink to fit.
    /// </summary>
    private int m_flags;
    /// <summary>
    /// One bit per changed setting, set only by MarkChanged and read by IsChangeFlagSet; MatchesAll
    /// and IsSameIndent compare it and ResetWeight clears it.
    /// </summary>
    private short m_changedFlags;
    /// <summary>
    /// Weight on a hundreds scale; IsBold is true from 700 up, and the bold setters write only 700
    /// or 400.
    /// </summary>
    private short m_weight = 400;
    /// <summary>
    /// Index copied by CopyFrom; -1 until SetIndex assigns one, and setting it marks no change bit.
    /// </summary>
    private int m_index = -1;
    #endregion

    #region Constructors
    /// <summary>
    /// Creates an instance of a font data element.
    /// </summary>
    /// <param name="sheet">Owner sheet.</param>
    /// <param name="tag">Parent tag.</param>
    internal CellData3(SheetContext3 sheet, object tag)
    {
        m_fontName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0);
        // 0xC8 is 200 twentieths, a size of 10.0; fields are written directly here, so no change
        // bit is set and the owner is not notified.
        m_cellHeight = 0xC8;
        Sheet = sheet;
        m_oTag = tag;
        // The color starts indexed, so GetColor returns black until SetColor or SetColorRecord
        // gives it a value.
        Format = new ThemeColor(false);
        Format.IsIndexed = true;
        m_charset = 0x02;
    }

    /// <summary>
    /// Creates an instance of a font data element, taking the defaults from the sheet.
    /// </summary>
    /// <param name="sheet">Owner sheet.</param>
    /// <param name="tag">Parent tag.</param>
    /// <param name="parse">Value passed to the color object.</param>
    internal CellData3(SheetContext3 sheet, object tag, bool parse)
    {
        CellData3 first;
        if (sheet != null)
        {
            // Name and height come from the sheet's first font when the sheet has one, otherwise
            // from the model's defaults; the cast requires that first entry to be a CellData3.
            if (sheet.GetFonts().Count != 0)
            {
                first = (CellData3)sheet.GetFonts()[0];
                m_fontName = first.GetFontName();
                m_cellHeight = first.m_cellHeight;
            }
            else
            {
                m_fontName = sheet.GetContext().Model.GetDefaultFontName();
                m_cellHeight = sheet.GetContext().Model.GetDefaultFontHeight();
            }
        }
        else
        {
            // Without a sheet a fixed name and a 10.0 size (200 twentieths) are used, and Sheet
            // stays null.
            m_fontName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            m_cellHeight = (ushort)(200);
        }

        Sheet = sheet;
        m_oTag = tag;
        // The parse argument only reaches the ThemeColor constructor; the color is then forced to
        // indexed as in the other constructor.
        Format = new ThemeColor(parse);
        Format.IsIndexed = true;
        m_charset = 0x02;
    }
    #endregion

    #region Label and kind
    /// <summary>
    /// Gets the label of the current mode.
    /// </summary>
    internal string GetLabel()
    {
        // Only Superscript and Subscript produce a label; None or any other mode returns null.
        switch (GetMode())
        {
            case ValueKind8.Superscript:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
            case ValueKind8.Subscript:
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }
        return null;
    }

    /// <summary>
    /// Sets the mode from its label.
    /// </summary>
    internal void SetNormalizedLabel(string label)
    {
        // Null or empty input resets the mode to None, which clears bits 7-8 but marks no change
        // bit.
        if (label == null || label == "")
        {
            SetMode(ValueKind8.None);
            return;
        }

        // ToLower uses the current culture; a label that matches none of the three compared values
        // leaves the mode unchanged.
        string lower = label.ToLower();
        if (lower == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            SetMode(ValueKind8.Superscript);
        else if (lower == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            SetMode(ValueKind8.Subscript);
        else if (lower == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
            SetMode(ValueKind8.None);
    }

    internal byte GetKind()
    {
        return this.m_kind;
    }

    internal void SetKind(byte value)
    {
        this.m_kind = value;
        MarkChanged(RecordFlag.Kind);
    }

    internal int GetRowCount()
    {
        // 32767 is returned as is for an indexed color and is also passed to ResolveValue; the
        // resolved flag that comes back is discarded.
        if (Format.IsIndexed)
            return 32767;

        bool resolved = false;
        int value = Format.ResolveValue(Sheet, 32767, out resolved);
        return value;
    }
    #endregion

    #region Tag
    internal object GetTag()
    {
        return this.m_oTag;
    }

    internal void SetTag(object value)
    {
        this.m_oTag = value;
    }

    internal bool HasRecordTag()
    {
        // True only when the tag is a NameEntry; a null tag or a CellStyle5 tag gives false.
        if (this.m_oTag != null)
            return this.m_oTag is NameEntry;
        return false;
    }
    #endregion

    #region Style flags
    public bool IsStrikeout()
    {
        return (this.m_flags & 4) != 0;
    }

    public void SetStrikeout(bool value)
    {
        // -5 is the complement of 4, so only bit 2 is cleared and every other flag keeps its
        // value.
        if (value)
            this.m_flags |= 4;
        else
            this.m_flags &= -5;
        MarkChanged(RecordFlag.Strikeout);
    }

    public bool IsBold()
    {
        return this.m_weight >= 700;
    }

    public void SetBold(bool value)
    {
        // Weight collapses to 700 or 400: a weight of 600 set by SetWeight reads as not bold, and
        // SetBold(true) turns it into 700.
        if (value)
            this.m_weight = 700;
        else
            this.m_weight = 400;
        MarkChanged(RecordFlag.Weight);
    }

    /// <summary>
    /// Same weight rule as SetBold but without MarkChanged, so no Weight change bit is set and the
    /// owner is not notified.
    /// </summary>
    internal void ApplyBoldWeight(bool value)
    {
        if (value)
        {
            this.m_weight = 700;
            return;
        }
        this.m_weight = 400;
    }

    public HorizontalAlignment2 GetHorizontalAlignment()
    {
        // Bits 5-6 give 0 Left, 1 Right and 2 Center; the unused value 3 also reads as Left.
        switch ((this.m_flags & 96) >> 5)
        {
            case 0:
                return HorizontalAlignment2.Left;
            case 1:
                return HorizontalAlignment2.Right;
            case 2:
                return HorizontalAlignment2.Center;
        }
        return HorizontalAlignment2.Left;
    }

    public void SetHorizontalAlignment(HorizontalAlignment2 value)
    {
        // -97 clears bits 5-6; Left leaves them zero. This setter calls no MarkChanged, so Assign
        // never carries horizontal alignment across.
        this.m_flags &= -97;
        switch (value)
        {
            case HorizontalAlignment2.Center:
                this.m_flags |= 64;
                break;
            case HorizontalAlignment2.Right:
                this.m_flags |= 32;
                break;
        }
    }

    public VerticalAlignment2 GetVerticalAlignment()
    {
        // Bits 3-4 give 0 Bottom, 1 Top and 2 Center; the unused value 3 reads as Bottom.
        switch ((this.m_flags & 24) >> 3)
        {
            case 0:
                return VerticalAlignment2.Bottom;
            case 1:
                return VerticalAlignment2.Top;
            case 2:
                return VerticalAlignment2.Center;
        }
        return VerticalAlignment2.Bottom;
    }

    public void SetVerticalAlignment(VerticalAlignment2 value)
    {
        // -25 clears bits 3-4 before the new value is set, so Bottom, or any value not listed,
        // leaves both bits zero.
        this.m_flags &= -25;
        switch (value)
        {
            case VerticalAlignment2.Top:
                this.m_flags |= 8;
                break;
            case VerticalAlignment2.Center:
                this.m_flags |= 16;
                break;
        }
        MarkChanged(RecordFlag.VerticalAlignment);
    }

    public bool IsTopAligned()
    {
        return GetVerticalAlignment() == VerticalAlignment2.Top;
    }

    /// <summary>
    /// True sets Top; false only moves Top back to Bottom and leaves Center as it is, though the
    /// change is still marked.
    /// </summary>
    public void SetVerticalJustify(bool value)
    {
        if (value)
        {
            SetVerticalAlignment(VerticalAlignment2.Top);
            return;
        }

        if (GetVerticalAlignment() == VerticalAlignment2.Top)
        {
            SetVerticalAlignment(VerticalAlignment2.Bottom);
            return;
        }
        MarkChanged(RecordFlag.VerticalAlignment);
    }
    #endregion

    #region Tint
    internal byte GetTintKind()
    {
        // Returns 2 for a negative tint, 1 for a positive one and 0 for zero, following only the
        // sign.
        if (this.m_tint < 0)
            return 2;
        if (this.m_tint > 0)
            return 1;
        return 0;
    }

    internal int GetTint()
    {
        return this.m_tint;
    }

    internal void SetTint(int value)
    {
        this.m_tint = value;
        MarkChanged(RecordFlag.Tint);
    }

    public double GetTintPercent()
    {
        // Tint as a percentage of TintScale: a tint equal to half of TintScale gives 50.0.
        return (double)this.m_tint / (double)AmPmMarkers.TintScale * 100d;
    }

    public void SetTintPercent(double value)
    {
        // The cast truncates toward zero, so a percentage that does not land on a whole tint unit
        // loses its fraction.
        this.m_tint = (int)(value / 100d * AmPmMarkers.TintScale);
        MarkChanged(RecordFlag.Tint);
    }

    public bool HasPositiveTint()
    {
        return this.m_tint > 0;
    }

    public void SetPositiveTint(bool value)
    {
        if (value)
        {
            // An existing positive tint is kept; a zero or negative one becomes 30 percent of
            // TintScale, multiplied before the integer division. False clears only a positive
            // tint, and the change is marked either way.
            if (this.m_tint <= 0)
                this.m_tint = 30 * AmPmMarkers.TintScale / 100;
        }
        else if (this.m_tint > 0)
        {
            this.m_tint = 0;
        }
        MarkChanged(RecordFlag.Tint);
    }

    public bool HasNegativeTint()
    {
        return this.m_tint < 0;
    }

    public void SetNegativeTint(bool value)
    {
        if (value)
        {
            // An existing negative tint is kept; otherwise it becomes -25 percent of TintScale,
            // with C# integer division truncating toward zero. False clears only a negative tint.
            if (this.m_tint >= 0)
                this.m_tint = -25 * AmPmMarkers.TintScale / 100;
        }
        else if (this.m_tint < 0)
        {
            this.m_tint = 0;
        }
        MarkChanged(RecordFlag.Tint);
    }
    #endregion

    #region Weight, script and charset
    internal int GetWeight()
    {
        return this.m_weight;
    }

    internal void SetWeight(int value)
    {
        // Values outside 0 to 900 are ignored with no change bit; 0 becomes 400, and others round
        // down to hundreds, so 650 becomes 600 and 50 becomes 0.
        if (value < 0 || value > 900)
            return;

        if (value == 0)
            this.m_weight = 400;
        else
            this.m_weight = (short)(value / 100 * 100);
        MarkChanged(RecordFlag.Weight);
    }

    public FillType2 GetScript()
    {
        // Bits 12-16 (mask 126976, 0x1F000) read as a FillType2 value from 0 to 31.
        return (FillType2)((this.m_flags & 126976) >> 12);
    }

    public void SetScript(FillType2 value)
    {
        // The value has to be below 32 to stay inside bits 12-16; -126977 clears that field first,
        // and higher bits of the byte would reach bit 17 and above.
        byte script = (byte)(int)value;
        this.m_flags &= -126977;
        this.m_flags |= script << 12;
        MarkChanged(RecordFlag.Script);
    }

    internal byte GetCharset()
    {
        return this.m_charset;
    }

    internal void SetCharset(byte value)
    {
        this.m_charset = value;
        MarkChanged(RecordFlag.Charset);
    }
    #endregion

    #region Font name
    public string GetFontName()
    {
        return this.m_fontName;
    }

    public void SetFontName(string value)
    {
        this.m_fontName = value;
        MarkChanged(RecordFlag.FontName);

        // A name equal to any of the three compared values sets m_kind to 134, any other name sets
        // 0, written directly without the Kind change bit.
        string name = this.m_fontName;
        if (name != null &&
            (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) ||
             name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) ||
             name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)))
            this.m_kind = 134;
        else
            this.m_kind = 0;

        // Setting a name through this public setter always drops a superscript or subscript mode
        // back to None.
        SetMode(ValueKind8.None);
    }

    /// <summary>
    /// Same name and kind handling as SetFontName but the current mode is kept.
    /// </summary>
    internal void ApplyFontName(string value)
    {
        this.m_fontName = value;
        MarkChanged(RecordFlag.FontName);

        string name = this.m_fontName;
        if (name != null &&
            (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) ||
             name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1) ||
             name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)))
            this.m_kind = 134;
        else
            this.m_kind = 0;
    }

    internal void ApplyFontNameWithMode(string value, ValueKind8 mode)
    {
        this.m_fontName = value;
        MarkChanged(RecordFlag.FontName);

        string name = this.m_fontName;
        if (name != null &&
            (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) ||
             name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19) ||
             name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19)))
            this.m_kind = 134;
        else
            this.m_kind = 0;

        // The mode given by the caller replaces the current one after the name is stored.
        SetMode(mode);
    }

    internal string GetDisplayName()
    {
        // Falls back to the font name when no display name is set or it is empty.
        if (!string.IsNullOrEmpty(this.m_displayName))
            return this.m_displayName;
        return this.m_fontName;
    }

    internal void SetDisplayName(string value)
    {
        this.m_displayName = value;
    }
    #endregion

    #region Size
    public double GetWidthChars()
    {
        return this.m_cellHeight / 20d;
    }

    public void SetWidthChars(double value)
    {
        // Accepts 1 to 409, stored as 20 to 8180 twentieths; the cast truncates, so 10.53 becomes
        // 210 and reads back as 10.5. Out-of-range values throw ValueOutOfRange and leave the size
        // unchanged.
        if (value >= 1d && value <= 409d)
        {
            this.m_cellHeight = (ushort)(value * 20d);
            MarkChanged(RecordFlag.Width);
            return;
        }
        throw new RecordException(ErrorCode.ValueOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
    }

    public int GetWidthInt()
    {
        // Integer division drops the fraction: 210 twentieths give 10, and sizes below 20
        // twentieths give 0.
        return (short)(this.m_cellHeight / 20);
    }

    public void SetWidthInt(int value)
    {
        // Same 1 to 409 range as SetWidthChars, checked before anything is stored, so a rejected
        // value leaves the size unchanged.
        if (value < 1 || value > 409)
            throw new RecordException(ErrorCode.ValueOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));

        this.m_cellHeight = (ushort)(value * 20);
        MarkChanged(RecordFlag.Width);
    }

    internal void StoreWidth(double value)
    {
        // No range check and no change bit, unlike the public size setters.
        this.m_cellHeight = (ushort)(value * 20d);
    }

    internal int GetRawWidth()
    {
        return this.m_cellHeight;
    }

    internal void SetRawWidth(int value)
    {
        // Raw twentieths; in an unchecked context values above 65535 keep only their low 16 bits.
        this.m_cellHeight = (ushort)value;
        MarkChanged(RecordFlag.Width);
    }
    #endregion

    #region Color
    public ColorRecord3 GetColorRecord()
    {
        // A record is produced only for a Theme color, whose Rgb field holds the palette index;
        // any other kind gives null.
        if (Format.Kind != AttributeId.Theme)
            return null;

        PaletteIndex index = RecordCodeLookup.IntToPaletteIndex(Format.Rgb);
        return new ColorRecord3(index, Format.Brightness);
    }

    public void SetColorRecord(ColorRecord3 value)
    {
        // The value must not be null; it switches the color to Theme kind and copies its
        // brightness.
        Format.SetColor(AttributeId.Theme, RecordCodeLookup.PaletteIndexToInt(value.GetPaletteIndex()));
        Format.Brightness = value.GetBrightness();
        MarkChanged(RecordFlag.Color);
    }

    public Color GetColor()
    {
        if (Format.IsIndexed)
            return Color.Black;
        // A non-indexed color is resolved through the sheet's context, so Sheet must be set.
        return Format.ResolveColor(Sheet.GetContext());
    }

    public void SetColor(Color value)
    {
        // An empty color switches back to indexed, which GetColor reports as black; transforms are
        // cleared in both cases.
        if (value.IsEmpty)
            Format.IsIndexed = true;
        else
            Format.SetColor(AttributeId.Rgb, value.ToArgb());

        Format.ClearTransforms();
        MarkChanged(RecordFlag.Color);
    }
    #endregion

    #region Comparison and copying
    public bool MatchesStyle(CellData3 other)
    {
        // Compares color, size, name, flags and weight; tint, charset, kind and change bits are
        // ignored. String == compares by value.
        return Format.IsSameAs(other.Format) &&
               this.m_cellHeight == other.m_cellHeight &&
               this.m_fontName == other.m_fontName &&
               this.m_flags == other.m_flags &&
               this.m_weight == other.m_weight;
    }

    internal bool MatchesColorData(CellData3 other)
    {
        // Like MatchesStyle but the tint must also be equal.
        return Format.IsSameAs(other.Format) &&
               this.m_cellHeight == other.m_cellHeight &&
               this.m_fontName == other.m_fontName &&
               this.m_flags == other.m_flags &&
               this.m_weight == other.m_weight &&
               this.m_tint == other.m_tint;
    }

    internal bool MatchesAll(CellData3 other)
    {
        // The strictest comparison: change bits must also match, so two identical fonts with
        // different edit histories differ.
        return Format.IsSameAs(other.Format) &&
               this.m_cellHeight == other.m_cellHeight &&
               this.m_fontName == other.m_fontName &&
               this.m_flags == other.m_flags &&
               this.m_changedFlags == other.m_changedFlags &&
               this.m_weight == other.m_weight &&
               this.m_tint == other.m_tint;
    }

    internal bool MatchesWithComparers(CellData3 other, EvaluationContext context, EvaluationContext otherContext)
    {
        // Colors are compared through IsEquivalent with each side's own context instead of
        // IsSameAs; the other fields are compared like MatchesColorData.
        return Format.IsEquivalent(other.Format, context, otherContext) &&
               this.m_cellHeight == other.m_cellHeight &&
               this.m_fontName == other.m_fontName &&
               this.m_flags == other.m_flags &&
               this.m_weight == other.m_weight &&
               this.m_tint == other.m_tint;
    }

    internal void CopyFrom(CellData3 other)
    {
        this.m_kind = other.m_kind;

        // Within the same sheet, or for a non-indexed color, the color is copied as is; an indexed
        // color from another sheet is resolved to RGB through that sheet's context first.
        if ((object)Sheet == (object)other.Sheet || other.Format.Kind != AttributeId.Indexed)
            Format.CopyFrom(other.Format);
        else
            Format.SetColor(AttributeId.Rgb, other.Format.ResolveRgb(other.Sheet.GetContext()));

        // Fields are assigned directly: change bits are copied instead of marked, the owner is not
        // notified, and Sheet, tag and display name stay as they were.
        this.m_charset = other.m_charset;
        this.m_cellHeight = other.m_cellHeight;
        this.m_fontName = other.m_fontName;
        this.m_changedFlags = other.m_changedFlags;
        this.m_flags = other.m_flags;
        this.m_weight = other.m_weight;
        this.m_index = other.m_index;
        this.m_tint = other.m_tint;
    }

    /// <summary>
    /// Copies the settings that were changed in the other object.
    /// </summary>
    internal void Assign(CellData3 other)
    {
        // Only settings whose change bit is set on the source are copied, through setters, so each
        // copied setting also marks its bit here and notifies this owner.
        if (other.IsChangeFlagSet(RecordFlag.FontName))
            ApplyFontName(other.m_fontName);

        // Goes through whole sizes: 10.5 arrives as 10, and a source below 20 twentieths makes
        // SetWidthInt throw.
        if (other.IsChangeFlagSet(RecordFlag.Width))
            SetWidthInt(other.GetWidthInt());

        if (other.IsChangeFlagSet(RecordFlag.Color))
        {
            Format.CopyFrom(other.Format);
            MarkChanged(RecordFlag.Color);
        }

        if (other.IsChangeFlagSet(RecordFlag.Strikeout))
            SetStrikeout(other.IsStrikeout());

        // Only Top carries over; a Center source arrives as false, which just moves a Top target
        // back to Bottom.
        if (other.IsChangeFlagSet(RecordFlag.VerticalAlignment))
            SetVerticalJustify(other.IsTopAligned());

        if (IsChangeFlagSet(RecordFlag.Tint))
            SetTint(other.GetTint());

        if (other.IsChangeFlagSet(RecordFlag.Script))
            SetScript(other.GetScript());

        // SetWeight rounds down to hundreds again and ignores values above 900.
        if (other.IsChangeFlagSet(RecordFlag.Weight))
            SetWeight(other.GetWeight());
    }

    internal bool IsSameIndent(CellData3 other)
    {
        // Compares only the change bits, none of the stored values.
        return this.m_changedFlags == other.m_changedFlags;
    }

    internal void ResetWeight()
    {
        // Clears every change bit, so IsChangeFlagSet(Any) returns false until the next setter
        // runs.
        this.m_changedFlags = 0;
    }
    #endregion

    #region Index and other flags
    internal int GetIndex()
    {
        return this.m_index;
    }

    internal void SetIndex(int value)
    {
        this.m_index = value;
    }

    public bool IsShrinkToFit()
    {
        // Bit 17; its setter below calls no MarkChanged, so no change bit records it.
        return (this.m_flags & 131072) != 0;
    }

    public void SetShrinkToFit(bool value)
    {
        if (value)
        {
            this.m_flags |= 131072;
            return;
        }
        this.m_flags &= -131073;
    }

    internal ValueKind8 GetMode()
    {
        // Bits 7-8 give 0 None, 1 Superscript and 2 Subscript; the unused value 3 reads as None.
        switch (this.m_flags >> 7 & 3)
        {
            case 0:
                return ValueKind8.None;
            case 1:
                return ValueKind8.Superscript;
            case 2:
                return ValueKind8.Subscript;
        }
        return ValueKind8.None;
    }

    internal void SetMode(ValueKind8 value)
    {
        short mode = 0;
        switch (value)
        {
            case ValueKind8.Superscript:
                mode = 1;
                break;
            case ValueKind8.Subscript:
                mode = 2;
                break;
        }

        // -385 clears bits 7-8 every time, but the Mode change bit and owner notification happen
        // only for a nonzero mode, so resetting to None records nothing.
        this.m_flags &= -385;
        if (mode != 0)
        {
            this.m_flags |= mode << 7;
            MarkChanged(RecordFlag.Mode);
        }
    }

    internal bool IsHidden()
    {
        // Bit 9; SetHidden below sets or clears it and marks the Hidden change bit either way.
        return (this.m_flags & 512) != 0;
    }

    internal void SetHidden(bool value)
    {
        if (value)
            this.m_flags |= 512;
        else
            this.m_flags &= -513;
        MarkChanged(RecordFlag.Hidden);
    }

    internal bool IsLocked()
    {
        // Bit 10; SetLocked marks the Locked change bit on every call.
        return (this.m_flags & 1024) != 0;
    }

    internal void SetLocked(bool value)
    {
        if (value)
            this.m_flags |= 1024;
        else
            this.m_flags &= -1025;
        MarkChanged(RecordFlag.Locked);
    }

    internal bool IsQuotePrefixed()
    {
        // Bit 11; SetQuotePrefixed marks the QuotePrefixed change bit on every call.
        return (this.m_flags & 2048) != 0;
    }

    internal void SetQuotePrefixed(bool value)
    {
        if (value)
            this.m_flags |= 2048;
        else
            this.m_flags &= -2049;
        MarkChanged(RecordFlag.QuotePrefixed);
    }
    #endregion

    #region Serialization
    /// <summary>
    /// Appends the values of this object to the builder.
    /// </summary>
    internal void AppendTo(StringBuilder builder)
    {
        // Fields are joined with no separator, so different values can give the same text: charset
        // 2 with size 20 and charset 22 with size 0 both give "220". Tint, index and display name
        // are left out.
        builder.Append(this.m_kind.ToString());
        // GetColor needs a sheet whenever the color is not indexed.
        builder.Append(GetColor().ToString());
        builder.Append(this.m_charset.ToString());
        builder.Append(this.m_cellHeight.ToString());
        builder.Append(this.m_flags.ToString());
        builder.Append(this.m_fontName);
        builder.Append(this.m_weight.ToString());
    }

    /// <summary>
    /// Reads the values of this object from the record data.
    /// </summary>
    /// <param name="data">Record data.</param>
    internal void LoadFromBytes(byte[] data)
    {
        // Bytes 0-1 hold the raw size in twentieths, read in the machine's byte order by
        // BitConverter.
        this.m_cellHeight = BitConverter.ToUInt16(data, 0x00);
        MarkChanged(RecordFlag.Width);

        // Bit 0 of byte 2 gives 700 or 400, but SetWeight at offset 6 replaces it unless that word
        // is above 900.
        int flag = data[0x02] & 0x01;
        if (flag == 0x01)
            this.m_weight = 700;
        else
            this.m_weight = 400;

        // Bit 1 of byte 2 drives strikeout and bit 3 drives Top alignment; both go through
        // setters, so their change bits are always marked.
        flag = data[0x02] & 0x02;
        SetStrikeout(flag != 0);
        flag = data[0x02] & 0x08;
        SetVerticalJustify(flag != 0);

        // Bytes 4-5 hold a color index: values below 64 are stored as an indexed color, and larger
        // ones leave the color indexed like the default.
        int colorIndex = BitConverter.ToUInt16(data, 0x04);
        if (colorIndex >= 64 || colorIndex < 0)
            Format.IsIndexed = true;
        else
            Format.SetColor(AttributeId.Indexed, colorIndex);

        SetWeight((int)BitConverter.ToUInt16(data, 0x06));

        // Byte 8 value 1 forces a positive tint and 2 a negative one; any other value leaves the
        // tint as it is.
        switch (data[0x08])
        {
            case 0x01:
                SetPositiveTint(true);
                break;
            case 0x02:
                SetNegativeTint(true);
                break;
        }

        // Byte 0x0A selects the script; any value not listed stores None.
        switch (data[0x0A])
        {
            case 0x01:
                SetScript(FillType2.Single);
                break;
            case 0x02:
                SetScript(FillType2.Double);
                break;
            case 0x21:
                SetScript(FillType2.SingleAccounting);
                break;
            case 0x22:
                SetScript(FillType2.DoubleAccounting);
                break;
            default:
                SetScript(FillType2.None);
                break;
        }

        // Charset and kind come from bytes 0x0B and 0x0C and are written without change bits.
        this.m_charset = data[0x0B];
        this.m_kind = data[0x0C];

        // Byte 0x0E gives the character count and byte 0x0F the encoding: 0 reads one ASCII byte
        // per character and 1 reads UTF-16LE from offset 0x10, so 5 characters take bytes 0x10 to
        // 0x19. Other encodings throw, and short data makes GetString throw.
        switch (data[0x0F])
        {
            case 0x00:
                this.m_fontName = Encoding.ASCII.GetString(data, 0x10, (int)data[0x0E]);
                break;
            case 0x01:
                this.m_fontName = Encoding.Unicode.GetString(data, 0x10, data[0x0E] * 2);
                break;
            default:
                throw new RecordException(ErrorCode.ValueOutOfRange, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
        }

        string name = this.m_fontName;
        if (name == null)
            return;

        // A name equal to either of the first two compared values forces weight 700 directly and
        // returns, so the strikeout check below is skipped.
        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) ||
            name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
        {
            this.m_weight = 700;
            return;
        }

        if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18) ||
            name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
            SetStrikeout(true);
    }
    #endregion

    #region Change tracking
    /// <summary>
    /// Checks whether the setting was changed.
    /// </summary>
    internal bool IsChangeFlagSet(RecordFlag flag)
    {
        // Any tests every bit; NegativeTint and PositiveTint need the Tint bit and the current
        // sign of the tint together; unknown flags give false.
        switch (flag)
        {
            case RecordFlag.Any:
                return this.m_changedFlags != 0;
            case RecordFlag.Width:
                return (this.m_changedFlags & 256) != 0;
            case RecordFlag.FontName:
                return (this.m_changedFlags & 128) != 0;
            case RecordFlag.Charset:
                return (this.m_changedFlags & 2) != 0;
            case RecordFlag.Kind:
                return (this.m_changedFlags & 4) != 0;
            case RecordFlag.Color:
                return (this.m_changedFlags & 512) != 0;
            case RecordFlag.Weight:
                return (this.m_changedFlags & 1024) != 0;
            case RecordFlag.Strikeout:
                return (this.m_changedFlags & 2048) != 0;
            case RecordFlag.Script:
                return (this.m_changedFlags & 8192) != 0;
            case RecordFlag.VerticalAlignment:
                return (this.m_changedFlags & 4096) != 0;
            case RecordFlag.NegativeTint:
                if ((this.m_changedFlags & 1) == 0)
                    return false;
                return HasNegativeTint();
            case RecordFlag.PositiveTint:
                if ((this.m_changedFlags & 1) == 0)
                    return false;
                return HasPositiveTint();
            case RecordFlag.Tint:
                return (this.m_changedFlags & 1) != 0;
            case RecordFlag.Mode:
                return (this.m_changedFlags & 8) != 0;
            case RecordFlag.Hidden:
                return (this.m_changedFlags & 16) != 0;
            case RecordFlag.Locked:
                return (this.m_changedFlags & 32) != 0;
            case RecordFlag.QuotePrefixed:
                return (this.m_changedFlags & 64) != 0;
        }
        return false;
    }

    /// <summary>
    /// Marks the setting as changed and notifies the owner.
    /// </summary>
    internal void MarkChanged(RecordFlag flag)
    {
        // NegativeTint and PositiveTint set no bit of their own; tint setters mark Tint instead.
        switch (flag)
        {
            case RecordFlag.Width:
                this.m_changedFlags |= 256;
                break;
            case RecordFlag.FontName:
                this.m_changedFlags |= 128;
                break;
            case RecordFlag.Charset:
                this.m_changedFlags |= 2;
                break;
            case RecordFlag.Kind:
                this.m_changedFlags |= 4;
                break;
            case RecordFlag.Color:
                this.m_changedFlags |= 512;
                break;
            case RecordFlag.Weight:
                this.m_changedFlags |= 1024;
                break;
            case RecordFlag.Strikeout:
                this.m_changedFlags |= 2048;
                break;
            case RecordFlag.Script:
                this.m_changedFlags |= 8192;
                break;
            case RecordFlag.VerticalAlignment:
                this.m_changedFlags |= 4096;
                break;
            case RecordFlag.NegativeTint:
            case RecordFlag.PositiveTint:
                break;
            case RecordFlag.Tint:
                this.m_changedFlags |= 1;
                break;
            case RecordFlag.Mode:
                this.m_changedFlags |= 8;
                break;
            case RecordFlag.Hidden:
                this.m_changedFlags |= 16;
                break;
            case RecordFlag.Locked:
                this.m_changedFlags |= 32;
                break;
            case RecordFlag.QuotePrefixed:
                this.m_changedFlags |= 64;
                break;
        }

        if (this.m_oTag == null)
            return;

        // A CellStyle5 owner is flagged as changed only if it is not flagged yet, and no NameEntry
        // handling follows.
        CellStyle5 style = this.m_oTag as CellStyle5;
        if (style != null)
        {
            if (!style.IsChanged())
                style.SetChanged(true);
            return;
        }

        NameEntry entry = this.m_oTag as NameEntry;
        if (entry == null)
            return;

        // A NameEntry owner gets the whole-number size only for size, charset, weight and
        // strikeout changes.
        switch (flag)
        {
            case RecordFlag.Width:
            case RecordFlag.Charset:
            case RecordFlag.Weight:
            case RecordFlag.Strikeout:
                entry.UpdateHeight(GetWidthInt());
                break;
        }
    }
    #endregion

    #region Display
    /// <summary>
    /// Gets the drawing style of this font.
    /// </summary>
    internal FontStyle GetFontStyle()
    {
        int style = IsBold() ? 1 : 0;
        // In System.Drawing terms bold gives Bold (1), the m_flags bit 2 gives Italic (2), Top
        // alignment gives Strikeout (8) and a nonzero script gives Underline (4).
        return (FontStyle)(style | (IsStrikeout() ? 2 : 0) | (IsTopAligned() ? 8 : 0) | ((int)GetScript() != 0 ? 4 : 0));
    }

    /// <summary>
    /// Gets the text that describes this font.
    /// </summary>
    public string ToString3()
    {
        StringBuilder sbString = new StringBuilder();
        sbString.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        sbString.Append(this.m_fontName);
        // The size comes from GetWidthChars and is formatted in the current culture, so 10.5 can
        // appear as "10,5".
        sbString.Append(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), GetWidthChars()));

        if (IsBold())
            sbString.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));

        if (IsStrikeout())
            sbString.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        else if (!IsBold())
            sbString.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));

        // Script text is added only for a nonzero script; values not listed add nothing.
        if ((int)GetScript() != 0)
        {
            switch (GetScript())
            {
                case FillType2.Single:
                    sbString.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
                    break;
                case FillType2.Double:
                    sbString.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
                    break;
                case FillType2.SingleAccounting:
                    sbString.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
                    break;
                case FillType2.DoubleAccounting:
                    sbString.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
                    break;
            }
        }

        // GetColor needs a sheet whenever the color is not indexed.
        sbString.Append(string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), GetColor()));
        sbString.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        return sbString.ToString();
    }

    public override string ToString()
    {
        // Same text as ToString3, so the sheet requirement of GetColor applies here too.
        return ToString3();
    }
    #endregion
}
