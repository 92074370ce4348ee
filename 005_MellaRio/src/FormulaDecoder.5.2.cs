/*
 * Turns a two-byte function identifier read from formula bytes into text in the shared `buffer`,
 * combining operand texts that were already written. The `positions` ArrayList works as a stack:
 * each entry is the `buffer` offset where one pending operand starts, and the last entry is the
 * most recent operand. `AppendNullary` pushes a new operand, `InsertUnary` puts text in front of
 * the top operand, and `InsertFunction` merges the top N operands into one, placing commas between
 * them and collapsing their N entries into a single entry. Identifiers the switch does not list
 * are looked up with `FormulaToken3.akob` in `InsertTableFunction`, which supplies both the text
 * and the argument count. If there are too few operands or the identifier is unknown,
 * `AppendFunction` returns and leaves `buffer` and `positions` as they were.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder
{
    /// <summary>
    /// Reads the identifier at `offset` and passes the text from `RecordTableEnumerator.b`,
    /// together with the `positions` stack, to one helper. Unary cases rewrite the top operand,
    /// nullary cases push a new operand, and function cases merge a fixed number of operands. When
    /// a merging helper returns false, the method returns at once and nothing more is written.
    /// Otherwise one more piece of text is appended after the switch.
    /// </summary>
    private void AppendFunction(byte[] data, int offset, ArrayList positions)
    {
        // The same key value, 15, is passed to every `RecordTableEnumerator.b` call in this method
        // and forwarded to `InsertTableFunction`, so changing it affects all text this method
        // produces.
        int stringKey = 15;
        // `BitConverter` reads the two bytes at `offset` and `offset+1` in the machine's byte
        // order. It throws if fewer than two bytes remain from `offset` to the end of `data`, and
        // nothing here catches that.
        ushort functionId = BitConverter.ToUInt16(data, offset);
        // The case labels are sparse. Any identifier without its own label, for example 4 through
        // 9, goes to the default branch and is looked up in the `FormulaToken3` table instead.
        switch (functionId)
        {
            // Unary path: the text is inserted at the start of the most recent operand, so the
            // number of operands on the stack does not change. `InsertUnary` has no failure
            // result, so with an empty stack its index lookup throws instead of returning.
            case 2:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 3:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            // Nullary path, also used by cases 19, 34, 35, 63, 74 and 221: a new operand is pushed
            // at the current end of `buffer` and no existing operand is used.
            case 10:
                AppendNullary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 15:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 16:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 17:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 18:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 19:
                AppendNullary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 20:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 21:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 22:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 23:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 24:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 25:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 26:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 27:
                // Two-argument path: the top two operands become one. A false result means the
                // stack held fewer than two entries; the method then exits before the trailing
                // append, with `buffer` and `positions` unchanged.
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 30:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 31:
                // Three-argument path. With operands "A", "B", "C" at offsets 0, 1, 2, commas go
                // in at 2 and then at 1, giving "A,B,C". The text is then inserted at 0, and the
                // stack shrinks from three entries to one.
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 32:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 33:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 34:
                AppendNullary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 35:
                AppendNullary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 38:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 39:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 40:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 41:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 42:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 43:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 44:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 45:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 47:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 48:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 63:
                AppendNullary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 65:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 66:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 67:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 68:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 69:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 71:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 72:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 73:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 74:
                AppendNullary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 75:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 76:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 77:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 83:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 97:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 98:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 99:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 105:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 111:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 112:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 113:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 114:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 117:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 118:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 119:
                // Four-argument path: it needs at least four stack entries, and it adds three
                // commas before the text is placed in front of the deepest of the four operands.
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 4)) return;
                break;
            case 121:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 126:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 127:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 128:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 129:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 130:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 131:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 140:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 141:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 142:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 143:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 4)) return;
                break;
            case 163:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 164:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 165:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 184:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 189:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 190:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 195:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 196:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 198:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 199:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 212:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 213:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 214:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 215:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 221:
                AppendNullary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 229:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 230:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 231:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 232:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 233:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 234:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 235:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 252:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 273:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 4)) return;
                break;
            case 274:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 275:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 276:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 277:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 278:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 279:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 280:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 281:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 282:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 283:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 284:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 285:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 286:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 4)) return;
                break;
            case 287:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 288:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 289:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 4)) return;
                break;
            case 290:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 291:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 292:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 293:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 4)) return;
                break;
            case 294:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 295:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 296:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 297:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 298:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 299:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 300:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 301:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 302:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 4)) return;
                break;
            case 303:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 304:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 305:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 306:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 307:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 308:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 309:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 3)) return;
                break;
            case 310:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 311:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 312:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 313:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 314:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 315:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 316:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 4)) return;
                break;
            case 325:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 326:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 327:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 328:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 331:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 332:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 337:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 342:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 343:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 346:
                if (!InsertFunction(positions, RecordTableEnumerator.b("", stringKey), 2)) return;
                break;
            case 347:
                InsertUnary(positions, RecordTableEnumerator.b("", stringKey));
                break;
            case 351:
                // The text comes first here, then the count, then `positions`. No result is
                // checked, so the trailing append after the switch always runs for identifiers 351
                // and 352.
                WriteFunctionArguments(RecordTableEnumerator.b("", stringKey), 3, positions);
                break;
            case 352:
                WriteFunctionArguments(RecordTableEnumerator.b("", stringKey), 1, positions);
                break;
            default:
                // The table lookup fails both for an identifier the table does not have and for
                // too few operands. Either way the method returns without writing anything.
                if (!InsertTableFunction(functionId, positions, stringKey)) return;
                break;
        }
        // Reached only when the chosen case finished, because every failed merge returns before
        // this point. The text goes at the very end of `buffer`, after whatever the case wrote,
        // and no `positions` entry is added or changed, so it stays part of the current top
        // operand.
        buffer.Append(RecordTableEnumerator.b("", stringKey));
    }

    /// <summary>
    /// The current length is recorded before appending, so the new entry points at the first
    /// character of `name`. Appending first would leave the entry pointing past the text.
    /// </summary>
    private void AppendNullary(ArrayList positions, string name)
    {
        positions.Add(buffer.Length);
        buffer.Append(name);
    }

    /// <summary>
    /// The top entry still marks the start of the now longer operand, because the insertion happens
    /// exactly at that offset. Entries below it have smaller or equal offsets and are not shifted,
    /// so `positions` needs no update.
    /// </summary>
    private void InsertUnary(ArrayList positions, string name)
    {
        int start = (int)positions[positions.Count - 1];
        buffer.Insert(start, name);
    }

    /// <summary>
    /// Merges the top `argumentCount` operands into one expression that begins with `name`.
    /// Example: `buffer` "AB" with `positions` [0,1] and a count of 2 becomes "A,B", then "NA,B"
    /// when `name` is "N", and `positions` becomes [0]. A count of 1 just puts `name` in front of
    /// the top operand.
    /// </summary>
    private bool InsertFunction(ArrayList positions, string name, int argumentCount)
    {
        // With too few operands the method returns before touching anything. Callers rely on this
        // to abandon the identifier without leaving partial text behind.
        if (positions.Count < argumentCount)
        {
            return false;
        }
        // The loop runs from the top entry downward, so each comma is inserted at a higher offset
        // than the entries still to be used, and those deeper offsets stay correct. Going
        // bottom-up would shift the offsets of the operands above. The loop adds `argumentCount -
        // 1` commas.
        for (int i = 1; i < argumentCount; i++)
        {
            int argumentStart = (int)positions[positions.Count - i];
            buffer.Insert(argumentStart, ',');
        }
        // This is the start of the deepest argument. Inserting `name` here shifts all later text,
        // but the entries for the later arguments are discarded in the next step, so none of them
        // go stale.
        int start = (int)positions[positions.Count - argumentCount];
        buffer.Insert(start, name);
        if (argumentCount > 1)
        {
            // Removes the entries of every argument except the first, leaving the first argument's
            // entry on top. This is skipped for a single argument, where there is nothing to
            // remove.
            positions.RemoveRange(positions.Count - argumentCount + 1, argumentCount - 1);
        }
        // The surviving top entry is given the offset where `name` was inserted, so the merged
        // expression counts as a single operand starting there for later calls.
        positions[positions.Count - 1] = start;
        return true;
    }

    /// <summary>
    /// Looks up the identifier with `FormulaToken3.akob`. A null token makes this return false,
    /// which tells `AppendFunction` to stop without writing. For a found token, the text is
    /// `token.akng` followed by the `b` text for the same key, and `token.akni` is the argument
    /// count.
    /// </summary>
    private bool InsertTableFunction(ushort functionId, ArrayList positions, int stringKey)
    {
        FormulaToken3 token = FormulaToken3.akob((int)functionId);
        if (token == null)
        {
            return false;
        }
        // The same operand rules as `InsertFunction` apply: if `token.akni` exceeds the number of
        // stack entries, this returns false and `buffer` is left unchanged.
        return InsertFunction(positions, token.akng + RecordTableEnumerator.b("", stringKey), token.akni);
    }
}
