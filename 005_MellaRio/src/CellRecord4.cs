/*
 * Fills a byte buffer for a cell entry. The constructor sizes it as a 20-byte header plus a
 * caller-supplied tail. WriteCellEntry then stamps two ushort fields, one byte, flag bits and an
 * eight-byte value area chosen by the value's runtime type.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellRecord4 : PacketBase
{
  internal CellRecord4(byte[] A_0)
  {
    base.fye((short) 6);
    base.fya((short) (20 + A_0.Length));
    base.fxw = new byte[(int) this.fxz()];
    base.fxw[19] = byte.MaxValue;
    // The tail starts at offset 20, so the buffer must hold at least 20 + A_0.Length bytes or
    // Array.Copy throws.
    Array.Copy((Array) A_0, 0, (Array) base.fxw, 20, A_0.Length);
  }

  internal void WriteCellEntry(ushort A_0, byte A_1, ushort A_2, object A_3, bool A_4, byte A_5, bool A_6)
  {
    TypeCode typeCode;
    string key;
    int num;

    // Copies the two bytes of A_0, in BitConverter's machine byte order, to offsets 0 and 1.
    Array.Copy((Array) BitConverter.GetBytes(A_0), (Array) this.fxw, 2);
    this.fxw[2] = A_1;
    Array.Copy((Array) BitConverter.GetBytes(A_2), 0, (Array) this.fxw, 4, 2);
    // Byte 14 is only ORed, so A_5 and the 8 bit from A_4 add to any bits already set.
    this.fxw[14] |= A_5;
    if (A_4)
      this.fxw[14] |= (byte) 8;
    // In the numeric branches a double fills bytes 6 to 13; the other branches instead write a tag
    // in byte 6 and 0xFF in bytes 12 and 13.
    if (A_3 == null)
    {
      this.fxw[6] = (byte) 3;
      this.fxw[12] = byte.MaxValue;
      this.fxw[13] = byte.MaxValue;
      return;
    }
    typeCode = Type.GetTypeCode(A_3.GetType());
    switch (typeCode)
    {
      case TypeCode.Boolean:
        this.fxw[6] = (byte) 1;
        this.fxw[8] = (bool) A_3 ? (byte) 1 : (byte) 0;
        this.fxw[12] = byte.MaxValue;
        this.fxw[13] = byte.MaxValue;
        return;
      case TypeCode.Int32:
        // An int is widened to double first, so 5 is stored as the eight bytes of 5.0.
        Array.Copy((Array) BitConverter.GetBytes((double) (int) A_3), 0, (Array) this.fxw, 6, 8);
        return;
      case TypeCode.Double:
        Array.Copy((Array) BitConverter.GetBytes((double) A_3), 0, (Array) this.fxw, 6, 8);
        return;
      case TypeCode.DateTime:
        Array.Copy((Array) BitConverter.GetBytes(DateConverter.avft((DateTime) A_3, A_6)), 0, (Array) this.fxw, 6, 8);
        return;
      case TypeCode.String:
        this.fxw[6] = (byte) 0;
        this.fxw[12] = byte.MaxValue;
        this.fxw[13] = byte.MaxValue;
        // The tag 0 and the 0xFF pair are set before the lookup, so an unmatched string keeps tag
        // 0. Indexes 0 to 6 set tag 2 plus a code in byte 8, and index 7 gives tag 3, as null
        // does.
        key = (string) A_3;
        // The static table is built once, on the first string value.
        if (LookupTables2.bcma == null)
          LookupTables2.bcma = new Dictionary<string, int>(8)
          {
            { RecordTableEnumerator.b("", 3), 0 },
            { RecordTableEnumerator.b("", 3), 1 },
            { RecordTableEnumerator.b("", 3), 2 },
            { RecordTableEnumerator.b("", 3), 3 },
            { RecordTableEnumerator.b("", 3), 4 },
            { RecordTableEnumerator.b("", 3), 5 },
            { RecordTableEnumerator.b("", 3), 6 },
            { RecordTableEnumerator.b("", 3), 7 }
          };
        if (!LookupTables2.bcma.TryGetValue(key, out num))
          return;
        switch (num)
        {
          case 0:
            this.fxw[6] = (byte) 2;
            this.fxw[8] = (byte) 7;
            return;
          case 1:
            this.fxw[6] = (byte) 2;
            this.fxw[8] = (byte) 42;
            return;
          case 2:
            this.fxw[6] = (byte) 2;
            this.fxw[8] = (byte) 29;
            return;
          case 3:
            this.fxw[6] = (byte) 2;
            this.fxw[8] = (byte) 0;
            return;
          case 4:
            this.fxw[6] = (byte) 2;
            this.fxw[8] = (byte) 36;
            return;
          case 5:
            this.fxw[6] = (byte) 2;
            this.fxw[8] = (byte) 23;
            return;
          case 6:
            this.fxw[6] = (byte) 2;
            this.fxw[8] = (byte) 15;
            return;
          case 7:
            this.fxw[6] = (byte) 3;
            return;
        }
        return;
      // Types other than BinaryRecord3 leave bytes 6 to 13 unchanged.
      default:
        if (A_3 is BinaryRecord3)
        {
          this.fxw[6] = (byte) 0;
          this.fxw[12] = byte.MaxValue;
          this.fxw[13] = byte.MaxValue;
        }
        return;
    }
  }
}
