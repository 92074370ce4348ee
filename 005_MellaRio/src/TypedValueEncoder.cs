/*
 * Encodes one typed value into the payload of record type 174. Encode uses a 10-byte layout: byte
 * 0 is a type tag (8 boolean, 4 number, 6 string), byte 1 holds the byte from Checksum.bble, and
 * the value starts at offset 2. EncodeCell uses a 12-byte layout with a style code in byte 1. It
 * maps strings that start with '#' and match a cached lookup table to one byte from ErrorCodes.
 */
using System;
using System.Collections.Generic;

internal class TypedValueEncoder : TaggedPayload
{
    /// <summary>
    /// Indexed by the values 0 to 6 stored in the lookup dictionary; the range check before use
    /// keeps the lookup inside the array.
    /// </summary>
    private static readonly byte[] ErrorCodes = new byte[] { 7, 42, 29, 0, 36, 23, 15 };

    internal TypedValueEncoder()
        : base()
    {
        typeCode = 174;
    }

    internal void Encode(Slot A_0)
    {
        int size = 10;
        byte checksum = Checksum.bble(A_0.Primary());
        object value = A_0.Extra();
        // A null value gives an all-zero payload, because the early return skips setting byte 1.
        if (value == null)
        {
            payload = new byte[size];
            return;
        }

        switch (Type.GetTypeCode(value.GetType()))
        {
            case TypeCode.Boolean:
                payload = new byte[size];
                payload[0] = 8;
                if ((bool)value)
                {
                    payload[2] = 1;
                }
                break;
            case TypeCode.Int32:
            // Integers are widened to double, so both types share the 8-byte number form at offset
            // 2.
            case TypeCode.Double:
                payload = new byte[size];
                payload[0] = 4;
                Array.Copy(BitConverter.GetBytes(Convert.ToDouble(value)), 0, payload, 2, 8);
                break;
            case TypeCode.String:
                {
                    string text = (string)value;
                    // Grows the buffer by two bytes per character plus four, and WriteString
                    // writes from offset 10, past the fixed header.
                    size += text.Length * 2 + 4;
                    payload = new byte[size];
                    payload[0] = 6;
                    int offset = 10;
                    PacketSerializer.WriteString(payload, ref offset, text);
                    break;
                }
            // Other types get a zeroed payload, apart from byte 1 set below.
            default:
                payload = new byte[size];
                break;
        }

        payload[1] = checksum;
    }

    internal void EncodeCell(RangeEditor A_0, CellStyle4 A_1, bool A_2, object A_3)
    {
        int size = 12;
        // With no value, only styles 2 and 4 set bytes 0 and 1. Any other style leaves all 12
        // bytes zero, and the style switch below is skipped.
        if (A_3 == null)
        {
            payload = new byte[size];
            if (A_1 == (CellStyle4)2)
            {
                payload[0] = 12;
                payload[1] = 2;
            }
            else if (A_1 == (CellStyle4)4)
            {
                payload[0] = 14;
                payload[1] = 5;
            }
            return;
        }

        switch (Type.GetTypeCode(A_3.GetType()))
        {
            // Booleans leave tag byte 0 at zero, unlike Encode, and put 1 at offset 2 for true.
            case TypeCode.Boolean:
                payload = new byte[size];
                if ((bool)A_3)
                {
                    payload[2] = 1;
                }
                break;
            case TypeCode.Int32:
                payload = new byte[size];
                payload[0] = 4;
                Array.Copy(BitConverter.GetBytes((double)(int)A_3), 0, payload, 2, 8);
                break;
            case TypeCode.Double:
                payload = new byte[size];
                payload[0] = 4;
                Array.Copy(BitConverter.GetBytes((double)A_3), 0, payload, 2, 8);
                break;
            case TypeCode.String:
                {
                    string text = (string)A_3;
                    if (text.Length != 0 && text[0] == '#')
                    {
                        // The name-to-index table is built on first use and kept in a static field
                        // for later calls.
                        if (LookupTables2.bcfa == null)
                        {
                            Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 0);
                            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 1);
                            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 2);
                            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 3);
                            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 4);
                            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 5);
                            dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 6);
                            LookupTables2.bcfa = dictionary;
                        }

                        int errorIndex;
                        // A match yields a 12-byte payload with tag 0 and the mapped code at
                        // offset 2. An unmatched '#' string falls through and is stored as text.
                        if (LookupTables2.bcfa.TryGetValue(text, out errorIndex) && errorIndex >= 0 && errorIndex < ErrorCodes.Length)
                        {
                            payload = new byte[size];
                            payload[2] = ErrorCodes[errorIndex];
                            break;
                        }
                    }

                    // Text form: 12 bytes plus four plus two per character. Byte 2 carries the A_2
                    // flag, and WriteString starts at offset 4.
                    size += 4 + text.Length * 2;
                    payload = new byte[size];
                    payload[0] = 6;
                    if (A_2)
                    {
                        payload[2] = 1;
                    }
                    int offset = 4;
                    PacketSerializer.WriteString(payload, ref offset, text);
                    break;
                }
        }

        // Maps styles 0 to 5 onto codes 3, 1, 2, 4, 5 and 6 in byte 1, so style 0 gives 3. Any
        // other style leaves byte 1 as it was.
        switch (A_1)
        {
            case (CellStyle4)0:
                payload[1] = 3;
                break;
            case (CellStyle4)1:
                payload[1] = 1;
                break;
            case (CellStyle4)2:
                payload[1] = 2;
                break;
            case (CellStyle4)3:
                payload[1] = 4;
                break;
            case (CellStyle4)4:
                payload[1] = 5;
                break;
            case (CellStyle4)5:
                payload[1] = 6;
                break;
        }
    }
}
