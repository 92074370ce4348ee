/*
 * Rebuilds text in a shared output buffer from one record in a byte array, where the byte at the
 * offset is a count and the next two bytes are a token code. The positions list works as a stack
 * of insertion indices into output, and each call consumes as many entries from its end as the
 * count byte says. Code 255 is passed to AppendTokenRun together with the same list and offset.
 * Every other code writes ';' separators, inserts text for the token at a chosen index, collapses
 * the consumed entries into one and appends closing text to the end of output.
 */
using System;
using System.Collections;
using Spire.Xls.Core.Spreadsheet.Collections;

internal partial class FormulaTokenWriter
{
    /// <summary>
    /// Preconditions: data must hold at least offset + 3 bytes, or BitConverter.ToUInt16 throws.
    /// data[offset] must not exceed positions.Count, or start becomes negative and the ArrayList
    /// indexer throws ArgumentOutOfRangeException. Entries in positions must be boxed ints, because
    /// each one is unboxed with an (int) cast.
    /// </summary>
    private void DecodeTokens(byte[] data, int offset, ArrayList positions)
    {
        // The same key is passed to every RecordTableEnumerator.b call in this method, so changing
        // it here changes all of them together.
        int key = 3;
        // The token is the two bytes after the count byte, read in the machine's byte order, so
        // the count byte is never part of the code.
        ushort token = BitConverter.ToUInt16(data, offset + 1);

        // Code 255 hands the whole record to AppendTokenRun and returns before any separator is
        // written or any entry in positions is changed.
        if (token == 255)
        {
            AppendTokenRun(data, offset, positions);
            return;
        }

        int position;
        // Writes count - 1 separators at the newest count - 1 recorded indices, working from the
        // newest back. With count 3 and positions [0, 5, 9, 14], ';' goes in at 14 and then at 9.
        // When the recorded indices rise, each insert only shifts text after the indices still
        // waiting to be used. Counts of 0 or 1 write no separator.
        for (int index = 1; index < data[offset]; index++)
        {
            position = (int)positions[positions.Count - index];
            output.Insert(position, ';');
        }

        // start is the oldest of the consumed entries. In the example above it is 4 - 3 = 1, which
        // picks index 5. start reaches positions.Count only when the count byte is 0.
        int start = positions.Count - data[offset];
        if (start >= positions.Count)
        {
            // With a count of 0 no entry is consumed. The current end of output becomes the
            // insertion point and is pushed as a new entry, so the token's text lands at the end
            // and its start is recorded for later tokens.
            position = output.Length;
            positions.Add(position);
        }
        else
        {
            // With a count of at least 1, the text goes in front of the first consumed operand.
            // For a count of 1 that is the newest entry.
            position = (int)positions[start];
        }

        // Each listed code inserts the result of RecordTableEnumerator.b with this key at
        // position. Codes that are not listed fall through to the PtgInfo lookup in default.
        switch (token)
        {
            case 0:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 1:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 4:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 5:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 6:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 7:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 8:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 9:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 11:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 12:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 13:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 14:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 28:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 29:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 36:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 37:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 46:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 49:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 50:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 51:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 52:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 56:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 57:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 59:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 62:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 64:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 70:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 78:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 82:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 100:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 101:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 102:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 109:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 115:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 116:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 120:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 124:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 125:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 144:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 148:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 169:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 183:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 193:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 194:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 197:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 204:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 216:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 219:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 220:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 227:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 228:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 269:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 270:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 272:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 317:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 318:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 319:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 320:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 321:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 322:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 323:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 324:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 329:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 330:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 336:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 344:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 345:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 354:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 358:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 359:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 361:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 363:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 364:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 366:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            case 367:
                output.Insert(position, RecordTableEnumerator.b("", key));
                break;
            default:
                // PtgInfo.ahzc is looked up with the token widened to int. A null result returns
                // at once, after any separators have been inserted. In that case positions is not
                // collapsed and nothing is appended to the end of output.
                PtgInfo info = PtgInfo.ahzc((int)token);
                if (info == null)
                {
                    return;
                }
                // info.ahyh is placed directly in front of the text from RecordTableEnumerator.b,
                // and both are inserted as one string at position.
                output.Insert(position, info.ahyh + RecordTableEnumerator.b("", key));
                break;
        }

        // Collapses the consumed entries so that only the oldest one stays, marking where this
        // token's combined text begins. In the example, RemoveRange(4 - 3 + 1, 2) removes the
        // entries for 9 and 14, which leaves [0, 5]. A count of 0 or 1 leaves the list as it is.
        if (data[offset] - 1 > 0)
        {
            positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
        }

        // Every path that reaches this line adds this text at the very end of output, not at
        // position. Early returns from the 255 branch and from a null lookup skip it.
        output.Append(RecordTableEnumerator.b("", key));
    }
}
