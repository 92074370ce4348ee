/*
 * Packs four independent boolean flags (bits 1, 2, 4 and 8) and a quartile calculation choice (bit
 * 16) into one byte. The raw accessors read or replace the whole byte at once.
 */
using MellaRio;

internal struct PackedFlags
{
    private byte flags;

    internal bool GetFlagOne()
    {
        return (this.flags & 1) == 1;
    }

    internal void SetFlagOne(bool value)
    {
        if (value)
        {
            this.flags |= 1;
        }
        else
        {
            // The unchecked cast turns ~1 into the byte mask 0xFE, which clears only bit 1 and
            // keeps every other bit.
            this.flags &= unchecked((byte)~1);
        }
    }

    internal bool GetFlagTwo()
    {
        return (this.flags & 2) == 2;
    }

    internal void SetFlagTwo(bool value)
    {
        if (value)
        {
            this.flags |= 2;
        }
        else
        {
            this.flags &= unchecked((byte)~2);
        }
    }

    internal bool GetFlagFour()
    {
        return (this.flags & 4) == 4;
    }

    internal void SetFlagFour(bool value)
    {
        if (value)
        {
            this.flags |= 4;
        }
        else
        {
            this.flags &= unchecked((byte)~4);
        }
    }

    internal bool GetFlagEight()
    {
        return (this.flags & 8) == 8;
    }

    internal void SetFlagEight(bool value)
    {
        if (value)
        {
            this.flags |= 8;
        }
        else
        {
            this.flags &= unchecked((byte)~8);
        }
    }

    internal ExcelQuartileCalculation GetQuartileMethod()
    {
        // A clear bit 16 means ExclusiveMedian, so a zero byte reports ExclusiveMedian.
        if ((this.flags & 16) != 16)
        {
            return ExcelQuartileCalculation.ExclusiveMedian;
        }
        return ExcelQuartileCalculation.InclusiveMedian;
    }

    internal void SetQuartileMethod(ExcelQuartileCalculation quartileMethod)
    {
        // Any value other than InclusiveMedian clears the bit.
        if (quartileMethod == ExcelQuartileCalculation.InclusiveMedian)
        {
            this.flags |= 16;
        }
        else
        {
            this.flags &= unchecked((byte)~16);
        }
    }

    internal byte GetRawValue()
    {
        return this.flags;
    }

    /// <summary>
    /// The whole byte is overwritten, including bits 32 to 128, which no named accessor reads.
    /// </summary>
    internal void SetRawValue(byte rawValue)
    {
        this.flags = rawValue;
    }
}
