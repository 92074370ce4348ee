/// <summary>
/// Packs cell attributes into a record body tagged 0x103c. Byte 0 encodes the style element kind:
/// input message is 1, chart format 2, error message 3, and any other kind leaves 0. Byte 1 stays
/// zero. The first two BitConverter bytes of hak and of hal() go at offsets 2 and 4. Eight bytes of
/// hao() fill offsets 6 to 13, which totals 0xe bytes.
/// </summary>
internal class HandshakePacket : BiffRecord3
{
    internal HandshakePacket(CellAttributes attributes)
    {
        fwg(0x103c);
        fwc(0xe);
        base.buffer = new byte[fwb()];
        switch (attributes.han())
        {
            case AlignmentKind3.XlStyleElementChartFormat:
                base.buffer[0] = 2;
                break;
            case AlignmentKind3.XlStyleElementInputMessage:
                base.buffer[0] = 1;
                break;
            case AlignmentKind3.XlStyleElementErrorMessage:
                base.buffer[0] = 3;
                break;
        }
        System.Array.Copy(System.BitConverter.GetBytes(attributes.hak), 0, base.buffer, 2, 2);
        System.Array.Copy(System.BitConverter.GetBytes(attributes.hal()), 0, base.buffer, 4, 2);
        System.Array.Copy(System.BitConverter.GetBytes(attributes.hao()), 0, base.buffer, 6, 8);
    }
}
