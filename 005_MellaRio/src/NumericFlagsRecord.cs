/*
 * Holds one 32-bit word in which bit 0 marks a value divided by 100, bit 1 marks a whole number,
 * and the upper 30 bits carry the payload; lxs and lxt mirror bits 0 and 1. StoreAmount, SetFlags
 * and Flags(int) rewrite the word and then re-derive both booleans from it. SetPercent and
 * SetCurrency change only the booleans until ToState or WriteFields merges them back into the
 * word. ToFixedPoint encodes a double, while FromFixedPoint, ToDecimal and Amount decode a word.
 */
using System;

[BiffRecordAttribute(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.RK)]
[System.CLSCompliant(false)]
internal partial class NumericFlagsRecord : BiffRecordBase3, IAmountHolder, IRecordValue {
    public int Flags()
    {
        return lxr;
    }

    public void Flags(int value)
    {
        lxr = value;
        lxs = !((value & 1) == 0);
        lxt = !((value & 2) == 0);
    }

    public double Amount()
    {
        // The arithmetic shift drops the two flag bits and keeps the sign. For example, a word of
        // 31 gives 7, and with both flags set Amount returns 0.07.
        long shifted = lxr >> 2;
        if (this.IsPercent())
        {
            double whole = shifted;
            if (IsCurrency())
                return whole / 100d;
            return whole;
        }
        // shifted << 34 places the word in the upper 32 bits with its flag bits cleared, which is
        // the part that PackHighBits kept.
        double real = (double)NumericConverter.anhf(shifted << 34);
        if (IsCurrency())
            return real / 100d;
        return real;
    }

    public void SetAmount(double value)
    {
        this.StoreAmount(value);
    }

    /// <summary>
    /// The three size methods return a fixed 10, while GetSizeForVersion adds 4 outside
    /// Version97to2003.
    /// </summary>
    public override int RecordSize()
    {
        return 10;
    }

    public override int StorageSize()
    {
        return 10;
    }

    public override int RecordLength()
    {
        return 10;
    }

    public bool IsPercent()
    {
        return lxt;
    }

    public void SetPercent(bool value)
    {
        lxt = value;
    }

    public bool IsCurrency()
    {
        return lxs;
    }

    public void SetCurrency(bool value)
    {
        lxs = value;
    }

    public NumericFlagsRecord()
    {
    }

