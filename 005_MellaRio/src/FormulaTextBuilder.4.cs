/*
 * Renders one call-like token from a binary formula stream as text by editing the shared
 * formulaText buffer in place, guided by a list of buffer offsets where each pending operand
 * starts. The token gives an argument count in its first byte and a 16-bit id after it. The code
 * puts commas between the last operands and writes the call's text in front of the first operand.
 * It then folds those operands' entries into one, so the whole call counts as a single operand for
 * later tokens. Id 255 is passed to ApplyRowRanges instead, and callers must already have pushed
 * one start offset per operand written.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

internal partial class FormulaTextBuilder
{
	/// <summary>
	/// data[offset] holds the argument count and data[offset + 1] and data[offset + 2] the id;
	/// positions holds boxed int start offsets into formulaText, with the newest operand at the
	/// end, and this method changes it.
	/// </summary>
	private void AppendFormulaTokens(byte[] data, int offset, System.Collections.ArrayList positions)
	{
		// Every string fetched from RecordTableEnumerator.b in this method uses this same key.
		int stringKey = 13;
		int position;
		// BitConverter reads the two bytes in the machine's byte order, so on a little-endian host
		// the bytes 0x2A 0x01 give 298.
		ushort tokenId = System.BitConverter.ToUInt16(data, offset + 1);
		// Id 255 is handled wholly by ApplyRowRanges, with no commas, call text or change to
		// positions made here.
		if(tokenId == 255) 
		{
			ApplyRowRanges(data, offset, positions);
			return;
		}
		// Commas go in from the newest operand back toward the oldest, skipping the first. When
		// offsets rise from oldest to newest, each insert lands after the ones still to come, so
		// those offsets stay correct. With a count of 3 and positions ending [4, 7, 10], commas go
		// at 10 and then at 7, and 4 is untouched.
		for(int argIndex = 1; argIndex < data[offset]; argIndex++) 
		{
			// A count larger than positions.Count makes this index negative and the ArrayList
			// access throws.
			position = (int) positions[positions.Count - argIndex];
			formulaText.Insert(position, ',');
		}
		// This is the index of the call's first operand; it equals positions.Count only when the
		// count byte is 0.
		int firstArgIndex = positions.Count - data[offset];
		if(firstArgIndex >= positions.Count) 
		{
			// With no arguments the call starts at the current end of the buffer, so that end
			// offset is pushed as the call's own operand entry.
			position = formulaText.Length;
			positions.Add(position);
		}
		else 
		{
			// Otherwise the call text goes directly in front of the first argument, whose offset
			// the comma inserts did not move because they all landed after it.
			position = (int) positions[firstArgIndex];
		}
		// Each id with its own case inserts the RecordTableEnumerator.b result for stringKey at
		// the call's start; any other id goes to the default branch.
		switch(tokenId) {
		case 0:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 1:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 4:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 5:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 6:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 7:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 8:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 9:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 11:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 12:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 13:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 14:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 28:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 29:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 36:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 37:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 46:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 49:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 50:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 51:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 52:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 56:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 57:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 58:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 59:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 62:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 64:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 70:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 78:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 82:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 100:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 101:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 102:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 109:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 115:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 116:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 120:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 124:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 125:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 144:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 148:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 167:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 168:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 169:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 183:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 193:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 194:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 197:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 204:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 216:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 219:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 220:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 227:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 228:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 269:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 270:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 272:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 317:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 318:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 319:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 320:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 321:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 322:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 323:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 324:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 329:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 330:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 336:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 344:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 345:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 354:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 358:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 359:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 361:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 363:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 364:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 366:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		case 367:
			formulaText.Insert(position, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
			break;
		default:
			{
				// Ids without a case are looked up through FormulaToken4.akor, which may give
				// null.
				FormulaToken4 token = FormulaToken4.akor((int) tokenId);
				// On null the method returns before the positions clean-up and the final append,
				// so the commas already inserted stay in the buffer and positions keeps one entry
				// per argument.
				if(token == null) 
				{
					return;
				}
				// For a found token, its aknw text followed by the b result is written at the
				// call's start, in front of the first argument.
				formulaText.Insert(position, token.aknw + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
				break;
			}
		}
		// Only a count above 1 leaves extra entries: with 0 the pushed end offset stays as the
		// call's entry, and with 1 the single argument's offset becomes the call's offset.
		if(data[offset] - 1 > 0) 
		{
			// This removes the entries after the first argument, so the call takes one slot whose
			// offset is where its text begins. For Count 5 and a count of 3 this is RemoveRange(3,
			// 2), which keeps index 2.
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		// The b result is appended at the end of the buffer, after the last argument, so the
		// call's text is complete before a later token uses its entry in positions.
		formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
	}
}
