class FlagsPacket : TaggedPayload
{
    internal FlagsPacket(CapabilitySource _ess)
    {
        typeCode = 669;
        payload = new byte[10];
        System.Array.Copy(System.BitConverter.GetBytes(_ess.qkr()), 0, this.payload, 0, 2);
        if (!_ess.qkq())
        {
            this.payload[2] = 1;
        }

        if (!_ess.qkt())
        {
            this.payload[6] = 1;
        }
    }
}
