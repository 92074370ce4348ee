/*
 * Decodes one entry of a byte stream into text by editing the shared text jyf and the shared list
 * positions, whose boxed ints are offsets into jyf and are used as a stack. An entry's first byte
 * is a count and the next two bytes are an id. For a count of n, the top n positions are joined
 * with commas, text chosen by the id is inserted at the lowest of them, and closing text is
 * appended, so the stack shrinks by n minus one. An id of 255 goes to ᜂ instead. Callers must keep
 * positions in step with jyf between calls, because every stored index points into jyf's current
 * text.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᰰ
{
    /// <summary>
    /// The result is only the edits to jyf and positions. offset must leave room for three bytes in
    /// data, or the reads throw.
    /// </summary>
    private void ᜁ(byte[] data, int offset, ArrayList positions)
    {
        // Reads bytes offset + 1 and offset + 2 as one ushort in the machine's byte order, so on a
        // little-endian machine the bytes 0x05 0x01 give 261.
        ushort id = BitConverter.ToUInt16(data, offset + 1);
        if (id == 255)
        {
            // ᜂ gets the same three arguments, and this method returns before touching jyf or
            // positions, so the count byte is not read on this path.
            ᜂ(data, offset, positions);
            return;
        }

        int temp = 0;
        // Inserts count minus one commas, at each top entry except the group's lowest one, working
        // back from the list's end. If those indices rise toward the end, inserting at the later
        // ones first keeps the earlier ones valid. A count of 0 or 1 inserts none. A count larger
        // than positions.Count drives an index below zero, and ArrayList throws
        // ArgumentOutOfRangeException here or at the lookup of start.
        for (int count = 1; count < data[offset]; count++)
        {
            temp = (int) positions[positions.Count - count];
            jyf.Insert(temp, ',');
        }

        // With count 3 and positions [0, 5, 9, 14], the loop puts commas at 14 and then at 9, and
        // start is 4 - 3 = 1. The text goes in at index 5, and the removal below drops 9 and 14,
        // leaving [0, 5].
        int start = positions.Count - data[offset];
        // Because the count is a byte, only a count of 0 reaches this branch. The text then starts
        // at jyf's current end, and that index is pushed, so the stack grows by one, which matches
        // collapsing count minus one = -1 entries.
        if (start >= positions.Count)
        {
            temp = jyf.Length;
            positions.Add((object) temp);
        }
        else
        {
            // For a count of 1 or more, the group's lowest entry marks where the text is inserted,
            // and it stays in the list to stand for the whole group afterward.
            temp = (int) positions[start];
        }

        // Every id listed below inserts the same text, the value of RecordTableEnumerator.b for
        // identical arguments. Only ids not listed go through the lookup in the default branch.
        switch (id)
        {
            case 0:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 1:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 4:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 5:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 6:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 7:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 8:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 9:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 11:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 12:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 13:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 14:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 28:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 29:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 36:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 37:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 46:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 49:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 50:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 51:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 52:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 56:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 57:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 58:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 59:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 62:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 64:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 70:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 78:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 82:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 100:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 101:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 102:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 109:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 115:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 116:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 120:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 124:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 125:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 144:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 148:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 167:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 168:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 169:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 183:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 193:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 194:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 197:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 204:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 216:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 219:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 220:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 227:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 228:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 269:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 270:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 272:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 317:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 318:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 319:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 320:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 321:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 322:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 323:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 324:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 329:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 330:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 336:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 344:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 345:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 354:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 358:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 359:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 361:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 363:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 364:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 366:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            case 367:
                jyf.Insert(temp, RecordTableEnumerator.b("‰", 12));
                break;
            default:
                // The id is widened to int before the lookup, so any value from 0 to 65535 other
                // than the listed ones and 255 can reach sprᷗ.ᜁ.
                sprᷗ function = sprᷗ.ᜁ((int) id);
                // On a null result the method returns early. Commas from the loop stay in jyf, no
                // positions are removed and no closing text is appended. For a count of 0, the
                // index pushed above also stays in positions.
                if (function == null)
                    return;
                // The looked-up object's qub text goes first, followed by the same text the listed
                // ids insert.
                jyf.Insert(temp, function.qub + RecordTableEnumerator.b("‰", 12));
                break;
        }

        // Drops the count minus one entries above start. The insert at temp shifted the text they
        // pointed to, so they would be stale. The entry at start is kept because the inserted text
        // begins there. A count of 0 or 1 removes nothing.
        if (data[offset] - 1 > 0)
            positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
        // Appends at jyf's end rather than at a stored index, so the closing text follows
        // everything from temp onward, commas included.
        jyf.Append(RecordTableEnumerator.b("‰", 12));
    }
}
