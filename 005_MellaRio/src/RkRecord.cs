/*
 * Holds one number in the packed 32-bit RK form, where bit 0 means "divide by 100" and bit 1 means
 * "integer". The form is kept in m_rkValue, with m_flagOne and m_flagTwo mirroring bits 0 and 1.
 * The setters, ReadRecord and ReadFrom refresh both fields together. EncodeRk packs a double and
 * returns int.MaxValue when it cannot, and DecodeRkDouble and DecodeRk reverse it.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using System.Globalization;

[RecordType(TBIFFRecord.RK)]
[CLSCompliant(false)]
internal class RkRecord : BiffRecordBase, IDoubleValue, IFormulaItem
{
    private int m_rkValue;
    private bool m_flagOne;
    private bool m_flagTwo;

    public int Options
    {
        get { return m_rkValue; }
        set
        {
            m_rkValue = value;
            m_flagOne = (value & 1) != 0;
            m_flagTwo = (value & 2) != 0;
        }
    }

    public double Value
    {
        get
        {
            // Shifting right drops the two flag bits. In the non-integer case the remaining bits
            // are shifted back up into the top of a 64-bit pattern, as in DecodeRkDouble.
            long raw = m_rkValue >> 2;
            if (IsFlagTwo)
            {
                double number = raw;
                return IsFlagOne ? number / 100d : number;
            }
            double real = NumericBits.aoul(raw << 34);
            return IsFlagOne ? real / 100d : real;
        }
        set { SetValue(value); }
    }

    public override int RecordSize
    {
        get { return 10; }
    }

    public override int DataSize
    {
        get { return 10; }
    }

    public override int BiffLength
    {
        get { return 10; }
    }

    public bool IsFlagTwo
    {
        get { return m_flagTwo; }
        // These setters change only the flag fields, not m_rkValue, so WriteRecord and ToCellBlock
        // can see flags that differ from the stored bits.
        set { m_flagTwo = value; }
    }

    public bool IsFlagOne
    {
        get { return m_flagOne; }
        set { m_flagOne = value; }
    }

    public RkRecord()
    {
    }

    protected override void ReadRecord(DataProvider provider, int offset, ExcelVersion version)
    {
        m_rkValue = provider.ReadInt32(offset);
        // The flags are re-read from the same four bytes as the value, so they match its low two
        // bits.
        m_flagTwo = provider.ReadBit(offset, 1);
        m_flagOne = provider.ReadBit(offset, 0);
    }

    protected override void WriteRecord(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteInt32(offset, m_rkValue);
        // The bit writes follow the Int32 write so they overwrite bits 0 and 1 of the value just
        // written.
        provider.WriteBit(offset, m_flagTwo, 1);
        provider.WriteBit(offset, m_flagOne, 0);
    }

    public override int GetRecordSize(ExcelVersion version)
    {
        int size = 10;
        // Every version except 97–2003 adds four bytes; ReadRawInt skips the same amount.
        if (version != ExcelVersion.Version97to2003)
        {
            size += 4;
        }
        return size;
    }

    public void SetValueFromString(string value)
    {
        double number;
        // Text that does not parse leaves the record unchanged.
        if (double.TryParse(value, NumberStyles.Any, null, out number))
        {
            SetValue(number);
        }
    }

    public void SetValue(double value)
    {
        m_rkValue = EncodeRk(value);
        m_flagOne = (m_rkValue & 1) != 0;
        m_flagTwo = (m_rkValue & 2) != 0;
    }

    public void SetFlags(int options)
    {
        m_rkValue = options;
        m_flagOne = (m_rkValue & 1) != 0;
        m_flagTwo = (m_rkValue & 2) != 0;
    }

    public void ReadFrom(MulRkRecord.CellBlock block)
    {
        iup = block.ynw();
        m_rkValue = block.ynx();
        m_flagTwo = (m_rkValue & 2) == 2;
        m_flagOne = (m_rkValue & 1) == 1;
    }

    public MulRkRecord.CellBlock ToCellBlock()
    {
        // The flags are only ORed in, so a cleared flag does not clear its bit in m_rkValue.
        if (m_flagOne)
        {
            m_rkValue |= 1;
        }
        if (m_flagTwo)
        {
            m_rkValue |= 2;
        }
        return new MulRkRecord.CellBlock(iup, m_rkValue);
    }

    public static int ParseRk(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("s");
        }
        double number;
        if (!double.TryParse(value, NumberStyles.Any, null, out number))
        {
            // int.MaxValue is the same "cannot encode" result that EncodeRk returns.
            return int.MaxValue;
        }
        return EncodeRk(number);
    }

    public static int EncodeRk(double value)
    {
        // Values outside this range are rejected at once with int.MaxValue.
        if (value > 5.36870912e+08 || value < -5.36870912e+08)
        {
            return int.MaxValue;
        }
        long bits = NumericBits.aoul(value);
        // When the masked low bits of the double's pattern are zero, the high 32 bits alone hold
        // it. For example, 5.0 has the pattern 0x4014000000000000, which packs to 0x40140000.
        if ((bits & 17179869183L) == 0L)
        {
            return PackHighWord(bits, false);
        }
        int rounded = (int)Math.Round(value, 0);
        // Only positive whole numbers up to the limit take the integer form. For example,
        // 123456789 becomes (123456789 << 2) | 2, while zero and negative whole numbers move on to
        // the scaled attempts.
        if (value - rounded == 0d && rounded > 0 && rounded <= 1073741823)
        {
            return (rounded << 2) | 2;
        }
        // Both forms are tried again on the value times 100, setting bit 0 so decoding divides by
        // 100.
        value *= 100d;
        bits = NumericBits.aoul(value);
        if ((bits & 17179869183L) == 0L)
        {
            return PackHighWord(bits, true);
        }
        int scaled = (int)Math.Round(value, 0);
        if (value - scaled == 0d && scaled > 0 && scaled <= 1073741823)
        {
            return (scaled << 2) | 3;
        }
        return int.MaxValue;
    }

    public static double DecodeRkDouble(int rk)
    {
        bool isScaled = (rk & 1) != 0;
        bool isInteger = (rk & 2) != 0;
        // Using the 5.0 example, 0x40140000 >> 2 gives 0x10050000, and shifting that left by 34
        // restores 0x4014000000000000.
        long raw = rk >> 2;
        if (isInteger)
        {
            double number = raw;
            return isScaled ? number / 100d : number;
        }
        double real = NumericBits.aoul(raw << 34);
        return isScaled ? real / 100d : real;
    }

    private static int PackHighWord(long bits, bool isScaled)
    {
        int result = (int)(bits >> 32);
        if (isScaled)
        {
            result |= 1;
        }
        return result;
    }

    public static double DecodeRk(int rk)
    {
        double result;
        // The integer case uses an arithmetic shift of the int, so the sign is kept.
        if ((rk & 2) > 0)
        {
            result = rk >> 2;
        }
        else if (UnitConverter.uqa())
        {
            result = DecodeHighWordUnsafe(rk);
        }
        else
        {
            result = DecodeHighWordBytes(rk);
        }
        if ((rk & 1) > 0)
        {
            result /= 100d;
        }
        return result;
    }

    private static unsafe double DecodeHighWordUnsafe(int rk)
    {
        double result = 0d;
        int* words = (int*)&result;
        // The masked rk goes into the second 32-bit half of the double and zero into the first.
        words[1] = (int)(rk & 4294967292L);
        words[0] = 0;
        return result;
    }

    private static double DecodeHighWordBytes(int rk)
    {
        byte[] buffer = new byte[8];
        byte[] bytes = BitConverter.GetBytes(rk & 4294967292L);
        // The four bytes of the masked value fill bytes 4 to 7 of the buffer, and bytes 0 to 3
        // stay zero.
        Buffer.BlockCopy(bytes, 0, buffer, 4, 4);
        return BitConverter.ToDouble(buffer, 0);
    }

    public static int ReadRawInt(DataProvider provider, int offset, ExcelVersion version)
    {
        // The offset skips the same ten bytes, plus four outside 97–2003, that GetRecordSize
        // counts before the value.
        offset += 10;
        if (version != ExcelVersion.Version97to2003)
        {
            offset += 4;
        }
        return provider.ReadInt32(offset);
    }

    public double DoubleValue
    {
        get { return Value; }
    }

    public object ObjectValue
    {
        get { return Value; }
        // A value that is not a boxed double makes the cast throw.
        set { Value = (double)value; }
    }
}
