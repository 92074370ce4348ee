/*
 * Stores a numeric cell as a 32-bit RK value whose low two bits are flags. Bit 0 means the number
 * is divided by 100. Bit 1 means the upper 30 bits are a signed integer; when it is clear, they
 * are the top 30 bits of an IEEE double whose low 34 bits are zero. The flags are mirrored in
 * isInteger and scaledByHundred, which the raw-value setters refresh and ToCellFormat ORs back
 * into rkValue. Static EncodeRk, DecodeRk and ConvertRkToDouble do the same conversions without an
 * instance.
 */
using System;
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RK)]
[System.CLSCompliant(false)]
internal partial class RkRecord : BiffRecord2, IValueRecord, INumericRecord {
    public int GetRawValue() {
        return rkValue;
    }

    public void SetRawValue(int value) {
        rkValue = value;
        scaledByHundred = (value & 1) != 0;
        isInteger = (value & 2) != 0;
    }

    public double ComputeNumericValue() {
        // The arithmetic shift keeps the sign, and shifting left by 34 moves RK bits 2 to 31 into
        // double bits 34 to 63. For example, 1.0 is stored as 0x3FF00000, which becomes 0x0FFC0000
        // and then 0x3FF0000000000000.
        long bits = rkValue >> 2;
        if (!GetIsInteger()) {
            double number = RkConverter.BitCast(bits << 34);
            if (GetScaledByHundred()) {
                return number / 100d;
            }
            return number;
        }
        // For example, rk 26 (binary 11010) has the integer flag and no scale flag, so bits is 6
        // and the result is 6.
        double whole = bits;
        if (GetScaledByHundred()) {
            return whole / 100d;
        }
        return whole;
    }

    public void SetNumericValue(double value) {
        SetFromDouble(value);
    }

    public override int GetDataSize() {
        return 10;
    }

    public override int GetMinimumSize() {
        return 10;
    }

    public override int GetBiffSize() {
        return 10;
    }

    public bool GetIsInteger() {
        return isInteger;
    }

    public void SetIsInteger(bool value) {
        isInteger = value;
    }

    public bool GetScaledByHundred() {
        return scaledByHundred;
    }

    public void SetScaledByHundred(bool value) {
        scaledByHundred = value;
    }

    protected override void ParseFields(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version) {
        rkValue = provider.ReadInt32(offset);
        // The flags are read from bits 1 and 0 of the same offset, duplicating the low bits of
        // rkValue.
        isInteger = provider.ReadBit(offset, 1);
        scaledByHundred = provider.ReadBit(offset, 0);
    }

    protected override void WriteFields(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version) {
        provider.WriteInt32(offset, rkValue);
        // The flag bits are written over the low bits just stored, so the flag fields decide what
        // is saved even when rkValue was not updated to match.
        provider.WriteBit(offset, isInteger, 1);
        provider.WriteBit(offset, scaledByHundred, 0);
    }

    public override int GetStoreSize(MellaRio.ExcelVersion version) {
        int size = 10;
        // The record is 10 bytes for the 97–2003 format and 14 for any other version.
        if (version != MellaRio.ExcelVersion.Version97to2003) {
            size += 4;
        }
        return size;
    }

    public void SetFromString(string text) {
        double value;
        // Text that does not parse leaves the record unchanged; with a null provider, parsing uses
        // the current culture.
        if (double.TryParse(text, System.Globalization.NumberStyles.Any, null, out value)) {
            SetFromDouble(value);
        }
    }

    public void SetFromDouble(double value) {
        // An unencodable value makes EncodeRk return int.MaxValue, which is stored as is, and its
        // low bits set both flags.
        rkValue = EncodeRk(value);
        scaledByHundred = (rkValue & 1) != 0;
        isInteger = (rkValue & 2) != 0;
    }

    public void LoadRawValue(int value) {
        rkValue = value;
        scaledByHundred = (rkValue & 1) != 0;
        isInteger = (rkValue & 2) != 0;
    }

    public void FromCellFormat(CellFormatContainer.CellFormatData format) {
        extendedFormatIndex = format.GetFormatIndex();
        rkValue = format.GetRkValue();
        isInteger = (rkValue & 2) == 2;
        scaledByHundred = (rkValue & 1) == 1;
    }

    public CellFormatContainer.CellFormatData ToCellFormat() {
        // These lines only set bits, so a false flag does not clear a bit already present in
        // rkValue.
        if (scaledByHundred) {
            rkValue |= 1;
        }
        if (isInteger) {
            rkValue |= 2;
        }
        return new CellFormatContainer.CellFormatData(extendedFormatIndex, rkValue);
    }

