/*
 * Serializes a record made of a fixed header (kind, size, two shorts and five further fields),
 * followed by a body that depends on the kind. Dictionary and end records carry only the header. A
 * table record adds a code count, the codes, and one string entry for each custom index from 258
 * up to the highest code. Encode clears four header fields and, for a table, rebuilds the codes
 * and entries through a CharacterMap. Any other kind, CombinedMarker included, makes the
 * constructor, WriteTo and Encode throw InvalidOperationException.
 */
using System.Collections;
using System.Drawing;

internal class LzwRecord : StreamSerializer
{
    #region Readonly & Static Fields

    /// <summary>
    /// Codes below this value, and codes above short.MaxValue, stand for themselves and have no
    /// string entry.
    /// </summary>
    private const int FirstCustomIndex = 0x0102;

    internal const int DictionaryMarker = 0x10000;

    internal const int TableMarker = 0x20000;

    internal const int CombinedMarker = 0x25000;

    internal const int EndMarker = 0x30000;

    #endregion

    internal int Kind;

    internal int Size;

    internal short Horizontal;

    internal short Vertical;

    internal int Left;

    internal int Top;

    internal int Right;

    internal int Bottom;

    internal int Reserved;

    internal int CodeCount;

    internal int[] codes;

    internal ArrayList entries;

    /// <summary>
    /// Header fields are read in the same order WriteTo writes them.
    /// </summary>
    internal LzwRecord(RecordReader reader)
    {
        Kind = reader.__nef2d127de37b942baad06145();
        Size = reader.__nef2d127de37b942baad06145();
        Horizontal = reader.__ne7f6c011776e8db7cd330b54();
        Vertical = reader.__ne7f6c011776e8db7cd330b54();
        Left = reader.__nef2d127de37b942baad06145();
        Top = reader.__nef2d127de37b942baad06145();
        Right = reader.__nef2d127de37b942baad06145();
        Bottom = reader.__nef2d127de37b942baad06145();
        Reserved = reader.__nef2d127de37b942baad06145();

        if (this.Kind == DictionaryMarker) return;

        if (this.Kind == TableMarker)
        {
            this.CodeCount = reader.__n19581e27de7ced00ff1ce50b();
            this.codes = new int[this.CodeCount];
            int iMax = 0;
            for (int i = 0; i < this.codes.Length; i++)
            {
                ushort us = reader.__n19581e27de7ced00ff1ce50b();
                this.codes[i] = us;
                // Codes above short.MaxValue are kept in the array but left out of the maximum.
                if (us > short.MaxValue) continue;
                iMax = System.Math.Max(us, iMax);
            }

            int offset;
            // The entry count is the highest custom code minus 258 plus 1: a maximum of 260 gives
            // three entries, for codes 258 to 260. A maximum below 258 would give a negative
            // count, so it is clamped to zero.
            if ((offset = iMax - FirstCustomIndex + 1) < 0)
            {
                offset = 0;
            }

            int size = offset; // because our string index starts at 258;
            this.entries = new ArrayList(size);
            for (int i = 0; i < size; i++)
            {
                this.entries.Add(ReadEntry(reader));
            }
            return;
        }
        if (this.Kind == EndMarker)
        {
            return;
        }
        throw new System.InvalidOperationException("Unsupported record kind.");
    }

    internal override void WriteTo(RecordWriter writer)
    {
        writer.__n4e07408562bedb8b60ce05c1(Kind);
        writer.__n4e07408562bedb8b60ce05c1(Size);
        writer.__n4b227777d4dd1fc61c6f884f(Horizontal);
        writer.__n4b227777d4dd1fc61c6f884f(Vertical);
        writer.__n4e07408562bedb8b60ce05c1(Left);
        writer.__n4e07408562bedb8b60ce05c1(Top);
        writer.__n4e07408562bedb8b60ce05c1(Right);
        writer.__n4e07408562bedb8b60ce05c1(Bottom);
        writer.__n4e07408562bedb8b60ce05c1(Reserved);

        if (this.Kind == DictionaryMarker) return;
        if (this.Kind == TableMarker)
        {
            writer.__n4b227777d4dd1fc61c6f884f(this.CodeCount);
            foreach (int i in this.codes)
            {
                writer.__n4b227777d4dd1fc61c6f884f(i);
            }

            // Entries are written after all the codes, in list order.
            for (int i = 0; i < this.entries.Count; i++)
            {
                WriteEntry((string)this.entries[i], writer);
            }
            return;
        }
        if (this.Kind == EndMarker)
        {
            return;
        }
        throw new System.InvalidOperationException("Unsupported record kind.");
    }

    internal void Encode(CharacterMap map)
    {
        // These fields are zeroed before the kind is checked, so they are cleared even when an
        // unsupported kind then throws; Left is kept.
        this.Top = 0;
        this.Right = 0;
        this.Bottom = 0;
        this.Reserved = 0;

        switch (this.Kind)
        {
            case DictionaryMarker:
                return;
            case TableMarker: 
                this.BuildEntries(map);
                return;
            case EndMarker:
                return;
        }
        throw new System.InvalidOperationException("Unsupported record kind.");
    }

    private void BuildEntries(CharacterMap map)
    {
        int[] ints = new int[map.ioq()];
        ArrayList strings = new ArrayList();
        for (int i = 0; i < map.ioq(); i++)
        {
            // tableIndex selects the old code, and index is the slot written in the new code
            // array, which has one slot per map item.
            int tableIndex = map.iot(i);
            int index = (int) map.ioq(i);

            int stridx = this.codes[tableIndex];

            if (stridx < FirstCustomIndex || stridx > short.MaxValue)
            {
                ints[index] = (ushort) stridx;
                continue;
            }

            // Each custom code hit is appended to a fresh list and renumbered from 258 in the
            // order of the hits, so an entry reached twice is stored twice under two codes.
            string original = (string)this.entries[stridx - FirstCustomIndex];
            int indx = strings.Add(original);
            ints[index] = (ushort) (indx + FirstCustomIndex);
        }

        this.CodeCount = (ushort) map.ioq();
        this.codes = ints;
        this.entries = strings;
    }

    private static string ReadEntry(RecordReader reader)
    {
        int num = reader.__n4b227777d4dd1fc61c6f884f();
        byte[] data = reader.__nd4735e3a265e16eee03f5971(num);
        return System.Text.Encoding.ASCII.GetString(data);
    }

    private static void WriteEntry(string str, RecordWriter writer)
    {
        // The length goes out as a single byte, so strings longer than 255 characters are rejected
        // before any bytes are written.
        if (str.Length > byte.MaxValue)
        {
            throw new System.InvalidOperationException("Entry is too long.");
        }
        // ASCII encoding gives one byte per character, so the byte count written matches the
        // string length checked above.
        byte[] bytes = System.Text.Encoding.ASCII.GetBytes(str);
        writer.__n6b86b273ff34fce19d6b804e((byte) bytes.Length);
        writer.__n6b86b273ff34fce19d6b804e(bytes, 0, bytes.Length);
    }
}
