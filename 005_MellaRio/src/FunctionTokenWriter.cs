/*
 * Fills a 9-byte buffer for record type 3. The context id goes in bytes 0–3 and the source's index
 * from the hashtable in bytes 4–7. Byte 8 is a code chosen by comparing the function name against
 * strings from RecordTableEnumerator.Decode.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class FunctionTokenWriter : BaseRecord
{
    internal FunctionTokenWriter()
    {
    }

    internal void WriteToken(EvaluationContext context, Hashtable indexes)
    {
        this.RecordType = 3;
        this.Buffer = new byte[9];
        Array.Copy(BitConverter.GetBytes(context.Id), 0, this.Buffer, 0, 4);
        // The indexes table must contain context.Source. A missing key returns null, and the
        // unboxing cast then throws.
        int index = (int)indexes[context.Source];
        Array.Copy(BitConverter.GetBytes(index), 0, this.Buffer, 4, 4);
        string name = context.FunctionName;
        if (name == null)
        {
            // A null name leaves byte 8 at zero.
            return;
        }
        // The first matching comparison wins. A name matching none leaves byte 8 at zero.
        if (name == RecordTableEnumerator.Decode("", 10))
        {
            this.Buffer[8] = 0;
        }
        else if (name == RecordTableEnumerator.Decode("", 10))
        {
            this.Buffer[8] = 7;
        }
        else if (name == RecordTableEnumerator.Decode("", 10))
        {
            this.Buffer[8] = 15;
        }
        else if (name == RecordTableEnumerator.Decode("", 10))
        {
            this.Buffer[8] = 23;
        }
        else if (name == RecordTableEnumerator.Decode("", 10))
        {
            this.Buffer[8] = 29;
        }
        else if (name == RecordTableEnumerator.Decode("", 10))
        {
            this.Buffer[8] = 36;
        }
        else if (name == RecordTableEnumerator.Decode("", 10))
        {
            this.Buffer[8] = 42;
        }
    }
}
