/*
 * Rebuilds the text of one function call while a formula is decoded from bytes: the byte at offset
 * is the argument count and the next two bytes are a function id. The arguments' text is already
 * in the shared formulaText, and positions is a stack holding the text index where each pushed
 * argument begins. The method puts commas between the top arguments, inserts the function's text
 * in front of the first of them, merges their stack entries into one, and appends a closing piece
 * to the end. Id 255 goes to InsertSeparators instead.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder
{
	/// <summary>
	/// The positions stack must hold at least data[offset] entries; with fewer, start below goes
	/// negative and indexing the ArrayList throws.
	/// </summary>
	private void WriteTokens(byte[] data, int offset, ArrayList positions)
	{
		// BitConverter uses the machine's byte order, so on a little-endian host the bytes 4 and 0
		// give id 4.
		ushort functionId = BitConverter.ToUInt16(data, offset + 1);
		if (functionId == 255)
		{
			InsertSeparators(data, offset, positions);
			return;
		}

		// The loop inserts count minus one commas, taking stack entries from the most recent
		// downward. With count 3 and a stack ending in 10, 15, 22, it inserts a comma at 22 and
		// then at 15. Going from the higher index first means the insert at 22 does not shift the
		// text at 15.
		int position = 0;
		for (int i = 1; i < data[offset]; i++)
		{
			position = (int)positions[positions.Count - i];
			formulaText.Insert(position, ',');
		}

		// start indexes the first argument of this call; with count 3 and the example stack, it
		// points at the entry 10.
		int start = positions.Count - data[offset];
		// This branch runs only when the count byte is 0. The call then has no arguments, so its
		// text starts at the current end and that index is pushed as its entry.
		if (start >= positions.Count)
		{
			position = formulaText.Length;
			positions.Add(position);
		}
		else
		{
			position = (int)positions[start];
		}

		string text;
		// Each listed id maps to a fixed string produced by DecodeString with key 2. Ids that are
		// not listed fall to the token lookup.
		switch (functionId)
		{
			case 0:
				text = RecordTableEnumerator.DecodeString("浄", 2);
				break;
			case 1:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 4:
				text = RecordTableEnumerator.DecodeString("瑦", 2);
				break;
			case 5:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 6:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 7:
				text = RecordTableEnumerator.DecodeString("瘦", 2);
				break;
			case 8:
				text = RecordTableEnumerator.DecodeString("瘀", 2);
				break;
			case 9:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 11:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 12:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 13:
				text = RecordTableEnumerator.DecodeString("塃", 2);
				break;
			case 14:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 28:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 29:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 36:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 37:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 46:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 49:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 50:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 51:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 52:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 56:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 57:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 58:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 59:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 62:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 64:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 70:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 78:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 82:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 100:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 101:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 102:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 109:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 115:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 116:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 120:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 124:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 125:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 144:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 148:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 167:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 168:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 169:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 183:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 193:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 194:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 197:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 204:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 216:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 219:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 220:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 227:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 228:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 269:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 270:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 272:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 317:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 318:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 319:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 320:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 321:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 322:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 323:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 324:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 329:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 330:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 336:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 344:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 345:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 354:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 358:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 359:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 361:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 363:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 364:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 366:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			case 367:
				text = RecordTableEnumerator.DecodeString("", 2);
				break;
			default:
				// If no token matches the id, the method ends here. The commas and any pushed
				// entry stay, but the name and the closing piece are never written.
				FormulaToken2 token = FormulaToken2.FindById((int)functionId);
				if (token == null)
				{
					return;
				}
				text = token.Name + RecordTableEnumerator.DecodeString("", 2);
				break;
		}
		// Inserting at the first argument's start puts the text before all arguments. It does not
		// move the first argument's stack entry, because that entry now marks the start of the
		// whole call.
		formulaText.Insert(position, text);

		// This removes the entries for every argument but the first. In the example, 15 and 22 go
		// and 10 stays, so an enclosing call sees this call as a single argument. For counts 0 and
		// 1 nothing is removed.
		if (data[offset] - 1 > 0)
		{
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		// The closing piece is appended at the very end of the text, after the last argument.
		formulaText.Append(RecordTableEnumerator.DecodeString("", 2));
	}
}
