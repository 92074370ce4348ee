/*
 * Rebuilds the text of one function call while a formula's token bytes are decoded, working on the
 * shared text buffer alep and on a list holding the buffer position where each pending operand's
 * text begins. AppendFunctionCall reads an argument count byte and a 16-bit function index from
 * the token. It inserts commas between operands already written, inserts text for the function in
 * front of the first operand and appends closing text at the end. It then cuts the operands'
 * position entries down to one, so the finished call counts as a single operand for any call that
 * encloses it. Index 0xff is passed to ApplyFormulaSpacing instead.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder
{
    /// <summary>
    /// Expects data[offset] to hold the argument count and the next two bytes the function index,
    /// and expects argumentPositions to end with one entry per operand of this call, in operand
    /// order; both the buffer and the list are changed in place.
    /// </summary>
    private void AppendFunctionCall(byte[] data, int offset, ArrayList argumentPositions)
    {
        // Passed unchanged with every literal to RecordTableEnumerator.b, both for the text
        // inserted before the operands and for the text appended after them.
        int stringKey = 4;
        // BitConverter uses the host's byte order, so on a little-endian machine the byte at
        // offset + 1 is the low byte of the index.
        ushort functionIndex = BitConverter.ToUInt16(data, offset + 1);
        // This check runs before any comma is inserted or any position entry is touched, so
        // ApplyFormulaSpacing receives the buffer and the list exactly as they arrived.
        if (functionIndex == 0xff)
        {
            ApplyFormulaSpacing(data, offset, argumentPositions);
            return;
        }

        // Runs count - 1 times, taking entries from the last one backward, and puts a comma at the
        // start of every operand except the first. With three operands at positions 2, 5 and 9,
        // commas go in at 9 and then at 5. When later entries hold larger positions, each
        // insertion lands after the positions still to be used and does not shift them.
        for (int argument = 1; argument < data[offset]; argument++)
        {
            int commaPosition = (int) argumentPositions[argumentPositions.Count - argument];
            this.alep.Insert(commaPosition, ',');
        }

        int position;
        // With a count of zero this equals Count, so the else branch runs and the call starts at
        // the current end of the buffer. A count larger than the list makes the index negative,
        // and the ArrayList indexer then throws.
        int firstArgument = argumentPositions.Count - data[offset];
        if (firstArgument < argumentPositions.Count)
        {
            // The function's text goes in front of the first operand, so the call covers all of
            // its operands. Any commas inserted above sit after this position, so it stays valid.
            position = (int) argumentPositions[firstArgument];
        }
        else
        {
            position = this.alep.Length;
            // Records the new call's start, since a call with no operands left no entry that could
            // stand for it after the trimming below.
            argumentPositions.Add(position);
        }

        // Each listed index inserts the text RecordTableEnumerator.b returns for that case's
        // literal and stringKey. Any other index falls through to the lookup in the default
        // branch.
        switch (functionIndex)
        {
            case 0:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 1:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 4:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 5:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 6:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 7:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 8:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 9:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 11:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 12:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 13:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 14:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 28:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 29:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 36:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 37:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 46:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 49:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 50:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 51:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 52:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 56:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 57:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 59:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 62:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 64:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 70:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 78:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 82:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 100:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 101:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 102:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 109:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 115:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 116:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 120:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 124:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 125:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 144:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 148:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 169:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 183:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 193:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 194:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 197:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 204:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 216:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 219:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 220:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 227:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 228:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 269:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 270:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 272:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 317:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 318:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 319:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 320:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 321:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 322:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 323:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 324:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 329:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 330:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 336:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 344:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 345:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 354:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 358:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 359:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 361:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 363:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 364:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 366:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            case 367:
                this.alep.Insert(position, RecordTableEnumerator.b("", stringKey));
                break;

            default:
                // Looks up the token for this index. When none is found the method returns at
                // once: commas inserted above stay in the buffer, but nothing is inserted at the
                // start, no closing text is appended and the position list is not trimmed.
                ParsedToken ptgExp = ParsedToken.ajli(functionIndex);
                if (ptgExp == null)
                {
                    return;
                }
                // The looked-up token's ajkn text comes first, followed by the decoded literal,
                // both placed in front of the first operand.
                this.alep.Insert(position, ptgExp.ajkn + RecordTableEnumerator.b("", stringKey));
                break;
        }

        // With zero or one operand the list already holds exactly one entry for this call, so
        // nothing is removed.
        if (data[offset] - 1 > 0)
        {
            // Removes the entries of every operand after the first. With five entries and three
            // operands, indexes 3 and 4 go and index 2 stays; it now marks where the whole call
            // begins, and an enclosing call will treat it as one operand.
            argumentPositions.RemoveRange(argumentPositions.Count - data[offset] + 1, data[offset] - 1);
        }
        // Appended at the very end of the buffer, after the last operand, so the closing text
        // never shifts any stored position and the earlier insertions need no adjustment.
        this.alep.Append(RecordTableEnumerator.b("", stringKey));
    }
}
