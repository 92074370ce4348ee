/// <summary>
/// Holds a 4-byte record of type 4146 whose third byte comes from the constructor and whose first
/// byte gains bit value 4 for a selected element.
/// </summary>
internal class FlaggedPacket : BiffRecord3
{
    internal FlaggedPacket(byte A_0)
    {
        SetRecordType((short)4146);
        SetDataSize(4);
        buffer = new byte[4];
        buffer[2] = A_0;
    }

    internal void ApplyOptionFlag(ElementState A_0)
    {
        if (A_0.IsSelected())
        {
            buffer[0] |= 4;
        }
    }
}
