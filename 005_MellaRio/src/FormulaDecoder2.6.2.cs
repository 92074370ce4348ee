/*
 * Rewrites the shared text buffer formulaText one 16-bit code at a time. An ArrayList of boxed int
 * offsets works as a stack, with each entry marking where one pending operand's text begins.
 * AppendFormulaTokens2 reads the code and then does one of three things: it appends new text as a
 * fresh operand with PushOperandText, puts text in front of the top operand with
 * InsertAtLastOperand, or merges the top N operands into one with InsertFunctionCall and then pops
 * entries, usually followed by ReplaceLastPosition. Codes without a case of their own go through a
 * BorderRenderer2.ahvc lookup. Each handled code also appends one more string at the end, but an
 * unknown code or a stack too short for the merge returns early and changes neither the buffer nor
 * the stack. The helpers rely on the entries being in ascending offset order, which
 * PushOperandText and the reductions here preserve, so text can be inserted without recomputing
 * the offsets below the insertion point.
 */
using System;
using System.Collections;

internal partial class FormulaDecoder2 {
    /// <summary>
    /// Decodes one code at data[offset] and applies its edit to formulaText and positions. The
    /// caller owns positions and must pass the same list on every call so that operand starts carry
    /// over from one code to the next. The prefix cases check no count, so an empty list reaches
    /// InsertAtLastOperand, whose indexer throws.
    /// </summary>
    private void AppendFormulaTokens2(byte[] data, int offset, ArrayList positions) {
        // The same key goes into every RecordTableEnumerator.b call below, including the trailing
        // append after the switch.
        int key = 16;
        // BitConverter reads the two bytes in the machine's byte order. offset must leave at least
        // two bytes in data, or an ArgumentException or ArgumentOutOfRangeException is thrown
        // before anything is changed.
        ushort token = BitConverter.ToUInt16(data, offset);
        // Holds the offset returned by InsertFunctionCall, which is where the merged call's text
        // now begins.
        int start;
        // The cases come in a few shapes: push, prefix, N-argument merge with one of several pop
        // patterns, or a WriteSeparatedList call. Only a case that ends in break reaches the
        // trailing append, so every early return leaves the text without it.
        switch (token) {
        case 2:
            // Prefix shape: the text goes in at the top operand's start, so it becomes the head of
            // that operand and the stack depth stays the same. With formulaText "AB" and positions
            // [0, 1], the text is inserted at offset 1 between A and B, and the top entry 1 now
            // marks the prefix.
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 3:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 10:
            // Push shape: the text is appended as a brand-new operand at the end of formulaText,
            // so the depth grows by one. With a buffer of length 3 and positions [0, 2], the new
            // entry is 3.
            PushOperandText(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 15:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 16:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 17:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 18:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 19:
            PushOperandText(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 20:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 21:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 22:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 23:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 24:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 25:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 26:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 27:
            // Each merge case checks the depth first. Returning here skips the trailing append and
            // leaves formulaText and positions exactly as they were.
            if (positions.Count < 2) {
                return;
            }
            // Two-argument merge. With formulaText "AB" and positions [0, 1], a comma goes in at
            // 1, giving "A,B". The name text F then goes in at 0, giving "FA,B", and start is 0.
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            // Popping the second argument's entry leaves the first argument's entry on top. That
            // entry already equals start, because the name went in at exactly that offset.
            positions.RemoveAt(positions.Count - 1);
            // Writes start over the top entry so the merged call counts as one operand. In this
            // pop pattern it rewrites the value that is already there.
            ReplaceLastPosition(positions, start);
            break;
        case 30:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 31:
            if (positions.Count < 3) {
                return;
            }
            // Three-argument merge whose return value is not kept. With positions [0, 1, 2] over
            // "ABC", commas go in at 2 and then at 1, giving "A,B,C", and the name text goes in at
            // 0.
            InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            // Dropping the top two entries leaves [0]. That is the first argument's start and also
            // where the call text now begins, so no ReplaceLastPosition follows.
            positions.RemoveRange(positions.Count - 2, 2);
            break;
        case 32:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 33:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 34:
            PushOperandText(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 35:
            PushOperandText(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 38:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 39:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            // This pop differs: it removes the entry below the top, which belongs to the first
            // argument, and keeps the second argument's stale entry. From [0, 1] it leaves [1].
            // Offset 1 now points inside the merged text, just after the name, so
            // ReplaceLastPosition is what brings it back to 0.
            positions.RemoveRange(positions.Count - 2, 1);
            ReplaceLastPosition(positions, start);
            break;
        case 40:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            // Removes the two lower argument entries and keeps the third's. From [0, 1, 2] this
            // leaves [2], which after the inserts points into the middle of the call text until
            // ReplaceLastPosition sets it to start.
            positions.RemoveRange(positions.Count - 3, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 41:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 3, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 42:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 3, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 43:
            if (positions.Count < 3) {
                return;
            }
            InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 2, 2);
            break;
        case 44:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            // Drops the top two entries, keeping the first argument's entry. The lines that follow
            // then write start over the top entry inline instead of calling ReplaceLastPosition.
            positions.RemoveRange(positions.Count - 2, 2);
            if (positions.Count <= 0) {
                positions.Add(start);
            } else {
                positions[positions.Count - 1] = start;
            }
            break;
        case 45:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 3, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 47:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 3, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 48:
            if (positions.Count < 2) {
                return;
            }
            // Same two-argument reduction as for code 27. The second argument's entry is stale
            // after the comma and name inserts shifted its text, so that is the entry popped.
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 63:
            PushOperandText(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 65:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 2, 2);
            if (positions.Count <= 0) {
                positions.Add(start);
            } else {
                positions[positions.Count - 1] = start;
            }
            break;
        case 66:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 3, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 67:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 68:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 69:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 71:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 72:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 73:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 74:
            PushOperandText(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 75:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 76:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 77:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 83:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 97:
            if (positions.Count < 2) {
                return;
            }
            // The comma goes in before the name because it sits at the higher offset. The name's
            // later insert at the lower offset then shifts the comma along with the second
            // argument, rather than moving the spot where the comma belongs.
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 98:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 99:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 105:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 111:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 112:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 113:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 114:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 117:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 118:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 119:
            if (positions.Count < 4) {
                return;
            }
            // Four-argument merge. From positions [0, 1, 2, 3] over "ABCD", commas go in at 3, 2
            // and 1 in that order, giving "A,B,C,D", and then the name text goes in at 0.
            start = InsertFunctionCall(positions, 4, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            // Removing the top three entries leaves [0], the first argument's start, before it is
            // rewritten with the same value.
            positions.RemoveRange(positions.Count - 3, 3);
            ReplaceLastPosition(positions, start);
            break;
        case 121:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 126:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 127:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 128:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 129:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 130:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 131:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 140:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 141:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 142:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            // Three arguments, but only the top two entries are popped. The survivor is the first
            // argument's entry, so ReplaceLastPosition rewrites it with the value it already
            // holds.
            positions.RemoveRange(positions.Count - 2, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 143:
            if (positions.Count < 4) {
                return;
            }
            start = InsertFunctionCall(positions, 4, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 3, 3);
            ReplaceLastPosition(positions, start);
            break;
        case 163:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 164:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 165:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 184:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 189:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 3, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 190:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 195:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 3, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 196:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 3, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 198:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 199:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 3, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 212:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 213:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 214:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 215:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 221:
            PushOperandText(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 229:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 230:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 231:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 232:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 233:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 234:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 235:
            // Same pop pattern as code 40: the two lower argument entries go, and the top entry's
            // stale offset is replaced with start.
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 3, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 252:
            if (positions.Count < 2) {
                return;
            }
            // start is not captured here. After one entry is popped, the top is the first
            // argument's start, which equals the offset InsertFunctionCall returned.
            InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            break;
        case 273:
            if (positions.Count < 4) {
                return;
            }
            start = InsertFunctionCall(positions, 4, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 3, 3);
            ReplaceLastPosition(positions, start);
            break;
        case 274:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 275:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 276:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 277:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 2, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 278:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 2, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 279:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 280:
            if (positions.Count < 3) {
                return;
            }
            InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 2, 2);
            break;
        case 281:
            if (positions.Count < 3) {
                return;
            }
            InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 2, 2);
            break;
        case 282:
            if (positions.Count < 3) {
                return;
            }
            InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 2, 2);
            break;
        case 283:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 284:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 285:
            if (positions.Count < 2) {
                return;
            }
            InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            break;
        case 286:
            if (positions.Count < 4) {
                return;
            }
            // Four arguments and no replace. Popping three entries leaves the first argument's
            // entry, which is already the call's start.
            InsertFunctionCall(positions, 4, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 3, 3);
            break;
        case 287:
            if (positions.Count < 3) {
                return;
            }
            InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 2, 2);
            break;
        case 288:
            if (positions.Count < 2) {
                return;
            }
            InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            break;
        case 289:
            if (positions.Count < 4) {
                return;
            }
            InsertFunctionCall(positions, 4, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 3, 3);
            break;
        case 290:
            if (positions.Count < 3) {
                return;
            }
            InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 2, 2);
            break;
        case 291:
            if (positions.Count < 3) {
                return;
            }
            InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 2, 2);
            break;
        case 292:
            if (positions.Count < 3) {
                return;
            }
            InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 2, 2);
            break;
        case 293:
            if (positions.Count < 4) {
                return;
            }
            InsertFunctionCall(positions, 4, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 3, 3);
            break;
        case 294:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 295:
            if (positions.Count < 3) {
                return;
            }
            // Three-argument merge that pops the top two. ReplaceLastPosition here repeats the
            // first argument's own start.
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 2, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 296:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 297:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 2, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 298:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 299:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 300:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 2, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 301:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 2, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 302:
            if (positions.Count < 4) {
                return;
            }
            start = InsertFunctionCall(positions, 4, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 3, 3);
            ReplaceLastPosition(positions, start);
            break;
        case 303:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 304:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 305:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 306:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 307:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 308:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 309:
            if (positions.Count < 3) {
                return;
            }
            start = InsertFunctionCall(positions, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 2, 2);
            ReplaceLastPosition(positions, start);
            break;
        case 310:
            if (positions.Count < 2) {
                return;
            }
            InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            break;
        case 311:
            if (positions.Count < 2) {
                return;
            }
            InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            break;
        case 312:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 313:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 314:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 315:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 316:
            if (positions.Count < 4) {
                return;
            }
            start = InsertFunctionCall(positions, 4, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveRange(positions.Count - 3, 3);
            ReplaceLastPosition(positions, start);
            break;
        case 325:
            if (positions.Count < 2) {
                return;
            }
            InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            break;
        case 326:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 327:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 328:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 331:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 332:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 337:
            if (positions.Count < 2) {
                return;
            }
            InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            break;
        case 342:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 343:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 346:
            if (positions.Count < 2) {
                return;
            }
            start = InsertFunctionCall(positions, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            positions.RemoveAt(positions.Count - 1);
            ReplaceLastPosition(positions, start);
            break;
        case 347:
            InsertAtLastOperand(positions, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            break;
        case 351:
            // Hands the b result, the count 3 and the stack to WriteSeparatedList. Whatever it
            // changes in positions or formulaText happens before the trailing append.
            WriteSeparatedList(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3, positions);
            break;
        case 352:
            // Same call with a count of 1.
            WriteSeparatedList(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1, positions);
            break;
        default:
            // Codes with no case of their own are looked up by their int value through
            // BorderRenderer2.ahvc.
            BorderRenderer2 function = BorderRenderer2.ahvc((int)token);
            // A null result means the code is not handled. Returning here skips the trailing
            // append and leaves the stack untouched.
            if (function == null) {
                return;
            }
            // ahuj serves as the argument count for the merge below, so the stack must hold at
            // least that many entries.
            if (positions.Count < function.ahuj) {
                return;
            }
            // The inserted name text is ahuh followed by the b result. With ahuj of 1, no comma is
            // inserted and the name simply prefixes the top operand.
            start = InsertFunctionCall(positions, function.ahuj, function.ahuh + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            if (function.ahuj > 1) {
                // Pops all but the lowest of the ahuj argument entries. With ahuj 3 and positions
                // [4, 7, 9, 12], removal starts at index 4 - 3 + 1 = 2 and drops 2 entries,
                // leaving [4, 7]. The 7 is the first argument's start.
                positions.RemoveRange(positions.Count - function.ahuj + 1, function.ahuj - 1);
            }
            // Writes start over the top entry. For this pop pattern it equals the value already
            // there, and with ahuj of 1 the single argument's entry is likewise unchanged.
            ReplaceLastPosition(positions, start);
            break;
        }
        // Every case that ends in break reaches this append, so the pushed or merged text is
        // followed by this second b result. Because the appended text lies after the top operand's
        // start, it becomes part of that operand.
        formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    }

    /// <summary>
    /// Prefix helper that puts text at the start of the top operand. Entries below the top sit at
    /// lower offsets and are not moved by the insert, and the top entry now points at the inserted
    /// text, so the stack stays valid without any update.
    /// </summary>
    private void InsertAtLastOperand(ArrayList positions, string text) {
        // Needs at least one entry, or the ArrayList indexer throws ArgumentOutOfRangeException.
        // An entry that is not a boxed int makes the cast throw InvalidCastException.
        int start = (int)positions[positions.Count - 1];
        formulaText.Insert(start, text);
    }

    /// <summary>
    /// Push helper. The current length is recorded before the append, so the new entry marks the
    /// first character of the appended text. With a buffer of length 6, the entry is 6 and the
    /// buffer grows by the text length.
    /// </summary>
    private void PushOperandText(ArrayList positions, string text) {
        positions.Add((object)formulaText.Length);
        formulaText.Append(text);
    }

    /// <summary>
    /// Merges the top argumentCount operands into one call. It inserts a comma before each argument
    /// except the first, then the name text before the first, and returns the first argument's
    /// start, where the name now begins. positions itself is not changed, so entries above the
    /// first argument are stale afterwards and each caller pops them. argumentCount must not exceed
    /// positions.Count, and every caller checks this first. With a count of 1 there are no commas
    /// and only the name is inserted.
    /// </summary>
    private int InsertFunctionCall(ArrayList positions, int argumentCount, string name) {
        int start;
        // Works from the top of the stack downward, so the commas go in at the highest offsets
        // first. Each later insert at a lower offset then shifts the earlier commas along with
        // their text, so the lower stored offsets stay correct. Going bottom-up on "ABC" would put
        // the second comma at stale offset 2 and produce "A,,BC".
        for (int i = 1; i < argumentCount; i++) {
            start = (int)positions[positions.Count - i];
            formulaText.Insert(start, ',');
        }
        // The bottom argument's offset has not moved, since every comma went in above it, so the
        // name lands right before the first argument.
        start = (int)positions[positions.Count - argumentCount];
        formulaText.Insert(start, name);
        return start;
    }

    /// <summary>
    /// Sets the top entry to start, which marks the merged call as a single operand. An empty list
    /// is left as it is.
    /// </summary>
    private static void ReplaceLastPosition(ArrayList positions, int start) {
        if (positions.Count > 0) {
            positions[positions.Count - 1] = (object)start;
        }
    }
}
