/*
 * Holds one spreadsheet cell's state: its owning Spreadsheet, two strings, an optional Color array
 * and three 32-bit words that pack many small flags and numeric fields. Each bool or int property
 * reads or writes its own bit range through a mask and shift set up in the static constructor.
 * Copying happens through the copy constructor, Clone or CopyFrom, and comparison through Equals,
 * GetHashCode or EqualsIgnoringFieldC14, which skips the FieldC14 bits. Serialization writes text,
 * extraText, the three words and Colors, and reads them back in that same order, but never the
 * owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

internal class CellInfo : ISerializable
{
    private Spire.Spreadsheet.Forms.Spreadsheet owner;

    private string text;
    private string extraText;

    /// <summary>
    /// Layout: bits 0–5 are FlagA0–FlagA5, bits 8–15 FieldA8 (0–255), bits 16–19 FieldA16 (0–15),
    /// bits 20–23 FieldA20 (0–15) and bits 24–31 FieldA24 (0–255); bits 6–7 have no property.
    /// </summary>
    private uint bitsA;
    private static uint FlagA0Mask;
    private static uint FlagA1Mask;
    private static uint FlagA2Mask;
    private static uint FlagA3Mask;
    private static uint FlagA4Mask;
    private static uint FlagA5Mask;
    private static uint FieldA8Mask;
    private static uint FieldA16Mask;
    private static uint FieldA20Mask;
    private static uint FieldA24Mask;

    /// <summary>
    /// Layout: bits 0–3 FieldB0, bits 4–5 FieldB4 (0–3 only), then 4-bit fields FieldB8, FieldB12,
    /// FieldB16, FieldB20 and FieldB24 up to bit 27; bits 6–7 and 28–31 have no property.
    /// </summary>
    private uint bitsB;
    private static uint FieldB0Mask;
    private static uint FieldB4Mask;
    private static uint FieldB8Mask;
    private static uint FieldB12Mask;
    private static uint FieldB16Mask;
    private static uint FieldB20Mask;
    private static uint FieldB24Mask;

    /// <summary>
    /// Layout: bits 0–7 FieldC0 (0–255), bits 8–13 FlagC8–FlagC13 and bits 14–25 FieldC14 (12 bits,
    /// 0–4095); bits 26–31 have no property.
    /// </summary>
    private uint bitsC;
    private static uint FieldC0Mask;
    private static uint FlagC8Mask;
    private static uint FlagC9Mask;
    private static uint FlagC10Mask;
    private static uint FlagC11Mask;
    private static uint FlagC12Mask;
    private static uint FlagC13Mask;
    private static uint FieldC14Mask;

    /// <summary>
    /// May be null; the copy and comparison methods below check for null before touching it.
    /// </summary>
    public System.Drawing.Color[] Colors;

    public static int ColorSlot0;
    public static int ColorSlot1;
    public static int ColorSlot2;
    public static int ColorSlot3;
    public static int ColorSlot4;
    public static int ColorSlot5;
    public static int ColorSlot6;
    public static int ColorSlot7;
    private static int DefaultFieldC14;

    public Spire.Spreadsheet.Forms.Spreadsheet Owner
    {
        get
        {
            return this.owner;
        }
    }

    public string Text
    {
        get
        {
            return this.text;
        }

        set
        {
            this.text = value;
        }
    }

    public string ExtraText
    {
        get
        {
            return this.extraText;
        }

        set
        {
            this.extraText = value;
        }
    }

    public CellInfo(Spire.Spreadsheet.Forms.Spreadsheet owner)
    {
        this.owner = owner;

        // All three words start at zero, then bit 20 is set, so a new cell has FieldA20 == 1 and
        // every other A-field equal to 0.
        this.bitsA = this.bitsB = bitsC = 0;
        this.bitsA |= 1 << 20;

        // 4095 shifted by 14 fills every bit of FieldC14Mask (0x03FFC000 >> 14 == 0xFFF == 4095),
        // so FieldC14 starts at its largest value.
        this.bitsC |= (uint)(DefaultFieldC14 << 14);
    }

    public CellInfo(CellInfo source)
    {
        // The owner reference is shared with the source, not duplicated.
        this.owner = source.owner;

        this.text = source.text;
        this.extraText = source.extraText;

        this.bitsA = source.bitsA;
        this.bitsB = source.bitsB;
        this.bitsC = source.bitsC;
        // A fresh array is allocated so later writes to one cell's colors don't show in the other;
        // Color is a struct, so each element is copied by value.
        if (source.Colors != null)
        {
            this.Colors = new System.Drawing.Color[source.Colors.Length];
            for (int i = 0; i < Colors.Length; i++)
            {
                this.Colors[i] = source.Colors[i];
            }
        }
    }

    /// <summary>
    /// Overwrites every field except owner, which keeps this instance's value.
    /// </summary>
    public void CopyFrom(CellInfo source)
    {
        this.text = source.text;
        this.extraText = source.extraText;
        this.bitsA = source.bitsA;
        this.bitsB = source.bitsB;
        this.bitsC = source.bitsC;
        if (source.Colors == null)
        {
            this.Colors = null;
            return;
        }
        // An existing array is reused rather than reallocated, so the loop below runs over
        // this.Colors.Length and source.Colors needs at least that many elements.
        if (this.Colors == null)
        {
            this.Colors = new System.Drawing.Color[source.Colors.Length];
        }
        for (int i = 0; i < this.Colors.Length; i++)
        {
            this.Colors[i] = source.Colors[i];
        }
    }

    public object Clone()
    {
        return new CellInfo(this);
    }

    /// <summary>
    /// Value comparison that ignores the owner and the FieldC14 bits; for example, a cell with
    /// FieldC14 = 4095 and a copy with FieldC14 = 0 compare equal here.
    /// </summary>
    public bool EqualsIgnoringFieldC14(object obj)
    {
        if (obj == this)
        {
            return true;
        }
        if (obj == null)
        {
            return false;
        }
        CellInfo a;
        if (!(obj is CellInfo))
        {
            return false;
        }
        a = (CellInfo)obj;

        // Masking with ~FieldC14Mask clears bits 14–25 on both sides, so only FieldC0 and the C
        // flags are compared in bitsC.
        if (this.bitsA != a.bitsA ||
            this.bitsB != a.bitsB ||
            (this.bitsC & ~CellInfo.FieldC14Mask) != (a.bitsC & ~CellInfo.FieldC14Mask))
        {
            return false;
        }
        if (this.Colors == null)
        {
            if (a.Colors != null)
            {
                return false;
            }
        }
        else
        {
            if (a.Colors == null)
            {
                return false;
            }
            else
            {
                // Walks this.Colors.Length elements, comparing each color in a.Colors by value.
                for (int i = 0; i < this.Colors.Length; i++)
                {
                    if (!this.Colors[i].Equals(a.Colors[i]))
                    {
                        return false;
                    }
                }
            }
        }
        // The string operators compare content, not references.
        if (this.extraText != a.extraText)
        {
            return false;
        }
        if (this.text != a.text)
        {
            return false;
        }
        return true;
    }

    public bool FlagA0
    {
        get
        {
            return ((this.bitsA & FlagA0Mask) != 0);
        }

        set
        {
            this.bitsA &= ~FlagA0Mask;
            this.bitsA |= (value ? (uint)1 : (uint)0) << 0;
        }
    }

    public bool FlagA1
    {
        get
        {
            return ((this.bitsA & FlagA1Mask) != 0);
        }

        set
        {
            this.bitsA &= ~FlagA1Mask;
            this.bitsA |= (value ? (uint)1 : (uint)0) << 1;
        }
    }

    public bool FlagA2
    {
        get
        {
            return ((this.bitsA & FlagA2Mask) != 0);
        }

        set
        {
            this.bitsA &= ~FlagA2Mask;
            this.bitsA |= (value ? (uint)1 : (uint)0) << 2;
        }
    }

    public bool FlagA3
    {
        get
        {
            return ((this.bitsA & FlagA3Mask) != 0);
        }

        set
        {
            this.bitsA &= ~FlagA3Mask;
            this.bitsA |= (value ? (uint)1 : (uint)0) << 3;
        }
    }

    public bool FlagA4
    {
        get
        {
            return ((this.bitsA & FlagA4Mask) != 0);
        }

        set
        {
            this.bitsA &= ~FlagA4Mask;
            this.bitsA |= (value ? (uint)1 : (uint)0) << 4;
        }
    }

    public bool FlagA5
    {
        get
        {
            return ((this.bitsA & FlagA5Mask) != 0);
        }

        set
        {
            this.bitsA &= ~FlagA5Mask;
            this.bitsA |= (value ? (uint)1 : (uint)0) << 5;
        }
    }

    /// <summary>
    /// The setter clears bits 8–15 and ORs in value &lt;&lt; 8 without masking it, so value must
    /// lie in 0–255 to stay inside this field.
    /// </summary>
    public int FieldA8
    {
        get
        {
            return (int)((this.bitsA & CellInfo.FieldA8Mask) >> 8);
        }

        set
        {
            this.bitsA &= ~FieldA8Mask;
            this.bitsA |= (uint)(value << 8);
        }
    }

    public int FieldA16
    {
        get
        {
            return (int)((this.bitsA & CellInfo.FieldA16Mask) >> 16);
        }

        set
        {
            this.bitsA = this.bitsA & ~FieldA16Mask;
            this.bitsA |= (uint)value << 16;
        }
    }

    public int FieldA20
    {
        get
        {
            return (int)((this.bitsA & CellInfo.FieldA20Mask) >> 20);
        }

        set
        {
            this.bitsA &= ~FieldA20Mask;
            this.bitsA |= (uint)(value << 20);
        }
    }

    /// <summary>
    /// For values 128–255, value &lt;&lt; 24 is a negative int, but the unchecked cast to uint
    /// keeps the same bit pattern, so bits 24–31 still come out right.
    /// </summary>
    public int FieldA24
    {
        get
        {
            return (int)((this.bitsA & CellInfo.FieldA24Mask) >> 24);
        }

        set
        {
            this.bitsA &= ~FieldA24Mask;
            this.bitsA |= (uint)(value << 24);
        }
    }

    /// <summary>
    /// Bit 0 is the lowest bit, so no shift is needed; value must lie in 0–15.
    /// </summary>
    public int FieldB0
    {
        get
        {
            return (int)(this.bitsB & FieldB0Mask);
        }

        set
        {
            this.bitsB &= ~FieldB0Mask;
            this.bitsB |= (uint)(value);
        }
    }

    /// <summary>
    /// FieldB4Mask covers only bits 4–5, so the range is 0–3.
    /// </summary>
    public int FieldB4
    {
        get
        {
            return (int)((this.bitsB & FieldB4Mask) >> 4);
        }

        set
        {
            this.bitsB &= ~FieldB4Mask;
            this.bitsB |= (uint)(value << 4);
        }
    }

    public int FieldB8
    {
        get
        {
            // The cast to int comes before the shift; this gives the same result because the
            // masked value (at most 0xF00) fits in an int.
            return (int)(this.bitsB & FieldB8Mask) >> 8;
        }

        set
        {
            this.bitsB &= ~FieldB8Mask;
            this.bitsB |= (uint)(value << 8);
        }
    }

    public int FieldB12
    {
        get
        {
            return (int)((this.bitsB & CellInfo.FieldB12Mask) >> 12);
        }

        set
        {
            this.bitsB &= ~FieldB12Mask;
            this.bitsB |= (uint)(value << 12);
        }
    }

    public int FieldB16
    {
        get
        {
            return (int)((this.bitsB & CellInfo.FieldB16Mask) >> 16);
        }

        set
        {
            this.bitsB &= ~FieldB16Mask;
            this.bitsB |= (uint)(value << 16);
        }
    }

    public int FieldB20
    {
        get
        {
            return (int)((this.bitsB & CellInfo.FieldB20Mask) >> 20);
        }

        set
        {
            this.bitsB &= ~FieldB20Mask;
            this.bitsB |= (uint)(value << 20);
        }
    }

    public int FieldB24
    {
        get
        {
            return (int)((this.bitsB & CellInfo.FieldB24Mask) >> 24);
        }

        set
        {
            this.bitsB &= ~FieldB24Mask;
            this.bitsB |= (uint)(value << 24);
        }
    }

    /// <summary>
    /// Occupies the low 8 bits, so value must lie in 0–255 and needs no shift.
    /// </summary>
    public int FieldC0
    {
        get
        {
            return (int)((this.bitsC & CellInfo.FieldC0Mask));
        }

        set
        {
            this.bitsC &= ~FieldC0Mask;
            this.bitsC |= (uint)value;
        }
    }

    /// <summary>
    /// A 12-bit field; values above 4095 would spill into bits 26 and higher.
    /// </summary>
    public int FieldC14
    {
        get
        {
            return (int)((this.bitsC & CellInfo.FieldC14Mask) >> 14);
        }

        set
        {
            this.bitsC &= ~FieldC14Mask;
            this.bitsC |= (uint)(value << 14);
        }
    }

    public bool FlagC8
    {
        get
        {
            return ((this.bitsC & FlagC8Mask) != 0);
        }

        set
        {
            this.bitsC &= ~FlagC8Mask;
            this.bitsC |= (value ? (uint)1 : (uint)0) << 8;
        }
    }

    public bool FlagC9
    {
        get
        {
            return ((this.bitsC & FlagC9Mask) != 0);
        }

        set
        {
            this.bitsC &= ~FlagC9Mask;
            this.bitsC |= (value ? (uint)1 : (uint)0) << 9;
        }
    }

    public bool FlagC10
    {
        get
        {
            return ((this.bitsC & FlagC10Mask) != 0);
        }

        set
        {
            this.bitsC &= ~FlagC10Mask;
            this.bitsC |= (value ? (uint)1 : (uint)0) << 10;
        }
    }

    public bool FlagC11
    {
        get
        {
            return ((this.bitsC & FlagC11Mask) != 0);
        }

        set
        {
            this.bitsC &= ~FlagC11Mask;
            this.bitsC |= (value ? (uint)1 : (uint)0) << 11;
        }
    }

    public bool FlagC12
    {
        get
        {
            return ((this.bitsC & CellInfo.FlagC12Mask) != 0);
        }

        set
        {
            this.bitsC &= ~FlagC12Mask;
            this.bitsC |= (value ? (uint)1 : (uint)0) << 12;
        }
    }

    public bool FlagC13
    {
        get
        {
            return ((this.bitsC & FlagC13Mask) != 0);
        }

        set
        {
            this.bitsC &= ~FlagC13Mask;
            this.bitsC |= (value ? (uint)1 : (uint)0) << 13;
        }
    }

    /// <summary>
    /// Combines the three words, each color, the owner and extraText with the 17/31 multiply-add
    /// pattern; text is not included, so cells that differ only in text hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        ArrayList arrayList = new ArrayList();
        arrayList.Add(this.bitsA);
        arrayList.Add(this.bitsB);
        arrayList.Add(this.bitsC);
        if (this.Colors != null)
        {
            arrayList.AddRange(this.Colors);
        }
        arrayList.Add(this.owner);
        arrayList.Add(this.extraText);
        int hash = 17;
        foreach (object item in arrayList)
        {
            // A null entry contributes 0, and unchecked lets the multiply wrap instead of throwing
            // on overflow.
            hash = unchecked(hash * 31 + (item == null ? 0 : item.GetHashCode()));
        }
        return hash;
    }

    /// <summary>
    /// Stricter than EqualsIgnoringFieldC14: it also requires the same owner, all of bitsC and the
    /// same Colors reference.
    /// </summary>
    public override bool Equals(object obj)
    {
        CellInfo a;

        if (obj == null)
        {
            return false;
        }

        // Requires the exact runtime type, so an instance of a subclass never equals a plain
        // CellInfo.
        if (this.GetType() != obj.GetType())
        {
            return false;
        }

        a = (CellInfo)obj;
        // Calls Equals on this.owner, so this instance's owner must be non-null.
        if (this.owner.Equals(a.owner))
        {
            if (string.Equals(this.text, a.text))
            {
                if (string.Equals(this.extraText, a.extraText))
                {
                    if (this.bitsA == a.bitsA)
                    {
                        if (this.bitsB == a.bitsB)
                        {
                            if (this.bitsC == a.bitsC)
                            {
                                // Compares the array references, so two cells with equal but
                                // separate Colors arrays are unequal here.
                                return this.Colors == a.Colors;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Reads the six values in the same order GetObjectData writes them; owner is not stored, so a
    /// deserialized cell has a null owner.
    /// </summary>
    protected CellInfo(SerializationInfo info, StreamingContext context)
    {
        int key = 8;
        this.text = info.GetString(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key));
        this.extraText = info.GetString(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key));
        this.bitsA = info.GetUInt32(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key));
        this.bitsB = info.GetUInt32(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key));
        this.bitsC = info.GetUInt32(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key));
        this.Colors = (System.Drawing.Color[])info.GetValue(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key), typeof(System.Drawing.Color[]));
    }

    /// <summary>
    /// Writes text, extraText, the three packed words and the Colors array; owner is left out.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        int key = 0;
        info.AddValue(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key), this.text);
        info.AddValue(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key), this.extraText);
        info.AddValue(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key), this.bitsA);
        info.AddValue(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key), this.bitsB);
        info.AddValue(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key), this.bitsC);
        info.AddValue(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", key), this.Colors);
    }

    /// <summary>
    /// Every mask has the same width and position as the shift used in its property, so a mask and
    /// its shift must change together.
    /// </summary>
    static CellInfo()
    {
        FlagA0Mask = 0x00000001;
        FlagA1Mask = 0x00000002;
        FlagA2Mask = 0x00000004;
        FlagA3Mask = 0x00000008;
        FlagA4Mask = 0x00000010;
        FlagA5Mask = 0x00000020;
        FieldA8Mask = 0x0000FF00;
        FieldA16Mask = 0x000F0000;
        FieldA20Mask = 0x00F00000;
        FieldA24Mask = 0xFF000000;
        FieldB0Mask = 0x0000000F;
        FieldB4Mask = 0x00000030;
        FieldB8Mask = 0x00000F00;
        FieldB12Mask = 0x0000F000;
        FieldB16Mask = 0x000F0000;
        FieldB20Mask = 0x00F00000;
        FieldB24Mask = 0x0F000000;
        FieldC0Mask = 0x000000FF;
        FlagC8Mask = 0x00000100;
        FlagC9Mask = 0x00000200;
        FlagC10Mask = 0x00000400;
        FlagC11Mask = 0x00000800;
        FlagC12Mask = 0x00001000;
        FlagC13Mask = 0x00002000;
        // Twelve bits starting at bit 14, matching the 4095 maximum of DefaultFieldC14.
        FieldC14Mask = 0x03FFC000;
        ColorSlot0 = 0;
        ColorSlot1 = 1;
        ColorSlot2 = 2;
        ColorSlot3 = 3;
        ColorSlot4 = 4;
        ColorSlot5 = 5;
        ColorSlot6 = 6;
        ColorSlot7 = 7;
        DefaultFieldC14 = 4095;
    }
}
