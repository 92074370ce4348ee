/*
 * Fills a new header buffer from a cell, with fixed leading bytes, a 16-bit field at offset 12 and
 * flag bits at offset 14.
 */
using System;

internal class GzipHeaderWriter : GzipWriterBase
{
    internal GzipHeaderWriter()
    {
        fww(2187);
    }

    internal void WriteHeader(Cell2 cell)
    {
        fws(16);
        fwo = new byte[(int)fwr()];
        fwo[0] = 139;
        fwo[1] = 8;

        if (cell.lir() == null)
        {
            fwo[12] = 100;
        }
        else
        {
            Array.Copy(BitConverter.GetBytes((ushort)cell.lir()[2]), 0, fwo, 12, 2);
        }

        // The flags combine: Marked adds 1 and liv() adds 2, so both together give 67.
        fwo[14] = 64;

        if (cell.lit() == GzipFlagKind.Marked)
        {
            fwo[14] |= 1;
        }

        if (cell.liv())
        {
            fwo[14] |= 2;
        }
    }
}
