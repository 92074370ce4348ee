/*
 * Rebuilds the text form of one function call from a binary token record and writes it into
 * FormulaText, which is shared with the rest of the partial FormulaParser class. The shared
 * positions list holds text offsets, one per operand already written. The call's argument count is
 * read from record[index] and its function index from the next two bytes. A function index of 255
 * is passed on to ReadUnionOperands. Otherwise the method inserts commas between the last operands
 * and puts a prefix at the first operand's offset. It then folds those operands' entries in
 * positions into one entry for the whole call.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaParser
{
	/// <summary>
	/// Expects record[index] to be the argument count and the next two bytes to be the function
	/// index. For a count above zero, positions must already hold at least that many entries for
	/// this call's operands, the last one belonging to the last argument.
	/// </summary>
	private void DecodeTokens(byte[] record, int index, ArrayList positions)
	{
		// Passed as the second argument to every RecordTableEnumerator.b call in this method.
		const int injectForAdd = 16;

		// BitConverter reads the two bytes after the count in the machine's byte order.
		ushort functionIndex = BitConverter.ToUInt16(record, index + 1);
		// Index 255 is handled by ReadUnionOperands alone, so none of the separator, prefix or
		// position steps below run for it.
		if (functionIndex == 255)
		{
			ReadUnionOperands(record, index, positions);
			return;
		}

		#region Argument separators
		// A call with n arguments gets n - 1 commas, one at each operand's start offset except the
		// first operand's. Working back from the newest entry means that, if positions are
		// ascending, each comma lands after the ones still pending, so their offsets stay valid.
		for (int argument = 1; argument < record[index]; argument++)
		{
			// Example with positions [0, 5, 9] and a count of 3: a comma goes in at 9 and then at
			// 5, and offset 0 is left for the prefix.
			int separatorPos = (int)positions[positions.Count - argument];
			FormulaText.Insert(separatorPos, ',');
		}
		#endregion

		#region Parse
		int insertIndex;
		// This is the index in positions of the call's first operand. A count of zero makes it
		// equal to positions.Count.
		int firstArgument = positions.Count - record[index];
		// With no arguments there is no operand entry to reuse. The prefix therefore goes at the
		// current end of the text, and that offset is recorded as the call's own entry.
		if (firstArgument >= positions.Count)
		{
			insertIndex = FormulaText.Length;
			positions.Add(insertIndex);
		}
		else
		{
			// The first operand's offset comes before every comma added above, so those inserts
			// have not moved it.
			insertIndex = (int)positions[firstArgument];
		}
		#endregion

		#region Switch
		// Each listed case inserts only the RecordTableEnumerator.b result at the call's start,
		// with no prefix text. Only indices that are not listed consult ParsedToken.ajli.
		switch (functionIndex)
		{
			case 0:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 1:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 4:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 5:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 6:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 7:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 8:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 9:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 11:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 12:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 13:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 14:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 28:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 29:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 36:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 37:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 46:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 49:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 50:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 51:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 52:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 56:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 57:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 58:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 59:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 62:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 64:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 70:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 78:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 82:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 100:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 101:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 102:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 109:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 115:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 116:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 120:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 124:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 125:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 144:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 148:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 167:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 168:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 169:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 183:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 193:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 194:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 197:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 204:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 216:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 219:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 220:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 227:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 228:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 269:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 270:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 272:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 317:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 318:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 319:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 320:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 321:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 322:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 323:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 324:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 329:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 330:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 336:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 344:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 345:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 354:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 358:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 359:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 361:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 363:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 364:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 366:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			case 367:
				FormulaText.Insert(insertIndex, RecordTableEnumerator.b("", injectForAdd));
				break;
			default:
				{
					// The token lookup is keyed by the 16-bit function index read above.
					ParsedToken token = ParsedToken.ajli(functionIndex);
					// If no token is found, the method stops here. The commas are already
					// inserted, but positions is not trimmed and no closing text is appended. With
					// a count of zero, the entry added above also stays in place.
					if (token == null)
						return;
					// The token's ajkn text comes first, followed by the same
					// RecordTableEnumerator.b result the listed cases use.
					FormulaText.Insert(insertIndex, token.ajkn + RecordTableEnumerator.b("", injectForAdd));
					break;
				}
		}
		#endregion

		// A count of 0 or 1 leaves positions unchanged here. A count of 0 still keeps the one
		// entry added earlier, so either way the call ends up with exactly one entry.
		if (record[index] - 1 > 0)
		{
			// Drops every operand entry except the first, which now marks the start of the whole
			// call. Example: with positions [0, 5, 9] and a count of 2, this removes 1 entry at
			// index 2, which leaves [0, 5].
			positions.RemoveRange(positions.Count - record[index] + 1, record[index] - 1);
		}
		// The closing text always goes at the end of FormulaText. This assumes the call's last
		// operand is the most recently written text.
		FormulaText.Append(RecordTableEnumerator.b("", injectForAdd));
	}
}
