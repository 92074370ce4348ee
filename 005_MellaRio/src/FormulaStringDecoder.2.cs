/*
 * Rebuilds the text of a function call from a binary formula record by editing the shared text
 * buffer amje in place. The caller must already have written each argument's text into amje and
 * pushed the position where each argument starts onto argumentPositions, with the last argument on
 * top. WriteFormulaTokens places commas between those arguments and puts the function's name text
 * at the start of the first one. It then collapses their position entries into one and appends
 * closing text, so the finished call can serve as an argument of an enclosing call.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaStringDecoder
{
    /// <summary>
    /// Reads the argument count from data[offset] and the function index from the two bytes after
    /// it. Every path uses insertAt as an absolute character index into amje, so the entries in
    /// argumentPositions must still match the buffer's current contents when this runs.
    /// </summary>
    private void WriteFormulaTokens(byte[] data, int offset, ArrayList argumentPositions)
    {
        // This same key is passed to every RecordTableEnumerator.b call below.
        int key = 5;
        // BitConverter reads the two bytes at offset + 1 and offset + 2 in the machine's byte
        // order, so data must hold at least offset + 3 bytes.
        ushort functionIndex = BitConverter.ToUInt16(data, offset + 1);
        if (functionIndex == 255)
        {
            // Index 255 hands the whole record, with the same buffer and positions, to
            // ReorderUnionTokens and returns at once, so none of the comma, name or position steps
            // below run for it.
            ReorderUnionTokens(data, offset, argumentPositions);
            return;
        }

        int insertAt;
        // Commas go in from the last argument backward, and each insert shifts only the text after
        // it, so the earlier start positions stay valid. For example, with three arguments and
        // positions 10, 14 and 20 on top, a comma goes in at 20 and then at 14, while 10 is
        // untouched.
        for (int argument = 1; argument < data[offset]; argument++)
        {
            // The entry counted argument places down from the top is the start of that argument,
            // and the comma is inserted just before it.
            insertAt = (int)argumentPositions[argumentPositions.Count - argument];
            amje.Insert(insertAt, ',');
        }

        // With three arguments and five stored positions this gives index 2, the start of the
        // first argument. With zero arguments it equals Count, which leads to the else branch.
        int firstArgument = argumentPositions.Count - data[offset];
        if (firstArgument < argumentPositions.Count)
        {
            insertAt = (int)argumentPositions[firstArgument];
        }
        else
        {
            // A call with no arguments has no stored start, so the name goes at the current end of
            // amje, and that position is pushed as the new entry for the call.
            insertAt = amje.Length;
            argumentPositions.Add(insertAt);
        }

        // The listed indices and the default branch differ in what they insert at insertAt. Each
        // listed index inserts only the text returned by RecordTableEnumerator.b, while the
        // default branch puts the akor text of a looked-up token in front of that text.
        switch (functionIndex)
        {
            case 0:
                // Inserting at insertAt puts the name text in front of all argument text. The
                // stored position for that spot now marks where the whole call begins.
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 1:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 4:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 5:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 6:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 7:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 8:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 9:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 11:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 12:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 13:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 14:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 28:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 29:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 36:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 37:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 46:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 49:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 50:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 51:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 52:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 56:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 57:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 59:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 62:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 64:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 70:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 78:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 82:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 100:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 101:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 102:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 109:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 115:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 116:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 120:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 124:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 125:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 144:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 148:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 169:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 183:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 193:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 194:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 197:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 204:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 216:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 219:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 220:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 227:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 228:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 269:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 270:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 272:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 317:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 318:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 319:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 320:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 321:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 322:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 323:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 324:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 329:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 330:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 336:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 344:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 345:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 354:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 358:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 359:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 361:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 363:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 364:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 366:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            case 367:
                amje.Insert(insertAt, RecordTableEnumerator.b("", key));
                break;
            default:
                // Indices that match no case are looked up through FormulaToken2.akpm, which may
                // return null.
                FormulaToken2 token = FormulaToken2.akpm((int)functionIndex);
                if (token == null)
                {
                    // Returning here skips the commas' matching cleanup. The argument positions
                    // stay on the list and no closing text is appended.
                    return;
                }
                // The token's akor text comes first, followed by the decoded text, both inserted
                // ahead of the first argument.
                amje.Insert(insertAt, token.akor + RecordTableEnumerator.b("", key));
                break;
        }

        // With n arguments, the top n − 1 entries are removed and the first argument's entry
        // stays. For example, with positions 10, 14 and 20, only 10 remains, now marking the start
        // of the whole call. Calls with zero or one argument change no entries here.
        if (data[offset] - 1 > 0)
        {
            argumentPositions.RemoveRange(argumentPositions.Count - data[offset] + 1, data[offset] - 1);
        }
        // The closing text goes at the very end of amje. This assumes the last argument's text
        // ends the buffer, which holds because the arguments were written before this call.
        amje.Append(RecordTableEnumerator.b("", key));
    }
}
