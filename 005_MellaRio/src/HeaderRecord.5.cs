/// <summary>
/// Packet with a fixed code whose InitializeHeader builds a 12-byte body holding the value's low
/// byte at offset 4.
/// </summary>
internal class HeaderRecord : PacketBase
{
  internal HeaderRecord()
  {
    SetCode((short) 2133);
  }

  internal void InitializeHeader(int value)
  {
    this.SetLength(12);
    this.Data = new byte[12];
    this.Data[0] = 85;
    this.Data[1] = 8;
    this.Data[4] = (byte) value;
  }
}
