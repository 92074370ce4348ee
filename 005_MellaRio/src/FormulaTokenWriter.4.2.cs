/*
 * Turns one two-byte token read from a byte buffer into formula text, editing the shared output
 * builder with the help of a caller-owned list of recorded output positions. The positions act as
 * a stack: each entry is the output index where one pending operand's text begins.
 * WriteFormulaTokens picks one of three edits per token: it records a new start and appends, it
 * inserts text in front of the newest operand, or it has JoinArguments merge the newest operands
 * into one. The same positions list must be passed on every call so that later tokens see the
 * starts that earlier tokens recorded.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaTokenWriter
{
    /// <summary>
    /// Each call handles exactly one token, and it always finishes with one more append after the
    /// switch unless a branch returned early. The offset is not advanced here, so the caller must
    /// step through the buffer itself. The positions list is changed in place, and it must hold
    /// ascending output indexes for the insert logic below to land text in the right places.
    /// </summary>
    private void WriteFormulaTokens(byte[] data, int offset, ArrayList positions)
    {
        // The same key goes to every RecordTableEnumerator.b call in this method, and every call
        // passes an empty first argument. Only the returned string is used, so nothing here
        // depends on how it is built.
        int key = 1;
        // BitConverter reads the two bytes in the machine's byte order. An offset past the
        // buffer's end throws ArgumentOutOfRangeException, and an offset at the very last byte
        // throws ArgumentException, because at least two bytes are needed.
        ushort token = BitConverter.ToUInt16(data, offset);
        // Cases fall into three shapes. A push records output.Length and then appends. A prefix
        // inserts at the newest recorded start. A join calls JoinArguments with a fixed operand
        // count of 2, 3 or 4. Tokens without a case go to the PtgInfo lookup in default.
        switch (token)
        {
            // Prefix shape: the text goes in at the newest operand's start, so that operand's text
            // moves right and the entry still marks where the combined text begins. For example,
            // with output "abcd" and positions [0, 2], inserting P gives "abPcd", and the entries
            // 0 and 2 stay correct. This needs at least one entry; an empty list makes the index
            // -1, which throws ArgumentOutOfRangeException.
            case 2:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 3:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            // Push shape: the start is recorded before the append, so the new entry points at the
            // first character of the appended text. For example, if output has length 7 and
            // positions is [0, 4], positions becomes [0, 4, 7] and the new text begins at index 7.
            case 10:
                positions.Add(output.Length);
                output.Append(RecordTableEnumerator.b("", key));
                break;
            case 15:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            // Join shape: when there are too few recorded operands, JoinArguments changes nothing
            // and returns false. The method then returns at once, so the trailing append after the
            // switch is skipped and both output and positions are left as they were.
            case 16:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 17:
                // The last argument is false here, unlike most join cases. The operand count of 3
                // means three recorded starts are merged into one entry.
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 18:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 19:
                positions.Add(output.Length);
                output.Append(RecordTableEnumerator.b("", key));
                break;
            case 20:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 21:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 22:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 23:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 24:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 25:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 26:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 27:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 30:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 31:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 32:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 33:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 34:
                positions.Add(output.Length);
                output.Append(RecordTableEnumerator.b("", key));
                break;
            case 35:
                positions.Add(output.Length);
                output.Append(RecordTableEnumerator.b("", key));
                break;
            case 38:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 39:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 40:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 41:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 42:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 43:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 44:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 45:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 47:
                // This join takes four operands, so positions must hold at least four entries.
                // Otherwise the method returns with nothing written, not even the trailing append.
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 48:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 63:
                positions.Add(output.Length);
                output.Append(RecordTableEnumerator.b("", key));
                break;
            case 65:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 66:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 67:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 68:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 69:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 71:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 72:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 73:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 74:
                positions.Add(output.Length);
                output.Append(RecordTableEnumerator.b("", key));
                break;
            case 75:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 76:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 77:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 83:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 97:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 98:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 99:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 105:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 111:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 112:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 113:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 114:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 117:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 118:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 119:
                if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 121:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 127:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 128:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 129:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 130:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 131:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 140:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 141:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 142:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 143:
                if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 163:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 164:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 165:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 184:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 189:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 190:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 195:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 196:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 198:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 199:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 212:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 213:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 214:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            // Four-operand join with false as the last argument. Like every join, it leaves one
            // entry in positions, at the start of the first merged operand.
            case 215:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 221:
                positions.Add(output.Length);
                output.Append(RecordTableEnumerator.b("", key));
                break;
            case 229:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 230:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 231:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 232:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 233:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 234:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 235:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 252:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 273:
                if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 274:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 275:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 276:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 277:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 278:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 279:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            // Two-operand join. With positions [0, 3] it inserts one separator at 3, puts the name
            // text at 0, and positions ends as [0].
            case 280:
                // Final explicit case, a prefix insert; every case after it goes through the
                // PtgInfo lookup in default.
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 281:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 282:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 283:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 284:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 285:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 286:
                if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 287:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 288:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 289:
                if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 290:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 291:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 292:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 293:
                if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 294:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 295:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 296:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 297:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 298:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 299:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 300:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 301:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 302:
                if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 303:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 304:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 305:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 306:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 307:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 308:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 309:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 310:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 311:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 312:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 313:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 314:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 315:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 316:
                if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 325:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 326:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 327:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 328:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 331:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 332:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 337:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), false))
                    return;
                break;
            case 342:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 343:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            case 346:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", key), true))
                    return;
                break;
            case 347:
                output.Insert((int)positions[positions.Count - 1], RecordTableEnumerator.b("", key));
                break;
            default:
                // For tokens without their own case, PtgInfo.ahzc is asked for details of the
                // token.
                PtgInfo info = PtgInfo.ahzc(token);
                // A null lookup result ends the call with no output at all, so unknown tokens
                // leave both output and positions unchanged.
                if (info == null)
                    return;
                // The operand count comes from info.ahyj, and the inserted name text is info.ahyh
                // joined to the decoded string. Like the fixed joins, it gives up without changes
                // when fewer positions exist than that count.
                if (!JoinArguments(positions, info.ahyj, info.ahyh + RecordTableEnumerator.b("", key), true))
                    return;
                break;
        }
        // This text is appended after every token that got past its branch. No position is
        // recorded for it, so it becomes part of the newest operand's span, and a later prefix
        // insert or join treats it as part of that operand.
        output.Append(RecordTableEnumerator.b("", key));
    }

    /// <summary>
    /// Merges the last argumentCount recorded operands into one expression. It puts ';' between
    /// them and the name text before the first, then shrinks positions so that one entry covers the
    /// whole merged text. It returns false, with nothing changed, when there are too few entries.
    /// </summary>
    private bool JoinArguments(ArrayList positions, int argumentCount, string name, bool keepPosition)
    {
        // The check runs before any edit, so a false result always means output and positions are
        // exactly as they were on entry. For example, with positions [5] and argumentCount 2, it
        // returns false.
        if (positions.Count < argumentCount)
            return false;
        // Separators go in from the newest start down to the oldest, so each insert sits to the
        // right of the ones still to come and does not move them. For example, with output
        // "aabbcc", positions [0, 2, 4] and a count of 3, ';' goes in at 4 and then at 2, giving
        // "aa;bb;cc". Going in ascending order would shift the later index and misplace the second
        // ';'. With a count of 1 the loop does not run.
        for (int i = 1; i < argumentCount; i++)
            output.Insert((int)positions[positions.Count - i], ';');
        // The oldest of the merged operands keeps its start, and no insert so far landed at or
        // before it, so this index is still correct.
        int start = (int)positions[positions.Count - argumentCount];
        // Continuing the example, inserting the name "F" at 0 gives "Faa;bb;cc". The name goes in
        // last so that it does not move the separator positions used above.
        output.Insert(start, name);
        // This removes the entries of every merged operand except the first. For the example,
        // RemoveRange(1, 2) turns [0, 2, 4] into [0]. With a count of 1 the range is empty and
        // positions does not change.
        positions.RemoveRange(positions.Count - argumentCount + 1, argumentCount - 1);
        // After the removal, the newest entry is the first merged operand's own entry, so this
        // assignment writes the start it already holds.
        if (keepPosition && positions.Count > 0)
            positions[positions.Count - 1] = start;
        // The merged expression now counts as a single operand, so a later prefix or join treats
        // it as one unit.
        return true;
    }
}
