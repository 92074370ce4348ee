/*
 * Turns a sequence of formula tokens into text, using positions as a stack of offsets into the
 * shared formulaText builder, one entry per pending operand. ParseFormulaTokens reads a 16-bit id
 * and mostly chooses one of three ways to place a string from RecordTableEnumerator.b: PushText
 * starts a new operand at the end of the text, InsertAtLastArgument puts text in front of the
 * newest operand, and JoinArguments merges the newest operands into one. Ids not listed are looked
 * up through FormulaToken2.akpm, and two ids go to InsertTextAt instead. Calls must come in
 * operand order, because each one relies on the offsets that earlier calls left on the stack.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder
{
	#region Record converter

	/// <summary>
	/// Handles one token per call; data and offset locate its id, and positions is the operand
	/// stack that persists between calls together with formulaText. The method returns nothing, so
	/// when it exits early (too few operands, or an id with no table entry) the caller cannot tell;
	/// the only trace is that the closing append at the end is skipped.
	/// </summary>
	private void ParseFormulaTokens(byte[] data, int offset, ArrayList positions)
	{
		// Every call to RecordTableEnumerator.b in this method passes this same value, so changing
		// it changes every string the method produces.
		int sizeint = 12;
		// Only the two bytes at offset and offset+1 are read, in the machine's byte order; an
		// offset closer than two bytes to the end of data throws before anything on the stack or
		// in formulaText changes.
		ushort tokenId = BitConverter.ToUInt16(data, offset);

		// Each case is one of three patterns: InsertAtLastArgument adds a prefix without changing
		// the stack depth, PushText adds one operand, and JoinArguments with a count n merges the
		// top n operands into one. The strings themselves come from RecordTableEnumerator.b and
		// are not shown here.
		switch (tokenId)
		{
			case 2:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 3:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 10:
				// This id pushes a new operand instead of prefixing one, so a later
				// InsertAtLastArgument or JoinArguments will find it at the top of the stack.
				PushText(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 15:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 16:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 17:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 18:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 19:
				PushText(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 20:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 21:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 22:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 23:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 24:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 25:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 26:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 27:
				// A false result means the stack held fewer than two operands; returning here
				// leaves formulaText and positions untouched and also skips the append at the end
				// of the method.
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 30:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 31:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 32:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 33:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 34:
				PushText(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 35:
				PushText(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 38:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 39:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 40:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 41:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 42:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 43:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 44:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 45:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 47:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 48:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 63:
				PushText(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 65:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 66:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 67:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 68:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 69:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 71:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 72:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 73:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 74:
				PushText(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 75:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 76:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 77:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 83:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 97:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 98:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 99:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 105:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 111:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 112:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 113:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 114:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 117:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 118:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 119:
				// The four-operand merges need four stack entries; with three or fewer, the whole
				// token is dropped silently through the early return.
				if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 121:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 126:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 127:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 128:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 129:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 130:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 131:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 140:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 141:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 142:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 143:
				if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 163:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 164:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 165:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 184:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 189:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 190:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 195:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 196:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 198:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 199:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 212:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 213:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 214:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 215:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 221:
				PushText(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 229:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 230:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 231:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 232:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 233:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 234:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 235:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 252:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 273:
				if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 274:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 275:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 276:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 277:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 278:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 279:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 280:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 281:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 282:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 283:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 284:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 285:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 286:
				if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 287:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 288:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 289:
				if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 290:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 291:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 292:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 293:
				if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 294:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 295:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 296:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 297:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 298:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 299:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 300:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 301:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 302:
				if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 303:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 304:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 305:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 306:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 307:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 308:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 309:
				if (!JoinArguments(positions, 3, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 310:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 311:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 312:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 313:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 314:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 315:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 316:
				if (!JoinArguments(positions, 4, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 325:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 326:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 327:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 328:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 331:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 332:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 337:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 342:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 343:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 346:
				if (!JoinArguments(positions, 2, RecordTableEnumerator.b("", sizeint)))
					return;
				break;
			case 347:
				InsertAtLastArgument(positions, RecordTableEnumerator.b("", sizeint));
				break;
			case 351:
				// Unlike the other helpers, InsertTextAt takes the text first, then a number, then
				// the stack. The numbers 3 and 1 are passed to it as they stand.
				InsertTextAt(RecordTableEnumerator.b("", sizeint), 3, positions);
				break;
			case 352:
				InsertTextAt(RecordTableEnumerator.b("", sizeint), 1, positions);
				break;
			default:
				{
					// functions not handled above come from the shared function table
					FormulaToken2 token = FormulaToken2.akpm((int)tokenId);
					// An id the table does not know stops processing of this token with nothing
					// written.
					if (token == null)
						return;
					if (!JoinArguments(positions, token.akot, token.akor + RecordTableEnumerator.b("", sizeint)))
						return;
				}
				break;
		}

		// Runs after every case that completes, including the default one, so each successfully
		// handled token ends by appending one more b string after everything already in
		// formulaText.
		formulaText.Append(RecordTableEnumerator.b("", sizeint));
	}

	/// <summary>
	/// Puts text in front of the newest operand by inserting at its recorded start offset. The
	/// stack is not adjusted: the top entry still marks the start, which now points at the inserted
	/// text, so the prefix becomes part of that operand. Offsets of operands below are earlier in
	/// the text and do not move.
	/// </summary>
	private void InsertAtLastArgument(ArrayList positions, string text)
	{
		// Requires at least one entry; on an empty ArrayList the index is -1 and the indexer
		// throws ArgumentOutOfRangeException.
		int position = (int)positions[positions.Count - 1];
		formulaText.Insert(position, text);
	}

	/// <summary>
	/// Starts a new operand: its start offset is recorded before the append, so it points at the
	/// first character of text. For example, with formulaText "AB" the entry 2 is pushed and "xy"
	/// then spans offsets 2 and 3.
	/// </summary>
	private void PushText(ArrayList positions, string text)
	{
		// The offset is boxed into the ArrayList, which is why every read elsewhere casts back
		// with (int).
		positions.Add(formulaText.Length);
		formulaText.Append(text);
	}

	// Separates the last arguments with commas, puts the name in front of the first one
	// and leaves a single stack entry pointing at the start of the call.
	private bool JoinArguments(ArrayList positions, int argumentCount, string name)
	{
		// This check guards only the too-few case; nothing is written unless at least
		// argumentCount operands are pending.
		if (positions.Count < argumentCount)
			return false;

		// Commas go in from the newest operand backwards, so every insert happens at or after
		// offsets still to be used, and those smaller offsets stay valid. For example, text "ABC"
		// with entries [0,1,2] and a count of 3: index 1 inserts at 2 giving "AB,C", then index 2
		// inserts at 1 giving "A,B,C". Going forwards would leave the second offset pointing one
		// character too early.
		for (int index = 1; index < argumentCount; index++)
		{
			// Index 1 is the newest operand and index argumentCount-1 is the second of the group,
			// so the first operand never gets a comma in front of it.
			int separator = (int)positions[positions.Count - index];
			formulaText.Insert(separator, ',');
		}

		// The first operand of the group starts before every inserted comma, so its offset is
		// unchanged by the loop above.
		int start = (int)positions[positions.Count - argumentCount];
		// Continuing the example with a name N: "A,B,C" becomes "NA,B,C". The offsets of operands
		// below the group are smaller than start, so they stay correct.
		formulaText.Insert(start, name);

		// Drops the entries of every operand except the first of the group; with a count of 1
		// nothing is removed and no comma is inserted, so only the name is prefixed.
		if (argumentCount > 1)
			positions.RemoveRange(positions.Count - argumentCount + 1, argumentCount - 1);

		// After the removal, the top entry is already the first operand's own offset, so this
		// assignment writes the same value; the resulting single entry covers the whole merged
		// call. In the example the stack ends as [0].
		if (positions.Count > 0)
			positions[positions.Count - 1] = start;

		// True tells ParseFormulaTokens to go on to its closing append; the only false path is the
		// count check at the top.
		return true;
	}

	#endregion
}
