/*
 * Represents one cell style owned by a spreadsheet. It holds a font name, a number format, an
 * optional color palette and three 32-bit words into which many small settings are packed. Each
 * packed setting is read and written through a pair of same-named methods that mask and shift its
 * bits. Records can be copied with the copy constructor, Clone or CopyFrom, and compared in two
 * ways: strictly with Equals, or loosely with MatchesStyle, which ignores the Tag bits and the
 * owner. Serialization stores the strings, the three words and the palette, but not the owning
 * sheet.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Spire.Spreadsheet.Forms;

internal class StyleRecord : ISerializable
{
    /// <summary>
    /// The owner is set only by the constructors; CopyFrom leaves it unchanged.
    /// </summary>
    private Spreadsheet sheet;
    private string fontName, numberFormat;
    /// <summary>
    /// The three packed words: formatBits holds flags and alignment, borderBits holds border,
    /// pattern and fill codes, and styleBits holds the style code, more flags and the Tag.
    /// </summary>
    private UInt32 formatBits, borderBits, styleBits;

    /// <summary>
    /// May be null. The copy constructor and CopyFrom give the target its own array, so changing
    /// one record's colors never alters another's.
    /// </summary>
    public System.Drawing.Color[] Palette;

    /// <summary>
    /// Layout of formatBits: flags at bits 0-5, rotation 8-15, horizontal 16-19, vertical 20-23,
    /// reserved 24-31. Layout of borderBits: left 0-3, top 4-5, right 8-11, bottom 12-15, diagonal
    /// 16-19, pattern 20-23, fill 24-27. Layout of styleBits: style 0-7, flags 8-13, tag 14-25. No
    /// mask covers formatBits bits 6-7, borderBits bits 6-7 and 28-31, or styleBits bits 26-31.
    /// </summary>
    private static UInt32 Flag0Mask = 0x00000001u,
                          Flag1Mask = 0x00000002u,
                          Flag2Mask = 0x00000004u,
                          Flag3Mask = 0x00000008u,
                          Flag4Mask = 0x00000010u,
                          Flag5Mask = 0x00000020u,
                          RotationMask = 0x0000FF00u,
                          HorizontalAlignMask = 0x000F0000u,
                          VerticalAlignMask = 0x00F00000u,
                          ReservedMask = 0xFF000000u,

                          LeftBorderMask = 0x0000000Fu,
                          TopBorderMask = 0x00000030u,
                          RightBorderMask = 0x00000F00u,
                          BottomBorderMask = 0x0000F000u,
                          DiagonalBorderMask = 0x000F0000u,
                          PatternMask = 0x00F00000u,
                          FillMask = 0x0F000000u,

                          StyleMask = 0x000000FFu,
                          Flag6Mask = 0x00000100u,
                          Flag7Mask = 0x00000200u,
                          Flag8Mask = 0x00000400u,
                          Flag9Mask = 0x00000800u,
                          Flag10Mask = 0x00001000u,
                          Flag11Mask = 0x00002000u,
                          TagMask = 0x03FFC000u; // bits 14-25

    public static int Code0 = 0,
                      Code1 = 1,
                      Code2 = 2,
                      Code3 = 3,
                      Code4 = 4,
                      Code5 = 5,
                      Code6 = 6,
                      Code7 = 7;
    /// <summary>
    /// 4095 is the largest value the 12-bit Tag field holds, so 4095 &lt;&lt; 14 gives 0x03FFC000,
    /// which is exactly TagMask, and the default sets every Tag bit.
    /// </summary>
    private static int DefaultTag = 4095;

    [System.Runtime.CompilerServices.SpecialName]
    public Spreadsheet Sheet() => sheet;

    /// <summary>
    /// No constructor but the copying one assigns fontName or numberFormat, so a fresh record
    /// starts with both null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string FontName() => fontName;
    [System.Runtime.CompilerServices.SpecialName]
    public void FontName(string value) { fontName = value; }
    [System.Runtime.CompilerServices.SpecialName]
    public string NumberFormat() => numberFormat;
    [System.Runtime.CompilerServices.SpecialName]
    public void NumberFormat(string value) { numberFormat = value; }



    /// <summary>
    /// A new record starts with every field zero except VerticalAlign and Tag.
    /// </summary>
    public StyleRecord(Spreadsheet owner)
    {
        this.sheet = owner;
        this.formatBits = 0;
        // 0x100000 is bit 20, the lowest bit of VerticalAlignMask, so VerticalAlign() returns 1 on
        // a new record.
        this.formatBits |= 0x100000;
        this.borderBits = 0;
        this.styleBits = 0;
        this.styleBits |= (UInt32)(DefaultTag << 14);
    }

    /// <summary>
    /// Copies every field. The palette goes into a new array, and because Color is a value type
    /// each slot holds its own copy of the color.
    /// </summary>
    public StyleRecord(StyleRecord other)
    {
        this.sheet = other.sheet;
        this.fontName = other.fontName;
        this.numberFormat = other.numberFormat;
        this.formatBits = other.formatBits;
        this.borderBits = other.borderBits;
        this.styleBits = other.styleBits;
        if (other.Palette != null)
        {
            this.Palette = new System.Drawing.Color[other.Palette.Length];
            for (int i = 0; i < this.Palette.Length; i++)
            {
                ref System.Drawing.Color slot = ref this.Palette[i];
                slot = other.Palette[i];
            }
        }
    }

    /// <summary>
    /// Unlike the copy constructor, this keeps this record's sheet. If a palette array already
    /// exists it is reused and overwritten in place instead of being replaced; a null source
    /// palette clears this one.
    /// </summary>
    public void CopyFrom(StyleRecord other)
    {
        this.fontName = other.fontName;
        this.numberFormat = other.numberFormat;
        this.formatBits = other.formatBits;
        this.borderBits = other.borderBits;
        this.styleBits = other.styleBits;
        if (other.Palette != null)
        {
            if (Palette == null)
            {
                Palette = new System.Drawing.Color[other.Palette.Length];
            }
            for (int i = 0; i < Palette.Length; i++)
            {
                ref System.Drawing.Color slot = ref Palette[i];
                slot = other.Palette[i];
            }
        }
        else
        {
            Palette = null;
        }
    }

    /// <summary>
    /// Returns a copy with the same owner and its own palette array.
    /// </summary>
    public object Clone()
    {
        return new StyleRecord(this);
    }

    /// <summary>
    /// Gathers the three bit words, each palette color, the owner and the number format into one
    /// list, then returns that list's hash; fontName is not gathered.
    /// </summary>
    public override int GetHashCode()
    {
        System.Collections.ArrayList values = new System.Collections.ArrayList();
        values.Add(this.formatBits);
        values.Add(this.borderBits);
        values.Add(this.styleBits);
        values.AddRange(this.Palette);
        values.Add(this.sheet);
        values.Add(this.numberFormat);
        return values.GetHashCode();
    }

    public override bool Equals(object obj) => Equals3(obj);

    /// <summary>
    /// Strict comparison. Both objects must have the same runtime type, an equal sheet, equal
    /// strings, identical bit words and the same palette array instance. Because Clone copies the
    /// palette into a new array, a record with a palette never equals its own clone here, although
    /// MatchesStyle would report a match.
    /// </summary>
    public Boolean Equals3(Object value)
    {
        if (value == this) return true;
        if (value == null) return false;
        if (GetType() != value.GetType()) return false;
        StyleRecord other = (StyleRecord)value;
        if (!this.sheet.Equals((object)other.sheet)) return false;
        if (!this.fontName.Equals(other.fontName)) return false;
        if (!this.numberFormat.Equals(other.numberFormat)) return false;
        if (this.formatBits != other.formatBits) return false;
        if (this.borderBits != other.borderBits) return false;
        if (this.styleBits != other.styleBits) return false;
        return this.Palette == other.Palette;
    }

    /// <summary>
    /// Loose comparison. The sheet is not compared, and neither are the styleBits bits under
    /// TagMask.
    /// </summary>
    public Boolean MatchesStyle(Object value)
    {
        if (value == this) return true;
        if (value == null) return false;
        if (value is StyleRecord == false) return false;
        StyleRecord other = (StyleRecord)value;
        if (this.formatBits != other.formatBits) return false;
        if (this.borderBits != other.borderBits) return false;
        // Only when the words differ are they compared with the Tag bits masked out. For example,
        // two records that differ only in Tag still pass this check.
        if (this.styleBits != other.styleBits)
        {
            UInt32 own = this.styleBits & ~TagMask;
            UInt32 theirs = other.styleBits & ~TagMask;
            if (own != theirs) return false;
        }
        // The != operator on strings compares values and accepts null, so two null formats match.
        if (this.numberFormat != other.numberFormat) return false;
        if (this.fontName != other.fontName) return false;
        // Palettes match if they are the same instance or both null. If only one is null they do
        // not match. Otherwise each color at every index of this palette is compared with the
        // color at the same index of the other.
        if (this.Palette == other.Palette) return true;
        if (this.Palette == null) return false;
        if (other.Palette == null) return false;
        for (int i = 0; i < this.Palette.Length; i++)
        {
            if (!this.Palette[i].Equals((object)other.Palette[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Every accessor pair follows one pattern: the getter masks its bits and shifts them down, and
    /// the setter clears the mask and then ORs in the shifted value. Setters do not clip the value,
    /// so it must fit the field's width or the extra bits land in the next field.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsFlag0() => (formatBits & Flag0Mask) != 0;
    [System.Runtime.CompilerServices.SpecialName]
    public void IsFlag0(bool value)
    {
        this.formatBits &= ~Flag0Mask;
        // Flag0 is bit 0, so the 0 or 1 needs no shift.
        this.formatBits |= (UInt32)(value ? 1 : 0);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsFlag1() => (formatBits & Flag1Mask) != 0;
    [System.Runtime.CompilerServices.SpecialName]
    public void IsFlag1(bool value)
    {
        this.formatBits &= ~Flag1Mask;
        this.formatBits |= (UInt32)((value ? 1 : 0) << 1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsFlag2() => (formatBits & Flag2Mask) != 0;
    [System.Runtime.CompilerServices.SpecialName]
    public void IsFlag2(bool value)
    {
        this.formatBits &= ~Flag2Mask;
        this.formatBits |= (UInt32)((value ? 1 : 0) << 2);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsFlag3() => (formatBits & Flag3Mask) != 0;
    [System.Runtime.CompilerServices.SpecialName]
    public void IsFlag3(bool value)
    {
        this.formatBits &= ~Flag3Mask;
        this.formatBits |= (UInt32)((value ? 1 : 0) << 3);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsFlag4() => (formatBits & Flag4Mask) != 0;
    [System.Runtime.CompilerServices.SpecialName]
    public void IsFlag4(bool value)
    {
        this.formatBits &= ~Flag4Mask;
        this.formatBits |= (UInt32)((value ? 1 : 0) << 4);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsFlag5() => (formatBits & Flag5Mask) != 0;
    [System.Runtime.CompilerServices.SpecialName]
    public void IsFlag5(bool value)
    {
        this.formatBits &= ~Flag5Mask;
        this.formatBits |= (UInt32)((value ? 1 : 0) << 5);
    }

    /// <summary>
    /// Eight bits give a range of 0-255. For example, Rotation(45) stores 45 &lt;&lt; 8 = 0x2D00.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int Rotation() => (int)(formatBits & RotationMask) >> 8;
    [System.Runtime.CompilerServices.SpecialName]
    public void Rotation(int value)
    {
        this.formatBits &= ~RotationMask;
        this.formatBits |= ((UInt32)value << 8);
    }

    /// <summary>
    /// Four bits give a range of 0-15.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int HorizontalAlign() => (int)(formatBits & HorizontalAlignMask) >> 16;
    [System.Runtime.CompilerServices.SpecialName]
    public void HorizontalAlign(int value)
    {
        this.formatBits &= ~HorizontalAlignMask;
        this.formatBits |= ((UInt32)value << 16);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int VerticalAlign() => (int)(formatBits & VerticalAlignMask) >> 20;
    [System.Runtime.CompilerServices.SpecialName]
    public void VerticalAlign(int value)
    {
        this.formatBits &= ~VerticalAlignMask;
        this.formatBits |= ((UInt32)value << 20);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Reserved() => (int)(formatBits & ReservedMask) >> 24;
    [System.Runtime.CompilerServices.SpecialName]
    public void Reserved(int value)
    {
        this.formatBits &= ~ReservedMask;
        this.formatBits |= ((UInt32)value << 24);
    }


    // borderBits fields

    [System.Runtime.CompilerServices.SpecialName]
    public int LeftBorder() => (int)(borderBits & LeftBorderMask);
    /// <summary>
    /// The field starts at bit 0, so neither direction shifts. The range is 0-15.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void LeftBorder(int value)
    {
        this.borderBits &= ~LeftBorderMask;
        this.borderBits |= (UInt32)(value);
    }

    /// <summary>
    /// TopBorderMask has only two bits, so this field holds 0-3, while the other border fields hold
    /// 0-15. For example, TopBorder(2) stores 0x20.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int TopBorder() => (int)(borderBits & TopBorderMask) >> 4;
    [System.Runtime.CompilerServices.SpecialName]
    public void TopBorder(int value)
    {
        this.borderBits &= ~TopBorderMask;
        this.borderBits |= ((UInt32)value << 4);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int RightBorder() => (int)(borderBits & RightBorderMask) >> 8;
    [System.Runtime.CompilerServices.SpecialName]
    public void RightBorder(int value)
    {
        this.borderBits &= ~RightBorderMask;
        this.borderBits |= ((UInt32)value << 8);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int BottomBorder() => (int)(borderBits & BottomBorderMask) >> 12;
    [System.Runtime.CompilerServices.SpecialName]
    public void BottomBorder(int value)
    {
        this.borderBits &= ~BottomBorderMask;
        this.borderBits |= ((UInt32)value << 12);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int DiagonalBorder() => (int)(borderBits & DiagonalBorderMask) >> 16;
    [System.Runtime.CompilerServices.SpecialName]
    public void DiagonalBorder(int value)
    {
        this.borderBits &= ~DiagonalBorderMask;
        this.borderBits |= ((UInt32)value << 16);
    }

    /// <summary>
    /// Pattern and Fill share borderBits with the borders, taking bits 20-23 and 24-27.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int Pattern() => (int)(borderBits & PatternMask) >> 20;
    [System.Runtime.CompilerServices.SpecialName]
    public void Pattern(int value)
    {
        this.borderBits &= ~PatternMask;
        this.borderBits |= ((UInt32)value << 20);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Fill() => (int)(borderBits & FillMask) >> 24;
    [System.Runtime.CompilerServices.SpecialName]
    public void Fill(int value)
    {
        this.borderBits &= ~FillMask;
        this.borderBits |= ((UInt32)value << 24);
    }

    // styleBits fields

    [System.Runtime.CompilerServices.SpecialName]
    public int Style() => (int)(styleBits & StyleMask);
    /// <summary>
    /// The low byte gives a range of 0-255.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Style(int value)
    {
        this.styleBits &= ~StyleMask;
        this.styleBits |= ((UInt32)value);
    }

    /// <summary>
    /// Twelve bits give a range of 0-4095. For example, Tag(5) stores 5 &lt;&lt; 14 = 0x14000.
    /// MatchesStyle ignores this field.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int Tag() => (int)(styleBits & TagMask) >> 14;
    [System.Runtime.CompilerServices.SpecialName]
    public void Tag(int value)
    {
        this.styleBits &= ~TagMask;
        this.styleBits |= ((UInt32)value << 14);
    }

    /// <summary>
    /// The styleBits flags start at bit 8 because the low byte belongs to Style. Flag6 through
    /// Flag11 use shifts 8 through 13, which match their masks.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsFlag6() => (styleBits & Flag6Mask) != 0;
    [System.Runtime.CompilerServices.SpecialName]
    public void IsFlag6(bool value)
    {
        this.styleBits &= ~Flag6Mask;
        this.styleBits |= (UInt32)((value ? 1 : 0) << 8);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsFlag7() => (styleBits & Flag7Mask) != 0;
    [System.Runtime.CompilerServices.SpecialName]
    public void IsFlag7(bool value)
    {
        this.styleBits &= ~Flag7Mask;
        this.styleBits |= (UInt32)((value ? 1 : 0) << 9);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsFlag8() => (styleBits & Flag8Mask) != 0;
    [System.Runtime.CompilerServices.SpecialName]
    public void IsFlag8(bool value)
    {
        this.styleBits &= ~Flag8Mask;
        this.styleBits |= (UInt32)((value ? 1 : 0) << 10);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsFlag9() => (styleBits & Flag9Mask) != 0;
    [System.Runtime.CompilerServices.SpecialName]
    public void IsFlag9(bool value)
    {
        this.styleBits &= ~Flag9Mask;
        this.styleBits |= (UInt32)((value ? 1 : 0) << 11);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsFlag10() => (styleBits & Flag10Mask) != 0;
    [System.Runtime.CompilerServices.SpecialName]
    public void IsFlag10(bool value)
    {
        this.styleBits &= ~Flag10Mask;
        this.styleBits |= (UInt32)((value ? 1 : 0) << 12);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsFlag11() => (styleBits & Flag11Mask) != 0;
    [System.Runtime.CompilerServices.SpecialName]
    public void IsFlag11(bool value)
    {
        this.styleBits &= ~Flag11Mask;
        this.styleBits |= (UInt32)((value ? 1 : 0) << 13);
    }

    /// <summary>
    /// Reads the six values in the same order GetObjectData writes them. The sheet is never stored,
    /// so a record built here has a null sheet.
    /// </summary>
    protected StyleRecord(SerializationInfo info, StreamingContext context)
    {
        this.fontName = info.GetString("\x09");
        this.numberFormat = info.GetString("\x09");
        this.formatBits = info.GetUInt32("\x09");
        this.borderBits = info.GetUInt32("\x09");
        this.styleBits = info.GetUInt32("\x09");
        this.Palette = (System.Drawing.Color[])info.GetValue("\x09", typeof(System.Drawing.Color[]));
    }

    /// <summary>
    /// Writes the two strings, the three packed words and the palette, which may be null. The
    /// deserializing constructor must read them back in this same order.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("\x09", this.fontName);
        info.AddValue("\x09", this.numberFormat);
        info.AddValue("\x09", this.formatBits);
        info.AddValue("\x09", this.borderBits);
        info.AddValue("\x09", this.styleBits);
        info.AddValue("\x09", this.Palette);
    }
}
