/*
 * Rebuilds the text of one call in a formula from a record that holds an argument count byte
 * followed by a 16-bit code. The shared formulaText holds the text already decoded, and positions
 * holds the start index in that text of each pending argument, with the last argument at the end
 * of the list. ParseFormula puts commas between the arguments, inserts a code-dependent string
 * before the first argument, and then folds the argument positions into a single position for the
 * whole call. A code of 255 is passed whole to RewriteSeparators instead.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaDecoder
{
	/// <summary>
	/// Expects data[offset] to be the argument count and data[offset + 1] and data[offset + 2] to
	/// be the code. When the count is nonzero, positions must already hold at least that many
	/// entries.
	/// </summary>
	private void ParseFormula(byte[] data, int offset, ArrayList positions)
	{
		int intIndex;
		int separatorIndex;
		int firstPosition;
		ushort bFormat;
		FormulaToken2 switchFormat;

		// BitConverter reads the two bytes in the machine's byte order, so offset + 2 must also
		// lie within data.
		bFormat = BitConverter.ToUInt16(data, offset + 1);
		// Code 255 returns before any comma is inserted or any position is changed, so
		// RewriteSeparators gets positions untouched.
		if (bFormat == 255)
		{
			RewriteSeparators(data, offset, positions);
			return;
		}

		// For a count of n this inserts n - 1 commas, and none for a count of 0 or 1. It goes from
		// the last argument back toward the first, so each insertion only shifts text after the
		// positions still waiting to be used. Example: with positions ending 4, 9, 15 and a count
		// of 3, commas go in at 15 and then at 9.
		for (separatorIndex = 1; separatorIndex < data[offset]; separatorIndex++)
		{
			// separatorIndex 1 picks the last position, and higher values pick earlier arguments.
			intIndex = (int)positions[positions.Count - separatorIndex];
			formulaText.Insert(intIndex, ',');
		}

		// This is the index in positions of the first argument. In the example above it points at
		// the entry 4.
		firstPosition = positions.Count - data[offset];
		// Only a count of 0 gets here, because then firstPosition equals positions.Count. The call
		// has no argument text, so the string is inserted at the end of formulaText. That end
		// index is pushed as the call's new position.
		if (firstPosition >= positions.Count)
		{
			intIndex = formulaText.Length;
			positions.Add(intIndex);
		}
		else
		{
			// The string goes in front of the first argument. Text before that index keeps its
			// place, so the earlier entries in positions stay valid.
			intIndex = (int)positions[firstPosition];
		}

		// Each code listed below inserts the same RecordTableEnumerator.b result. The only thing
		// that varies is what default does.
		switch (bFormat)
		{
			case 0:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 1:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 4:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 5:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 6:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 7:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 8:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 9:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 11:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 12:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 13:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 14:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 28:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 29:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 36:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 37:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 46:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 49:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 50:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 51:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 52:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 56:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 57:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 58:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 59:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 62:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 64:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 70:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 78:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 82:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 100:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 101:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 102:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 109:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 115:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 116:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 120:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 124:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 125:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 144:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 148:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 167:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 168:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 169:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 183:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 193:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 194:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 197:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 204:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 216:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 219:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 220:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 227:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 228:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 269:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 270:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 272:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 317:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 318:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 319:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 320:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 321:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 322:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 323:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 324:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 329:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 330:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 336:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 344:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 345:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 354:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 358:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 359:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 361:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 363:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 364:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 366:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			case 367:
				formulaText.Insert(intIndex, RecordTableEnumerator.b("", 10));
				break;
			default:
				// Any code not listed is looked up through FormulaToken2.akpm. The akor value of
				// the result is put before the same b string.
				switchFormat = FormulaToken2.akpm(bFormat);
				// A null lookup returns at once. The commas from the loop stay in formulaText, but
				// positions is not trimmed and nothing is appended.
				if (switchFormat == null)
				{
					return;
				}
				formulaText.Insert(intIndex, switchFormat.akor + RecordTableEnumerator.b("", 10));
				break;
		}

		// For a count of n, the n - 1 entries after the first argument are removed, so the first
		// argument's position now stands for the whole call. In the example, 9 and 15 are dropped
		// and 4 remains. A count of 0 or 1 removes nothing, so a count of 0 leaves the one entry
		// that was added.
		if (data[offset] - 1 > 0)
		{
			// The start index positions.Count - n + 1 is the entry just after firstPosition,
			// because the list has not grown on this path.
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		// The closing string always goes at the very end of formulaText, not at a stored position.
		// It follows the last argument's text, or the inserted string when the count is 0.
		formulaText.Append(RecordTableEnumerator.b("", 10));
	}
}
