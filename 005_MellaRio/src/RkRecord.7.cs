/*
 * Stores a number cell in a compact 32-bit form and converts between that form and double. The two
 * lowest bits of the raw int are flags: bit 0 means divide by 100, and bit 1 means the upper 30
 * bits are a signed integer rather than the top bits of a value rebuilt through
 * DoubleBitsHelper.aofp. EncodeValue picks the first form that holds the input exactly, and the
 * decode methods reverse it. The setters and loaders keep rawValue and the two flag fields in
 * step, and ReadContent and WriteContent move them between the record bytes and the fields.
 */
using System;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;

[BiffRecordAttribute(TBIFFRecord.RK)]
[CLSCompliant(false)]
internal class RkRecord : NumericRecordBase, IRkValue, ICellValue
{
    private int rawValue;
    private bool isPercent;
    private bool isIntegral;

    public RkRecord()
    {
    }
    public int GetRawValue()
    {
        return rawValue;
    }
    public void SetRawValue(int value)
    {
        rawValue = value;
        // The flags come from the low two bits; for example, raw 30 (0x1E) sets integral but not
        // percent.
        isPercent = ((value & 1) == 0) ? false : true;
        isIntegral = ((value & 2) == 0) ? false : true;
    }
    public double ComputeValue()
    {
        // The arithmetic shift drops the flags and keeps the sign, so raw 30 gives 7, which the
        // integer form returns as 7.0.
        long val0 = rawValue >> 2;
        if (IsIntegral())
        {
            double resvalue = (double)val0;
            if (IsPercent())
                return resvalue / 100;
            return resvalue;
        }
        // Shifting left by 34 puts the 30 payload bits back at the top of a 64-bit value and
        // leaves every lower bit zero.
        double bitsValue = (double)DoubleBitsHelper.aofp(val0 << 34);
        if (IsPercent())
            return bitsValue / 100;
        return bitsValue;
    }
    public void SetValue(double value)
    {
        this.StoreValue(value);
    }
    public override int GetDataSize()
    {
        return 10;
    }
    public override int GetMinimumSize()
    {
        return 10;
    }
    public override int GetEncodedSize()
    {
        return 10;
    }
    public bool IsIntegral()
    {
        return isIntegral;
    }
    public void SetIntegral(bool value)
    {
        isIntegral = value;
    }
    public bool IsPercent()
    {
        return isPercent;
    }
    public void SetPercent(bool value)
    {
        isPercent = value;
    }
    protected override void ReadContent(DataProvider dp, int iOffset, ExcelVersion version)
    {
        rawValue = dp.ReadInt32(iOffset);
        isIntegral = dp.ReadBit(iOffset, 1);
        isPercent = dp.ReadBit(iOffset, 0);
    }
    protected override void WriteContent(DataProvider dp, int iOffset, ExcelVersion version)
    {
        dp.WriteInt32(iOffset, rawValue);
        // Bits 1 and 0 are written after the int, so flags changed through SetIntegral or
        // SetPercent take the place of rawValue's low bits.
        dp.WriteBit(iOffset, isIntegral, 1);
        dp.WriteBit(iOffset, isPercent, 0);
    }
    public override int GetStoreSize(ExcelVersion version)
    {
        // The size is a fixed 10 bytes, plus 4 more for any version other than 97-2003.
        int size = 10;
        if (version != ExcelVersion.Version97to2003)
            size += 4;
        return size;
    }
    public void ParseValue(string value)
    {
        double dValue;
        // Parsing accepts any number style in the current culture; text that fails to parse leaves
        // the stored value as it was.
        if (double.TryParse(value, NumberStyles.Any, null, out dValue))
            this.StoreValue(dValue);
    }
    public void StoreValue(double value)
    {
        rawValue = EncodeValue(value);
        isPercent = ((rawValue & 1) == 0) ? false : true;
        isIntegral = ((rawValue & 2) == 0) ? false : true;
    }
    public void LoadRawValue(int value)
    {
        rawValue = value;
        isPercent = ((rawValue & 1) == 0) ? false : true;
        isIntegral = ((rawValue & 2) == 0) ? false : true;
    }
    public void LoadState(RkStateHolder.RkState ext)
    {
        ijx = ext.yav();
        rawValue = ext.yax();
        // The flags are rebuilt from the low bits of the restored int rather than kept from
        // before.
        isIntegral = ((rawValue & 2) == 2) ? true : false;
        isPercent = ((rawValue & 1) == 1) ? true : false;
    }
    public RkStateHolder.RkState SaveState()
    {
        // OR only sets bits, so a flag cleared with SetPercent or SetIntegral stays set in
        // rawValue here.
        if (isPercent)
            rawValue |= 1;
        if (isIntegral)
            rawValue |= 2;
        return new RkStateHolder.RkState(ijx, rawValue);
    }
    public static int EncodeValue(string text)
    {
        if (text == null)
            throw new ArgumentNullException("value");
        double value;
        if (!double.TryParse(text, NumberStyles.Any, null, out value))
            return int.MaxValue;
        return EncodeValue(value);
    }
    public static int EncodeValue(double value)
    {
        // Any magnitude beyond 2^29 fails at once.
        if (value > 536870912.0 || value < -536870912.0)
            return int.MaxValue;
        int res = 0;
        bool failed = true;
        long val0 = DoubleBitsHelper.aofp(value);
        // In the first form, the value counts as exact only when the low 34 bits of aofp's result
        // are zero, so the top 30 bits hold all of it.
        if ((val0 & 0x3FFFFFFFFL) == 0)
        {
            res = EncodeDoubleBits(val0, false);
            failed = false;
        }
        if (failed)
        {
            int rValue = (int)Math.Round(value, 0);
            // The second form takes only positive whole numbers; for example, 7 becomes 7<<2 | 2 =
            // 30. Zero and negative numbers must fit another form or fail.
            if (value - rValue == 0 && rValue > 0 && rValue <= 0x3FFFFFFF)
            {
                res = rValue << 2;
                res |= 2;
                failed = false;
            }
        }
        if (failed)
        {
            // The last two tries repeat both tests on the value times 100 and set bit 0, so
            // decoding divides by 100 again; a value that scales to exactly 123 encodes as 123<<2
            // | 3 = 495.
            value *= 100;
            val0 = DoubleBitsHelper.aofp(value);
            if ((val0 & 0x3FFFFFFFFL) == 0)
            {
                res = EncodeDoubleBits(val0, true);
                failed = false;
            }
        }
        if (failed)
        {
            int rScaled = (int)Math.Round(value, 0);
            if (value - rScaled == 0 && rScaled > 0 && rScaled <= 0x3FFFFFFF)
            {
                res = rScaled << 2;
                res |= 3;
                failed = false;
            }
        }
        if (failed)
            return int.MaxValue;
        return res;
    }
    public static double DecodeRk(int asdf)
    {
        bool isMult100 = (asdf & 1) == 0 ? false : true;
        bool isIntNum = (asdf & 2) == 0 ? false : true;
        long val0 = asdf >> 2;
        double resvalue = (double)val0;
        if (isIntNum)
            return isMult100 ? resvalue / 100 : resvalue;
        double mult100value = (double)DoubleBitsHelper.aofp(val0 << 34);
        if (isMult100)
            return mult100value / 100;
        return mult100value;
    }
    private static int EncodeDoubleBits(long val, bool isMult100)
    {
        // Keeps the high 32 bits; because the lower 34 bits were checked to be zero, bits 0 and 1
        // start clear and can hold the flags.
        int res = (int)(val >> 32);
        if (isMult100)
            res |= 1;
        return res;
    }
    private unsafe static double DecodeBitsUnsafe(int asdf)
    {
        double result = 0;
        // Writes the masked raw int to the higher-addressed int, which is the upper word on a
        // little-endian machine, and zeroes the other word.
        int* pResult = (int*)(&result);
        *(pResult + 1) = (int)(asdf & 0xFFFFFFFC);
        *pResult = 0;
        return result;
    }
    private static double DecodeBits(int asdf)
    {
        byte[] array = new byte[8];
        // The masked value widens to long, and on a little-endian machine its first four bytes
        // land in bytes 4-7, the double's high word.
        byte[] tmp = BitConverter.GetBytes(asdf & 0xFFFFFFFC);
        Buffer.BlockCopy(tmp, 0, array, 4, 4);
        return BitConverter.ToDouble(array, 0);
    }
    public static double DecodeRkValue(int asdf)
    {
        double value;
        // Bit 1 selects the integer form; for example, raw 15 has both bits set, so 15>>2 = 3, and
        // 3/100 gives 0.03.
        if ((asdf & 0x02) > 0)
        {
            long val = asdf >> 2;
            value = (double)val;
        }
        else
        {
            // FeatureFlags.udp() chooses between the pointer version and the byte-array version of
            // the same conversion.
            if (FeatureFlags.udp())
            {
                value = DecodeBitsUnsafe(asdf);
            }
            else
            {
                value = DecodeBits(asdf);
            }
        }
        if ((asdf & 0x01) > 0)
            value /= 100;
        return value;
    }
    public static int ReadRawValue(DataProvider dp, int offset, ExcelVersion version)
    {
        // Skips the same byte count that GetStoreSize reports and reads the raw int straight from
        // dp without building a record.
        offset += 10;
        if (version != ExcelVersion.Version97to2003)
            offset += 4;
        return dp.ReadInt32(offset);
    }
    public double GetValue()
    {
        return ComputeValue();
    }
    public object GetBoxedValue()
    {
        return ComputeValue();
    }
    public void SetBoxedValue(object value)
    {
        // The unboxing cast needs a boxed double; any other boxed type throws
        // InvalidCastException.
        this.SetValue((double)value);
    }
}
