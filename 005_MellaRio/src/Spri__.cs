/*
 * Rebuilds the text of a function call inside the formula being assembled in formulaText, from a
 * record holding an argument-count byte followed by a two-byte function index. WriteFormula works
 * with positions, a list of formulaText offsets where pending operands begin, which it shares with
 * the rest of the class. It joins the call's operands with commas, inserts the function text
 * before the first operand, and appends a further text at the end. It then collapses those
 * operands' offsets into one entry. GetFunctionText gives the text for a fixed set of indexes, and
 * other indexes fall back to sprᷘ.ᜁ.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class sprḙ
{
	/// <summary>
	/// positions must hold at least argumentCount entries; with fewer, the ArrayList indexer throws
	/// once an index goes negative.
	/// </summary>
	private void WriteFormula(byte[] data, int offset, ArrayList positions)
	{
		int key = 11;
		// BitConverter reads the index in the machine's byte order from the two bytes after the
		// count.
		ushort functionIndex = BitConverter.ToUInt16(data, offset + 1);
		// Index 255 is handled entirely by TrimArgumentSeparators, so nothing below runs for it.
		if (functionIndex == 255)
		{
			TrimArgumentSeparators(data, offset, positions);
			return;
		}

		int argumentCount = data[offset];
		// Commas go in from the last recorded offset backwards, so each insertion only shifts text
		// whose offsets are already used. This holds when offsets grow along the text.
		for (int c = 1; c < argumentCount; c++)
		{
			int separatorAt = (int)positions[positions.Count - c];
			formulaText.Insert(separatorAt, ',');
		}

		int insertAt;
		// With zero arguments, first equals Count, so the name goes at the end of the text and
		// that offset is recorded as a new operand start.
		int first = positions.Count - argumentCount;
		if (first >= positions.Count)
		{
			insertAt = formulaText.Length;
			positions.Add(insertAt);
		}
		else
		{
			insertAt = (int)positions[first];
		}

		string text = GetFunctionText(functionIndex, key);
		if (text == null)
		{
			sprᷘ function = sprᷘ.ᜁ((int)functionIndex);
			// If neither lookup knows the index, the method returns with any commas already
			// inserted and positions unchanged.
			if (function == null)
			{
				return;
			}
			text = function.qvt + RecordTableEnumerator.b("", key);
		}
		formulaText.Insert(insertAt, text);

		// All but the first operand's offset are dropped, leaving one entry for the whole call.
		// For example, with 3 arguments and positions [0,4,9,15], commas go at 15 then 9, the text
		// goes at 4, and RemoveRange(2,2) leaves [0,4].
		if (argumentCount - 1 > 0)
		{
			positions.RemoveRange(positions.Count - argumentCount + 1, argumentCount - 1);
		}
		formulaText.Append(RecordTableEnumerator.b("", key));
	}

	/// <summary>
	/// Returns null for any index not listed, which sends WriteFormula to its fallback lookup.
	/// </summary>
	private static string GetFunctionText(ushort functionIndex, int key)
	{
		switch (functionIndex)
		{
		case 0: return RecordTableEnumerator.b("", key);
		case 1: return RecordTableEnumerator.b("", key);
		case 4: return RecordTableEnumerator.b("", key);
		case 5: return RecordTableEnumerator.b("", key);
		case 6: return RecordTableEnumerator.b("", key);
		case 7: return RecordTableEnumerator.b("", key);
		case 8: return RecordTableEnumerator.b("", key);
		case 9: return RecordTableEnumerator.b("", key);
		case 11: return RecordTableEnumerator.b("", key);
		case 12: return RecordTableEnumerator.b("", key);
		case 13: return RecordTableEnumerator.b("", key);
		case 14: return RecordTableEnumerator.b("", key);
		case 28: return RecordTableEnumerator.b("", key);
		case 29: return RecordTableEnumerator.b("", key);
		case 36: return RecordTableEnumerator.b("", key);
		case 37: return RecordTableEnumerator.b("", key);
		case 46: return RecordTableEnumerator.b("", key);
		case 49: return RecordTableEnumerator.b("", key);
		case 50: return RecordTableEnumerator.b("", key);
		case 51: return RecordTableEnumerator.b("", key);
		case 52: return RecordTableEnumerator.b("", key);
		case 56: return RecordTableEnumerator.b("", key);
		case 57: return RecordTableEnumerator.b("", key);
		case 58: return RecordTableEnumerator.b("", key);
		case 59: return RecordTableEnumerator.b("", key);
		case 62: return RecordTableEnumerator.b("", key);
		case 64: return RecordTableEnumerator.b("", key);
		case 70: return RecordTableEnumerator.b("", key);
		case 78: return RecordTableEnumerator.b("", key);
		case 82: return RecordTableEnumerator.b("", key);
		case 100: return RecordTableEnumerator.b("", key);
		case 101: return RecordTableEnumerator.b("", key);
		case 102: return RecordTableEnumerator.b("", key);
		case 109: return RecordTableEnumerator.b("", key);
		case 115: return RecordTableEnumerator.b("", key);
		case 116: return RecordTableEnumerator.b("", key);
		case 120: return RecordTableEnumerator.b("", key);
		case 124: return RecordTableEnumerator.b("", key);
		case 125: return RecordTableEnumerator.b("", key);
		case 144: return RecordTableEnumerator.b("", key);
		case 148: return RecordTableEnumerator.b("", key);
		case 167: return RecordTableEnumerator.b("", key);
		case 168: return RecordTableEnumerator.b("", key);
		case 169: return RecordTableEnumerator.b("", key);
		case 183: return RecordTableEnumerator.b("", key);
		case 193: return RecordTableEnumerator.b("", key);
		case 194: return RecordTableEnumerator.b("", key);
		case 197: return RecordTableEnumerator.b("", key);
		case 204: return RecordTableEnumerator.b("", key);
		case 216: return RecordTableEnumerator.b("", key);
		case 219: return RecordTableEnumerator.b("", key);
		case 220: return RecordTableEnumerator.b("", key);
		case 227: return RecordTableEnumerator.b("", key);
		case 228: return RecordTableEnumerator.b("", key);
		case 269: return RecordTableEnumerator.b("", key);
		case 270: return RecordTableEnumerator.b("", key);
		case 272: return RecordTableEnumerator.b("", key);
		case 317: return RecordTableEnumerator.b("", key);
		case 318: return RecordTableEnumerator.b("", key);
		case 319: return RecordTableEnumerator.b("", key);
		case 320: return RecordTableEnumerator.b("", key);
		case 321: return RecordTableEnumerator.b("", key);
		case 322: return RecordTableEnumerator.b("", key);
		case 323: return RecordTableEnumerator.b("", key);
		case 324: return RecordTableEnumerator.b("", key);
		case 329: return RecordTableEnumerator.b("", key);
		case 330: return RecordTableEnumerator.b("", key);
		case 336: return RecordTableEnumerator.b("", key);
		case 344: return RecordTableEnumerator.b("", key);
		case 345: return RecordTableEnumerator.b("", key);
		case 354: return RecordTableEnumerator.b("", key);
		case 358: return RecordTableEnumerator.b("", key);
		case 359: return RecordTableEnumerator.b("", key);
		case 361: return RecordTableEnumerator.b("", key);
		case 363: return RecordTableEnumerator.b("", key);
		case 364: return RecordTableEnumerator.b("", key);
		case 366: return RecordTableEnumerator.b("", key);
		case 367: return RecordTableEnumerator.b("", key);
		default: return null;
		}
	}
}
