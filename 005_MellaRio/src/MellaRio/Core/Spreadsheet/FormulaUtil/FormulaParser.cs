/*
 * Rebuilds infix formula text for one reverse-Polish function token by editing a shared
 * StringBuilder in place. The ArrayList passed in acts as a stack of start offsets into that
 * buffer, one for each operand already written. CheckRPNFormula reads an argument count and a
 * 16-bit function index from the byte array. It puts commas between the topmost operands, inserts
 * text before the first of them and appends text after the last. It then collapses their offsets
 * into one, so the call becomes a single operand for later tokens.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Text;

namespace MellaRio.Core.Spreadsheet.FormulaUtil
{
	internal partial class FormulaParser
	{
		/// <summary>
		/// Output buffer shared across the partial class; every offset stored in the result list
		/// indexes into it, so any edit here must keep those offsets in step.
		/// </summary>
		private StringBuilder sb1;

		/// <summary>
		/// Expects bytes[begin] to hold the argument count and the two bytes after it the function
		/// index. The result list must hold at least argumentCount boxed int offsets, otherwise
		/// indexing it throws.
		/// </summary>
		private void CheckRPNFormula(byte[] bytes, int begin, ArrayList result)
		{
			// The same key goes to every RecordTableEnumerator.b call below.
			int key = 6;
			ushort functionIndex = BitConverter.ToUInt16(bytes, begin + 1);
			// Index 255 is handed entirely to ResultFormula; none of the steps below run for it.
			if (functionIndex == 255)
			{
				ResultFormula(bytes, begin, result);
				return;
			}

			int argumentCount = bytes[begin];
			int position = 0;
			// Commas go in from the last operand's offset back toward the first, so each insertion
			// lies after every offset still to be used and those offsets stay valid. Example: sb1
			// "A1B2", result [0, 2], two arguments: a comma at offset 2 gives "A1,B2".
			for (int i = 1; i < argumentCount; i++)
			{
				position = (int)result[result.Count - i];
				sb1.Insert(position, ',');
			}

			// start points at the first argument's offset. With zero arguments it equals Count, so
			// the call begins at the end of the buffer and that new offset is pushed as a fresh
			// operand.
			int start = result.Count - argumentCount;
			if (start < result.Count)
			{
				position = (int)result[start];
			}
			else
			{
				position = sb1.Length;
				result.Add(position);
			}

			// Each listed index inserts only the text from RecordTableEnumerator.b; any other
			// index goes to default, which also puts the name of the Ptg built for it in front of
			// that text.
			switch (functionIndex)
			{
				case 0: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 1: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 4: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 5: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 6: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 7: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 8: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 9: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 11: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 12: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 13: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 14: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 28: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 29: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 36: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 37: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 46: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 49: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 50: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 51: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 52: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 56: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 57: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 58: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 59: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 62: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 64: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 70: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 78: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 82: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 100: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 101: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 102: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 109: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 115: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 116: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 120: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 124: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 125: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 144: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 148: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 167: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 168: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 169: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 183: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 193: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 194: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 197: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 204: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 216: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 219: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 220: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 227: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 228: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 269: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 270: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 272: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 317: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 318: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 319: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 320: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 321: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 322: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 323: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 324: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 329: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 330: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 336: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 344: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 345: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 354: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 358: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 359: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 361: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 363: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 364: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 366: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				case 367: sb1.Insert(position, RecordTableEnumerator.b("", key)); break;
				default:
					Ptg ptg = Ptg.CreatePtg((int)functionIndex);
					// With no Ptg for the index the method returns here, so nothing is inserted
					// before the arguments, no offsets are removed and nothing is appended.
					if (ptg == null)
					{
						return;
					}
					sb1.Insert(position, ptg.Name + RecordTableEnumerator.b("", key));
					break;
			}

			// Drops the offsets of the second through last arguments, leaving the first as the
			// start of the whole call. In the example, result [0, 2] becomes [0], and after the
			// append the buffer holds the inserted text, then "A1,B2", then the appended text.
			if (argumentCount - 1 > 0)
			{
				result.RemoveRange(result.Count - argumentCount + 1, argumentCount - 1);
			}
			// Appending at the very end relies on the call's arguments being the last text in the
			// buffer.
			sb1.Append(RecordTableEnumerator.b("", key));
		}
	}
}
