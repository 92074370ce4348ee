/*
 * Rebuilds formula text from a function token. AppendFunction reads a 16-bit function id and
 * treats the list of integers as a stack of offsets into the shared output builder, each marking
 * where a pending operand starts. It then rewrites the operands already written there into one
 * call. Fixed groups of ids handle zero to four operands, with InsertFunction doing the
 * multi-operand cases, while other ids get their operand count and text from FormulaToken4.akor.
 * Operands must already be in output, with their starts pushed, before the id is processed;
 * afterwards the top of the stack marks where the whole call begins.
 */
using System;
using System.Collections;

internal partial class FormulaStringDecoder
{
    private void AppendFunction(byte[] A_0, int A_1, ArrayList A_2)
    {
        // BitConverter reads the two bytes at offset A_1 in the machine's byte order.
        ushort functionId = BitConverter.ToUInt16(A_0, A_1);
        switch (functionId)
        {
            // These ids take no operands. The current end of output is pushed as a new operand
            // start, so an enclosing call sees this call as one argument.
            case 10:
            case 19:
            case 34:
            case 35:
            case 63:
            case 74:
            case 221:
                A_2.Add(output.Length);
                output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(" ", 19));
                break;

            case 2:
            case 3:
            case 15:
            case 16:
            case 17:
            case 18:
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 32:
            case 33:
            case 38:
            case 67:
            case 68:
            case 69:
            case 71:
            case 72:
            case 73:
            case 75:
            case 76:
            case 77:
            case 83:
            case 98:
            case 99:
            case 105:
            case 111:
            case 112:
            case 113:
            case 114:
            case 118:
            case 121:
            case 127:
            case 128:
            case 129:
            case 130:
            case 131:
            case 140:
            case 141:
            case 163:
            case 164:
            case 184:
            case 190:
            case 198:
            case 214:
            case 215:
            case 229:
            case 230:
            case 231:
            case 232:
            case 233:
            case 234:
            case 279:
            case 283:
            case 284:
            case 294:
            case 296:
            case 298:
            case 342:
            case 343:
            case 347:
                // One-operand ids put the call text in front of the top operand. The stack stays
                // as it is because that start now marks the call's beginning, so at least one
                // position must be recorded.
                int position = (int)A_2[A_2.Count - 1];
                output.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(" ", 19));
                break;

            case 27:
            case 30:
            case 39:
            case 48:
            case 97:
            case 117:
            case 165:
            case 212:
            case 213:
            case 252:
            case 274:
            case 275:
            case 276:
            case 285:
            case 288:
            case 299:
            case 303:
            case 304:
            case 305:
            case 306:
            case 307:
            case 308:
            case 310:
            case 311:
            case 312:
            case 313:
            case 314:
            case 315:
            case 325:
            case 326:
            case 327:
            case 328:
            case 331:
            case 332:
            case 337:
            case 346:
                // A false result means fewer than two operands are recorded. Output is left as it
                // was, and the trailing append at the end is skipped.
                if (!InsertFunction(A_2, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(" ", 19)))
                    return;
                break;

            case 31:
            case 40:
            case 41:
            case 42:
            case 43:
            case 44:
            case 45:
            case 47:
            case 65:
            case 66:
            case 142:
            case 189:
            case 195:
            case 196:
            case 199:
            case 235:
            case 277:
            case 278:
            case 280:
            case 281:
            case 282:
            case 287:
            case 290:
            case 291:
            case 292:
            case 295:
            case 297:
            case 300:
            case 301:
            case 309:
                if (!InsertFunction(A_2, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(" ", 19)))
                    return;
                break;

            case 119:
            case 143:
            case 273:
            case 286:
            case 289:
            case 293:
            case 302:
            case 316:
                if (!InsertFunction(A_2, 4, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(" ", 19)))
                    return;
                break;

            default:
                // Ids outside the listed groups are looked up here. An unknown id, or fewer
                // recorded operands than the token's akny, returns with output untouched.
                FormulaToken4 token = FormulaToken4.akor((int)functionId);
                if (token == null)
                    return;
                if (A_2.Count < token.akny)
                    return;
                // Separators go in from the last operand backward, so each insert only shifts text
                // after the offsets still to be used.
                for (int index = 1; index < token.akny; index++)
                    output.Insert((int)A_2[A_2.Count - index], ';');
                int start = (int)A_2[A_2.Count - token.akny];
                output.Insert(start, token.aknw + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(" ", 19));
                // Keeps a single entry for the whole call and points it at the call's start.
                if (token.akny > 1)
                    A_2.RemoveRange(A_2.Count - token.akny + 1, token.akny - 1);
                if (A_2.Count > 0)
                    A_2[A_2.Count - 1] = start;
                break;
        }
        // Runs after every handled case but is skipped by each early return.
        output.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(" ", 19));
    }

    /// <summary>
    /// Joins the top argumentCount operands into one call, or returns false and changes nothing if
    /// fewer are recorded. For example, output "ab" with positions [0, 1] and a count of 2 gets ';'
    /// at 1, giving "a;b", then name at 0, and the positions are trimmed to [0].
    /// </summary>
    private bool InsertFunction(ArrayList argumentPositions, int argumentCount, string name)
    {
        if (argumentPositions.Count < argumentCount)
            return false;
        for (int index = 1; index < argumentCount; index++)
            output.Insert((int)argumentPositions[argumentPositions.Count - index], ';');
        int start = (int)argumentPositions[argumentPositions.Count - argumentCount];
        output.Insert(start, name);
        // Drops the starts of all but the first operand, and the remaining entry is then set to
        // the call's start.
        argumentPositions.RemoveRange(argumentPositions.Count - argumentCount + 1, argumentCount - 1);
        if (argumentPositions.Count > 0)
            argumentPositions[argumentPositions.Count - 1] = start;
        return true;
    }
}
