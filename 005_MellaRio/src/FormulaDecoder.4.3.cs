/*
 * Rebuilds the text of a function call in a formula decoded from bytes by editing the shared
 * output builder around operand texts that are already written. ParseTokens reads an argument
 * count and a function id from the data. It puts ';' between the operand texts, inserts the
 * function's text at the first operand's start and appends text at the end. The positions list
 * holds start offsets into output, and the method folds the used operands into one entry so the
 * whole call then counts as one operand. Id 255 goes to ApplyFunctionArguments instead.
 */
using System;
using System.Collections;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

partial class FormulaDecoder
{
    /// <summary>
    /// Text built so far for the formula; the offsets stored in positions index into it, so any
    /// insert before a stored offset shifts the text that offset points to.
    /// </summary>
    private StringBuilder output;

    /// <summary>
    /// Expects data[offset] to hold the argument count and the next two bytes to hold the function
    /// id; positions must already hold one start offset per operand, in ascending order.
    /// </summary>
    private void ParseTokens(byte[] data, int offset, ArrayList positions)
    {
        // Read in the machine's byte order through BitConverter, so offset + 2 must still be
        // inside data.
        ushort functionId = BitConverter.ToUInt16(data, offset + 1);
        // Id 255 bypasses all handling below, including the separator inserts and the positions
        // cleanup.
        if (functionId == 255)
        {
            ApplyFunctionArguments(data, offset, positions);
            return;
        }

        // Argument count, 0 to 255, taken from the single byte at offset.
        int argumentCount = data[offset];
        int position = 0;
        // Runs argumentCount - 1 times, from the last operand's start back to the second's, so
        // each ';' lands before a later operand. Inserting at the higher offset first keeps the
        // lower offsets still to be used valid. Example: starts [.., 10, 14, 20] with three
        // arguments put ';' at 20, then at 14.
        for (int count = 1; count < argumentCount; count++)
        {
            position = (int)positions[positions.Count - count];
            output.Insert(position, ';');
        }

        // For a count of 0 the index equals Count, so the call has no operand to anchor to and
        // starts at the current end of output. Any other count picks the first argument's start.
        int index = positions.Count - argumentCount;
        if (index >= positions.Count)
        {
            // The new offset is added so that the call still leaves exactly one entry for itself
            // on positions.
            position = output.Length;
            positions.Add(position);
        }
        else
        {
            position = (int)positions[index];
        }

        // Each listed id inserts the same string at the call's start without a lookup; any other
        // id is looked up in EmptyRefs.
        switch (functionId)
        {
            case 0: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 1: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 4: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 5: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 6: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 7: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 8: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 9: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 11: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 12: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 13: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 14: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 28: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 29: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 36: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 37: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 46: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 49: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 50: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 51: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 52: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 56: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 57: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 59: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 62: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 64: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 70: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 78: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 82: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 100: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 101: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 102: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 109: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 115: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 116: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 120: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 124: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 125: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 144: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 148: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 169: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 183: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 193: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 194: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 197: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 204: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 216: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 219: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 220: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 227: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 228: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 269: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 270: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 272: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 317: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 318: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 319: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 320: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 321: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 322: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 323: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 324: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 329: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 330: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 336: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 344: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 345: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 354: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 358: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 359: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 361: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 363: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 364: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 366: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            case 367: output.Insert(position, RecordTableEnumerator.b("", 15)); break;
            default:
                // Entries found by ajln add their ajks text in front of the same string the listed
                // ids insert.
                EmptyRefs entry = EmptyRefs.ajln(functionId);
                // On no entry the method returns at once: separators already inserted stay,
                // positions keeps every operand entry and nothing is appended.
                if (entry == null)
                {
                    return;
                }
                output.Insert(position, entry.ajks + RecordTableEnumerator.b("", 15));
                break;
        }

        // Keeps only the first argument's entry, which now marks the start of the whole call.
        // Example: Count 5 and count 3 remove 2 entries from index 3, leaving index 2. Counts of 0
        // or 1 remove nothing.
        if (data[offset] - 1 > 0)
        {
            positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
        }
        // Text added after the last operand, so the call's text covers everything from its stored
        // start to the end of output.
        output.Append(RecordTableEnumerator.b("", 15));
    }
}
