class BitFlagField : BaseRecord
{
    internal BitFlagField(byte value)
    {
        // Record type and length are set before the payload; the length matches the four-byte
        // buffer.
        fyn(4146);
        fyj(4);
        fyf = new byte[4];
        fyf[2] = value;
    }

    internal void ApplyFlag(FlagSource source)
    {
        if (source.rdb())
        {
            // Only sets bit 2 of the first byte; it is never cleared here.
            fyf[0] |= 4;
        }
    }
}
