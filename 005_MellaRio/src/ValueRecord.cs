/// <summary>
/// Serializes one cell value into a kind-174 record Payload, with byte 0 as a type tag, byte 1 as a
/// style or cell-type code, and the value from byte 2. WriteValue takes the value and style from a
/// CellValue5. WriteCellValue takes them as arguments, maps strings found in a seven-entry table to
/// one-byte codes, and encodes the cell type in byte 1. Both methods store ints and doubles as
/// eight-byte doubles.
/// </summary>
internal class ValueRecord : SerializableRecord {
    internal ValueRecord() {
        Kind = 174;
    }
    internal void WriteValue(CellValue5 cell) {
        int size = 10;
        int offset = 0;
        // The style byte is computed before the null check but only written at the end, so a null
        // value returns with all ten bytes zero.
        byte style = NumericHelper.bblz(cell.kho());
        object value = cell.khn();
        if (value == null) {
            Payload = new byte[size];
            return;
        }
        else {
            System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
            if (typeCode == System.TypeCode.Int32) {
                Payload = new byte[size];
                Payload[0] = 4;
                // Ints are widened to double, so both numeric types share tag 4 and the same
                // eight-byte layout at bytes 2 to 9.
                System.Array.Copy((System.Array)System.BitConverter.GetBytes((double)(int)value), 0, (System.Array)Payload, 2, 8);
            }
            else {
                if (typeCode == System.TypeCode.Double) {
                    Payload = new byte[size];
                    Payload[0] = 4;
                    System.Array.Copy((System.Array)System.BitConverter.GetBytes((double)value), 0, (System.Array)Payload, 2, 8);
                }
                else {
                    if (typeCode == System.TypeCode.String) {
                        string text = (string)value;
                        // The string follows the ten fixed bytes: "ab" gives 10 + 4 + 4 = 18
                        // bytes, with WriteString starting at offset 10.
                        size += text.Length * 2 + 4;
                        Payload = new byte[size];
                        Payload[0] = 6;
                        offset = 10;
                        BinarySerializer.WriteString(Payload, ref offset, text);
                    }
                    else {
                        if (typeCode == System.TypeCode.Boolean) {
                            Payload = new byte[size];
                            Payload[0] = 8;
                            // Booleans take tag 8 and store 1 in byte 2 for true, or 0 for false.
                            if ((bool)value) {
                                Payload[2] = 1;
                            }
                        }
                        else {
                            // Any other value type gets a zeroed payload with no tag, and only the
                            // style byte is set.
                            Payload = new byte[size];
                        }
                    }
                }
            }
        }
        Payload[1] = style;
    }
    internal void WriteCellValue(SheetRangeModel range, CellType cellType, bool stringFlag, object value) {
        int size = 12;
        // A null value returns early: cell types 2 and 4 get tags 12 and 14 with codes 2 and 5 in
        // byte 1, the same codes the closing switch would write. Any other type leaves all twelve
        // bytes zero.
        if (value == null) {
            Payload = new byte[size];
            if (cellType == (CellType)2) {
                Payload[0] = 12;
                Payload[1] = 2;
            }
            else {
                if (cellType == (CellType)4) {
                    Payload[0] = 14;
                    Payload[1] = 5;
                }
            }
            return;
        }
        System.TypeCode typeCode = System.Type.GetTypeCode(value.GetType());
        if (typeCode == System.TypeCode.Int32) {
            Payload = new byte[size];
            Payload[0] = 4;
            System.Array.Copy((System.Array)System.BitConverter.GetBytes((double)(int)value), 0, (System.Array)Payload, 2, 8);
        }
        else {
            if (typeCode == System.TypeCode.Double) {
                Payload = new byte[size];
                Payload[0] = 4;
                System.Array.Copy((System.Array)System.BitConverter.GetBytes((double)value), 0, (System.Array)Payload, 2, 8);
            }
            else {
                if (typeCode == System.TypeCode.Boolean) {
                    // Unlike WriteValue, booleans here leave the tag byte at 0 and mark true with
                    // 1 in byte 2.
                    Payload = new byte[size];
                    if ((bool)value) {
                        Payload[2] = 1;
                    }
                }
                else {
                    if (typeCode == System.TypeCode.String) {
                        string text = (string)value;
                        int errorIndex = -1;
                        // Only strings starting with '#' are looked up. A match gives an index
                        // from 0 to 6, and anything else keeps -1 and falls to the default branch.
                        if (text.Length != 0 && text[0] == '#') {
                            // The seven-entry table is built on first use and kept in
                            // LookupTables.bcfv, so later calls reuse it.
                            if (LookupTables.bcfv == null) {
                                System.Collections.Generic.Dictionary<string, int> errors = new System.Collections.Generic.Dictionary<string, int>(7);
                                errors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 0);
                                errors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 1);
                                errors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 2);
                                errors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 3);
                                errors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 4);
                                errors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 5);
                                errors.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15), 6);
                                LookupTables.bcfv = errors;
                            }
                            int found;
                            if (LookupTables.bcfv.TryGetValue(text, out found)) {
                                errorIndex = found;
                            }
                        }
                        // A matched string is stored as a one-byte code in byte 2, with the tag
                        // byte left at 0; index 1, for example, writes 42.
                        switch (errorIndex) {
                        case 0:
                            Payload = new byte[size];
                            Payload[2] = 7;
                            break;
                        case 1:
                            Payload = new byte[size];
                            Payload[2] = 42;
                            break;
                        case 2:
                            Payload = new byte[size];
                            Payload[2] = 29;
                            break;
                        case 3:
                            Payload = new byte[size];
                            Payload[2] = 0;
                            break;
                        case 4:
                            Payload = new byte[size];
                            Payload[2] = 36;
                            break;
                        case 5:
                            Payload = new byte[size];
                            Payload[2] = 23;
                            break;
                        case 6:
                            Payload = new byte[size];
                            Payload[2] = 15;
                            break;
                        default:
                            // An unmatched string takes twelve bytes plus four plus two per
                            // character, so "abc" gives 22 bytes. It gets tag 6, stringFlag as 1
                            // in byte 2, and the text written from offset 4.
                            size += 4 + text.Length * 2;
                            Payload = new byte[size];
                            Payload[0] = 6;
                            if (stringFlag) {
                                Payload[2] = 1;
                            }
                            int offset = 4;
                            BinarySerializer.WriteString(Payload, ref offset, text);
                            break;
                        }
                    }
                }
            }
        }
        // Cell types 0 to 5 map to codes 3, 1, 2, 4, 5 and 6 in byte 1, and any other value leaves
        // byte 1 unchanged. Example: int 3 with type 1 gives tag 4, code 1 and 3.0 in bytes 2 to
        // 9.
        switch (cellType) {
        case (CellType)0:
            Payload[1] = 3;
            break;
        case (CellType)1:
            Payload[1] = 1;
            break;
        case (CellType)2:
            Payload[1] = 2;
            break;
        case (CellType)3:
            Payload[1] = 4;
            break;
        case (CellType)4:
            Payload[1] = 5;
            break;
        case (CellType)5:
            Payload[1] = 6;
            break;
        }
    }
}
