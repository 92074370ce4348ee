/*
 * Builds a record of type 343 from a CellEntry2. It works in two passes: first it sizes the buffer
 * from the three optional texts, then fills fixed slots at offsets 0–63 and a run of six
 * variable-length text slots starting at 64. Absent texts and the three trailing slots are filled
 * with the 4-byte marker, so the block stays readable in sequence.
 */
using System;
internal class ExtendedHeader : BiffRecordBase {
  internal ExtendedHeader(CellEntry2 entry) {
    this.Type = 343;
    // The 88 fixed bytes are 64 header bytes plus six 4-byte text slots. For example, texts "AB",
    // null and "XYZ" give 88 + 4 + 6 = 98.
    int size = 88;
    byte[] emptyMarker = new byte[] {
        255,
        255,
        255,
        255
    };
    string text = entry.GetFirstText();
    if (text != null) {
      size += text.Length * 2;
    }
    text = entry.GetSecondText();
    if (text != null) {
      size += text.Length * 2;
    }
    text = entry.GetThirdText();
    if (text != null) {
      size += text.Length * 2;
    }
    // The buffer starts zeroed, so skipped slots such as the group count or extra keep the value
    // 0.
    this.Data = new byte[size];
    byte flags = 0;
    BinaryHelper2.Write(GetRange(entry), this.Data, 0);
    int kind = ByteConverter.Encode(entry.GetKind());
    byte[] bytes = System.BitConverter.GetBytes(kind);
    Array.Copy(bytes, 0, this.Data, 16, 4);
    bytes = System.BitConverter.GetBytes(entry.GetIndex());
    Array.Copy(bytes, 0, this.Data, 20, 4);
    // A count of -1 is written as 1.
    int count = entry.GetCount() != -1 ? entry.GetCount() : 1;
    bytes = System.BitConverter.GetBytes(count);
    Array.Copy(bytes, 0, this.Data, 24, 4);
    if (entry.IsGrouped()) {
      flags = ((byte) (flags | 1));
      // Written only for grouped entries, and clamped to at least 1, so a group count of 0 is
      // stored as 1.
      int groupCount = entry.GetGroupCount() > 1 ? entry.GetGroupCount() : 1;
      bytes = System.BitConverter.GetBytes(groupCount);
      Array.Copy(bytes, 0, this.Data, 28, 4);
    }
    if (entry.IsHidden()) {
      flags = ((byte) (flags | 2));
    }
    if (entry.IsDefault()) {
      flags = ((byte) (flags | 0x10));
    }
    if (entry.IsLocked()) {
      flags = ((byte) (flags | 8));
    }
    // Flag bits: 1 grouped, 2 hidden, 8 locked, 0x10 default. For example, a hidden, locked entry
    // stores 0x0A.
    this.Data[32] = flags;
    // Values must hold at least six elements. They fill offsets 36 through 59 in order.
    bytes = System.BitConverter.GetBytes(entry.Values[0]);
    Array.Copy(bytes, 0, this.Data, 36, 4);
    bytes = System.BitConverter.GetBytes(entry.Values[1]);
    Array.Copy(bytes, 0, this.Data, 40, 4);
    bytes = System.BitConverter.GetBytes(entry.Values[2]);
    Array.Copy(bytes, 0, this.Data, 44, 4);
    bytes = System.BitConverter.GetBytes(entry.Values[3]);
    Array.Copy(bytes, 0, this.Data, 48, 4);
    bytes = System.BitConverter.GetBytes(entry.Values[4]);
    Array.Copy(bytes, 0, this.Data, 52, 4);
    bytes = System.BitConverter.GetBytes(entry.Values[5]);
    Array.Copy(bytes, 0, this.Data, 56, 4);
    if (entry.GetExtra() != -1) {
      bytes = System.BitConverter.GetBytes(entry.GetExtra());
      Array.Copy(bytes, 0, this.Data, 60, 4);
    }
    // Each text is written at the running offset, which the helper advances. The sizing above
    // assumes a written text takes its 4-byte slot plus two bytes per character.
    int offset = 64;
    text = entry.GetFirstText();
    if (text != null) {
      BinaryHelper2.Write(this.Data, ref offset, text);
    }
    else {
      Array.Copy(emptyMarker, 0, this.Data, offset, 4);
      offset += 4;
    }
    text = entry.GetSecondText();
    if (text != null) {
      BinaryHelper2.Write(this.Data, ref offset, text);
    }
    else {
      Array.Copy(emptyMarker, 0, this.Data, offset, 4);
      offset += 4;
    }
    text = entry.GetThirdText();
    if (text != null) {
      BinaryHelper2.Write(this.Data, ref offset, text);
    }
    else {
      Array.Copy(emptyMarker, 0, this.Data, offset, 4);
      offset += 4;
    }
    // The last three slots are always written with the marker, whatever the entry holds.
    Array.Copy(emptyMarker, 0, this.Data, offset, 4);
    offset += 4;
    Array.Copy(emptyMarker, 0, this.Data, offset, 4);
    offset += 4;
    Array.Copy(emptyMarker, 0, this.Data, offset, 4);
    offset += 4;
  }
  private CellRange4 GetRange(CellEntry2 entry) {
    return new CellRange4(){
      FirstColumn = entry.GetFirstColumn(),
      FirstRow = entry.GetFirstRow(),
      LastColumn = entry.GetLastColumn(),
      LastRow = entry.GetLastRow()
    };
  }
}
