/// <summary>
/// ReverseBits16 looks up each 4-bit group of the input in a static table and places the four
/// results in reversed group order. Both static tables are filled once by the static constructor.
/// </summary>
class HuffmanHelper
{
  static readonly byte[] ReversedNibbles;
  
  public static readonly int[] CodeLengthOrder;
  
  
  public static short ReverseBits16(int value)
  {
   return (short)((ReversedNibbles[value & 15] << 12) | (ReversedNibbles[(value >> 4) & 15] << 8) | (ReversedNibbles[(value >> 8) & 15] << 4) | ReversedNibbles[value >> 12]);
  }
  
  static HuffmanHelper()
  {
   ReversedNibbles = new byte[]{0,8,4,12,2,10,6,14,1,9,5,13,3,11,7,15};
   CodeLengthOrder = new int[]{0x10,0x11,0x12,0x00,0x08,7,9,6,0x0a,5,0x0b,4,0x0c,3,0xd,2,14,1,0xf};
  }
}
