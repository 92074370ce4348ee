/*
 * Renders one formula function token as text by reading a 16-bit function id and rewriting the
 * shared buffer aybr in place. The positions list works as a stack of start offsets into aybr, one
 * for each operand text already emitted. For each id, ParseFormula either pushes a new operand
 * (AppendConstant), puts text in front of the top operand (WrapLastArgument), or joins the top
 * several operands into one call (FormatFunction, or the PtgInfo lookup for ids that are not
 * listed). Joining inserts commas and the function name at the recorded offsets, then collapses
 * the used entries so that one offset stands for the result. Every entry is an index into aybr, so
 * positions and aybr must always change together.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaParser
{
	/// <summary>
	/// Chooses what StoreResultOffset does to the top of positions once the used operand entries
	/// have been removed.
	/// </summary>
	private enum ResultOffset
	{
		/// <summary>
		/// Leaves positions as the removal left it. In the calls shown, the remaining top entry is
		/// already the first operand's start, which equals the function start, because inserting
		/// text at an offset does not move that offset.
		/// </summary>
		Keep,
		/// <summary>
		/// Overwrites the top entry with the function start; an empty list stays empty.
		/// </summary>
		Replace,
		/// <summary>
		/// Like Replace, but on an empty list the start is pushed instead.
		/// </summary>
		ReplaceOrAdd
	}

	/// <summary>
	/// Reads only two bytes of data; all other state lives in positions and aybr. Each case either
	/// reaches the trailing Append below or returns early. When an operand count check fails, the
	/// method returns before this call has changed aybr or positions.
	/// </summary>
	private void ParseFormula(byte[] data, int offset, ArrayList positions)
	{
		// The same key goes to every RecordTableEnumerator.b call in this method.
		int key = 11;
		// BitConverter reads the two bytes in the machine's byte order and throws if fewer than
		// two bytes remain from offset.
		ushort functionId = BitConverter.ToUInt16(data, offset);
		switch (functionId)
		{
		case 2:
			// Prefix ids: the text is inserted in front of the top operand, whose recorded start
			// stays valid, so the stack depth does not change; at least one operand must be
			// recorded.
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 3:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 10:
			// Operand-free ids: the text becomes a new operand pushed at the current end of aybr.
			AppendConstant(positions, RecordTableEnumerator.b("", key));
			break;
		case 15:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 16:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 17:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 18:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 19:
			AppendConstant(positions, RecordTableEnumerator.b("", key));
			break;
		case 20:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 21:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 22:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 23:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 24:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 25:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 26:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 27:
			// Fixed-arity ids pass argCount, removeFromEnd, removeCount and mode; with fewer than
			// argCount operands the method returns here, skipping the trailing Append and leaving
			// everything unchanged.
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 30:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 31:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 32:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 33:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 34:
			AppendConstant(positions, RecordTableEnumerator.b("", key));
			break;
		case 35:
			AppendConstant(positions, RecordTableEnumerator.b("", key));
			break;
		case 38:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 39:
			// With [.., a, b], RemoveRange at Count-2 drops a and keeps b's out-of-date offset,
			// but Replace then overwrites it with the start, so the result is the same [.., start]
			// as removing from the end.
			if (!FormatFunction(positions, 2, 2, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 40:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 41:
			// With [.., a, b, c], removeFromEnd 3 and removeCount 2 remove a and b and leave c,
			// which Replace sets to the start, so three operands still collapse into one entry.
			if (!FormatFunction(positions, 3, 3, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 42:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 43:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 44:
			// The count check guarantees at least three entries, and two are removed, so
			// ReplaceOrAdd always finds a nonempty list here and acts as Replace.
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.ReplaceOrAdd, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 45:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 47:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 48:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 63:
			AppendConstant(positions, RecordTableEnumerator.b("", key));
			break;
		case 65:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.ReplaceOrAdd, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 66:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 67:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 68:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 69:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 71:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 72:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 73:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 74:
			AppendConstant(positions, RecordTableEnumerator.b("", key));
			break;
		case 75:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 76:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 77:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 83:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 97:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 98:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 99:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 105:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 111:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 112:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 113:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 114:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 117:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 118:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 119:
			// Four-operand form: three commas go in, the last three entries are dropped, and the
			// first operand's entry is set to the start.
			if (!FormatFunction(positions, 4, 3, 3, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 121:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 127:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 128:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 129:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 130:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 131:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 140:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 141:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 142:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 143:
			if (!FormatFunction(positions, 4, 3, 3, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 163:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 164:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 165:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 184:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 189:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 190:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 195:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 196:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 198:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 199:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 212:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 213:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 214:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 215:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 221:
			AppendConstant(positions, RecordTableEnumerator.b("", key));
			break;
		case 229:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 230:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 231:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 232:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 233:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 234:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 235:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 252:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 273:
			if (!FormatFunction(positions, 4, 3, 3, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 274:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 275:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 276:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 277:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 278:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 279:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 280:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 281:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 282:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 283:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 284:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 285:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 286:
			if (!FormatFunction(positions, 4, 3, 3, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 287:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 288:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 289:
			if (!FormatFunction(positions, 4, 3, 3, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 290:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 291:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 292:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 293:
			if (!FormatFunction(positions, 4, 3, 3, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 294:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 295:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 296:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 297:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 298:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 299:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 300:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 301:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 302:
			if (!FormatFunction(positions, 4, 3, 3, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 303:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 304:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 305:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 306:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 307:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 308:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 309:
			if (!FormatFunction(positions, 3, 2, 2, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 310:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 311:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 312:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 313:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 314:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 315:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 316:
			if (!FormatFunction(positions, 4, 3, 3, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 325:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 326:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 327:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 328:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 331:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 332:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 337:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Keep, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 342:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 343:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		case 346:
			if (!FormatFunction(positions, 2, 1, 1, ResultOffset.Replace, RecordTableEnumerator.b("", key)))
				return;
			break;
		case 347:
			WrapLastArgument(positions, RecordTableEnumerator.b("", key));
			break;
		default:
		{
			// Unlisted ids fall back to PtgInfo.ahzc; its ahyj serves as the operand count and its
			// ahyh is placed before the b text in the inserted name.
			PtgInfo info = PtgInfo.ahzc((int)functionId);
			// A null lookup or too few operands ends the call with no change and no trailing
			// Append.
			if (info == null || positions.Count < info.ahyj)
				return;
			int start = InsertFunctionName(positions, info.ahyj, info.ahyh + RecordTableEnumerator.b("", key));
			// Drops the entries of every used operand except the first; with ahyj of 1 nothing is
			// removed and the single entry is only replaced.
			if (info.ahyj > 1)
				positions.RemoveRange(positions.Count - info.ahyj + 1, info.ahyj - 1);
			// Always Replace here, so the top entry becomes the point where the name was inserted.
			StoreResultOffset(positions, ResultOffset.Replace, start);
			break;
		}
		}
		// Reached only by handled ids, so each rendered function gets this text appended at the
		// end of aybr, after its operands.
		aybr.Append(RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Puts name in front of the top operand's text. The stack stays as it is, because the operand,
	/// now prefixed, still begins at the same offset. positions must hold at least one entry.
	/// </summary>
	private void WrapLastArgument(ArrayList positions, string name)
	{
		// ArrayList holds boxed ints, hence the cast; each entry is an offset into aybr.
		int start = (int)positions[positions.Count - 1];
		aybr.Insert(start, name);
	}

	/// <summary>
	/// Starts a new operand that consists only of name.
	/// </summary>
	private void AppendConstant(ArrayList positions, string name)
	{
		// Length is recorded before the Append, so the new entry points at the first character of
		// name.
		positions.Add(aybr.Length);
		aybr.Append(name);
	}

	/// <summary>
	/// Collapses the top argCount operands into one function call. Example: aybr holds xy,
	/// positions is [0, 1], argCount 2, removeFromEnd 1, removeCount 1, mode Replace. A comma goes
	/// in at 1 giving x,y, then name goes in at 0. The entry 1 is removed and the top entry is set
	/// to 0. Returns false, changing nothing, when fewer than argCount entries exist.
	/// </summary>
	private bool FormatFunction(ArrayList positions, int argCount, int removeFromEnd, int removeCount, ResultOffset mode, string name)
	{
		if (positions.Count < argCount)
		{
			return false;
		}
		int start = InsertFunctionName(positions, argCount, name);
		// Removal comes after the inserts because the removed offsets are needed to place the
		// commas. After the inserts those offsets are out of date anyway, since the inserted name
		// shifted the text they pointed at.
		positions.RemoveRange(positions.Count - removeFromEnd, removeCount);
		// The mode decides whether the remaining top entry is overwritten with the start.
		StoreResultOffset(positions, mode, start);
		return true;
	}

	/// <summary>
	/// Inserts a comma before each of the last argCount - 1 operands, then name before the first,
	/// and returns that first operand's offset; needs at least argCount entries.
	/// </summary>
	private int InsertFunctionName(ArrayList positions, int argCount, string name)
	{
		// Goes from the top of the stack downward, from higher offsets to lower, so each insert
		// only shifts text beyond the offsets still to be used. Going upward would move the later
		// operands' starts before their commas were placed.
		for (int i = 1; i < argCount; i++)
		{
			aybr.Insert((int)positions[positions.Count - i], ',');
		}
		// The commas went in at later operands' offsets, so this entry is unaffected as long as
		// offsets grow toward the top of the stack. Inserting name here also leaves the returned
		// value at the start of the whole call.
		int start = (int)positions[positions.Count - argCount];
		aybr.Insert(start, name);
		return start;
	}

	/// <summary>
	/// Applies the mode to the top of positions after FormatFunction or the fallback path has
	/// removed the used entries.
	/// </summary>
	private static void StoreResultOffset(ArrayList positions, ResultOffset mode, int start)
	{
		// Keep relies on the remaining top entry already being the start.
		if (mode == ResultOffset.Keep)
		{
			return;
		}
		// The top entry is overwritten in place, so the stack depth stays as the removal left it.
		if (positions.Count > 0)
		{
			positions[positions.Count - 1] = start;
		}
		else if (mode == ResultOffset.ReplaceOrAdd)
		{
			// Only ReplaceOrAdd pushes the start when nothing is left to overwrite.
			positions.Add(start);
		}
	}
}
