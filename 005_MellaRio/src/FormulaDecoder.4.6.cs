internal partial class FormulaDecoder {
    /// <summary>
    /// Rewrites the shared output buffer for one function-call token at data[offset]: a count byte
    /// followed by a two-byte function index. positions is a stack of offsets into output, one per
    /// operand whose text is already written. The method joins the top argumentCount operands with
    /// commas, puts the function text in front of the first, collapses their entries into one, and
    /// appends the string from RecordTableEnumerator.b to the end. positions must hold at least
    /// argumentCount entries, or the indexing throws ArgumentOutOfRangeException.
    /// </summary>
    private void AppendFormulaText(byte[] data, int offset, System.Collections.ArrayList positions) {
        // BitConverter reads the two bytes after the count byte in the platform's byte order, so
        // data must hold at least three bytes from offset.
        ushort functionIndex = System.BitConverter.ToUInt16(data, offset + 1);
        // Index 255 goes wholly to InsertRangeSeparators; none of the comma, name or position
        // handling below runs for it.
        if (functionIndex == 255) {
            InsertRangeSeparators(data, offset, positions);
            return;
        }

        // The count is one unsigned byte, so it ranges from 0 to 255; a count of 0 takes the
        // branch below that pushes a new entry.
        int argumentCount = data[offset];
        // Commas are inserted from the last operand backwards, because each Insert shifts only
        // text at or after its own offset, so the smaller offsets still to be used stay correct.
        // For three operands at offsets 4, 9 and 12, commas go in at 12 and then 9, and none goes
        // before the first operand. The stored offsets of the later operands become stale, but
        // they are removed before the method ends.
        for (int i = 1; i < argumentCount; i++) {
            int separatorAt = (int)positions[positions.Count - i];
            // The comma lands at the start of that operand's text, between it and the operand
            // before it.
            output.Insert(separatorAt, ',');
        }

        // start indexes the entry of this call's first operand; with five entries and
        // argumentCount 3 it is 2.
        int start = positions.Count - argumentCount;
        int insertAt;
        // Only argumentCount 0 makes start equal Count. The call then has no operand text, so its
        // text begins at the current end of output, and a new entry is pushed to stand for the
        // call.
        if (start >= positions.Count) {
            insertAt = output.Length;
            positions.Add(insertAt);
        } else {
            // The function text goes in front of the first operand, and therefore in front of all
            // the arguments joined above. Insert shifts the operands right, but this entry needs
            // no update because it should then point at the inserted text's first character.
            insertAt = (int)positions[start];
        }

        // Each listed index inserts the string that RecordTableEnumerator.b returns for these same
        // arguments. Every index not listed falls to the default lookup.
        switch (functionIndex) {
        case 0:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 1:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 4:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 5:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 6:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 7:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 8:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 9:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 11:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 12:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 13:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 14:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 28:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 29:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 36:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 37:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 46:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 49:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 50:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 51:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 52:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 56:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 57:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 58:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 59:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 62:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 64:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 70:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 78:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 82:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 100:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 101:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 102:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 109:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 115:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 116:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 120:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 124:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 125:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 144:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 148:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 167:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 168:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 169:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 183:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 193:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 194:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 197:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 204:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 216:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 219:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 220:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 227:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 228:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 269:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 270:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 272:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 317:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 318:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 319:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 320:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 321:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 322:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 323:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 324:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 329:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 330:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 336:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 344:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 345:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 354:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 358:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 359:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 361:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 363:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 364:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 366:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        case 367:
            output.Insert(insertAt, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        default:
            // For an unlisted index, the FormulaValue that ajlz returns supplies its ajle text,
            // which is placed before the string from b.
            FormulaValue value = FormulaValue.ajlz(functionIndex);
            // On null the method returns early. Commas already inserted stay in output, positions
            // keeps all argumentCount entries, and nothing is appended, so the caller is left with
            // a partly rewritten call.
            if (value == null) {
                return;
            }
            output.Insert(insertAt, value.ajle + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            break;
        }

        // All operand entries but the first are removed. That first entry, still at insertAt, now
        // marks where the whole call starts, so an enclosing call can count it as a single
        // operand. With five entries and argumentCount 3, RemoveRange(3, 2) drops the last two
        // entries and keeps index 2.
        if (argumentCount - 1 > 0) {
            positions.RemoveRange(positions.Count - argumentCount + 1, argumentCount - 1);
        }
        // This append runs after every listed index and every non-null lookup. It goes at the end
        // of output rather than at insertAt, so it follows the last argument.
        output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
    }
}