    protected override void ReadFields(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
    {
        lxr = provider.ReadInt32(offset);
        // Both flags come from bits 1 and 0 of the int just read at the same offset, so they agree
        // with lxr.
        lxt = provider.ReadBit(offset, 1);
        lxs = provider.ReadBit(offset, 0);
    }

    protected override void WriteFields(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
    {
        provider.WriteInt32(offset, lxr);
        // Writing the bits after the int lets the current booleans overwrite bits 1 and 0 of the
        // stored word.
        provider.WriteBit(offset, lxt, 1);
        provider.WriteBit(offset, lxs, 0);
    }

    public override int GetSizeForVersion(MellaRio.ExcelVersion version)
    {
        int size = 10;
        if (version == MellaRio.ExcelVersion.Version97to2003)
            return size;
        size += 4;
        return size;
    }

    public void ParseAmount(string text)
    {
        double parsed;
        // Unparseable text leaves the record unchanged, and a null format provider means the
        // current culture is used.
        if (double.TryParse(text, System.Globalization.NumberStyles.Any, null, out parsed))
            this.StoreAmount(parsed);
    }

    public void StoreAmount(double value)
    {
        // If no encoding fits, the int.MaxValue from ToFixedPoint is stored and both flags read as
        // set.
        lxr = ToFixedPoint(value);
        lxs = !((lxr & 1) == 0);
        lxt = !((lxr & 2) == 0);
    }

    public void SetFlags(int value)
    {
        lxr = value;
        lxs = !((lxr & 1) == 0);
        lxt = !((lxr & 2) == 0);
    }

    public void LoadFrom(FlagsHolder.FlagPair pair)
    {
        hkq = pair.xcb();
        lxr = pair.xcc();
        // hkq passes through untouched so that ToState can return it in the pair.
        lxt = (lxr & 2) == 2;
        lxs = (lxr & 1) == 1;
    }

    public FlagsHolder.FlagPair ToState()
    {
        // The flags are only ORed in, so a false boolean does not clear its bit, and lxr itself is
        // changed.
        if (lxs)
            lxr |= 1;
        if (lxt)
            lxr |= 2;
        return new FlagsHolder.FlagPair(hkq, lxr);
    }

    public static int ParseToInt(string text)
    {
        int keyIndex = 3;
        if (text == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", keyIndex));
        double parsed;
        if (!double.TryParse(text, System.Globalization.NumberStyles.Any, null, out parsed))
            return int.MaxValue;
        return ToFixedPoint(parsed);
    }

    public static int ToFixedPoint(double value)
    {
        // Magnitudes beyond 2^29 get the same int.MaxValue result that is used when no encoding
        // fits.
        if (value > 5.36870912e+08)
            return int.MaxValue;
        if (value < -5.36870912e+08)
            return int.MaxValue;

        long bits = NumericConverter.anhf(value);
        int result = 0;
        bool notFound = true;

        // Four encodings are tried in order, and the first that fits wins: high bits of the value,
        // a whole number, high bits of value×100, and whole hundredths.
        if ((bits & 17179869183L) == 0L)
        {
            result = PackHighBits(bits, false);
            notFound = false;
        }

        if (notFound)
        {
            int whole = (int)Math.Round(value, 0);
            // Only whole numbers from 1 to 1073741823 pass, so zero and negatives fall through.
            // For example, 7 becomes 7<<2 = 28, and |2 gives 30.
            if (value - whole == 0d && whole > 0 && whole <= 1073741823)
            {
                result = whole << 2;
                result |= 2;
                notFound = false;
            }
        }

        if (notFound)
        {
            // From here the value is scaled, so both later branches set bit 0.
            value *= 100d;
            bits = NumericConverter.anhf(value);
            if ((bits & 17179869183L) == 0L)
            {
                result = PackHighBits(bits, true);
                notFound = false;
            }
        }

        if (notFound)
        {
            int hundredths = (int)Math.Round(value, 0);
            if (value - hundredths == 0d && hundredths > 0 && hundredths <= 1073741823)
            {
                // For example, 1234 hundredths gives 4936|3 = 4939, which decodes to 12.34.
                result = hundredths << 2;
                result |= 3;
                notFound = false;
            }
        }

        if (notFound)
            return int.MaxValue;
        return result;
    }

    public static double FromFixedPoint(int value)
    {
        // The decoding matches Amount but takes its flags from the argument.
        bool divided = !((value & 1) == 0);
        bool isInteger = !((value & 2) == 0);
        long shifted = value >> 2;
        if (isInteger)
        {
            double whole = shifted;
            if (divided)
                return whole / 100d;
            return whole;
        }
        double real = (double)NumericConverter.anhf(shifted << 34);
        if (divided)
            return real / 100d;
        return real;
    }

    private static int PackHighBits(long bits, bool divided)
    {
        int result = (int)(bits >> 32);
        if (divided)
            result |= 1;
        return result;
    }

    public static double ToDecimal(int value)
    {
        double result;
        // With bit 1 clear, the word without its flag bits becomes the upper half of a double with
        // a zero lower half, built by one of two routes chosen by AppHeap.tev().
        if ((value & 2) > 0)
            result = value >> 2;
        else if (AppHeap.tev())
            result = HighWordToDoubleUnsafe(value);
        else
            result = HighWordToDouble(value);
        if ((value & 1) > 0)
            result /= 100d;
        return result;
    }

    private static unsafe double HighWordToDoubleUnsafe(int value)
    {
        double result = 0d;
        int* words = (int*)&result;
        words[1] = (int)(value & 4294967292L);
        words[0] = 0;
        return result;
    }

    private static double HighWordToDouble(int value)
    {
        byte[] result = new byte[8];
        // On a little-endian machine the long's first four bytes are its low 32 bits, and copying
        // them to offset 4 makes them the double's upper half.
        byte[] source = BitConverter.GetBytes(value & 4294967292L);
        System.Buffer.BlockCopy(source, 0, result, 4, 4);
        return BitConverter.ToDouble(result, 0);
    }

    public static int ReadValue(MellaRio.Core.Parser.Biff_Records.DataProvider provider, int offset, MellaRio.ExcelVersion version)
    {
        // The value follows a 10-byte header, or a 14-byte header outside Version97to2003.
        offset += 10;
        if (version != MellaRio.ExcelVersion.Version97to2003)
            offset += 4;
        return provider.ReadInt32(offset);
    }

    public double NumericValue()
    {
        return this.Amount();
    }

    public object BoxedAmount()
    {
        return (object)this.Amount();
    }

    public void SetBoxedAmount(object value)
    {
        // Any argument that is not a boxed double, including a boxed int, makes the cast throw
        // InvalidCastException.
        this.SetAmount((double)value);
    }
}
