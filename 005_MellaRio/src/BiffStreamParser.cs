/*
 * Walks a buffer of formula tokens one token at a time, moving position from its start toward
 * limit while HasMore holds. TryReadRecord steps over a token by a width chosen from its first
 * byte, and the Is... properties classify the token at position without moving it. ReadReference
 * consumes name tokens and resolves them through the workbook context. All members share data,
 * position and limit, so position must sit on a token's first byte before any of them is used.
 */
using System;
using MellaRio.Core.Parser.Biff_Records;

internal abstract class BiffStreamParser
{
    /// <summary>
    /// Current read position in the buffer.
    /// </summary>
    protected int position;

    /// <summary>
    /// Position at which reading stops.
    /// </summary>
    protected int limit;

    protected int headerSize;

    /// <summary>
    /// Buffer holding the token stream.
    /// </summary>
    protected byte[] data;

    public abstract void Initialize(byte[] buffer, int offset, int length);

    public abstract CellRange ResolveRange(FormulaContext context);

    public abstract ArrayElement[][] ReadArray();

    public abstract string Describe();

    public int Position
    {
        get { return position; }
        set { position = value; }
    }

    public int HeaderSize
    {
        get { return headerSize; }
        set { headerSize = value; }
    }

    public bool HasMore
    {
        get { return position < limit; }
    }

    /// <summary>
    /// Skips the token at the current position. Returns false and stops
    /// reading when the token is not supported.
    /// </summary>
    public virtual bool TryReadRecord()
    {
        // The first byte alone picks the token's width; bytes after it are read only for tokens 24
        // and 25.
        byte token = data[position];

        switch (token)
        {
            case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
            case 11: case 12: case 13: case 14: case 15: case 16: case 17: case 18:
            case 19: case 20: case 21: case 22:
                position++;
                return true;

            case 24:
                // Token 24 has two widths: 14 bytes when the next byte is 25, otherwise 6. The
                // peek needs position + 1 to be inside data.
                if (data[position + 1] == 25)
                {
                    position += 14;
                }
                else
                {
                    position += 6;
                }
                return true;

            case 25:
                if (data[position + 1] == 4)
                {
                    // Variable width: a 16-bit count at offset 2 gives two bytes per unit plus a
                    // 6-byte head, so a count of 3 advances 3 * 2 + 6 = 12 bytes.
                    ushort nLength = BitConverter.ToUInt16(data, position + 2);
                    position += (nLength * 2) + 6;
                }
                else
                {
                    position += 4;
                }
                return true;

            case 28:
            case 29:
                position += 2;
                return true;

            case 30:
            case 33: case 65: case 97:
            case 41: case 73: case 105:
            case 46: case 47: case 78: case 79: case 110: case 111:
                position += 3;
                return true;

            case 34: case 66: case 98:
                position += 4;
                return true;

            case 35: case 67: case 99:
                position += 5;
                return true;

            case 38: case 39: case 40:
            case 70: case 71: case 72:
            case 102: case 103: case 104:
            case 57: case 89: case 121:
                position += 7;
                return true;

            case 31:
                position += 9;
                return true;

            default:
                // Unknown token: after logging the byte, position jumps to limit so HasMore turns
                // false and no later call reads the rest of the stream.
                DiagnosticLog.lqv(string.Concat(FilePassRecord.b("", 10), data[position]));
                position = limit;
                return false;
        }
    }

    /// <summary>
    /// Reads a defined-name token at the current position.
    /// </summary>
    public ReferenceToken ReadReference(WorkbookContext2 context)
    {
        byte token = data[position];

        if (token == 35 || token == 67 || token == 99)
        {
            // The stored index is one-based, so 1 selects entry 0; the token spans 5 bytes,
            // matching TryReadRecord's width for these codes.
            int nameIndex = BitConverter.ToUInt16(data, position + 1) - 1;
            CellFormatter name = context.ras().hrt().ayjg(nameIndex);
            position += 5;
            return new ReferenceToken(name, -1);
        }

        if (token == 57 || token == 89 || token == 121)
        {
            // Seven-byte form: a 16-bit sheet index at offset 1 and a one-based name index at
            // offset 3.
            int sheetIndex = BitConverter.ToUInt16(data, position + 1);
            int nameIndex = BitConverter.ToUInt16(data, position + 3) - 1;
            position += 7;

            WorkbookContext workbook = context.ras();
            int bookIndex = workbook.hss().ailt(sheetIndex);
            CellBlock block = null;

            // The external block is used only when the list exists, bookIndex is below its Count
            // and axvm() is false; in every other case resolution falls back to the local table
            // below.
            if (workbook.htm() != null && bookIndex < workbook.htm().Count)
            {
                block = workbook.htm().abod(bookIndex);
                if (block.axvm())
                {
                    block = null;
                }
            }

            if (block != null)
            {
                // The entry is cast to CellStyle, so any other element type throws
                // InvalidCastException.
                CellStyle external = (CellStyle)block.axvh()[nameIndex];
                return new ReferenceToken(external, sheetIndex);
            }

            CellFormatter local = workbook.hrt().ayjg(nameIndex);
            return new ReferenceToken(local, sheetIndex);
        }

        // Any other token yields null and leaves position unchanged.
        return null;
    }

    public bool IsReferenceToken
    {
        get
        {
            switch (data[position])
            {
                case 36: case 44: case 58: case 60:
                case 68: case 76: case 90: case 92:
                case 100: case 108: case 122: case 124:
                    return true;
                default:
                    return false;
            }
        }
    }

    public bool IsNameToken
    {
        get
        {
            switch (data[position])
            {
                case 37: case 45: case 59: case 61:
                case 69: case 77: case 91: case 93:
                case 101: case 109: case 123: case 125:
                    return true;
                default:
                    return false;
            }
        }
    }

    public bool IsArrayToken
    {
        get
        {
            switch (data[position])
            {
                // These are exactly the codes ReadReference consumes.
                case 35: case 57:
                case 67: case 89:
                case 99: case 121:
                    return true;
                default:
                    return false;
            }
        }
    }
}
