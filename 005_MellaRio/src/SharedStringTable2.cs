/*
 * Builds a record holding up to three strings. The constructor passes 0x14 or 0x15 to fye
 * depending on its flag. WriteSharedStrings prefixes and UTF-16-encodes each non-empty slot and
 * packs the slots behind a character count. WriteTo writes only fyd() and a zero when no buffer
 * was built.
 */
using MellaRio.Core.Spreadsheet.Collections;

using System;

internal class SharedStringTable2 : PacketBase
{
    internal SharedStringTable2(bool A_0)
    {
        if (A_0)
        {
            fye(0x14);
        }
        else
        {
            fye(0x15);
        }
    }

    internal void WriteSharedStrings(string[] values)
    {
        int key = 0x10;
        byte[][] encoded = new byte[3][];
        fya(3);
        int totalLength = 0;
        // A null array returns before fxw is made, a case WriteTo handles; otherwise values needs
        // at least three elements.
        if (values == null)
        {
            return;
        }

        for (int i = 0; i < 3; i++)
        {
            string value = values[i];
            if (value == null || value == "")
            {
                continue;
            }

            switch (i)
            {
                case 0:
                    // Every slot gets the same prefix from RecordTableEnumerator.b with key 0x10
                    // unless it already starts with it, and totalLength counts that prefix too.
                    if (!value.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
                    {
                        value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + value;
                    }
                    break;
                case 1:
                    if (!value.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
                    {
                        value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + value;
                    }
                    break;
                case 2:
                    if (!value.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
                    {
                        value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + value;
                    }
                    break;
            }

            encoded[i] = System.Text.Encoding.Unicode.GetBytes(value);
            fya((short)(fxz() + (short)encoded[i].Length));
            totalLength += value.Length;
        }

        // Bytes 0–1 hold the total character count and byte 2 is 1, then the encoded strings
        // follow back to back; with all slots empty, fxw is just these three bytes.
        fxw = new byte[fxz()];
        Array.Copy(BitConverter.GetBytes((short)totalLength), 0, fxw, 0, 2);
        fxw[2] = 1;
        int offset = 3;
        for (int j = 0; j < 3; j++)
        {
            if (encoded[j] == null)
            {
                continue;
            }

            Array.Copy(encoded[j], 0, fxw, offset, encoded[j].Length);
            offset += encoded[j].Length;
        }
    }

    internal override void WriteTo(RecordWriter6 writer)
    {
        // With no buffer, only fyd() and a zero go to the writer instead of the base path.
        if (fxw == null)
        {
            writer.abqh(fyd());
            writer.abqg(0);
            return;
        }

        base.__n5feceb66ffc86f38d952786c(writer);
    }
}
