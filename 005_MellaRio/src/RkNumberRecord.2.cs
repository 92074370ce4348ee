/*
 * Stores a single numeric cell value in the compact 32-bit RK form, where bits 0 and 1 are flags
 * and the upper 30 bits are the payload. The static EncodeRk and DecodeRk convert between double
 * and this form, and int.MaxValue marks a value that cannot be encoded. Instances keep the raw int
 * in m_options and mirror its two flag bits in m_double and m_neg. Every path that loads a raw
 * value (RawValue, StoreAmount, LoadRaw, LoadPair) refreshes both mirrors from it, and the Amount
 * getter decodes using the mirrors.
 */
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Globalization;

[CLSCompliant(false)]
[BiffRecordType(TBIFFRecord.RK)]
internal class RkNumberRecord : BiffRecordBase, IBiffNumber, IRecordValue
{
    private int m_options;

    private bool m_double;

    private bool m_neg;

    public int RawValue
    {
        get
        {
            return m_options;
        }
        set
        {
            // Both flag fields are refreshed from the new raw value so that Amount decodes it
            // consistently.
            m_options = value;
            m_double = (value & 1) != 0;
            m_neg = (value & 2) != 0;
        }
    }

    public double Amount
    {
        get
        {
            // Arithmetic shift drops the two flag bits and keeps the sign. For example, 1203 has
            // bits 0 and 1 set, so raw is 300 and the result is 3.0.
            long raw = m_options >> 2;
            if (IsPercent)
            {
                double number = raw;
                if (IsIntegral)
                {
                    return number / 100.0;
                }
                return number;
            }
            // When bit 1 is clear, the payload goes back into bits 34 to 63 before conversion, the
            // same as (m_options & ~3) << 32.
            double result = FloatBitCodec.aoti(raw << 34);
            if (IsIntegral)
            {
                return result / 100.0;
            }
            return result;
        }
        set
        {
            StoreAmount(value);
        }
    }

    public override int RecordSize
    {
        get
        {
            return 10;
        }
    }

    public override int DataSize
    {
        get
        {
            return 10;
        }
    }

    public override int ValueLength
    {
        get
        {
            return 10;
        }
    }

    public bool IsPercent
    {
        get
        {
            return m_neg;
        }
        set
        {
            m_neg = value;
        }
    }

    public bool IsIntegral
    {
        get
        {
            return m_double;
        }
        set
        {
            m_double = value;
        }
    }

    public double Value
    {
        get
        {
            return Amount;
        }
    }

    public object ObjectValue
    {
        get
        {
            return Amount;
        }
        set
        {
            // Unboxing throws InvalidCastException unless the object is a boxed double, so a boxed
            // int fails here.
            Amount = (double)value;
        }
    }

    public RkNumberRecord()
    {
    }

    protected override void ReadFrom(DataProvider provider, int offset, ExcelVersion version)
    {
        m_options = provider.ReadInt32(offset);
        m_neg = provider.ReadBit(offset, 1);
        m_double = provider.ReadBit(offset, 0);
    }

    protected override void WriteTo(DataProvider provider, int offset, ExcelVersion version)
    {
        // The bits are written after the integer, so bits 0 and 1 at this offset follow the flag
        // fields.
        provider.WriteInt32(offset, m_options);
        provider.WriteBit(offset, m_neg, 1);
        provider.WriteBit(offset, m_double, 0);
    }

    /// <summary>
    /// Formats other than Version97to2003 take 4 more bytes, giving 14 instead of 10.
    /// </summary>
    public override int VersionSize(ExcelVersion version)
    {
        int num = 10;
        if (version != ExcelVersion.Version97to2003)
        {
            num += 4;
        }
        return num;
    }

    public void SetFromText(string value)
    {
        double number;
        // With NumberStyles.Any and a null provider, the current culture is used. Text that does
        // not parse leaves the record unchanged.
        if (double.TryParse(value, NumberStyles.Any, null, out number))
        {
            StoreAmount(number);
        }
    }

    public void StoreAmount(double d)
    {
        // An unencodable value stores int.MaxValue. That sets both flags, so Amount then reads
        // 536870911 / 100 = 5368709.11.
        m_options = EncodeRk(d);
        m_double = (m_options & 1) != 0;
        m_neg = (m_options & 2) != 0;
    }

    public void LoadRaw(int opt)
    {
        m_options = opt;
        m_double = (m_options & 1) != 0;
        m_neg = (m_options & 2) != 0;
    }

    public void LoadPair(RkFlagSet.ValueFlagPair pair)
    {
        its = pair.ymu();
        m_options = pair.ymv();
        m_neg = (m_options & 2) == 2;
        m_double = (m_options & 1) == 1;
    }

