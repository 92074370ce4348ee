/*
 * Holds a spreadsheet cell number in the compact RK form: a 32-bit value whose upper 30 bits carry
 * either the top of an IEEE double or a signed integer, and whose bit 0 and bit 1 flag a
 * divide-by-100 and the integer form. EncodeRawValue packs a double and DecodeValue or
 * DecodeRkNumber unpack one. The instance keeps the raw value plus two separate flag fields that
 * every setter refreshes from bits 0 and 1. Value, WriteRecord and ToCell read those flags rather
 * than the raw bits, so changing HasBitOne or HasBitTwo alone changes how the number decodes or is
 * written.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), BiffRecord(TBIFFRecord.RK)]
internal class RkNumberRecord : BiffRecordBase, IValueContainer, IBiffRecord
{
    private int m_iRKValue;
    private bool m_bBitOne;
    private bool m_bBitTwo;

    // Properties

    /// <summary>
    /// Gets RK value
    /// </summary>
    public int RawValue
    {
        get { return m_iRKValue; }

        set
        {
            m_iRKValue = value;
            m_bBitOne = (value & 1) != 0;
            m_bBitTwo = (value & 2) != 0;
        }
    }

    /// <summary>
    /// Get/Set double number
    /// </summary>
    public double Value
    {
        get
        {
            // Arithmetic shift keeps the sign, so negative integer payloads decode correctly.
            long rk = m_iRKValue >> 2;
            if (!HasBitTwo)
            {
                // Shifting by 34 puts the 30 payload bits back in the top of the double and shifts
                // out the sign-extended high bits; 1.0 encodes as 0x3FF00000, giving rk 0x0FFC0000
                // and bits 0x3FF0000000000000.
                double dResult = DoubleBits.Int64BitsToDouble(rk << 34);
                if (HasBitOne)
                {
                    return dResult / 100d;
                }
                else
                {
                    return dResult;
                }
            }
            else
            {
                double dResult = rk;
                if (HasBitOne)
                {
                    return dResult / 100d;
                }
                else
                {
                    return dResult;
                }
            }
        }
        set
        {
            StoreEncodedValue(value);
        }
    }

    public override int FixedSize
    {
        get { return 10; }
    }

    /// <summary>
    /// Size
    /// </summary>
    public override int PayloadSize
    {
        get { return 10; }
    }

    public override int RecordLength
    {
        get { return 10; }
    }

    public bool HasBitTwo
    {
        get { return m_bBitTwo; }
        set { m_bBitTwo = value; }
    }

    public bool HasBitOne
    {
        get { return m_bBitOne; }
        set { m_bBitOne = value; }
    }

    public RkNumberRecord()
    {
    }

    #region Methods

    protected override void ReadRecord(DataProvider provider, int offset, ExcelVersion version)
    {
        // The flags are read separately from bits 1 and 0 at the same offset instead of being
        // derived from the integer.
        m_iRKValue = provider.ReadInt32(offset);
        m_bBitTwo = provider.ReadBit(offset, 1);
        m_bBitOne = provider.ReadBit(offset, 0);
    }

    protected override void WriteRecord(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteInt32(offset, m_iRKValue);
        // Writing the flags after the integer lets them decide the two low bits in the written
        // value.
        provider.WriteBit(offset, m_bBitTwo, 1);
        provider.WriteBit(offset, m_bBitOne, 0);
    }

    public override int GetSizeForVersion(ExcelVersion version)
    {
        int len = 10;
        // Every version except 97-2003 adds four bytes, giving 14 instead of 10.
        if (version != ExcelVersion.Version97to2003)
        {
            len += 4;
        }
        return len;
    }

    public void SetValueFromText(string value)
    {
        double tempDouble;
        // Text that does not parse leaves the current value unchanged.
        if (double.TryParse(value, System.Globalization.NumberStyles.Any, null, out tempDouble))
        {
            StoreEncodedValue(tempDouble);
        }
    }

    public void StoreEncodedValue(double value)
    {
        m_iRKValue = EncodeRawValue(value);
        m_bBitOne = (m_iRKValue & 1) != 0;
        m_bBitTwo = (m_iRKValue & 2) != 0;
    }

    public void ApplyRawValue(int value)
    {
        m_iRKValue = value;
        m_bBitOne = (m_iRKValue & 1) != 0;
        m_bBitTwo = (m_iRKValue & 2) != 0;
    }

    public void LoadFromCell(RecordCell cell)
    {
        m_iRow = cell.Row;
        m_iRKValue = cell.RkValue;
        m_bBitTwo = (m_iRKValue & 2) == 2;
        m_bBitOne = (m_iRKValue & 1) == 1;
    }

    public RecordCell ToCell()
    {
        // Flags are only ORed in, so a flag cleared after loading does not clear the raw bit it
        // came from.
        if (m_bBitOne)
        {
            m_iRKValue |= 1;
        }
        if (m_bBitTwo)
        {
            m_iRKValue |= 2;
        }
        return new RecordCell(m_iRow, m_iRKValue);
    }

    /// <summary>
    /// Converts to RK value.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static int ParseRawValue(string value)
    {
        double dValue;

        if (value == null)
            throw new ArgumentNullException("value");

        // Unparsable text returns int.MaxValue, the same result EncodeRawValue gives when no
        // encoding fits.
        if (!double.TryParse(value, System.Globalization.NumberStyles.Any, null, out dValue))
            return int.MaxValue;

        return EncodeRawValue(dValue);
    }

    /// <summary>
    /// Converts to RK value
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static int EncodeRawValue(double value)
    {
        long theValue;
        bool isUsed = false;
        int result = 0;
        int intValue;

        // Values beyond plus or minus 2^29 are rejected before any form is tried.
        if (value > 536870912d || value < -536870912d)
        {
            return int.MaxValue;
        }

        theValue = DoubleBits.DoubleToInt64Bits(value);
        // The IEEE form is used only when the low 34 bits of the double are zero, because just the
        // top 30 bits survive; 0 and 1.0 pass this test.
        if ((theValue & 0x3FFFFFFFFL) == 0)
        {
            result = ConvertLongToIEEERK(theValue, false);
            isUsed = true;
        }

        if (!isUsed)
        {
            intValue = (int)Math.Round(value, 0);
            // Only positive whole numbers up to 0x3FFFFFFF take the integer form; 1000001 has a
            // nonzero low mantissa bit, so it lands here as 1000001 << 2 | 2 = 4000006.
            if (value - intValue == 0 && intValue > 0 && intValue <= 0x3FFFFFFF)
            {
                result = intValue << 2;
                result |= 2;
                isUsed = true;
            }
        }

        if (!isUsed)
        {
            // The remaining tries repeat both forms on the value times 100 and set bit 0 so
            // decoding divides by 100.
            value *= 100;
            theValue = DoubleBits.DoubleToInt64Bits(value);
            if ((theValue & 0x3FFFFFFFFL) == 0)
            {
                result = ConvertLongToIEEERK(theValue, true);
                isUsed = true;
            }
        }

        if (!isUsed)
        {
            intValue = (int)Math.Round(value, 0);
            if (value - intValue == 0 && intValue > 0 && intValue <= 0x3FFFFFFF)
            {
                result = intValue << 2;
                result |= 3;
                isUsed = true;
            }
        }

        if (!isUsed)
        {
            return int.MaxValue;
        }
        return result;
    }

    /// <summary>
    /// Converts RK value to double value
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static double DecodeValue(int value)
    {
        bool bMul100 = (value & 1) != 0;
        bool bInteger = (value & 2) != 0;
        long val = value >> 2;

        // Unlike Value, this reads both flags straight from the argument, so it needs no instance.
        if (bInteger)
        {
            double dResult = val;
            if (bMul100)
            {
                return dResult / 100d;
            }
            return dResult;
        }

        double result = DoubleBits.Int64BitsToDouble(val << 34);
        if (bMul100)
        {
            return result / 100d;
        }
        return result;
    }

    private static int ConvertLongToIEEERK(long theValue, bool Mul100)
    {
        int result;

        // Keeps the high 32 bits of the double. When the low 34 bits are zero, bits 0 and 1 of
        // that half are already zero and free for the flags.
        result = (int)(theValue >> 32);
        if (Mul100)
        {
            result |= 1;
        }

        return result;
    }

    public static double DecodeRkNumber(int value)
    {
        double result;

        // Integer payloads skip the bit-level rebuild; both double paths below mask the two flag
        // bits off and use the rest as the high half of the double.
        if ((value & 2) > 0)
        {
            result = value >> 2;
        }
        else if (FeatureSwitches.UseUnsafeCode)
        {
            result = RKToDoubleUnsafe(value);
        }
        else
        {
            result = RKToDoubleForLittleEndian(value);
        }

        if ((value & 1) > 0)
        {
            result /= 100d;
        }
        return result;
    }

    private static unsafe double RKToDoubleUnsafe(int value)
    {
        double doubleValue = 0d;
        // The high half goes to dv[1], which holds the upper 32 bits of the double on a
        // little-endian machine.
        int* dv = (int*)&doubleValue;
        dv[1] = (int)(value & 0xFFFFFFFCL);
        dv[0] = 0;
        return doubleValue;
    }

    private static double RKToDoubleForLittleEndian(int value)
    {
        byte[] fistBytes;
        double doubleValue = 0;
        long fistBytesValue = (value & 0xFFFFFFFCL);
        fistBytes = BitConverter.GetBytes(fistBytesValue);
        byte[] theBytes = new byte[8];
        // On little-endian hardware the first four bytes of the long are its low 32 bits, and
        // copying them to bytes 4 to 7 makes them the double's high half.
        Buffer.BlockCopy(fistBytes, 0, theBytes, 4, 4);
        doubleValue = BitConverter.ToDouble(theBytes, 0);
        return doubleValue;
    }

    public static int ReadValueAt(DataProvider provider, int offset, ExcelVersion version)
    {
        // Skips the same 10 or 14 bytes that GetSizeForVersion reports before reading the
        // four-byte value.
        offset += 10;

        if (version != ExcelVersion.Version97to2003)
        {
            offset += 4;
        }

        return provider.ReadInt32(offset);
    }

    #endregion Methods

    public double NumberValue
    {
        get { return Value; }
    }

    public object ValueAsObject
    {
        get { return Value; }
    }

    public void SetValueFromObject(object value)
    {
        // The cast unboxes, so any boxed type other than double throws InvalidCastException.
        Value = (double)value;
    }
}
