/*
 * Fills a 9-byte record body of type 3 for one cell. Bytes 0-3 hold airc, bytes 4-7 hold the index
 * that the supplied table maps to aisb, and byte 8 is chosen by matching airn against seven names.
 * The name-to-position dictionary is built on first use and cached in LookupTables.azzc for later
 * calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;

internal class FilePassWriter : RecordBase
{
    internal FilePassWriter() : base()
    {
    }

    internal void WriteFilePass(Cell3 cell, Hashtable indexes)
    {
        base.gkz = 3;
        gky = new byte[9];
        Array.Copy(BitConverter.GetBytes(cell.airc()), 0, gky, 0, 4);
        // A missing key makes the Hashtable indexer return null, and unboxing that null to int
        // throws.
        int index = (int)indexes[cell.aisb()];
        Array.Copy(BitConverter.GetBytes(index), 0, gky, 4, 4);
        string name = cell.airn();
        // A null name, or one not in the table, leaves byte 8 at its default 0, the same as
        // position 0.
        if (name == null)
        {
            return;
        }
        if (LookupTables.azzc == null)
        {
            Dictionary<string, int> names = new Dictionary<string, int>(7);
            names.Add(FilePassRecord.b("<p>sx+h*8\",m<\".", 12), 0);
            names.Add(FilePassRecord.b("<p>sx+h*8\",m<\"-", 12), 1);
            names.Add(FilePassRecord.b("<p>sx+h*8\",m<\"8", 12), 2);
            names.Add(FilePassRecord.b("<p>sx+h*8\",m<\"#", 12), 3);
            names.Add(FilePassRecord.b("<p>sx+h*8\",m<\"o", 12), 4);
            names.Add(FilePassRecord.b("<p>sx+h*8\",m<\"d", 12), 5);
            names.Add(FilePassRecord.b("<p>sx+h*8\",m<\"!", 12), 6);
            LookupTables.azzc = names;
        }
        int position;
        if (!LookupTables.azzc.TryGetValue(name, out position))
        {
            return;
        }
        // Maps positions 0 to 6 to fixed byte values; for example, position 3 writes 23.
        switch (position)
        {
            case 0:
                gky[8] = 0;
                break;
            case 1:
                gky[8] = 7;
                break;
            case 2:
                gky[8] = 15;
                break;
            case 3:
                gky[8] = 23;
                break;
            case 4:
                gky[8] = 29;
                break;
            case 5:
                gky[8] = 36;
                break;
            case 6:
                gky[8] = 42;
                break;
        }
    }
}
