/// <summary>
/// Builds a packet with hqq 477 and two payload bytes, ORing bits into the first byte from four
/// source checks.
/// </summary>
internal class SessionFlags : PacketBase
{
    internal SessionFlags(CapabilitySource source)
    {
        this.hqq = 477;
        this.hqp = new byte[2];

        if (source.vkx())
        {
            this.hqp[0] |= 1;
        }

        if (source.vky())
        {
            this.hqp[0] |= 2;
        }

        if (source.vlm())
        {
            this.hqp[0] |= 4;
        }

        if (source.vlb())
        {
            // 24 sets two bits at once, 8 and 16.
            this.hqp[0] |= 24;
        }
    }
}
