/*
 * Walks a formula token stream, stepping over each token by a size set by its token byte and
 * operand bytes, and passes every cell or area reference it finds to the ArgumentCollector as an
 * ArrayOperand. Some tokens point at other token streams: an entry that workbook.ᜄ returns for a
 * row and column, a defined name, or an external name. The same walker follows these by recursion.
 * One HashSet of objects being expanded is shared across the whole recursion, so a stream that
 * reaches itself again is not re-entered.
 */
using System;
using System.Collections.Generic;

internal partial class RecordParser
{
	/// <summary>
	/// Each public call starts with a fresh, empty expansion set, so cycle tracking never carries
	/// over between calls.
	/// </summary>
	internal static bool CollectReferences(byte[] data, int position, int end, int rowOffset, int columnOffset, WorkbookContext4 context, Workbook3 workbook, ArgumentCollector collector, bool isExternal, string bookName, string sheetName)
	{
		return CollectReferences(data, position, end, rowOffset, columnOffset, context, workbook, collector, isExternal, bookName, sheetName, new HashSet<object>());
	}

	/// <summary>
	/// A position of -1 means the stream begins with its own 16-bit length. Otherwise position and
	/// an exclusive end bound the tokens to scan.
	/// </summary>
	private static bool CollectReferences(byte[] data, int position, int end, int rowOffset, int columnOffset, WorkbookContext4 context, Workbook3 workbook, ArgumentCollector collector, bool isExternal, string bookName, string sheetName, HashSet<object> expanding)
	{
		int index = position;
		// Example: if the first two bytes hold 10, tokens are scanned from index 2 up to, but not
		// including, index 12.
		if (index == -1)
		{
			index = 2;
			end = BitConverter.ToUInt16(data, 0) + 2;
		}
		while (index < end)
		{
			byte token = data[index];
			switch (token)
			{
				// If workbook.ᜄ yields an object for this row and column, the walk switches to
				// that object's bytes and returns from there, so later tokens in the current
				// stream are not scanned. Otherwise the five-byte token is skipped.
				case 1:
				{
					int row = BitConverter.ToUInt16(data, index + 1);
					int column = data[index + 3];
					EvaluationContext shared = workbook.ᜄ(row, column);
					if (shared != null)
					{
						// Meeting the same object again on the current path means a loop, so the
						// walk stops instead of recursing without end.
						if (!expanding.Add(shared))
						{
							return false;
						}
						CellStyleBlock block = shared.ᜠ();
						data = block.ᜁ();
						bool result = CollectReferences(data, -1, -1, rowOffset, columnOffset, context, workbook, collector, isExternal, bookName, sheetName, expanding);
						// Removing the object after the call limits the guard to the current path,
						// so a separate branch may still expand it.
						expanding.Remove(shared);
						return result;
					}
					index += 5;
					break;
				}
				// These tokens carry no operand bytes, so only the token byte is stepped over.
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
				case 22:
					index++;
					break;
				// The byte after the token is a character count and the next byte is a flag; when
				// the flag is nonzero each character takes two bytes. Example: a count of 4 skips
				// 4*2+3 = 11 bytes with the flag set and 7 bytes without it.
				case 23:
				{
					byte length = data[index + 1];
					if (data[index + 2] != 0)
					{
						index += (ushort)(length * 2 + 3);
					}
					else
					{
						index += (ushort)(length + 3);
					}
					break;
				}
				// The size depends on the following byte: 25 gives 14 bytes, 29 gives 6, and any
				// other value only the token byte.
				case 24:
					if (data[index + 1] == 25)
					{
						index += 14;
					}
					else if (data[index + 1] == 29)
					{
						index += 6;
					}
					else
					{
						index++;
					}
					break;
				case 25:
				{
					byte attribute = data[index + 1];
					// With attribute 4, a 16-bit count at offset 2 gives the number of two-byte
					// entries that follow, so a count of 3 skips 3*2+6 = 12 bytes. Every other
					// attribute is four bytes.
					if (attribute == 4)
					{
						ushort count = BitConverter.ToUInt16(data, index + 2);
						index += count * 2 + 6;
					}
					else
					{
						index += 4;
					}
					break;
				}
				case 28:
				case 29:
					index += 2;
					break;
				case 30:
					index += 3;
					break;
				case 31:
					index += 9;
					break;
				// The token values in each group differ by 32 and share one operand layout, so
				// they are sized and handled alike.
				case 32:
				case 64:
				case 96:
					index += 8;
					break;
				case 33:
				case 65:
				case 97:
					index += 3;
					break;
				case 34:
				case 66:
				case 98:
					index += 4;
					break;
				case 35:
				case 67:
				case 99:
					// Names are expanded only when the walk is not external. The stored index is
					// one-based, hence the subtraction. The nested result is ignored, and scanning
					// resumes after this five-byte token.
					if (!isExternal)
					{
						int nameIndex = BitConverter.ToUInt16(data, index + 1) - 1;
						Cell nameCell = context.ᝐ().ᜁ(nameIndex);
						byte[] nameData = nameCell.ᜆ();
						// A name with no token bytes, or one already being expanded on this path,
						// is skipped.
						if (nameData != null && expanding.Add(nameCell))
						{
							CollectReferences(nameData, -1, -1, rowOffset, columnOffset, context, workbook, collector, isExternal, bookName, sheetName, expanding);
							expanding.Remove(nameCell);
						}
					}
					index += 5;
					break;
				case 36:
				case 68:
				case 100:
				{
					int row = BitConverter.ToUInt16(data, index + 1);
					int column = data[index + 3];
					collector.ᜁ(new ArrayOperand(isExternal, bookName, sheetName, row, column));
					index += 5;
					break;
				}
				case 37:
				case 69:
				case 101:
				{
					// Area layout: first and last rows as 16-bit values at offsets 1 and 3, first
					// and last columns at offsets 5 and 7, nine bytes in all.
					int firstRow = BitConverter.ToUInt16(data, index + 1);
					int lastRow = BitConverter.ToUInt16(data, index + 3);
					int firstColumn = data[index + 5];
					int lastColumn = data[index + 7];
					collector.ᜁ(new ArrayOperand(isExternal, bookName, sheetName, firstRow, firstColumn, lastRow, lastColumn));
					index += 9;
					break;
				}
				case 38:
				case 39:
				case 70:
				case 71:
				case 102:
				case 103:
				case 40:
				case 72:
				case 104:
					index += 7;
					break;
				case 41:
				case 73:
				case 105:
					index += 3;
					break;
				case 42:
				case 74:
				case 106:
					index += 5;
					break;
				case 43:
				case 75:
				case 107:
					index += 9;
					break;
				case 44:
				case 76:
				case 108:
				{
					ushort relativeRow = BitConverter.ToUInt16(data, index + 1);
					byte relativeColumn = data[index + 3];
					int row;
					int column;
					// Bit 128 of the byte after the column adds rowOffset to the row, and bit 64
					// adds columnOffset to the column. The sums wrap to 16 and 8 bits; for
					// example, columnOffset 250 plus 10 gives 260, stored as 4.
					if ((data[index + 4] & 128) != 0)
					{
						row = (ushort)(rowOffset + relativeRow);
					}
					else
					{
						row = relativeRow;
					}
					if ((data[index + 4] & 64) != 0)
					{
						column = (byte)(columnOffset + relativeColumn);
					}
					else
					{
						column = relativeColumn;
					}
					collector.ᜁ(new ArrayOperand(isExternal, bookName, sheetName, row, column));
					index += 5;
					break;
				}
				case 45:
				case 77:
				case 109:
				{
					ushort relativeFirstRow = BitConverter.ToUInt16(data, index + 1);
					ushort relativeLastRow = BitConverter.ToUInt16(data, index + 3);
					byte relativeFirstColumn = data[index + 5];
					byte relativeLastColumn = data[index + 7];
					int firstRow;
					int firstColumn;
					int lastRow;
					int lastColumn;
					// Each corner has its own flag byte, at offset 6 for the first and offset 8
					// for the last, so the two corners are made relative independently.
					if ((data[index + 6] & 128) != 0)
					{
						firstRow = (ushort)(rowOffset + relativeFirstRow);
					}
					else
					{
						firstRow = relativeFirstRow;
					}
					if ((data[index + 6] & 64) != 0)
					{
						firstColumn = (byte)(columnOffset + relativeFirstColumn);
					}
					else
					{
						firstColumn = relativeFirstColumn;
					}
					if ((data[index + 8] & 128) != 0)
					{
						lastRow = (ushort)(rowOffset + relativeLastRow);
					}
					else
					{
						lastRow = relativeLastRow;
					}
					if ((data[index + 8] & 64) != 0)
					{
						lastColumn = (byte)(columnOffset + relativeLastColumn);
					}
					else
					{
						lastColumn = relativeLastColumn;
					}
					collector.ᜁ(new ArrayOperand(isExternal, bookName, sheetName, firstRow, firstColumn, lastRow, lastColumn));
					index += 9;
					break;
				}
				case 57:
				case 89:
				case 121:
					if (!isExternal)
					{
						// The reference at offset 1 is mapped to a book through context.ᜋ().ᜃ, and
						// the one-based index at offset 3 picks a child of that book. The nested
						// walk runs with isExternal true and the book's formula text as bookName,
						// so names inside it are not expanded further.
						int reference = BitConverter.ToUInt16(data, index + 1);
						int book = context.ᜋ().ᜃ(reference);
						int nameIndex = BitConverter.ToUInt16(data, index + 3) - 1;
						var externalBook = context.ᜆ().ᜀ(book);
						SheetReference externalName = (SheetReference)externalBook.Children()[nameIndex];
						if (expanding.Add(externalName))
						{
							CollectReferences(externalName.ᜂ(), -1, -1, rowOffset, columnOffset, context, workbook, collector, true, externalBook.ToFormulaText(), sheetName, expanding);
							expanding.Remove(externalName);
						}
					}
					index += 7;
					break;
				case 58:
				case 90:
				case 122:
				{
					int reference = BitConverter.ToUInt16(data, index + 1);
					int book = context.ᜋ().ᜃ(reference);
					int sheet = context.ᜋ().ᜂ(reference);
					int row = BitConverter.ToUInt16(data, index + 3);
					int column = data[index + 5];
					// A reference is treated as local only when the walk is not external and the
					// book equals context.juu(). It then keeps the caller's bookName and takes the
					// sheet name from context.ᜊ(sheet).
					if (!isExternal && book == context.juu())
					{
						if (sheet >= 0 && sheet <= context.Count)
						{
							string localSheet = context.ᜊ(sheet).ᜮ();
							collector.ᜁ(new ArrayOperand(false, bookName, localSheet, row, column));
						}
					}
					else
					{
						var externalBook = context.ᜆ().ᜀ(book);
						string[] sheetNames = externalBook.Parts();
						// A null Parts array or an out-of-range sheet index drops the reference
						// without any report.
						if (sheetNames != null && sheet >= 0 && sheet < sheetNames.Length)
						{
							collector.ᜁ(new ArrayOperand(true, externalBook.ToFormulaText(), sheetNames[sheet], row, column));
						}
					}
					index += 7;
					break;
				}
				case 59:
				case 91:
				case 123:
				{
					// Book and sheet are resolved as in the single-cell form above. The area has
					// rows at offsets 3 and 5 and columns at 7 and 9, eleven bytes in all.
					int reference = BitConverter.ToUInt16(data, index + 1);
					int book = context.ᜋ().ᜃ(reference);
					int sheet = context.ᜋ().ᜂ(reference);
					int firstRow = BitConverter.ToUInt16(data, index + 3);
					int lastRow = BitConverter.ToUInt16(data, index + 5);
					int firstColumn = data[index + 7];
					int lastColumn = data[index + 9];
					if (!isExternal && book == context.juu())
					{
						if (sheet >= 0 && sheet <= context.Count)
						{
							string localSheet = context.ᜊ(sheet).ᜮ();
							collector.ᜁ(new ArrayOperand(false, bookName, localSheet, firstRow, firstColumn, lastRow, lastColumn));
						}
					}
					else
					{
						var externalBook = context.ᜆ().ᜀ(book);
						string[] sheetNames = externalBook.Parts();
						if (sheetNames != null && sheet >= 0 && sheet < sheetNames.Length)
						{
							collector.ᜁ(new ArrayOperand(true, externalBook.ToFormulaText(), sheetNames[sheet], firstRow, firstColumn, lastRow, lastColumn));
						}
					}
					index += 11;
					break;
				}
				case 60:
				case 92:
				case 124:
					index += 7;
					break;
				case 61:
				case 93:
				case 125:
					index += 11;
					break;
				// An unknown token byte ends the walk, since its length cannot be known and the
				// next token cannot be located.
				default:
					return false;
			}
		}
		return false;
	}
}
