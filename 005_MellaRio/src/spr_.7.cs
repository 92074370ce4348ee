/*
 * Rebuilds text in the jym buffer from a 16-bit code read from a byte array, treating the buffer
 * as a run of operand strings whose start offsets are kept, in order, in the positions list. Each
 * code either appends a new operand and records its start, or wraps the most recent operand by
 * inserting text at its start, or folds the last two to four operands into one comma-separated
 * group with text in front. Unless a code is dropped, a trailing string is then appended. The
 * buffer and list are shared across calls, so operands must be pushed before the codes that
 * consume them.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprᰭ
{
    /// <summary>
    /// Dispatches on the code at offset and edits jym and positions in place; positions behaves
    /// like a stack whose top entry is the start of the last operand. An unknown code, or one whose
    /// operands are not on the list, returns early and leaves both the buffer and the list
    /// untouched.
    /// </summary>
    private void ᜀ(byte[] data, int offset, ArrayList positions)
    {
        // BitConverter reads two bytes in the machine's byte order; a null array, or an offset
        // with fewer than two bytes after it, throws before anything is changed.
        ushort code = BitConverter.ToUInt16(data, offset);
        // Each listed code uses one of three shapes with a fixed argument count.
        switch (code)
        {
            // Wrapping shape: text goes in front of the last operand, and the list keeps the same
            // start offset, so the wrapped result still counts as one operand.
            case 2:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 3:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            // Operand shape: the text starts a fresh operand and grows the list by one, so later
            // codes can consume it.
            case 10:
                AppendOperand(positions, RecordTableEnumerator.b("", 1));
                break;
            case 15:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 16:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 17:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 18:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 19:
                AppendOperand(positions, RecordTableEnumerator.b("", 1));
                break;
            case 20:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 21:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 22:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 23:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 24:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 25:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 26:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 27:
                // Two-operand shape: with fewer than two operands recorded the method returns
                // without appending the trailing string, so the buffer keeps its previous text.
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 30:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 31:
                // Three-operand shape under the same rule: the last three operands become one,
                // which shrinks the list by two.
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 32:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 33:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 34:
                AppendOperand(positions, RecordTableEnumerator.b("", 1));
                break;
            case 35:
                AppendOperand(positions, RecordTableEnumerator.b("", 1));
                break;
            case 38:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 39:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 40:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 41:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 42:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 43:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 44:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 45:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 47:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 48:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 63:
                AppendOperand(positions, RecordTableEnumerator.b("", 1));
                break;
            case 65:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 66:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 67:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 68:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 69:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 71:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 72:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 73:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 74:
                AppendOperand(positions, RecordTableEnumerator.b("", 1));
                break;
            case 75:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 76:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 77:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 83:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 97:
                // Same two-operand merge as above; codes sharing a shape differ only in the
                // strings they write.
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 98:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 99:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 105:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 111:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 112:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 113:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 114:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 117:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 118:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 119:
                // Four-operand shape: the last four operands are merged and the list shrinks by
                // three; with three or fewer recorded, the code is dropped.
                if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", 1))) return;
                break;
            case 121:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 126:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 127:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 128:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 129:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 130:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 131:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 140:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 141:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 142:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 143:
                if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", 1))) return;
                break;
            case 163:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 164:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 165:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 184:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 189:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 190:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 195:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 196:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 198:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 199:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 212:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 213:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 214:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 215:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 221:
                AppendOperand(positions, RecordTableEnumerator.b("", 1));
                break;
            case 229:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 230:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 231:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 232:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 233:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 234:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 235:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 252:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 273:
                if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", 1))) return;
                break;
            case 274:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 275:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 276:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 277:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 278:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 279:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 280:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 281:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 282:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 283:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 284:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 285:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 286:
                if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", 1))) return;
                break;
            case 287:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 288:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 289:
                if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", 1))) return;
                break;
            case 290:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 291:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 292:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 293:
                if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", 1))) return;
                break;
            case 294:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 295:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 296:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 297:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 298:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 299:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 300:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 301:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 302:
                if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", 1))) return;
                break;
            case 303:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 304:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 305:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 306:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 307:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 308:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 309:
                if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", 1))) return;
                break;
            case 310:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 311:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 312:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 313:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 314:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 315:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 316:
                if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", 1))) return;
                break;
            case 325:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 326:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 327:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 328:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 331:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 332:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 337:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 342:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 343:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 346:
                if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", 1))) return;
                break;
            case 347:
                InsertBeforeLast(positions, RecordTableEnumerator.b("", 1));
                break;
            case 351:
                // A string cannot convert to byte[], so this calls the ᜀ overload that takes a
                // string, passing the number 3 and the same list; the trailing append below still
                // runs afterwards.
                this.ᜀ(RecordTableEnumerator.b("", 1), 3, positions);
                break;
            case 352:
                // Same hand-off as above, with the number 1 in place of 3.
                this.ᜀ(RecordTableEnumerator.b("", 1), 1, positions);
                break;
            // Reached by every code without its own case, including 0, 1 and every code above 352.
            default:
                // The lookup result supplies both the argument count and a prefix for the merge
                // below.
                sprᷛ function = sprᷛ.ᜁ((int)code);
                // A null result means the code is unknown here, so nothing is written and the
                // trailing string is skipped.
                if (function == null) return;
                // Merges function.ᜄ operands and puts function.quh directly before the string from
                // RecordTableEnumerator.b, at the start of the first merged operand.
                if (!JoinArguments(positions, function.ᜄ, function.quh + RecordTableEnumerator.b("", 1))) return;
                break;
        }
        // In all three shapes the affected operand is the last one and runs to the end of the
        // buffer, so appending here puts the text right after it. For example, "F(A,B" from a
        // two-operand merge gets its closing text here.
        jym.Append(RecordTableEnumerator.b("", 1));
    }

    /// <summary>
    /// Pushes an operand whose start is the buffer length before the append. For example, with jym
    /// holding "A" and positions [0], appending "B" records 1, giving "AB" and [0,1].
    /// </summary>
    private void AppendOperand(ArrayList positions, string text)
    {
        // Recording the length before appending makes the stored offset point at the operand's
        // first character.
        positions.Add(jym.Length);
        jym.Append(text);
    }

    /// <summary>
    /// Wraps the last operand in place. It needs at least one recorded operand, because an empty
    /// list makes the ArrayList indexer throw ArgumentOutOfRangeException.
    /// </summary>
    private void InsertBeforeLast(ArrayList positions, string text)
    {
        // The cast unboxes the stored offset and throws InvalidCastException if the entry is not a
        // boxed int.
        int start = (int)positions[positions.Count - 1];
        // Inserting at the start shifts the operand right without moving where it begins, so the
        // recorded offset stays valid. For example, "AB" with [0,1] and the text "-" becomes
        // "A-B", and the list is unchanged.
        jym.Insert(start, text);
    }

    /// <summary>
    /// Merges the last count operands into one: commas go between them, text goes in front, and the
    /// list keeps a single entry for the result. Traced with "AB", [0,1], count 2 and text "F(": a
    /// comma at 1 gives "A,B", the prefix at 0 gives "F(A,B", and the list becomes [0]. Returns
    /// false, changing nothing, when too few operands are recorded.
    /// </summary>
    private bool JoinArguments(ArrayList positions, int count, string text)
    {
        // The check comes before any edit, so a failed merge leaves the buffer and the list
        // exactly as they were.
        if (positions.Count < count)
        {
            return false;
        }
        // Runs count - 1 times, once per gap between merged operands; a count of 1 writes no
        // comma.
        for (int i = 1; i < count; i++)
        {
            // Inserts right to left, starting at the last operand. Each insert shifts only the
            // text after it, so the earlier offsets used next still point at the right characters.
            // Going left to right would push each later offset one character off.
            jym.Insert((int)positions[positions.Count - i], ',');
        }
        // The first merged operand's start is read after the commas are in, but it lies before all
        // of them, so it has not moved.
        int start = (int)positions[positions.Count - count];
        // The prefix shifts every merged operand right, but their entries are removed next, so no
        // offsets need updating.
        jym.Insert(start, text);
        if (count > 1)
        {
            // Drops the entries for the second through last merged operands. For example, count 3
            // on [0,2,4] leaves [0], and the surviving entry marks the merged operand's start.
            positions.RemoveRange(positions.Count - count + 1, count - 1);
        }
        if (positions.Count > 0)
        {
            // Writes start into the top entry, which after the removal is the entry start was read
            // from, so the top of the list names the merged operand.
            positions[positions.Count - 1] = start;
        }
        // True tells ᜀ to continue and append the trailing string.
        return true;
    }
}