    public static int EncodeRk(string text) {
        if (text == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Parser.Biff_Records.FilePassRecord.b("", 7));
        }
        double value;
        if (!double.TryParse(text, System.Globalization.NumberStyles.Any, null, out value)) {
            // Both overloads use int.MaxValue to mean the value cannot be encoded.
            return int.MaxValue;
        }
        return EncodeRk(value);
    }

    public static int EncodeRk(double value) {
        // Values beyond ±2^29 (536,870,912) are rejected before any encoding is tried.
        if (value > 5.36870912e+08 || value < -5.36870912e+08) {
            return int.MaxValue;
        }
        long bits = RkConverter.BitCast(value);
        int result = 0;
        bool notEncoded = true;
        // 17179869183 is 2^34 − 1, a mask for the low 34 bits. If they are all zero, the top 30
        // bits hold the whole double; for example, 1.0 encodes as 0x3FF00000.
        if ((bits & 17179869183L) == 0L) {
            result = ToRkBits(bits, false);
            notEncoded = false;
        }
        if (notEncoded) {
            int whole = (int)System.Math.Round(value, 0);
            // Only positive whole numbers up to 2^30 − 1 take this path. Zero and negative numbers
            // must instead pass the bit test, either as they are or after scaling.
            if (value - whole == 0d && whole > 0 && whole <= 1073741823) {
                result = (whole << 2) | 2;
                notEncoded = false;
            }
        }
        if (notEncoded) {
            // The same two tests are retried on the value times 100, this time with flag bit 0
            // set.
            value *= 100d;
            bits = RkConverter.BitCast(value);
            if ((bits & 17179869183L) == 0L) {
                result = ToRkBits(bits, true);
                notEncoded = false;
            }
        }
        if (notEncoded) {
            int scaled = (int)System.Math.Round(value, 0);
            if (value - scaled == 0d && scaled > 0 && scaled <= 1073741823) {
                // For example, a hundredfold value of 123 is stored as (123 << 2) | 3 = 495.
                result = (scaled << 2) | 3;
                notEncoded = false;
            }
        }
        if (notEncoded) {
            return int.MaxValue;
        }
        return result;
    }

    public static double DecodeRk(int rk) {
        bool scaled = (rk & 1) != 0;
        bool integer = (rk & 2) != 0;
        long bits = rk >> 2;
        if (!integer) {
            double number = RkConverter.BitCast(bits << 34);
            if (scaled) {
                return number / 100d;
            }
            return number;
        }
        double whole = bits;
        if (scaled) {
            return whole / 100d;
        }
        return whole;
    }

    private static int ToRkBits(long bits, bool scaled) {
        // The high 32 bits are kept. Because the low 34 bits were zero, bits 32 and 33 are also
        // zero, which leaves the two flag bits free.
        int result = (int)(bits >> 32);
        if (scaled) {
            result |= 1;
        }
        return result;
    }

    public static double ConvertRkToDouble(int rk) {
        double value;
        // Integer RKs take the arithmetic shift, so negative integers keep their sign. Otherwise
        // the low two bits are masked off and the remaining 32 bits become the high word of a
        // double with a zero low word.
        if ((rk & 2) > 0) {
            value = rk >> 2;
        } else if (UnitConverter.UseUnsafeConversion()) {
            value = RkBitsToDoubleUnsafe(rk);
        } else {
            value = RkBitsToDouble(rk);
        }
        if ((rk & 1) > 0) {
            value /= 100d;
        }
        return value;
    }

    private static unsafe double RkBitsToDoubleUnsafe(int rk) {
        double result = 0d;
        int* parts = (int*)(&result);
        // parts[1] is the high word of the double on a little-endian machine.
        parts[1] = (int)(rk & 4294967292L);
        parts[0] = 0;
        return result;
    }

    private static double RkBitsToDouble(int rk) {
        byte[] result = new byte[8];
        byte[] high = System.BitConverter.GetBytes(rk & 4294967292L);
        // BitConverter's first four bytes are copied into result[4..7], which is the high half of
        // the double on a little-endian machine.
        System.Buffer.BlockCopy(high, 0, result, 4, 4);
        return System.BitConverter.ToDouble(result, 0);
    }

    public static int ReadRkValue(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version) {
        // The RK value follows a 10-byte prefix, or a 14-byte prefix for other versions, matching
        // GetStoreSize.
        offset += 10;
        if (version != MellaRio.ExcelVersion.Version97to2003) {
            offset += 4;
        }
        return provider.ReadInt32(offset);
    }

    public double GetValue() {
        return ComputeNumericValue();
    }

    public object GetBoxedValue() {
        return ComputeNumericValue();
    }

    public void SetBoxedValue(object value) {
        // The cast unboxes, so the language throws InvalidCastException unless the object is a
        // boxed double.
        SetNumericValue((double)value);
    }
}
