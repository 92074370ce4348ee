/*
 * Stores one numeric cell value in the packed 32-bit RK form and converts between that form and a
 * double. The RkValue setter, EncodeNumericValue, SetRawValue, ReadFields and LoadFromBlock all
 * refresh two flags alongside the raw integer: bit 0 means divide by 100 and bit 1 means the upper
 * 30 bits are an integer. EncodeRk chooses the encoding for a double. NumericValue, DecodeRk and
 * DecodeRkNumber reverse it. The size members and ReadRkInt place the record inside a larger
 * stream.
 */
using System;
using System.Globalization;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.RK)]
[CLSCompliant(false)]
internal class RkRecord : FormulaRange, IRkValue, IBiffRecord
{
    /// <summary>
    /// Raw RK word; its two low bits duplicate m_isDivided100 and m_isInteger after a set or read,
    /// but the flag properties can later be changed independently.
    /// </summary>
    private int m_rkValue;
    private bool m_isDivided100;
    private bool m_isInteger;

    public int RkValue
    {
        get
        {
            return this.m_rkValue;
        }
        set
        {
            this.m_rkValue = value;
            this.m_isDivided100 = ((value & 1) != 0);
            this.m_isInteger = ((value & 2) != 0);
        }
    }

    public double NumericValue
    {
        get
        {
            // Arithmetic shift keeps the sign, so a negative integer payload stays negative.
            long shifted = this.m_rkValue >> 2;
            if (this.IsInteger)
            {
                double integerValue = shifted;
                if (this.IsDivided100)
                {
                    return integerValue / 100.0;
                }
                return integerValue;
            }
            // Shifting the 30-bit payload left by 34 puts it back in the top bits, with the two
            // flag bits cleared to zero.
            double floatValue = (double)NumberConverter.aowo(shifted << 34);
            if (this.IsDivided100)
            {
                return floatValue / 100.0;
            }
            return floatValue;
        }
        set
        {
            this.EncodeNumericValue(value);
        }
    }

    public override int RecordSize
    {
        get
        {
            return 10;
        }
    }

    public override int DataLength
    {
        get
        {
            return 10;
        }
    }

    public override int MinimumLength
    {
        get
        {
            return 10;
        }
    }

    public bool IsInteger
    {
        get
        {
            return this.m_isInteger;
        }
        set
        {
            this.m_isInteger = value;
        }
    }

    public bool IsDivided100
    {
        get
        {
            return this.m_isDivided100;
        }
        set
        {
            this.m_isDivided100 = value;
        }
    }

    public double DoubleValue
    {
        get
        {
            return this.NumericValue;
        }
    }

    public object BoxedValue
    {
        get
        {
            return this.NumericValue;
        }
    }

    public RkRecord()
    {
    }

    protected override void ReadFields(DataProvider provider, int offset, ExcelVersion version)
    {
        this.m_rkValue = provider.ReadInt32(offset);
        // Both flags are read from the same word just loaded, bit 1 for integer and bit 0 for
        // divide-by-100.
        this.m_isInteger = provider.ReadBit(offset, 1);
        this.m_isDivided100 = provider.ReadBit(offset, 0);
    }

    protected override void WriteFields(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteInt32(offset, this.m_rkValue);
        // The flag bits are written after the whole integer, so the current flags override
        // whatever low bits m_rkValue holds.
        provider.WriteBit(offset, this.m_isInteger, 1);
        provider.WriteBit(offset, this.m_isDivided100, 0);
    }

    public override int GetSize(ExcelVersion version)
    {
        // Gives 10 bytes for Version97to2003 and 14 for any other version.
        int num = 10;
        if (version != ExcelVersion.Version97to2003)
        {
            num += 4;
        }
        return num;
    }

    public void SetFromString(string text)
    {
        double num;
        // Unparsable text leaves the current value unchanged.
        if (double.TryParse(text, NumberStyles.Any, null, out num))
        {
            this.EncodeNumericValue(num);
        }
    }

    public void EncodeNumericValue(double value)
    {
        this.m_rkValue = RkRecord.EncodeRk(value);
        this.m_isDivided100 = ((this.m_rkValue & 1) != 0);
        this.m_isInteger = ((this.m_rkValue & 2) != 0);
    }

    public void SetRawValue(int rkValue)
    {
        this.m_rkValue = rkValue;
        this.m_isDivided100 = ((this.m_rkValue & 1) != 0);
        this.m_isInteger = ((this.m_rkValue & 2) != 0);
    }

    public void LoadFromBlock(RecordFields.CellEntry entry)
    {
        this.iws = entry.ypz();
        this.m_rkValue = entry.yqa();
        // Unlike ReadFields, the flags come from the word itself, not from separate bit reads.
        this.m_isInteger = ((this.m_rkValue & 2) == 2);
        this.m_isDivided100 = ((this.m_rkValue & 1) == 1);
    }

