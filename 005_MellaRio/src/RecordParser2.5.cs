/*
 * Decodes fixed-offset fields from records that ahfa loads into the shared buffer ahen.
 */
using System;
using System.Text;

internal partial class RecordParser2
{
    private void ReadRecord(RecordStream stream)
    {
        ahfa(stream);
        // Row is bytes 0-1, column byte 2, position bytes 4-5, index bytes 6-9.
        ushort row = BitConverter.ToUInt16(ahen, 0);
        byte column = ahen[2];
        ushort position = BitConverter.ToUInt16(ahen, 4);
        int index = BitConverter.ToInt32(ahen, 6);
        Cell4 cell = this.ahew((int) row, (int) column);
        cell.SetPosition((int) position);
        ApplicationHost.agqi().aszh(cell, index);
    }

    private void ProcessFrames(RecordStream stream)
    {
        ahfa(stream);
        ahef.lpu().atuo(ahen);
        recordId = stream.bblo(ahem);
        // Only a directly following 0x800 record supplies text for the last item in the
        // collection.
        if (recordId != 0x800)
        {
            stream.bblm(-2);
            return;
        }
        ahfa(stream);
        if (ahef.lpu().Count == 0)
        {
            return;
        }
        CellAddress2 item = ahef.lpu().atup(ahef.lpu().Count - 1);
        // UTF-16 from offset 10, dropping two trailing bytes: a 20-byte buffer gives four
        // characters.
        item.axbv(Encoding.Unicode.GetString(ahen, 10, ahen.Length - 12));
    }
}
