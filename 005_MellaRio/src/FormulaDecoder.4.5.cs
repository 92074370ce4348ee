/*
 * Rebuilds one function call in the shared text buffer from an encoded record: a count byte at
 * offset followed by a two-byte function index. The operands are expected to be written into
 * buffer already, with each operand's start offset pushed onto positions. The method inserts
 * commas between the newest operands and inserts the text chosen for the function index in front
 * of the first one. It then merges their offsets into one slot and appends text at the end of
 * buffer. Index 255 goes to InsertRangeSeparators instead, so positions works as a stack that must
 * stay in step with buffer across calls.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder
{
    /// <summary>
    /// Needs data to hold at least three bytes from offset. When the count byte is nonzero,
    /// positions must also hold at least that many entries, or the list indexing below throws. A
    /// failed lookup in the default branch returns after the commas are inserted but before
    /// positions is trimmed or anything is appended.
    /// </summary>
    private void WriteRecord(byte[] data, int offset, ArrayList positions)
    {
        // stringKey is the same value for every RecordTableEnumerator.b call in this method.
        int stringKey = 11;
        // BitConverter reads the bytes at offset + 1 and offset + 2 in the machine's byte order,
        // so on little-endian hosts the byte at offset + 1 is the low byte.
        ushort functionIndex = BitConverter.ToUInt16(data, offset + 1);
        if (functionIndex == 255)
        {
            // Index 255 skips all the comma, text and positions handling below, and
            // InsertRangeSeparators receives the same three arguments for this record.
            InsertRangeSeparators(data, offset, positions);
            return;
        }

        int position = 0;
        // With count n this inserts n - 1 commas, one in front of each operand except the first.
        // Argument 1 uses the newest slot, argument 2 the one before it, and so on. When the
        // recorded offsets ascend, working backward means each insertion lands after the offsets
        // still to be used, so they are not shifted.
        for (int argument = 1; argument < data[offset]; argument++)
        {
            position = (int)positions[positions.Count - argument];
            buffer.Insert(position, ',');
        }

        // startIndex is the stack slot of the first operand. Example: count 3 with positions [a,
        // b, p1, p2, p3] gives startIndex 2, so the function text goes in at p1 after commas went
        // in at p3 and then p2.
        int startIndex = positions.Count - data[offset];
        // A count of zero makes startIndex equal Count. With no operands the text is placed at the
        // current end of buffer, and that offset is pushed so the call takes one stack slot as an
        // operand would.
        if (startIndex >= positions.Count)
        {
            position = buffer.Length;
            positions.Add((object)position);
        }
        else
        {
            // With operands, the call starts where its first operand starts, so that slot's offset
            // is reused.
            position = (int)positions[startIndex];
        }

        // Every listed index inserts the result of RecordTableEnumerator.b with the same
        // arguments, and any other index falls to the default branch.
        switch (functionIndex)
        {
            case 0:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 1:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 4:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 5:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 6:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 7:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 8:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 9:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 11:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 12:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 13:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 14:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 28:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 29:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 36:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 37:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 46:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 49:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 50:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 51:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 52:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 56:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 57:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 58:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 59:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 62:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 64:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 70:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 78:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 82:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 100:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 101:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 102:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 109:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 115:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 116:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 120:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 124:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 125:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 144:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 148:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 167:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 168:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 169:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 183:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 193:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 194:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 197:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 204:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 216:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 219:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 220:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 227:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 228:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 269:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 270:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 272:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 317:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 318:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 319:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 320:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 321:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 322:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 323:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 324:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 329:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 330:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 336:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 344:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 345:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 354:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 358:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 359:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 361:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 363:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 364:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 366:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            case 367:
                buffer.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;
            default:
                {
                    // Indexes not listed are resolved through FormulaToken3.akob, and its akng
                    // value is placed in front of the same RecordTableEnumerator.b result.
                    FormulaToken3 token = FormulaToken3.akob((int)functionIndex);
                    if (token == null)
                    {
                        // On a null result the method leaves without trimming or appending, so
                        // buffer keeps the commas already inserted and positions keeps every
                        // operand slot.
                        return;
                    }
                    buffer.Insert(position, token.akng + RecordTableEnumerator.b("", stringKey));
                    break;
                }
        }

        // Only counts of 2 or more have extra slots to drop. For 0 or 1 the stack already holds
        // exactly one slot for the call.
        if (data[offset] - 1 > 0)
        {
            // Removes the slots of every operand after the first, leaving the first operand's
            // offset to stand for the whole call. Continuing the example, Count 5 and count 3
            // remove 2 entries from index 3, leaving [a, b, p1]. The insertions moved p2 and p3
            // but they are discarded, and p1 still marks the start because the text went in at p1
            // itself.
            positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
        }
        // Appended at the end of buffer after the last operand, whatever the function index. It is
        // reached only when the function text was written, so a failed lookup adds nothing here.
        buffer.Append(RecordTableEnumerator.b("", stringKey));
    }
}
