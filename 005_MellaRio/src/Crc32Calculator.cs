/// <summary>
/// Computes a table-driven checksum over byte arrays, most significant bit first. The constructor
/// fills a 256-entry table: each index is placed in the top byte and shifted eight times, with 175
/// XORed in after each shift that pushed out a set top bit, and only the low 16 bits are kept.
/// Update indexes that table with crc's top byte XOR each input byte. crc starts at zero and
/// accumulates across Update calls until GetCrc reads it.
/// </summary>
internal class Crc32Calculator
{
    private uint[] table;
    private uint crc;

    internal uint GetCrc()
    {
        return crc;
    }

    internal Crc32Calculator()
    {
        table = new uint[256];
        InitializeTable();
    }

    internal void InitializeTable()
    {
        for (int index = 0; index < 256; index++)
        {
            uint value = ((uint)index) << 24;
            for (int bit = 0; bit < 8; bit++)
            {
                if ((value & 2147483648u) == 0)
                {
                    value <<= 1;
                }
                else
                {
                    value <<= 1;
                    value ^= 175u;
                }
            }
            value &= 65535u;
            table[index] = value;
        }
    }

    internal void Update(byte[] data)
    {
        for (int index = 0; index < data.Length; index++)
        {
            byte current = data[index];
            uint tableIndex = crc >> 24;
            tableIndex ^= current;
            crc = (crc << 8) ^ table[tableIndex];
        }
    }
}