    public RkFlagSet.ValueFlagPair ExportPair()
    {
        // These only set bits and never clear them, so a flag cleared through its property stays
        // set in m_options.
        if (m_double)
        {
            m_options |= 1;
        }
        if (m_neg)
        {
            m_options |= 2;
        }
        return new RkFlagSet.ValueFlagPair(its, m_options);
    }

    public static int ParseRk(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
        }
        double d;
        if (double.TryParse(value, NumberStyles.Any, null, out d))
        {
            return EncodeRk(d);
        }
        // Parse failure returns the same int.MaxValue sentinel that EncodeRk uses.
        return int.MaxValue;
    }

    public static int EncodeRk(double d)
    {
        // The limit is 2^29. Anything outside it is rejected at once with int.MaxValue.
        if (d > 5.36870912E+08 || d < -5.36870912E+08)
        {
            return int.MaxValue;
        }
        long bits = FloatBitCodec.aoti(d);
        int result = 0;
        bool pending = true;
        // The mask is 2^34 - 1. The upper-bits form applies only when the low 34 bits are zero,
        // which also makes bits 32 and 33, the flag positions, zero.
        if ((bits & 17179869183L) == 0L)
        {
            result = PackHighBits(bits, false);
            pending = false;
        }
        if (pending)
        {
            int whole = (int)Math.Round(d, 0);
            // Only positive whole numbers up to 2^30 - 1 take this form. For example, 7 gives (7
            // << 2) | 2 = 30.
            if (d - whole == 0.0 && whole > 0 && whole <= 1073741823)
            {
                result = (whole << 2) | 2;
                pending = false;
            }
        }
        if (pending)
        {
            // The next attempts test the value times 100, and the matching encodings set bit 0 to
            // mark the division on decode.
            d *= 100.0;
            bits = FloatBitCodec.aoti(d);
            if ((bits & 17179869183L) == 0L)
            {
                result = PackHighBits(bits, true);
                pending = false;
            }
        }
        if (pending)
        {
            int scaled = (int)Math.Round(d, 0);
            if (d - scaled == 0.0 && scaled > 0 && scaled <= 1073741823)
            {
                result = (scaled << 2) | 3;
            }
        }
        if (pending)
        {
            return int.MaxValue;
        }
        return result;
    }

    public static double DecodeRk(int value)
    {
        bool divide = (value & 1) != 0;
        bool isInteger = (value & 2) != 0;
        long raw = value >> 2;
        if (isInteger)
        {
            double number = raw;
            if (divide)
            {
                return number / 100.0;
            }
            return number;
        }
        double result = FloatBitCodec.aoti(raw << 34);
        if (divide)
        {
            return result / 100.0;
        }
        return result;
    }

    /// <summary>
    /// Takes the upper 32 bits of the 64-bit value and can set bit 0 to mark division by 100.
    /// </summary>
    private static int PackHighBits(long raw, bool asDouble)
    {
        int result = (int)(raw >> 32);
        if (asDouble)
        {
            result |= 1;
        }
        return result;
    }

    public static double IntToDouble(int rk)
    {
        double result;
        // The integer form shifts arithmetically, so negative payloads keep their sign.
        if ((rk & 2) > 0)
        {
            result = rk >> 2;
        }
        else if (FeatureGate.upa())
        {
            result = UnpackViaPointer(rk);
        }
        else
        {
            result = UnpackViaBytes(rk);
        }
        // Bit 0 divides the result by 100 in both the integer and the upper-bits cases.
        if ((rk & 1) > 0)
        {
            result /= 100.0;
        }
        return result;
    }

    private static unsafe double UnpackViaPointer(int value)
    {
        double result = 0.0;
        // The masked value goes into the upper 4 bytes of the double and the lower 4 bytes are
        // zeroed.
        int* ptr = (int*)(&result);
        *(int*)((byte*)ptr + 4) = (int)(value & 4294967292L);
        *ptr = 0;
        return result;
    }

    private static double UnpackViaBytes(int value)
    {
        byte[] array = new byte[8];
        // Masking with 0xFFFFFFFC clears the flag bits. The first 4 bytes become bytes 4 to 7 of
        // the double, with the rest zero.
        byte[] bytes = BitConverter.GetBytes(value & 4294967292L);
        Buffer.BlockCopy(bytes, 0, array, 4, 4);
        return BitConverter.ToDouble(array, 0);
    }

    public static int ReadVersionedInt(DataProvider provider, int offset, ExcelVersion version)
    {
        // Skips the 10- or 14-byte record layout given by VersionSize before reading the integer
        // that follows it.
        offset += 10;
        if (version != ExcelVersion.Version97to2003)
        {
            offset += 4;
        }
        return provider.ReadInt32(offset);
    }
}
