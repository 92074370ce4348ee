/*
 * Computes a 32-bit table-driven CRC over bytes fed one at a time, in blocks, as a repeated byte,
 * or streamed from a Stream that can also be copied to a second stream. The constructor stores the
 * polynomial and bit order and builds the 256-entry table that every update method indexes. The
 * running value lives in register, which starts with all bits set, is changed in place by the
 * Update methods and CopyAndHash, and is complemented when read by Checksum. Reset restores the
 * start value, and CombineCrc folds in the checksum of a further block without rereading its
 * bytes.
 */
using MellaRio.Core.Spreadsheet.Collections;

[global::System.Runtime.InteropServices.ComVisible(true)]
[global::System.Runtime.InteropServices.Guid("ebc25cf6-9120-4283-b972-0e5520d0000C")]
[global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch)]
internal partial class Crc32
{
    private const int BufferSize   = 8192;
    /// <summary>
    /// Stored as uint; XORed into table entries while the table is built, and used as row 0 of the
    /// shift operator in CombineCrc.
    /// </summary>
    private uint      polynomial;
    private long      totalBytes;
    /// <summary>
    /// True selects the left-shifting, high-byte-indexed update and a bit-reversed table; false
    /// uses right shifts and low-byte indexing.
    /// </summary>
    private bool      reverseBits;
    private uint[]    crcTable = null;
    public  long      TotalBytes() { return totalBytes; }
    /// <summary>
    /// Complements the register to give the final value without changing it, so updates can
    /// continue afterwards.
    /// </summary>
    public  int       Checksum() { return ~(int)register; }
    public  int       ComputeHash(global::System.IO.Stream input) { return this.CopyAndHash(input, null); }
    /// <summary>
    /// Hashing continues from the current register, which is not reset here; each chunk is written
    /// to output, when one is given, before it is hashed, and the loop ends on the first read that
    /// returns zero bytes.
    /// </summary>
    public  int       CopyAndHash(global::System.IO.Stream input, global::System.IO.Stream output)
    {
        byte[]  buffer = null;
        int     size = 0;
        int     count = 0;
        if (input == null) { throw new global::System.Exception(RecordTableEnumerator.b("", 3)); }
        buffer      = new byte[8192];
        size        = 8192;
        totalBytes  = 0L;
        count       = input.Read(buffer, 0, size);
        if (output != null) { output.Write(buffer, 0, count); }
        totalBytes += count;
        while (count > 0)
        {
            this.UpdateBlock(buffer, 0, count);
            count = input.Read(buffer, 0, size);
            if (output != null) { output.Write(buffer, 0, count); }
            totalBytes += count;
        }
        return ~(int)register;
    }
    public  int       UpdateWithByte(int crc, byte value) { return this.TableStep((uint)crc, value); }
    /// <summary>
    /// Applies one right-shifting step to a caller-supplied value instead of register, and uses
    /// low-byte indexing whatever reverseBits is.
    /// </summary>
    internal int      TableStep(uint crc, byte value) { return (int)crcTable[(crc ^ value) & 255u] ^ (int)(crc >> 8); }
    public  void      UpdateBlock(byte[] block, int offset, int count)
    {
        int     index = 0;
        int     position = 0;
        byte    value = 0;
        uint    high = 0u;
        uint    low = 0u;
        if (block == null) { throw new global::System.Exception(RecordTableEnumerator.b("", 14)); }
        for (index = 0; index < count; index++)
        {
            position = offset + index;
            value = block[position];
            // Both branches keep the index within 0..255, because one byte of the register, the
            // high or the low one, is XORed with one input byte.
            if (reverseBits) { high = (register >> 24 ^ value); register = (register << 8 ^ crcTable[high]); }
            else { low = register & 255u ^ value; register = register >> 8 ^ crcTable[low]; }
        }
        totalBytes += count;
    }
    public  void      UpdateByte(byte value)
    {
        uint high = 0u;
        uint low = 0u;
        if (reverseBits) { high = register >> 24 ^ value; register = register << 8 ^ crcTable[high]; }
        else { low = register & 255u ^ value; register = register >> 8 ^ crcTable[low]; }
    }
    /// <summary>
    /// Feeds value into the register repeat times; a zero or negative repeat leaves it unchanged.
    /// </summary>
    public  void      UpdateRepeat(byte value, int repeat)
    {
        uint high, low;
        while (repeat-- > 0)
        {
            if (reverseBits)
            {
                high = register >> 24 ^ value;
                register = register << 8 ^ crcTable[(high >= 0u) ? high : (high + 256u)];
            }
            else
            {
                low = register & 255u ^ value;
                register = register >> 8 ^ crcTable[(low >= 0u) ? low : (low + 256u)];
            }
        }
    }
    /// <summary>
    /// Swaps neighbouring bits, then 2-bit pairs, then nibbles, and finally reverses the four
    /// bytes, so bit i ends up at bit 31-i.
    /// </summary>
    private static uint ReverseBits(uint data)
    {
        uint result = data;
        result = ((result & 1431655765u) << 1 | result >> 1 & 1431655765u);
        result = ((result & 858993459u) << 2 | result >> 2 & 858993459u);
        result = ((result & 252645135u) << 4 | result >> 4 & 252645135u);
        result = (result << 24 | (result & 65280u) << 8 | result >> 8 & 65280u | result >> 24);
        return result;
    }
    /// <summary>
    /// Uses multiply-and-mask instead of a loop: the first product spreads copies of the byte, the
    /// mask keeps selected bits, and the second product gathers them into the top byte, which is
    /// returned.
    /// </summary>
    private static byte ReverseBits(byte data)
    {
        uint spread = (uint)((uint)data * 131586u);
        uint mask = 17055760u;
        uint low = (spread & mask);
        uint high = (spread << 2 & mask << 1);
        return (byte)(16781313u * (low + high) >> 24);
    }
    /// <summary>
    /// Entries are computed LSB-first: each index is shifted right eight times, and the polynomial
    /// is XORed in whenever a 1 bit falls off. The byte counter wraps from 255 to 0, which ends the
    /// loop after 256 entries.
    /// </summary>
    private void        GenerateLookupTable()
    {
        uint        dividend = 0u;
        byte        index = 0;
        byte        bit = 0;
        crcTable = new uint[256];
        index = 0;
        do
        {
            dividend = (uint)index;
            for (bit = 8; bit > 0; bit--)
            {
                if ((dividend & 1u) == 1u) { dividend = dividend >> 1 ^ polynomial; continue; }
                dividend >>= 1;
            }
            // In left-shifting mode both the index and the entry are bit-reversed, which turns the
            // LSB-first table into its MSB-first counterpart.
            if (reverseBits) { crcTable[(int)ReverseBits(index)] = ReverseBits(dividend); }
            else { crcTable[(int)index] = dividend; }
            index += 1;
        } while (index != 0);
    }
    /// <summary>
    /// Multiplies a 32x32 bit matrix over GF(2), stored as one uint per column, by vector: it XORs
    /// matrix[row] for each set bit and stops once no higher bits remain.
    /// </summary>
    private uint        Gf2MatrixTimes(uint[] matrix, uint vector)
    {
        uint sum = 0u;
        for (int row = 0; vector != 0u; vector >>= 1, row++)
        {
            if ((vector & 1u) == 1u) { sum ^= matrix[row]; }
        }
        return sum;
    }
    private void        Gf2MatrixSquare(uint[] square, uint[] matrix)
    {
        for (int row = 0; row < 32; row++) { square[row] = this.Gf2MatrixTimes(matrix, matrix[row]); }
    }
    /// <summary>
    /// Replaces the checksum with that of the current data followed by a block of length bytes
    /// whose checksum is crc. It does this by applying the operator for length zero bytes to the
    /// current value and then XORing in crc. A length of 0 returns at once and ignores crc.
    /// </summary>
    public void         CombineCrc(int crc, int length)
    {
        uint        combined = 0;
        uint        other = 0u;
        uint        row = 1u;
        int         n = 0;
        uint        remaining = 0u;
        uint[]      even = new uint[32];
        uint[]      odd = new uint[32];
        if (length == 0) { return; }
        combined = ~register;
        other = (uint)crc;
        // odd is the operator for one zero bit in the right-shifting form. Squaring it twice gives
        // the operators for two bits and then four bits, so the first square inside the loop
        // yields one zero byte.
        odd[0] = polynomial;
        for (n = 1; n < 32; n++) { odd[n] = row; row <<= 1; }
        this.Gf2MatrixSquare(even, odd);
        this.Gf2MatrixSquare(odd, even);
        remaining = (uint)length;
        // Each pass squares the operator, which doubles the number of bytes it stands for, and
        // applies it when the matching bit of length is set. For length 3 (binary 11), one byte is
        // applied and then two, three in total.
        do
        {
            this.Gf2MatrixSquare(even, odd);
            if ((remaining & 1u) == 1u) { combined = this.Gf2MatrixTimes(even, combined); }
            remaining >>= 1;
            if (remaining == 0u) { break; }
            this.Gf2MatrixSquare(odd, even);
            if ((remaining & 1u) == 1u) { combined = this.Gf2MatrixTimes(odd, combined); }
            remaining >>= 1;
        } while (remaining != 0u);
        combined ^= other;
        register = ~combined;
    }
    public  Crc32()                                  : this(false) { }
    public  Crc32(bool reverseBits)                  : this(-306674912, reverseBits) { }
    /// <summary>
    /// Field initialisers run before any constructor body, so every new instance starts with all
    /// bits set, whichever constructor is used.
    /// </summary>
    private uint        register = 4294967295u;
    public  Crc32(int polynomial, bool reverseBits)
    {
        this.reverseBits    = reverseBits;
        this.polynomial     = (uint)polynomial;
        this.GenerateLookupTable();
    }
    public  void        Reset()
    {
        register = uint.MaxValue;
    }
}
