/// <summary>
/// Builds a payload that joins up to three text sections as UTF-16 after a two-byte character total
/// and a byte set to 1. Each section that lacks the prefix returned by RecordTableEnumerator.b gets
/// it first. The constructor picks one of two codes for fwg. When WriteStringTable has not filled
/// buffer, WriteRecord writes a short fixed form instead.
/// </summary>
internal class StringTableRecord : BiffRecord3 {
    internal StringTableRecord(bool isHeader) {
        if (isHeader) {
            fwg((short)20);
        } else {
            fwg((short)21);
        }
    }
    internal void WriteStringTable(string[] sections) {
        byte[][] array = new byte[3][];
        // The size starts at 3, covering the two-byte total and the byte at offset 2; each
        // non-empty section then adds its byte length.
        fwc(3);
        int length = 0;
        // A null sections array returns before buffer is made, so WriteRecord later takes its
        // null-buffer path.
        if (sections == null) {
            return;
        }
        // sections must hold at least three entries; a null or empty entry is skipped and leaves
        // its slot null.
        for (int num = 0; num < 3; num++) {
            string text = sections[num];
            if (text == null || text == "") {
                continue;
            }
            switch (num) {
            case 0:
                if (!text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))) {
                    text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + text;
                }
                break;
            case 1:
                if (!text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))) {
                    text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + text;
                }
                break;
            case 2:
                if (!text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9))) {
                    text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9) + text;
                }
                break;
            }
            array[num] = System.Text.Encoding.Unicode.GetBytes(text);
            fwc((short)(fwb() + (short)array[num].Length));
            // The total counts characters after prefixing, so it differs from the byte count added
            // to the size.
            length += text.Length;
        }
        buffer = new byte[(int)fwb()];
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((short)length), 0, (System.Array)buffer, 0, 2);
        buffer[2] = 1;
        int offset = 3;
        for (int i = 0; i < 3; i++) {
            if (array[i] == null) {
                continue;
            }
            System.Array.Copy((System.Array)array[i], 0, (System.Array)buffer, offset, array[i].Length);
            offset += array[i].Length;
        }
    }
    internal override void WriteRecord(BinaryRecordWriter writer) {
        if (buffer == null) {
            // With no buffer, only fwf() and then 0 go to the writer, not the base record layout.
            writer.aaub(fwf());
            writer.aaua(0);
        } else {
            base.WriteRecord(writer);
        }
    }
}
