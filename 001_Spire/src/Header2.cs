/// <summary>
/// Holds a header read as a four-character signature followed by three ints: width, height and
/// depth. WriteTo writes them back in the same order, writing each signature char as one byte that
/// keeps its low 8 bits. ComputeChecksum adds big-endian 32-bit words over length bytes from
/// offset, wrapping on overflow in the default unchecked context. It zero-pads a trailing one to
/// three bytes into a final word, so bytes 01 02 03 04 05 sum to 0x01020304 + 0x05000000.
/// </summary>
internal class Header2
{
  internal const int BlockSize = 16;
  internal string signature;
  internal int width;
  internal int height;
  internal int depth;

  internal Header2(RecordReader reader)
  {
    this.signature = new string(reader.__n6b86b273ff34fce19d6b804e(4));
    this.width = reader.__nef2d127de37b942baad06145();
    this.height = reader.__nef2d127de37b942baad06145();
    this.depth = reader.__nef2d127de37b942baad06145();
  }

  internal void WriteTo(RecordWriter writer)
  {
    for (int index = 0; index < this.signature.Length; ++index)
    {
      writer.__n6b86b273ff34fce19d6b804e((byte) this.signature[index]);
    }
    writer.__n4e07408562bedb8b60ce05c1(this.width);
    writer.__n4e07408562bedb8b60ce05c1(this.height);
    writer.__n4e07408562bedb8b60ce05c1(this.depth);
  }

  internal static int ComputeChecksum(byte[] data, int offset, int length)
  {
    int sum = 0;
    int position = offset;
    int wordCount = length / 4;
    for (int index = 0; index < wordCount; ++index)
    {
      int byte1 = (int) data[position++];
      int byte2 = (int) data[position++];
      int byte3 = (int) data[position++];
      int byte4 = (int) data[position++];
      int word = byte4 | byte3 << 8 | byte2 << 16 | byte1 << 24;
      sum += word;
    }
    int rest1 = position < offset + length ? (int) data[position++] : 0;
    int rest2 = position < offset + length ? (int) data[position++] : 0;
    int rest3 = position < offset + length ? (int) data[position++] : 0;
    int lastWord = 0 | rest3 << 8 | rest2 << 16 | rest1 << 24;
    sum += lastWord;
    return sum;
  }
}
