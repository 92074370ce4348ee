/*
 * Rebuilds the text of one function-call token inside the formula being decoded into
 * formulaBuilder. ParseFormula reads an argument count and a function index from the token bytes.
 * It then uses the positions list, which holds a start index in formulaBuilder for each pending
 * operand, to put ';' between the arguments and the function's text before the first one. Finally
 * it merges those operands into one entry. formulaBuilder and positions are shared with the rest
 * of FormulaDecoder, so earlier tokens must already have pushed one position per argument.
 */
using System;
using System.Collections;
using MellaRio.Core.Parser.Biff_Records;

internal partial class FormulaDecoder
{
	/// <summary>
	/// Expects data[offset] to hold the argument count and the next two bytes the function index.
	/// positions must end with one start index per argument, in order, because the last
	/// argumentCount entries are read from the tail of the list.
	/// </summary>
	private void ParseFormula(byte[] data, int offset, ArrayList positions)
	{
		// The same key is passed to every FilePassRecord.b call below.
		int key = 13;
		// BitConverter reads this in the machine's byte order, starting one byte after the count.
		ushort functionIndex = BitConverter.ToUInt16(data, offset + 1);
		// Index 255 is handed entirely to AppendArgumentSeparators, and nothing else in this
		// method runs for it.
		if (functionIndex == 255)
		{
			AppendArgumentSeparators(data, offset, positions);
			return;
		}

		int argumentCount = data[offset];
		// Inserts ';' at the start of each argument except the first, walking backwards from the
		// last one. Inserting at the higher index first keeps the lower stored indices pointing at
		// the right characters. With positions ending [10, 15, 22] and a count of 3, ';' goes in
		// at 22 and then at 15.
		for (int i = 1; i < argumentCount; i++)
		{
			int separatorPosition = (int)positions[positions.Count - i];
			formulaBuilder.Insert(separatorPosition, ';');
		}

		int insertPosition;
		// With zero arguments this equals positions.Count, so the function text goes at the end of
		// the builder and that spot is pushed as a new operand start.
		int firstArgument = positions.Count - argumentCount;
		if (firstArgument >= positions.Count)
		{
			insertPosition = formulaBuilder.Length;
			positions.Add(insertPosition);
		}
		else
		{
			// This is the start of the first argument: 10 in the example above, which no ';'
			// insert has moved.
			insertPosition = (int)positions[firstArgument];
		}

		// Every listed index inserts the same FilePassRecord.b text in front of the arguments. Any
		// other index falls through to a RecordDescriptor lookup.
		switch (functionIndex)
		{
			case 0: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 1: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 4: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 5: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 6: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 7: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 8: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 9: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 11: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 12: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 13: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 14: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 28: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 29: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 36: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 37: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 46: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 49: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 50: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 51: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 52: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 56: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 57: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 59: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 62: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 64: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 70: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 78: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 82: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 100: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 101: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 102: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 109: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 115: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 116: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 120: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 124: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 125: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 144: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 148: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 169: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 183: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 193: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 194: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 197: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 204: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 216: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 219: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 220: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 227: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 228: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 269: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 270: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 272: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 317: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 318: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 319: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 320: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 321: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 322: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 323: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 324: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 329: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 330: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 336: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 344: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 345: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 354: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 358: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 359: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 361: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 363: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 364: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 366: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			case 367: formulaBuilder.Insert(insertPosition, FilePassRecord.b("", key)); break;
			default:
			{
				RecordDescriptor descriptor = RecordDescriptor.aacg(functionIndex);
				// An unknown index returns here, after the ';' inserts but before positions is
				// trimmed or any closing text is appended.
				if (descriptor == null)
				{
					return;
				}
				// Places the descriptor's aabl text, followed by the FilePassRecord.b text, at the
				// start of the first argument.
				formulaBuilder.Insert(insertPosition, descriptor.aabl + FilePassRecord.b("", key));
				break;
			}
		}

		// Only counts of two or more leave extra entries. The first argument's start stays behind
		// as the start of the whole call.
		if (argumentCount - 1 > 0)
		{
			// With five entries in the example, this removes indices 3 and 4 (values 15 and 22),
			// leaving 10 as the single operand that later tokens see.
			positions.RemoveRange(positions.Count - argumentCount + 1, argumentCount - 1);
		}
		// The closing text goes at the end of the builder, after the last argument.
		formulaBuilder.Append(FilePassRecord.b("", key));
	}
}
