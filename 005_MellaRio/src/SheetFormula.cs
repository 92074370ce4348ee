/*
 * Builds comma-separated call text inside the shared output buffer from one binary record: the
 * byte at offSet gives an argument count and the next two bytes a type code. _array works as a
 * stack of start offsets into output, one per finished argument. The method puts commas between
 * the topmost entries, inserts text at the first argument's start, appends text at the end, and
 * collapses those entries into one. A type of 255 is handed to WriteDelimitedRuns instead. Calls
 * must come in the order the arguments were written, because each call reads entries pushed by
 * earlier ones.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
///  Sheet Formula
/// </summary>
internal partial class SheetFormula
{
	#region Formula

	/// <summary>
	/// Form formula
	/// </summary>
	private void FormFormula(byte[] grbit, int offSet, ArrayList _array)
	{
		// Every RecordTableEnumerator.b call in this method passes this same second argument.
		int key = 19;
		// BitConverter reads the two bytes after the count byte in the machine's byte order.
		ushort type = System.BitConverter.ToUInt16(grbit, offSet + 1);
		if (type == 255)
		{
			// Type 255 never touches the argument stack here, and nothing more is appended to
			// output.
			WriteDelimitedRuns(grbit, offSet, _array);
			return;
		}

		// A single byte, so 0 to 255. _array must hold at least this many entries, or the indexing
		// below throws ArgumentOutOfRangeException.
		int argumentCount = grbit[offSet];
		// The loop walks from the newest entry backwards and puts a comma before every argument
		// except the first. Inserting at the higher offsets first leaves the lower stored offsets
		// valid. With entries [0, 4, 9] and three arguments, it inserts at 9 and then at 4, and
		// the text before 9 is not shifted when 4 is used.
		for (int count = 1; count < argumentCount; count++)
		{
			int position = (int)_array[_array.Count - count];
			output.Insert(position, ',');
		}

		// This is the entry of the first argument, whose offset becomes the start of the whole
		// call.
		int index = _array.Count - argumentCount;
		int start;
		// This branch runs only when argumentCount is 0. The call then starts at the current end
		// of output, and that offset is pushed as a new stack entry.
		if (index >= _array.Count)
		{
			start = output.Length;
			_array.Add(start);
		}
		else
		{
			// The commas were all inserted at or after this offset, so it still points at the
			// first argument.
			start = (int)_array[index];
		}

		// Each listed type code inserts only the RecordTableEnumerator.b text at start and does
		// not consult sprᷛ.
		switch (type)
		{
			case 0:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 1:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 4:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 5:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 6:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 7:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 8:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 9:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 11:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 12:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 13:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 14:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 28:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 29:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 36:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 37:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 46:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 49:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 50:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 51:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 52:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 56:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 57:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 58:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 59:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 62:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 64:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 70:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 78:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 82:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 100:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 101:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 102:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 109:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 115:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 116:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 120:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 124:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 125:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 144:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 148:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 167:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 168:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 169:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 183:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 193:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 194:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 197:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 204:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 216:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 219:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 220:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 227:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 228:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 269:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 270:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 272:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 317:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 318:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 319:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 320:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 321:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 322:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 323:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 324:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 329:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 330:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 336:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 344:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 345:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 354:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 358:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 359:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 361:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 363:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 364:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 366:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			case 367:
				output.Insert(start, RecordTableEnumerator.b("", key));
				break;
			// Any unlisted code is looked up through sprᷛ.ᜁ.
			default:
				sprᷛ function = sprᷛ.ᜁ((int)type);
				// When the lookup returns null, the method exits here. It skips both the stack
				// collapse and the final append, and any commas it has inserted stay in output.
				if (function == null)
				{
					return;
				}

				// The lookup result's quh text comes before the same inserted text that the listed
				// cases use.
				output.Insert(start, function.quh + RecordTableEnumerator.b("", key));
				break;
		}

		// With zero or one argument, nothing is removed, so the stack grows by one entry or stays
		// the same size.
		if (argumentCount - 1 > 0)
		{
			// This removes every argument entry above the first one. For example, with Count 5 and
			// three arguments, it removes 2 entries starting at index 3, and index 2 is left
			// holding the start of the whole call.
			_array.RemoveRange(_array.Count - argumentCount + 1, argumentCount - 1);
		}

		// This text always goes at the very end of output, so it closes the call that was just
		// assembled.
		output.Append(RecordTableEnumerator.b("", key));
	}

	#endregion
}
