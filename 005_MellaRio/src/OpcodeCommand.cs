/// <summary>
/// Places one opcode byte at the start of an 18-byte buffer.
/// </summary>
internal class OpcodeCommand : PacketBase
{
    internal OpcodeCommand(byte opcode)
    {
        base.fye((short)4125);
        base.fya(0x12);
        this.fxw = new byte[0x12];
        this.fxw[0] = opcode;
    }
}
