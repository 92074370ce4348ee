/*
 * Turns one function-call token from a byte buffer into text inside the shared formulaText
 * builder, using the positions list as a stack of where each pending operand's text begins.
 * ParseTokens reads the argument count and function index, separates the arguments already
 * written, inserts the function's text in front of the first argument, and collapses the argument
 * entries into one so the whole call acts as a single operand for later tokens. Index 255 is
 * handed to AppendUserDefinedFunction with the same buffer, offset and list.
 */
using System;
using System.Collections;

internal partial class FormulaTextBuilder
{
	/// <summary>
	/// Expects each argument's text to be in formulaText already, with its start pushed onto
	/// positions in order; data[offset] holds the argument count and the next two bytes hold the
	/// function index.
	/// </summary>
	private void ParseTokens(byte[] data, int offset, ArrayList positions)
	{
		// The index is read before the count because the user-defined branch reads the token
		// itself and returns early.
		ushort functionIndex = BitConverter.ToUInt16(data, offset + 1);
		if (functionIndex == 255)
		{
			AppendUserDefinedFunction(data, offset, positions);
			return;
		}

		int argumentCount = data[offset];
		int position;
		// Works from the last argument backward. With argument starts 4, 7 and 10, inserting at 10
		// first leaves 7 valid, but inserting at 7 first would shift the third argument to 11 and
		// make the stored 10 stale.
		for (int i = 1; i < argumentCount; i++)
		{
			position = (int)positions[positions.Count - i];
			formulaText.Insert(position, ';');
		}

		int firstArgument = positions.Count - argumentCount;
		// This holds only for a zero count: the call has no argument text, so the current end of
		// the text becomes its start and is pushed as a new operand.
		if (firstArgument >= positions.Count)
		{
			position = formulaText.Length;
			positions.Add(position);
		}
		else
		{
			// The first argument's start is where the function's text is placed, ahead of all its
			// arguments.
			position = (int)positions[firstArgument];
		}

		// Each listed index inserts its own fixed text, and any other index falls through to a
		// lookup by index.
		switch (functionIndex)
		{
			case 0:
				formulaText.Insert(position, "");
				break;
			case 1:
				formulaText.Insert(position, "");
				break;
			case 4:
				formulaText.Insert(position, "");
				break;
			case 5:
				formulaText.Insert(position, "");
				break;
			case 6:
				formulaText.Insert(position, "");
				break;
			case 7:
				formulaText.Insert(position, "");
				break;
			case 8:
				formulaText.Insert(position, "");
				break;
			case 9:
				formulaText.Insert(position, "");
				break;
			case 11:
				formulaText.Insert(position, "");
				break;
			case 12:
				formulaText.Insert(position, "");
				break;
			case 13:
				formulaText.Insert(position, "");
				break;
			case 14:
				formulaText.Insert(position, "");
				break;
			case 28:
				formulaText.Insert(position, "");
				break;
			case 29:
				formulaText.Insert(position, "");
				break;
			case 36:
				formulaText.Insert(position, "");
				break;
			case 37:
				formulaText.Insert(position, "");
				break;
			case 46:
				formulaText.Insert(position, "");
				break;
			case 49:
				formulaText.Insert(position, "");
				break;
			case 50:
				formulaText.Insert(position, "");
				break;
			case 51:
				formulaText.Insert(position, "");
				break;
			case 52:
				formulaText.Insert(position, "");
				break;
			case 56:
				formulaText.Insert(position, "");
				break;
			case 57:
				formulaText.Insert(position, "");
				break;
			case 59:
				formulaText.Insert(position, "");
				break;
			case 62:
				formulaText.Insert(position, "");
				break;
			case 64:
				formulaText.Insert(position, "");
				break;
			case 70:
				formulaText.Insert(position, "");
				break;
			case 78:
				formulaText.Insert(position, "");
				break;
			case 82:
				formulaText.Insert(position, "");
				break;
			case 100:
				formulaText.Insert(position, "");
				break;
			case 101:
				formulaText.Insert(position, "");
				break;
			case 102:
				formulaText.Insert(position, "");
				break;
			case 109:
				formulaText.Insert(position, "");
				break;
			case 115:
				formulaText.Insert(position, "");
				break;
			case 116:
				formulaText.Insert(position, "");
				break;
			case 120:
				formulaText.Insert(position, "");
				break;
			case 124:
				formulaText.Insert(position, "");
				break;
			case 125:
				formulaText.Insert(position, "");
				break;
			case 144:
				formulaText.Insert(position, "");
				break;
			case 148:
				formulaText.Insert(position, "");
				break;
			case 169:
				formulaText.Insert(position, "");
				break;
			case 183:
				formulaText.Insert(position, "");
				break;
			case 193:
				formulaText.Insert(position, "");
				break;
			case 194:
				formulaText.Insert(position, "");
				break;
			case 197:
				formulaText.Insert(position, "");
				break;
			case 204:
				formulaText.Insert(position, "");
				break;
			case 216:
				formulaText.Insert(position, "");
				break;
			case 219:
				formulaText.Insert(position, "");
				break;
			case 220:
				formulaText.Insert(position, "");
				break;
			case 227:
				formulaText.Insert(position, "");
				break;
			case 228:
				formulaText.Insert(position, "");
				break;
			case 269:
				formulaText.Insert(position, "");
				break;
			case 270:
				formulaText.Insert(position, "");
				break;
			case 272:
				formulaText.Insert(position, "");
				break;
			case 317:
				formulaText.Insert(position, "");
				break;
			case 318:
				formulaText.Insert(position, "");
				break;
			case 319:
				formulaText.Insert(position, "");
				break;
			case 320:
				formulaText.Insert(position, "");
				break;
			case 321:
				formulaText.Insert(position, "");
				break;
			case 322:
				formulaText.Insert(position, "");
				break;
			case 323:
				formulaText.Insert(position, "");
				break;
			case 324:
				formulaText.Insert(position, "");
				break;
			case 329:
				formulaText.Insert(position, "");
				break;
			case 330:
				formulaText.Insert(position, "");
				break;
			case 336:
				formulaText.Insert(position, "");
				break;
			case 344:
				formulaText.Insert(position, "");
				break;
			case 345:
				formulaText.Insert(position, "");
				break;
			case 354:
				formulaText.Insert(position, "");
				break;
			case 358:
				formulaText.Insert(position, "");
				break;
			case 359:
				formulaText.Insert(position, "");
				break;
			case 361:
				formulaText.Insert(position, "");
				break;
			case 363:
				formulaText.Insert(position, "");
				break;
			case 364:
				formulaText.Insert(position, "");
				break;
			case 366:
				formulaText.Insert(position, "");
				break;
			case 367:
				formulaText.Insert(position, "");
				break;
			default:
				FormulaToken2 token = FormulaToken2.FindByIndex((int)functionIndex);
				// An unknown index returns at once, so the separators inserted above stay in the
				// text and the argument entries in positions are not merged.
				if (token == null)
					return;
				formulaText.Insert(position, token.Name + "");
				break;
		}

		// Drops every entry but the first argument's, so that the call counts as one operand. A
		// count of 3 removes two entries, a count of 1 removes none, and a count of 0 keeps the
		// entry pushed above.
		if (argumentCount - 1 > 0)
			positions.RemoveRange(positions.Count - argumentCount + 1, argumentCount - 1);
		// Appended at the end of the text, after the last argument, while the function's text went
		// in at the call's start.
		formulaText.Append("");
	}
}
