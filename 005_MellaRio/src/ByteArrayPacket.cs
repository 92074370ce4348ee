/// <summary>
/// Wraps a copy of the array from axuf() as a type-585 payload, or an empty payload when axuf()
/// returns null.
/// </summary>
internal class ByteArrayPacket : TaggedPayload
{
    internal ByteArrayPacket(DefinedName _eq)
    {
        typeCode = 585;
        if (_eq.axuf() != null)
        {
            int num = _eq.axuf().Length;
            payload = new byte[num];
            System.Array.Copy(_eq.axuf(), 0, payload, 0, num);
        }
        else
        {
            payload = new byte[0];
        }
    }
}
