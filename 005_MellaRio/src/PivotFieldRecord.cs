/*
 * Builds the binary body of a record tagged 0xc5 from one Cell. The body starts with six 16-bit
 * words: the field's position, function, display format, base field, base item and number format.
 * When CustomName is set, a character-count-prefixed name follows. Otherwise the body ends with
 * the two-byte marker 0xFFFF.
 */
using System;
using System.Text;

internal class PivotFieldRecord : PacketBase {
    internal PivotFieldRecord() {
        this.SetRecordType((short) 0xc5);
    }

    internal void WriteFieldRecord(Cell A_0) {
        // The length is 12 fixed bytes plus either the 2-byte 0xFFFF marker (total 14), or the
        // 2-byte count plus NameValidator's byte length of the name.
        int num2 = 14 + ((A_0.CustomName != null) ? NameValidator.ByteLength(A_0.GetName()) : 0);
        this.SetLength((short) num2);
        this.Data = new byte[(int) this.Length()];
        int startIndex = 0;
        Array.Copy(BitConverter.GetBytes((short) A_0.Field.Position()), 0, this.Data, startIndex, 2);
        Array.Copy(BitConverter.GetBytes((short) ((int) A_0.Function)), 0, this.Data, startIndex + 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort) ((int) A_0.DisplayFormat)), 0, this.Data, startIndex + 4, 2);
        Array.Copy(BitConverter.GetBytes((short) A_0.BaseField), 0, this.Data, startIndex + 6, 2);
        Array.Copy(BitConverter.GetBytes((short) A_0.BaseItem), 0, this.Data, startIndex + 8, 2);
        Array.Copy(BitConverter.GetBytes(A_0.NumberFormat), 0, this.Data, startIndex + 10, 2);
        startIndex += 12;
        if (A_0.CustomName != null) {
            string s = A_0.GetName();
            // The prefix holds the name's character count, not its byte count; the value
            // WriteString returns is what moves the offset past the text.
            Array.Copy(BitConverter.GetBytes((short) s.Length), 0, this.Data, startIndex, 2);
            startIndex += 2;
            startIndex += StringDecoder.WriteString(this.Data, startIndex, s);
        } else {
            this.Data[startIndex++] = 0xff;
            this.Data[startIndex++] = 0xff;
        }
    }
}
