/*
 * Serializes one cell into the inherited Payload byte array and sets Kind from the cell's kind.
 * Each layout shares the same frame. The first 4 bytes come from cell.ube() and the next 4 from a
 * position looked up by the cell's key. A kind-specific value starts at byte 8 and a flag byte
 * follows it. The cell's own serialized bytes are copied two bytes past that flag. The error-name
 * table is built once into the static LookupTables.bcck and reused by later calls.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Collections.Generic;

internal class RecordWriter9 : SerializableRecord
{
    internal RecordWriter9()
    {
    }
    
    /// <summary>
    /// The positions table must hold the key from cell.ComputePosition(). A missing key yields
    /// null, and unboxing it to int throws.
    /// </summary>
    internal void WriteRecord(Cell4 cell, Hashtable positions)
    {
        string text;
        int offset;
        int extraLength;
        byte[] extra;
        object value;
        double number;
        int position;
        Dictionary<string, int> errorCodes;
        CellKind6 kind;
        string errorName;
        int errorIndex;
        offset = 0;
        extraLength = 0;
        extra = cell.BuildSerialized();
        extraLength = extra.Length;
        value = cell.GetDisplayValue();
        kind = cell.GetKind();
        switch ((int) kind)
        {
            case 0:
                Kind = 10;
                // Kind 0 casts the display value to bool. It stores 1 or 0 at byte 8, places the
                // flag at 9 and the extra bytes from 11, so byte 10 stays zero.
                Payload = new byte[11 + extraLength];
                if ((bool) value)
                {
                    Payload[8] = 1;
                }
                offset = 9;
                break;

            case 1:
            case 4:
                Kind = 9;
                // Kinds 1 and 4 store the cell's double in bytes 8–15. The flag goes at 16 and the
                // extra bytes start at 18, which is why 18 is added to the length.
                Payload = new byte[18 + extraLength];
                number = 0.0;
                number = cell.ToDouble();
                Array.Copy(BitConverter.GetBytes(number), 0, Payload, 8, 8);
                offset = 16;
                break;

            case 2:
                Kind = 11;
                Payload = new byte[11 + extraLength];
                errorName = (string) value;
                if (errorName != null)
                {
                    if (LookupTables.bcck == null)
                    {
                        errorCodes = new Dictionary<string, int>(7);
                        errorCodes.Add(RecordTableEnumerator.b(@"", 1), 0);
                        errorCodes.Add(RecordTableEnumerator.b(@"", 1), 1);
                        errorCodes.Add(RecordTableEnumerator.b(@"", 1), 2);
                        errorCodes.Add(RecordTableEnumerator.b(@"", 1), 3);
                        errorCodes.Add(RecordTableEnumerator.b(@"", 1), 4);
                        errorCodes.Add(RecordTableEnumerator.b(@"", 1), 5);
                        errorCodes.Add(RecordTableEnumerator.b(@"", 1), 6);
                        LookupTables.bcck = errorCodes;
                    }
                    // A null or unlisted error name leaves byte 8 at zero, the same value index 0
                    // writes.
                    if (LookupTables.bcck.TryGetValue(errorName, out errorIndex))
                    {
                        switch (errorIndex)
                        {
                            case 0:
                                Payload[8] = 0;
                                break;

                            case 1:
                                Payload[8] = 7;
                                break;

                            case 2:
                                Payload[8] = 15;
                                break;

                            case 3:
                                Payload[8] = 23;
                                break;

                            case 4:
                                Payload[8] = 29;
                                break;

                            case 5:
                                Payload[8] = 36;
                                break;

                            case 6:
                                Payload[8] = 42;
                                break;
                        }
                    }
                }
                offset = 9;
                break;

            case 3:
            case 5:
                Kind = 8;
                text = (string) value;
                if (text == null)
                {
                    text = "";
                }
                // For "ab" with 3 extra bytes, this allocates 14 + 4 + 3 = 21 bytes. WriteString
                // advances offset, so the flag and extra bytes land after the written string.
                Payload = new byte[14 + (text.Length * 2) + extraLength];
                offset = 8;
                BinarySerializer.WriteString(Payload, ref offset, text);
                break;
        }
        Array.Copy(BitConverter.GetBytes(cell.ube()), 0, Payload, 0, 4);
        position = (int) positions[cell.ComputePosition()];
        Array.Copy(BitConverter.GetBytes(position), 0, Payload, 4, 4);
        // When this check is false, the flag byte keeps its zero from allocation.
        if (cell.OwnerSheet().agrp().tdi().afok().zrf())
        {
            Payload[offset] = 2;
        }
        Array.Copy(extra, 0, Payload, offset + 2, extra.Length);
    }
}
