/*
 * Turns one encoded function-call token into formula text by editing the shared `builder` and the
 * `positions` list, which holds builder offsets where pending operands start. The method reads an
 * argument count and a function index from `data`, and index 255 is handed to CollapseOperandGroup
 * instead. Otherwise it puts commas between the last operands, inserts text from
 * RecordTableEnumerator.b in front of the first of those operands, and appends text after them.
 * Afterwards it merges their position entries into one, so the whole call then counts as a single
 * operand for later tokens.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

partial class FormulaDecoder
{
	/// <summary>
	/// The byte at `offset` is the argument count and the two bytes after it are the function
	/// index. `positions` must already hold at least `argumentCount` entries, because the ArrayList
	/// indexer throws on a negative index.
	/// </summary>
	private void DecodeFormula(byte[] data, int offset, ArrayList positions)
	{
		// Every RecordTableEnumerator.b call in this method passes this same key with the same
		// literal.
		int key = 4;
		// BitConverter reads these two bytes in the machine's byte order.
		ushort functionIndex = BitConverter.ToUInt16(data, offset + 1);
		// Index 255 skips all the comma and position handling below, so CollapseOperandGroup alone
		// decides how `builder` and `positions` change.
		if (functionIndex == 255)
		{
			CollapseOperandGroup(data, offset, positions);
			return;
		}

		// The comma loop runs from c = 1, so `argumentCount` operands get `argumentCount - 1`
		// separators, and a count of 0 or 1 adds none.
		int argumentCount = data[offset];
		// Commas go in starting from the newest operand and working back. Each insert only shifts
		// text after its own offset, so the smaller offsets used in later passes stay accurate.
		// Going the other way would leave every later offset one character too low.
		for (int c = 1; c < argumentCount; c++)
		{
			int separator = (int)positions[positions.Count - c];
			builder.Insert(separator, ',');
		}

		int position;
		// This picks the start of the first argument. For three operands "A1", "B2" and "C3" at
		// positions [0, 2, 4], the loop gives "A1,B2,C3", the index is 0 and the position is 0.
		int index = positions.Count - argumentCount;
		// The else branch is only reached when `argumentCount` is 0, which makes the index equal
		// to Count. The call then starts at the current end of `builder`, and that offset is
		// recorded as a new operand start.
		if (index < positions.Count)
		{
			position = (int)positions[index];
		}
		else
		{
			position = builder.Length;
			positions.Add(position);
		}

		// Every listed index inserts the same RecordTableEnumerator.b result at `position`. Only
		// indices that are not listed go through the FormulaToken4 lookup.
		switch (functionIndex)
		{
			case 0:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 1:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 4:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 5:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 6:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 7:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 8:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 9:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 11:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 12:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 13:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 14:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 28:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 29:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 36:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 37:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 46:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 49:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 50:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 51:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 52:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 56:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 57:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 58:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 59:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 62:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 64:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 70:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 78:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 82:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 100:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 101:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 102:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 109:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 115:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 116:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 120:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 124:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 125:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 144:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 148:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 167:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 168:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 169:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 183:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 193:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 194:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 197:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 204:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 216:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 219:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 220:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 227:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 228:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 269:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 270:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 272:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 317:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 318:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 319:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 320:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 321:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 322:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 323:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 324:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 329:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 330:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 336:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 344:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 345:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 354:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 358:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 359:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 361:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 363:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 364:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 366:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			case 367:
				builder.Insert(position, RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
			default:
				// For indices not listed, the text comes from the FormulaToken4 that `akor`
				// returns for this index.
				FormulaToken4 token = FormulaToken4.akor((int)functionIndex);
				// When there is no token, the method returns early. In that case any commas
				// already inserted stay in place, `positions` is not merged and nothing is
				// appended.
				if (token == null)
				{
					return;
				}
				// The token's `aknw` text comes first, followed by the same decoded string that
				// the listed cases insert.
				builder.Insert(position, token.aknw + RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
				break;
		}

		// With `argumentCount` at 0 or 1 nothing is removed. A count of 0 therefore leaves
		// `positions` one entry longer, and a count of 1 leaves it unchanged.
		if (argumentCount - 1 > 0)
		{
			// This keeps only the first argument's entry, which now marks the start of the whole
			// call. In the three-operand example, [0, 2, 4] becomes [0]. Earlier entries are
			// unaffected, because every insert happened at or after them.
			positions.RemoveRange(positions.Count - argumentCount + 1, argumentCount - 1);
		}
		// The append goes at the end of `builder`, which is where the last operand ends, so the
		// trailing text closes the call after all of its arguments.
		builder.Append(RecordTableEnumerator.b("㩦㩚쥀ḡཧ戱칭", key));
	}
}
