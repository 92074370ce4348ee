/// <summary>
/// Packs a primary alignment, a wrap period and six pairs of alignment states into one int, two
/// bits per state, beside a kind and depth byte. The constructor builds the int once. Primary,
/// GetWrappedState and GetWrappedPairedState read it back through Decode, and indexes past the
/// sixth pair map back into the last period pairs.
/// </summary>
internal class PackedStateEncoder : EncoderBase
{
    //保存的状态对数
    private const int StoredCount = 6;

    private readonly int packed;
    private readonly byte kind;
    private readonly byte depth;

    public PackedStateEncoder(TextAlignment2 primary, TextAlignment2[] firstStates, TextAlignment2[] secondStates, byte kind, byte depth, int period)
    {
        //低两位保存周期
        int value = period - 2;

        //第2、3位保存主状态
        value = Encode(primary, 2, value);

        // Pairs start at bit 4 and take four bits each, so six pairs end at bit 27.
        int shift = 4;
        for (int i = 0; i < StoredCount; i++)
        {
            //超出数组长度时按周期循环取值
            TextAlignment2 state;
            if (i < firstStates.Length)
            {
                state = firstStates[i];
            }
            else
            {
                // Indexes past the array repeat its last period entries: with length 4 and period
                // 2, i=4 gives 4-(2-0)=2 and i=5 gives 3.
                state = firstStates[firstStates.Length - (period - (i - firstStates.Length) % period)];
            }
            value = Encode(state, shift, value);
            shift += 2;

            if (i < secondStates.Length)
            {
                state = secondStates[i];
            }
            else
            {
                state = secondStates[secondStates.Length - (period - (i - secondStates.Length) % period)];
            }
            value = Encode(state, shift, value);
            shift += 2;
        }

        packed = value;
        this.kind = kind;
        this.depth = depth;
    }

    public TextAlignment2 Primary
    {
        get { return Decode(2); }
    }

    public TextAlignment2 GetWrappedState(int index)
    {
        if (index >= StoredCount)
        {
            // The low two bits hold period minus 2, so periods 2 to 5 read back as stored.
            int period = (packed & 3) + 2;
            // This is the constructor's wrap applied to the six stored pairs: with period 3, index
            // 7 gives 6-(3-1)=4.
            index = StoredCount - (period - (index - StoredCount) % period);
        }
        return Decode(index * 4 + 4);
    }

    public TextAlignment2 GetWrappedPairedState(int index)
    {
        if (index >= StoredCount)
        {
            int period = (packed & 3) + 2;
            index = StoredCount - (period - (index - StoredCount) % period);
        }
        return Decode(index * 4 + 6);
    }

    public int Depth
    {
        get { return depth; }
    }

    public int Kind
    {
        get { return kind; }
    }

    public bool IsCompact
    {
        get { return false; }
    }

    /// <summary>
    /// Left writes 1 and Right writes 2; any other value leaves both bits 0, which decodes as
    /// Center.
    /// </summary>
    private static int Encode(TextAlignment2 state, int shift, int value)
    {
        switch (state)
        {
            case TextAlignment2.Left:
                value |= 1 << shift;
                break;
            case TextAlignment2.Right:
                value |= 2 << shift;
                break;
        }
        return value;
    }

    private TextAlignment2 Decode(int shift)
    {
        // Shift binds tighter than &, so this masks the two bits at shift and moves them to the
        // bottom; a stray 3 decodes as Left.
        int bits = (packed & 3 << shift) >> shift;
        switch (bits)
        {
            case 0:
                return TextAlignment2.Center;
            case 2:
                return TextAlignment2.Right;
            default:
                return TextAlignment2.Left;
        }
    }
}
