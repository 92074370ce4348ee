partial class NamePacket : PacketBase
{
    internal NamePacket()
    {
        this.fye(442);
    }

    /// <summary>
    /// The layout is two bytes of the name's character count, then a flag byte set to 1 when alfu's
    /// output length differs from that count, then alfu's bytes.
    /// </summary>
    internal void SetNameField(string id)
    {
        byte[] bytes = TextDecoder.alfu(id);
        this.fya((short)(bytes.Length + 3));
        this.fxw = new byte[this.fxz()];
        System.Array.Copy(System.BitConverter.GetBytes(id.Length), this.fxw, 2);
        if (bytes.Length != id.Length)
        {
            this.fxw[2] = 1;
        }

        System.Array.Copy(bytes, 0, this.fxw, 3, this.fxz() - 3);
    }
}
