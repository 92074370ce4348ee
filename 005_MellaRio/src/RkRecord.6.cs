/*
 * Stores a cell number in RK form, a 32-bit int nga whose bits 2 to 31 hold the value and whose
 * two low bits are flags, mirrored in ngb (bit 0) and ngc (bit 1). EncodeRk packs a double into
 * that int and the decode methods unpack it, and the setters that replace nga re-derive both flags
 * from it. ReadFields and WriteFields move nga and the flags through a DataProvider, while
 * ReadFrom and CreateState exchange ist and nga with a RecordState.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[RecordTypeAttribute2(TBIFFRecord.RK)]
[CLSCompliant(false)]
internal partial class RkRecord : BiffRecordBase2, IValueHolder, IDataRecord
{
    [SpecialName]
    public int Flags()
    {
        return nga;
    }

    /// <summary>
    /// Keeps the flag fields in step with the new raw value; for example, 6 sets ngc (bit 1) and
    /// clears ngb (bit 0).
    /// </summary>
    [SpecialName]
    public void Flags(int value)
    {
        nga = value;
        ngb = ((value & 1) != 0);
        ngc = ((value & 2) != 0);
    }

    [SpecialName]
    public double DecodeRkValue()
    {
        // The arithmetic shift drops the two flag bits and keeps the sign; with ngc set, the
        // remaining 30 bits are the integer itself, and ngb divides the result by 100.
        long rawValue = nga >> 2;
        if (IsScaled())
        {
            double number = rawValue;
            if (IsInteger())
            {
                return number / 100d;
            }
            return number;
        }
        // Otherwise the 30 bits move to the top of a 64-bit pattern whose low 34 bits are zero,
        // and that pattern becomes the double.
        double floating = (double)FloatingBits.aopz(rawValue << 34);
        if (IsInteger())
        {
            return floating / 100d;
        }
        return floating;
    }

    [SpecialName]
    public void SetValue(double value)
    {
        EncodeRkValue(value);
    }

    [SpecialName]
    public override int DataSize()
    {
        return 10;
    }

    [SpecialName]
    public override int RecordLength()
    {
        return 10;
    }

    [SpecialName]
    public override int RecordId()
    {
        return 10;
    }

    [SpecialName]
    public bool IsScaled()
    {
        return ngc;
    }

    [SpecialName]
    public void SetScaled(bool value)
    {
        ngc = value;
    }

    [SpecialName]
    public bool IsInteger()
    {
        return ngb;
    }

    [SpecialName]
    public void SetInteger(bool value)
    {
        ngb = value;
    }

    public RkRecord()
    {
    }

    protected override void ReadFields(DataProvider provider, int offset, ExcelVersion version)
    {
        // Reads the whole int, then takes bits 1 and 0 of the same bytes as the flags.
        nga=provider.ReadInt32(offset);
        ngc=provider.ReadBit(offset,1);
        ngb=provider.ReadBit(offset, 0);
    }

    protected override void WriteFields(DataProvider provider, int offset, ExcelVersion version)
    {
        // The int is written first and the two bits are then overwritten from ngc and ngb, so
        // flags set through SetScaled or SetInteger win over nga's own low bits.
        provider.WriteInt32(offset, nga);
        provider.WriteBit(offset, ngc, 1);
        provider.WriteBit(offset, ngb, 0);
    }

    public override int GetSizeForVersion(ExcelVersion version)
    {
        int size = 10;
        // Every version other than 97 to 2003 takes 4 more bytes, so 10 becomes 14.
        if (version != ExcelVersion.Version97to2003)
        {
            size += 4;
        }
        return size;
    }

    public void SetFromText(string text)
    {
        double number = default(double);
        // Parsing uses the current culture, and text that fails to parse leaves the record
        // unchanged.
        if (double.TryParse(text, NumberStyles.Any, null, out number))
        {
            EncodeRkValue(number);
        }
    }

    public void EncodeRkValue(double value)
    {
        nga=EncodeRk(value);
        ngb=((nga&1)!=0);
        ngc=((nga&2)!=0);
    }

    public void SetRawValue(int value)
    {
        nga=value;
        ngb=((nga&1)!=0);
        ngc=((nga&2)!=0);
    }

    public void ReadFrom(RecordStateHolder.RecordState state)
    {
        ist=state.ykn();
        nga=state.yko();
        ngb=((nga&1)==1);
        ngc=((nga&2)==2);
    }

    public RecordStateHolder.RecordState CreateState()
    {
        // Flags are only ORed in, so a bit already set in nga is never cleared here.
        if (ngb)
        {
            nga |= 1;
        }
        if (ngc)
        {
            nga |= 2;
        }
        return new RecordStateHolder.RecordState(ist, nga);
    }

    public static int ParseRk(string text)
    {
        if (text == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        }
        double number = default(double);
        if (double.TryParse(text, NumberStyles.Any, null, out number))
        {
            return EncodeRk(number);
        }
        // Text that does not parse gives int.MaxValue, the same result EncodeRk gives for a number
        // it cannot pack.
        return int.MaxValue;
    }

    public static int EncodeRk(double value)
    {
        // Limits the input to plus or minus 2^29.
        if (value > 5.36870912e+08 || value < -5.36870912e+08)
        {
            return int.MaxValue;
        }
        long bits = FloatingBits.aopz(value);
        int result = 0;
        bool pending = true;
        // The mask covers the low 34 bits; when they are all zero the value fits in the top 30
        // bits, and bits 32 and 33 of the high word are free for the flags.
        if ((bits & 17179869183L) == 0L)
        {
            result = HighWord(bits, false);
            pending = false;
        }
        if (pending)
        {
            int rounded = (int)Math.Round(value, 0);
            // Whole positive numbers up to 2^30 - 1 are stored directly with bit 1 set, so 12345
            // gives 49380 | 2 = 49382; zero and negatives cannot take this form.
            if (value - rounded == 0d && rounded > 0 && rounded <= 1073741823)
            {
                result = rounded << 2;
                result |= 2;
                pending = false;
            }
        }
        if (pending)
        {
            // The last two forms retry with the value times 100 and set bit 0, so that decoding
            // divides by 100 again.
            value *= 100d;
            bits = FloatingBits.aopz(value);
            if ((bits & 17179869183L) == 0L)
            {
                result = HighWord(bits, true);
                pending = false;
            }
        }
        if (pending)
        {
            int scaled = (int)Math.Round(value, 0);
            // A value that is exactly 123 after scaling encodes as (123 << 2) | 3 = 495.
            if (value - scaled == 0d && scaled > 0 && scaled <= 1073741823)
            {
                result = scaled << 2;
                result |= 3;
                pending = false;
            }
        }
        if (pending)
        {
            return int.MaxValue;
        }
        return result;
    }

    public static double DecodeRk(int rkValue)
    {
        bool divided = (rkValue & 1) != 0;
        bool isInteger = (rkValue & 2) != 0;
        long rawValue = rkValue >> 2;
        if (isInteger)
        {
            double number = rawValue;
            if (divided)
            {
                return number / 100d;
            }
            return number;
        }
        double floating = (double)FloatingBits.aopz(rawValue << 34);
        if (divided)
        {
            return floating / 100d;
        }
        return floating;
    }

    private static int HighWord(long bits, bool divided)
    {
        // Keeps the upper 32 bits of the pattern, and bit 0 marks the divide-by-100 form.
        int result = (int)(bits >> 32);
        if (divided)
        {
            result |= 1;
        }
        return result;
    }

    public static double DecodeScaledRk(int rkValue)
    {
        double result;
        // Bit 1 selects the integer form; otherwise both routines place the value, with its flag
        // bits cleared, in the high half of a double whose low half is zero.
        if ((rkValue & 2) > 0)
        {
            result = rkValue >> 2;
        }
        else if (FeatureFlags.unb())
        {
            result = HighBitsToDoubleUnsafe(rkValue);
        }
        else
        {
            result = HighBitsToDouble(rkValue);
        }
        if ((rkValue & 1) > 0)
        {
            result /= 100d;
        }
        return result;
    }

    private unsafe static double HighBitsToDoubleUnsafe(int rkValue)
    {
        double result = 0d;
        // Writes the masked int into the second int of the double and zero into the first; on a
        // little-endian machine the second int is the high half.
        int* parts = (int*)(&result);
        *(parts + 1) = (int)(rkValue & 4294967292L);
        *parts = 0;
        return result;
    }

    private static double HighBitsToDouble(int rkValue)
    {
        byte[] buffer = new byte[8];
        // On a little-endian machine the first four bytes hold the masked int, and bytes 4 to 7 of
        // the buffer are the double's high half.
        byte[] highBytes = BitConverter.GetBytes(rkValue & 4294967292L);
        Buffer.BlockCopy(highBytes, 0, buffer, 4, 4);
        return BitConverter.ToDouble(buffer, 0);
    }

    public static int ReadVersionedInt(DataProvider provider, int offset, ExcelVersion version)
    {
        // Skips the fixed part of the record, 10 bytes, or 14 outside 97 to 2003, matching
        // GetSizeForVersion.
        offset += 10;
        if (version != ExcelVersion.Version97to2003)
        {
            offset += 4;
        }
        return provider.ReadInt32(offset);
    }

    [SpecialName]
    public double NumericValue()
    {
        return DecodeRkValue();
    }

    [SpecialName]
    public object ValueObject()
    {
        return DecodeRkValue();
    }

    [SpecialName]
    public void AssignValue(object value)
    {
        // The cast unboxes, so anything other than a boxed double, such as a boxed int, throws
        // InvalidCastException.
        SetValue((double)value);
    }
}
