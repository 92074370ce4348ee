/*
 * Packs one ushort into a two-byte payload, tagged 443, in machine byte order.
 */
using System;

internal class UShortPayload : PacketBase
{
    internal UShortPayload(ushort value)
    {
      this.eos((short) 443);
      this.eoo(2);
      this.eok = new byte[(int) this.eon()];
      Array.Copy(BitConverter.GetBytes(value), 0, this.eok, 0, 2);
    }
}
