/*
 * Fills a 16-byte record of type 0x801. The mode sets offsets 4–5 and a fixed pattern fills the
 * rest. The cellType constructor then sets offsets 2–3 and changes offset 13 to 3, while the
 * mode-only constructor sets offset 2 to 5. WriteCounter can later overwrite offsets 12–15.
 */
using System;
internal class CipherHeaderBuilder : RecordBase2
{
    internal CipherHeaderBuilder(CellType cellType, CipherMode2 mode)
    {
        // m_init(mode) must run first because it allocates RecordData, which the cellType overload
        // only writes into.
        m_init(mode);
        m_init(cellType);
        RecordData[13] = 3;
    }

    private void m_init(CipherMode2 mode)
    {
        RecordType(0x801);
        DataSize(0x10);
        RecordData = new byte[0x10];
        RecordData[1] = 6;
        if (mode == CipherMode2.modify)
        {
            RecordData[4] = 0x7c;
            RecordData[5] = 0x20;
        }
        else
        {
            RecordData[4] = 0x17;
            RecordData[5] = 0x19;
        }
        RecordData[6] = 0xcd;
        RecordData[7] = 7;
        RecordData[8] = 0xc9;
        RecordData[9] = 0xc0;
        RecordData[12] = 6;
        RecordData[13] = 4;
    }

    internal CipherHeaderBuilder(CipherMode2 mode)
    {
        m_init(mode);
        RecordData[2] = 5;
        RecordData[3] = 0;
    }

    private void m_init(CellType cellType)
    {
        switch (cellType)
        {
            case CellType.tcp:
                RecordData[2] = 0x20;
                RecordData[3] = 0;
                return;

            case CellType.disposed:
                RecordData[2] = 0x40;
                RecordData[3] = 0;
                return;

            case CellType.modify:
            // Any CellType not listed falls through to the modify bytes.
            default:
                RecordData[2] = 0x10;
                RecordData[3] = 0;
                return;
        }
    }

    internal void WriteCounter(int counter)
    {
        // Copies the counter's four bytes, in machine byte order, over offsets 12–15, replacing
        // the values set at offsets 12 and 13.
        Array.Copy(BitConverter.GetBytes(counter), 0, RecordData, 12, 4);
    }
}