    public RecordFields.CellEntry ToFieldBlock()
    {
        bool isInteger = this.m_isInteger;
        if (isInteger)
        {
            // Folds the flags back into m_rkValue, so calling this changes the stored word. A
            // cleared flag does not clear its bit.
            this.m_rkValue |= 2;
        }
        bool isDivided100 = this.m_isDivided100;
        if (isDivided100)
        {
            this.m_rkValue |= 1;
        }
        return new RecordFields.CellEntry(this.iws, this.m_rkValue);
    }

    public void SetValue(object value)
    {
        this.NumericValue = (double)value;
    }

    public static int ParseRkValue(string text)
    {
        if (text == null)
        {
            throw new ArgumentNullException("");
        }
        double num;
        if (!double.TryParse(text, NumberStyles.Any, null, out num))
        {
            // int.MaxValue is the failure value here and in EncodeRk.
            return int.MaxValue;
        }
        return RkRecord.EncodeRk(num);
    }

    public static int EncodeRk(double value)
    {
        // Values beyond ±2^29 are rejected before any encoding is tried.
        if (value > 536870912.0)
        {
            return int.MaxValue;
        }
        if (value < -536870912.0)
        {
            return int.MaxValue;
        }

        long bits = NumberConverter.aowo(value);
        int result = 0;
        bool notEncoded = true;

        // 17179869183 is 2^34 - 1, so the value fits as a float only when the low 34 bits are
        // zero. For example, 3.5 takes this path.
        if ((bits & 17179869183L) == 0L)
        {
            result = RkRecord.EncodeFloatBits(bits, false);
            notEncoded = false;
        }

        if (notEncoded)
        {
            int integerValue = (int)Math.Round(value, 0);
            // Only positive whole numbers up to 2^30 - 1 fit here. For example, 123456789 has too
            // many significant bits for the float form, so it becomes 123456789 << 2 | 2. Zero and
            // negatives skip this path.
            if (value - integerValue == 0.0 && integerValue > 0 && integerValue <= 1073741823)
            {
                result = integerValue << 2;
                result |= 2;
                notEncoded = false;
            }
        }

        if (notEncoded)
        {
            // The last attempt stores value × 100 as a float and sets bit 0 so that decoding
            // divides by 100.
            value *= 100.0;
            bits = NumberConverter.aowo(value);
            if ((bits & 17179869183L) == 0L)
            {
                result = RkRecord.EncodeFloatBits(bits, true);
                notEncoded = false;
            }
        }

        if (notEncoded)
        {
            return int.MaxValue;
        }
        return result;
    }

    public static double DecodeRk(int rkValue)
    {
        bool isDivided100 = (rkValue & 1) != 0;
        bool isInteger = (rkValue & 2) != 0;
        long shifted = rkValue >> 2;
        if (isInteger)
        {
            double integerValue = shifted;
            if (isDivided100)
            {
                return integerValue / 100.0;
            }
            return integerValue;
        }
        double floatValue = (double)NumberConverter.aowo(shifted << 34);
        if (isDivided100)
        {
            return floatValue / 100.0;
        }
        return floatValue;
    }

    private static int EncodeFloatBits(long bits, bool isDivided100)
    {
        // Keeps the high 32 bits of the double pattern; the discarded low 32 bits are already zero
        // because the caller masked 34 bits.
        int result = (int)(bits >> 32);
        if (isDivided100)
        {
            result |= 1;
        }
        return result;
    }

    public static double DecodeRkNumber(int rkValue)
    {
        double num;
        // The integer path ignores the top bits of the double entirely; otherwise one of two
        // helpers rebuilds the double, depending on UnitConverter.usd().
        if ((rkValue & 2) > 0)
        {
            num = rkValue >> 2;
        }
        else if (UnitConverter.usd())
        {
            num = RkRecord.BuildDoubleUnsafe(rkValue);
        }
        else
        {
            num = RkRecord.BuildDoubleSafe(rkValue);
        }
        if ((rkValue & 1) > 0)
        {
            num /= 100.0;
        }
        return num;
    }

    private static unsafe double BuildDoubleUnsafe(int rkValue)
    {
        double value = 0.0;
        // Writes the masked RK word into the upper four bytes of the double and zero into the
        // lower four, which matches a little-endian layout.
        int* ptr = (int*)(&value);
        *(int*)((byte*)ptr + 4) = (int)(rkValue & -4);
        *ptr = 0;
        return value;
    }

    private static double BuildDoubleSafe(int rkValue)
    {
        byte[] array = new byte[]
        {
            0,
            0,
            0,
            0,
            0,
            0,
            0,
            0
        };
        // Masking with a long widens the value, so GetBytes returns eight bytes, and only the
        // first four are copied into the high half.
        byte[] bytes = BitConverter.GetBytes(rkValue & 4294967292L);
        Buffer.BlockCopy(bytes, 0, array, 4, 4);
        return BitConverter.ToDouble(array, 0);
    }

    public static int ReadRkInt(DataProvider provider, int offset, ExcelVersion version)
    {
        // Skips the 10-byte header, or 14 bytes outside Version97to2003, which matches GetSize,
        // then reads the RK word.
        offset += 10;
        if (version != ExcelVersion.Version97to2003)
        {
            offset += 4;
        }
        return provider.ReadInt32(offset);
    }
}
