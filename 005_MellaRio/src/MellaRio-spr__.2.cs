/*
 * Turns a password into an integer hash: each ASCII byte is rotated left within 15 bits by one
 * more than its position, and the results are XORed together with the byte count and a fixed
 * constant.
 */
using System.Text;

internal class sprᮂ
{
  internal sprᮂ()
  {
  }

  internal static int ᜀ(string password)
  {
    // Null and empty passwords hash to 0 instead of going through the constant.
    if (password == null || password == "")
      return 0;
    byte[] bytes = Encoding.ASCII.GetBytes(password);
    int[] values = ᜀ(bytes);
    int hash = values[0];
    for (int index = 1; index < values.Length; ++index)
      hash ^= values[index];
    hash ^= values.Length;
    hash ^= 52811;
    return hash;
  }

  private static int[] ᜀ(byte[] bytes)
  {
    int[] values = new int[bytes.Length];
    int index = 0;
    while (index < bytes.Length)
    {
      int value = bytes[index];
      // A byte at index 0 is shifted once, so 'A' (65) becomes 130.
      for (int shift = 1; shift < index + 2; ++shift)
      {
        value <<= 1;
        // Subtracting 32767 moves the overflow bit back to bit 0, which keeps every value within
        // 15 bits.
        if (value > 32767)
          value -= 32767;
      }
      values[index] = value;
      ++index;
    }
    return values;
  }
}
