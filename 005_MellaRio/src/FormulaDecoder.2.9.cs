/*
 * Turns one encoded function token into text inside the shared formulaText buffer, using a list of
 * the character positions where pending arguments begin. The byte at offset is the argument count
 * and the next two bytes are the function code; code 255 is handed whole to ReadUnionTokens.
 * Otherwise commas go between the last argCount arguments, the code's text goes in front of the
 * first of them, their later positions are dropped, and a string from b is appended. Arguments
 * must already be written, with their start positions pushed in order.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder
{
	private void DecodeTokens(byte[] data, int offset, ArrayList positions)
	{
		// Every b call in this method receives this same key.
		int key = 16;
		// Read from the two bytes after the count byte, in the byte order that
		// BitConverter.ToUInt16 uses.
		ushort code = BitConverter.ToUInt16(data, offset + 1);
		if (code == 255)
		{
			ReadUnionTokens(data, offset, positions);
			return;
		}

		int argCount = data[offset];
		// Commas are inserted from the last argument backward, so each insert lands after every
		// position still to be used and leaves those positions valid. Example: with positions
		// [0,5,9,14] and argCount 3, commas go in at 14 and then at 9.
		for (int i = 1; i < argCount; i++)
		{
			formulaText.Insert((int)positions[positions.Count - i], ',');
		}

		int position;
		int index = positions.Count - argCount;
		// True only when argCount is 0; the call then starts at the current end of the text, and
		// that end is pushed so the result counts as one entry for an enclosing call.
		if (index >= positions.Count)
		{
			position = formulaText.Length;
			positions.Add(position);
		}
		else
		{
			// In the example, index is 1 and position is 5, the start of the first argument.
			position = (int)positions[index];
		}

		string text;
		// Each listed code maps to its own b result, and any other code is looked up through ahvc.
		switch (code)
		{
		case 0:
			text = RecordTableEnumerator.b("", key);
			break;
		case 1:
			text = RecordTableEnumerator.b("", key);
			break;
		case 4:
			text = RecordTableEnumerator.b("", key);
			break;
		case 5:
			text = RecordTableEnumerator.b("", key);
			break;
		case 6:
			text = RecordTableEnumerator.b("", key);
			break;
		case 7:
			text = RecordTableEnumerator.b("", key);
			break;
		case 8:
			text = RecordTableEnumerator.b("", key);
			break;
		case 9:
			text = RecordTableEnumerator.b("", key);
			break;
		case 11:
			text = RecordTableEnumerator.b("", key);
			break;
		case 12:
			text = RecordTableEnumerator.b("", key);
			break;
		case 13:
			text = RecordTableEnumerator.b("", key);
			break;
		case 14:
			text = RecordTableEnumerator.b("", key);
			break;
		case 28:
			text = RecordTableEnumerator.b("", key);
			break;
		case 29:
			text = RecordTableEnumerator.b("", key);
			break;
		case 36:
			text = RecordTableEnumerator.b("", key);
			break;
		case 37:
			text = RecordTableEnumerator.b("", key);
			break;
		case 46:
			text = RecordTableEnumerator.b("", key);
			break;
		case 49:
			text = RecordTableEnumerator.b("", key);
			break;
		case 50:
			text = RecordTableEnumerator.b("", key);
			break;
		case 51:
			text = RecordTableEnumerator.b("", key);
			break;
		case 52:
			text = RecordTableEnumerator.b("", key);
			break;
		case 56:
			text = RecordTableEnumerator.b("", key);
			break;
		case 57:
			text = RecordTableEnumerator.b("", key);
			break;
		case 59:
			text = RecordTableEnumerator.b("", key);
			break;
		case 62:
			text = RecordTableEnumerator.b("", key);
			break;
		case 64:
			text = RecordTableEnumerator.b("", key);
			break;
		case 70:
			text = RecordTableEnumerator.b("", key);
			break;
		case 78:
			text = RecordTableEnumerator.b("", key);
			break;
		case 82:
			text = RecordTableEnumerator.b("", key);
			break;
		case 100:
			text = RecordTableEnumerator.b("", key);
			break;
		case 101:
			text = RecordTableEnumerator.b("", key);
			break;
		case 102:
			text = RecordTableEnumerator.b("", key);
			break;
		case 109:
			text = RecordTableEnumerator.b("", key);
			break;
		case 115:
			text = RecordTableEnumerator.b("", key);
			break;
		case 116:
			text = RecordTableEnumerator.b("", key);
			break;
		case 120:
			text = RecordTableEnumerator.b("", key);
			break;
		case 124:
			text = RecordTableEnumerator.b("", key);
			break;
		case 125:
			text = RecordTableEnumerator.b("", key);
			break;
		case 144:
			text = RecordTableEnumerator.b("", key);
			break;
		case 148:
			text = RecordTableEnumerator.b("", key);
			break;
		case 169:
			text = RecordTableEnumerator.b("", key);
			break;
		case 183:
			text = RecordTableEnumerator.b("", key);
			break;
		case 193:
			text = RecordTableEnumerator.b("", key);
			break;
		case 194:
			text = RecordTableEnumerator.b("", key);
			break;
		case 197:
			text = RecordTableEnumerator.b("", key);
			break;
		case 204:
			text = RecordTableEnumerator.b("", key);
			break;
		case 216:
			text = RecordTableEnumerator.b("", key);
			break;
		case 219:
			text = RecordTableEnumerator.b("", key);
			break;
		case 220:
			text = RecordTableEnumerator.b("", key);
			break;
		case 227:
			text = RecordTableEnumerator.b("", key);
			break;
		case 228:
			text = RecordTableEnumerator.b("", key);
			break;
		case 269:
			text = RecordTableEnumerator.b("", key);
			break;
		case 270:
			text = RecordTableEnumerator.b("", key);
			break;
		case 272:
			text = RecordTableEnumerator.b("", key);
			break;
		case 317:
			text = RecordTableEnumerator.b("", key);
			break;
		case 318:
			text = RecordTableEnumerator.b("", key);
			break;
		case 319:
			text = RecordTableEnumerator.b("", key);
			break;
		case 320:
			text = RecordTableEnumerator.b("", key);
			break;
		case 321:
			text = RecordTableEnumerator.b("", key);
			break;
		case 322:
			text = RecordTableEnumerator.b("", key);
			break;
		case 323:
			text = RecordTableEnumerator.b("", key);
			break;
		case 324:
			text = RecordTableEnumerator.b("", key);
			break;
		case 329:
			text = RecordTableEnumerator.b("", key);
			break;
		case 330:
			text = RecordTableEnumerator.b("", key);
			break;
		case 336:
			text = RecordTableEnumerator.b("", key);
			break;
		case 344:
			text = RecordTableEnumerator.b("", key);
			break;
		case 345:
			text = RecordTableEnumerator.b("", key);
			break;
		case 354:
			text = RecordTableEnumerator.b("", key);
			break;
		case 358:
			text = RecordTableEnumerator.b("", key);
			break;
		case 359:
			text = RecordTableEnumerator.b("", key);
			break;
		case 361:
			text = RecordTableEnumerator.b("", key);
			break;
		case 363:
			text = RecordTableEnumerator.b("", key);
			break;
		case 364:
			text = RecordTableEnumerator.b("", key);
			break;
		case 366:
			text = RecordTableEnumerator.b("", key);
			break;
		case 367:
			text = RecordTableEnumerator.b("", key);
			break;
		default:
		{
			BorderRenderer2 function = BorderRenderer2.ahvc(code);
			// On null the method returns before any text is inserted or any position is removed.
			if (function == null)
			{
				return;
			}
			// The text is ahuh from the looked-up object, followed by a string from b.
			text = function.ahuh + RecordTableEnumerator.b("", key);
			break;
		}
		}
		// Inserting at the first argument's start moves all argument text, commas included, to the
		// right of the function text.
		formulaText.Insert(position, text);

		// Only the first argument's position is kept, and it now marks the start of the whole
		// call. In the example, removal starts at index 2 for 2 entries, leaving [0,5]; with
		// argCount 0 or 1 nothing is removed.
		if (argCount - 1 > 0)
		{
			positions.RemoveRange(positions.Count - argCount + 1, argCount - 1);
		}
		// This goes at the very end of formulaText, after the last argument.
		formulaText.Append(RecordTableEnumerator.b("", key));
	}
}
