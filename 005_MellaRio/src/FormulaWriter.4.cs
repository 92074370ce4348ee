internal partial class FormulaWriter
{
	/// <summary>
	/// Writes a function call into formulaText, taking data[offset] as the operand count, the next
	/// two bytes as the function index, and positions as the text offsets where pending operands
	/// start.
	/// </summary>
	private void AppendRecordTokens(byte[] data, int offset, System.Collections.ArrayList positions)
	{
		int stringKey = 19;
		ushort functionIndex = System.BitConverter.ToUInt16(data, offset + 1);
		if (functionIndex == 255)
		{
			// Index 255 goes to CollapseSeparatedOperands and skips every step below.
			CollapseSeparatedOperands(data, offset, positions);
			return;
		}

		int insertPos;
		// Commas go in from the last operand backwards, so no insert shifts a position still to be
		// used; for operands at a, b, c, commas land at c, then b.
		for (int index = 1; index < data[offset]; index++)
		{
			insertPos = (int)positions[positions.Count - index];
			formulaText.Insert(insertPos, ',');
		}

		// A count of zero makes this equal positions.Count, so the call starts at the end and that
		// offset is pushed as a new operand.
		int firstOperand = positions.Count - data[offset];
		if (firstOperand >= positions.Count)
		{
			insertPos = formulaText.Length;
			positions.Add(insertPos);
		}
		else
		{
			insertPos = (int)positions[firstOperand];
		}

		switch (functionIndex)
		{
			case 0:
			case 1:
			case 4:
			case 5:
			case 6:
			case 7:
			case 8:
			case 9:
			case 11:
			case 12:
			case 13:
			case 14:
			case 28:
			case 29:
			case 36:
			case 37:
			case 46:
			case 49:
			case 50:
			case 51:
			case 52:
			case 56:
			case 57:
			case 58:
			case 59:
			case 62:
			case 64:
			case 70:
			case 78:
			case 82:
			case 100:
			case 101:
			case 102:
			case 109:
			case 115:
			case 116:
			case 120:
			case 124:
			case 125:
			case 144:
			case 148:
			case 167:
			case 168:
			case 169:
			case 183:
			case 193:
			case 194:
			case 197:
			case 204:
			case 216:
			case 219:
			case 220:
			case 227:
			case 228:
			case 269:
			case 270:
			case 272:
			case 317:
			case 318:
			case 319:
			case 320:
			case 321:
			case 322:
			case 323:
			case 324:
			case 329:
			case 330:
			case 336:
			case 344:
			case 345:
			case 354:
			case 358:
			case 359:
			case 361:
			case 363:
			case 364:
			case 366:
			case 367:
				formulaText.Insert(insertPos, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, stringKey));
				break;
			default:
			{
				FormulaToken2 token = FormulaToken2.akpm(functionIndex);
				if (token == null)
				{
					// An unknown index returns after the commas but before positions are trimmed
					// or closing text appended.
					return;
				}
				formulaText.Insert(insertPos, token.akor + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, stringKey));
				break;
			}
		}

		if (data[offset] - 1 > 0)
		{
			// Keeps only the first operand's position, so for a, b, c only a remains to stand for
			// the call.
			positions.RemoveRange(positions.Count - data[offset] + 1, data[offset] - 1);
		}
		formulaText.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b(string.Empty, stringKey));
	}
}
