/*
 * Holds one formula cell's parsed form and reads the cell values it points to. ParseValue turns a
 * formula string either into a list of constants (an array literal) or into a token buffer.
 * BuildReference, BuildNameReference and SetUnionFormula build that buffer, and each of them also
 * sets resultKind. The buffer has four header bytes, then the tokens from offset 4, then four
 * trailing bytes that are never scanned, so each token loop runs while pos < data.Length - 4 and
 * steps a fixed width per token code. ReadValues, EvaluateValues, CountElements and CopyFrom then
 * walk those tokens against the book's sheets, and they fall back to the cached operands when a
 * reference cannot be resolved.
 */
using System;
using System.Text;
using System.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Formatting;
using MellaRio.Core.Spreadsheet.Beans;
using MellaRio.Core.Spreadsheet.Gradient;
using MellaRio.Core.Spreadsheet.Fills;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Borders;
using MellaRio.Core.Spreadsheet.HtmlParser;
using System.Text.RegularExpressions;
using System.Data;
using MellaRio.Core.RegularExpressions;
using MellaRio.Core.Application;
using MellaRio.Core.ConditionalFormat;
using Spire.License;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.PageSetup;
using MellaRio.Core.Provider;
using Spire.CompoundFile.Storage;
using MellaRio.Core.Spreadsheet.Interface;
using MellaRio.Core.Spreadsheet.Collections.Enumerators;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core.Spreadsheet.RTF;
using MellaRio.Core.OleSaveLoadTools;
using System.Data.OleDb;

namespace MellaRio.Core.Spreadsheet.Collections
{
	/// <summary>
	/// Запись вычисляемой ячейки.
	/// </summary>
	internal class FormulaRecord : DataCompressor
	{
		/// <summary>
		/// Книга.
		/// </summary>
		private FormulaBookContext book;

		/// <summary>
		/// Лист.
		/// </summary>
		private Workbook4 context;

		/// <summary>
		/// Массив токенов формулы.
		/// </summary>
		private byte[] data;

		/// <summary>
		/// Значение.
		/// </summary>
		private System.Collections.ArrayList operands;

		/// <summary>
		/// Тип данных.
		/// </summary>
		private ResultKind resultKind;

		/// <summary>
		/// Индекс листа.
		/// </summary>
		private int SheetIndex
		{
			// Delegates to the owning sheet; it is the default sheet for references with no sheet
			// qualifier and the answer of GetPosition and ReferenceCount when data is null.
			get { return context.ᜩ(); }
		}

		/// <summary>
		/// Лист, которому принадлежит формула.
		/// </summary>
		internal Workbook4 Context
		{
			get { return context; }
			// Setting the sheet does not rebuild data, so tokens already built against the
			// previous sheet keep their reference indexes.
			set { this.context = value; }
		}

		/// <summary>
		/// Создает экземпляр класса.
		/// </summary>
		/// <param name="book">Книга.</param>
		/// <param name="context">Лист.</param>
		/// <param name="formula">Формула.</param>
		internal FormulaRecord(FormulaBookContext book, Workbook4 context, string formula)
		{
			this.book = book;
			this.context = context;
			// ParseFormula also stores its result in operands itself, so this assignment writes
			// the same list again; for references it is null and the tokens end up in data
			// instead.
			this.operands = ParseFormula(formula);
		}

		/// <summary>
		/// Создает экземпляр класса.
		/// </summary>
		/// <param name="book">Книга.</param>
		/// <param name="context">Лист.</param>
		internal FormulaRecord(FormulaBookContext book, Workbook4 context)
		{
			// Leaves data, operands and resultKind at their defaults; they are filled later
			// through Data, Operands, ResultKind or CopyFrom.
			this.book = book;
			this.context = context;
		}

		/// <summary>
		/// Проверяет, является ли ячейка с формулой общей ячейкой массива.
		/// </summary>
		private bool IsSharedFormula
		{
			get
			{
				// Only the first token at offset 4 is inspected; 0x29 (41) is also the code
				// SetUnionFormula writes as its header.
				if( data != null )
					return data[4] == 0x29;
				return false;
			}
		}

		/// <summary>
		/// Проверяет ссылки формулы на листы и имена текущей книги.
		/// </summary>
		public bool ScanTokens
		{
			get
			{
				// With no tokens the answer is false, unlike ScanRanges, which returns true for
				// the same state.
				if (data == null)
					return false;
				// Skips the four header bytes; each case that continues the scan advances pos by
				// the full width of its token, so the next byte read is again a token code.
				int pos = 4;
				CellEntry3 sheetRef = null;
				int refIndex = -1;
				while (pos < data.Length - 4)
				{
					byte token = data[pos];
					switch (token)
					{
						// Three-byte tokens: the code plus a two-byte length, the shape
						// SetUnionFormula writes.
						case 41:
						case 73:
						case 105:
							pos += 3;
							break;
						// Seven-byte name tokens: a signed 16-bit reference index at +1 and a
						// one-based name index at +3. The reference must point at this book, and
						// the name must resolve to a range through mlj().
						case 57:
						case 89:
						case 121:
						{
							refIndex = System.BitConverter.ToInt16(data, pos + 1);
							sheetRef = book.ᜋ().ᜀ(refIndex);
							if (sheetRef.gik != book.jwe())
								return false;
							// Subtracting one turns the stored one-based index into the index used
							// by the names table.
							ArrayData name = book.ᜇ().ᜁ(System.BitConverter.ToInt16(data, pos + 3) - 1);
							if (name != null && name.mlj() == null)
								return false;
							pos += 7;
							break;
						}
						// Nine-byte single-cell tokens: the entry must point at this book, and
						// both sheet bounds ᜁ and ᜂ must lie within 0..book.Count-1.
						case 58:
						case 90:
						case 122:
							refIndex = System.BitConverter.ToUInt16(data, pos + 1);
							sheetRef = book.ᜋ().ᜀ(refIndex);
							if (sheetRef.gik != book.jwe() || sheetRef.ᜁ < 0 || sheetRef.ᜁ >= book.Count
								|| sheetRef.ᜂ < 0 || sheetRef.ᜂ >= book.Count)
								return false;
							pos += 9;
							break;
						// Fifteen-byte area tokens, checked the same way as single cells.
						case 59:
						case 91:
						case 123:
							refIndex = System.BitConverter.ToUInt16(data, pos + 1);
							sheetRef = book.ᜋ().ᜀ(refIndex);
							if (sheetRef.gik != book.jwe() || sheetRef.ᜁ < 0 || sheetRef.ᜁ >= book.Count
								|| sheetRef.ᜂ < 0 || sheetRef.ᜂ >= book.Count)
								return false;
							pos += 15;
							break;
						// Any token of these codes makes the whole check fail as soon as it
						// appears.
						case 60:
						case 61:
						case 92:
						case 93:
						case 124:
						case 125:
							return false;
						// Any other code is stepped over as a one-byte token.
						default:
							pos++;
							break;
					}
				}
				// Reached only when every token passed its check.
				return true;
			}
		}

		bool DataCompressor.CheckTokens()
		{
			return ScanTokens;
		}

		/// <summary>
		/// Проверяет, ссылается ли формула на видимые ячейки.
		/// </summary>
		public bool ScanRanges
		{
			get
			{
				if (data == null)
					return true;
				// Returns true as soon as one referenced cell passes the nonzero tests on
				// sheet.oww(row) and sheet.ᜈ(column), or when a reference leaves this book or
				// names something with no range; false comes only after all tokens fail.
				int pos = 4;
				int sheetIndex = -1;
				int bookIndex = -1;
				int refIndex = -1;
				Workbook2 sheet = null;
				while (pos < data.Length - 4)
				{
					byte token = data[pos];
					switch (token)
					{
						case 41:
						case 73:
						case 105:
							pos += 3;
							break;
						case 57:
						case 89:
						case 121:
						{
							refIndex = System.BitConverter.ToInt16(data, pos + 1);
							if (bookIndex != book.jwe())
								return true;
							sheetIndex = book.ᜋ().ᜂ(refIndex);
							ArrayData name = book.ᜇ().ᜁ(System.BitConverter.ToInt16(data, pos + 3) - 1);
							if (name != null)
							{
								CellRange3 range = name.mlj();
								if (range == null)
									return true;
								sheet = range.ᜇ().gxf();
								CellBounds bounds = range.ᜆ();
								int firstRow = bounds.nxq;
								int firstColumn = bounds.ᜂ;
								int lastRow = bounds.ᜁ;
								int lastColumn = bounds.ᜃ;
								// Bounds are normalized so the loops can count upward; a range
								// stored as rows 9..3 is read as 3..9.
								if (firstRow > lastRow)
								{
									int swap = firstRow;
									firstRow = lastRow;
									lastRow = swap;
								}
								if (firstColumn > lastColumn)
								{
									int swap = firstColumn;
									firstColumn = lastColumn;
									lastColumn = swap;
								}
								// A multi-row range is tested down its first column only: that
								// column must be nonzero, and then any nonzero row wins. A
								// single-row range is tested across its columns once the row
								// itself is nonzero.
								if (firstRow != lastRow)
								{
									if (sheet.ᜈ(firstColumn) != 0d)
									{
										for (; firstRow <= lastRow; firstRow++)
										{
											if (sheet.oww(firstRow) != 0d)
												return true;
										}
									}
								}
								else if (sheet.oww(firstRow) != 0d)
								{
									for (; firstColumn <= lastColumn; firstColumn++)
									{
										if (sheet.ᜈ(firstColumn) != 0d)
											return true;
									}
								}
							}
							pos += 7;
							break;
						}
						case 58:
						case 90:
						case 122:
						{
							refIndex = System.BitConverter.ToUInt16(data, pos + 1);
							// The book index decides whether the cell is local; a reference to
							// another book counts as a hit without reading anything.
							bookIndex = book.ᜋ().ᜃ(refIndex);
							if (bookIndex != book.jwe())
								return true;
							sheetIndex = book.ᜋ().ᜂ(refIndex);
							// An out-of-range sheet index is skipped and the scan goes on with the
							// next token.
							if (sheetIndex >= 0 && sheetIndex < book.Count)
							{
								// The row is a 32-bit value at +3, and ByteConverter.ᜁ reads the
								// column from +7.
								int row = System.BitConverter.ToInt32(data, pos + 3);
								int column = ByteConverter.ᜁ(data, pos + 7);
								sheet = book.ᜊ(sheetIndex).gxf();
								if (sheet.oww(row) != 0d && sheet.ᜈ(column) != 0d)
									return true;
							}
							pos += 9;
							break;
						}
						case 59:
						case 91:
						case 123:
						{
							refIndex = System.BitConverter.ToUInt16(data, pos + 1);
							bookIndex = book.ᜋ().ᜃ(refIndex);
							if (bookIndex != book.jwe())
								return true;
							sheetIndex = book.ᜋ().ᜂ(refIndex);
							if (sheetIndex >= 0 && sheetIndex < book.Count)
							{
								// Area layout: first row at +3, last row at +7, first column at
								// +11, last column at +13.
								int firstRow = System.BitConverter.ToInt32(data, pos + 3);
								int lastRow = System.BitConverter.ToInt32(data, pos + 7);
								int firstColumn = ByteConverter.ᜁ(data, pos + 11);
								int lastColumn = ByteConverter.ᜁ(data, pos + 13);
								if (firstRow > lastRow)
								{
									int swap = firstRow;
									firstRow = lastRow;
									lastRow = swap;
								}
								if (firstColumn > lastColumn)
								{
									int swap = firstColumn;
									firstColumn = lastColumn;
									lastColumn = swap;
								}
								sheet = book.ᜊ(sheetIndex).gxf();
								// Same first-column and single-row tests as for names above.
								if (firstRow != lastRow)
								{
									if (sheet.ᜈ(firstColumn) != 0d)
									{
										for (; firstRow <= lastRow; firstRow++)
										{
											if (sheet.oww(firstRow) != 0d)
												return true;
										}
									}
								}
								else if (sheet.oww(firstRow) != 0d)
								{
									for (; firstColumn <= lastColumn; firstColumn++)
									{
										if (sheet.ᜈ(firstColumn) != 0d)
											return true;
									}
								}
							}
							pos += 15;
							break;
						}
						default:
							pos++;
							break;
					}
				}
				return false;
			}
		}

		bool DataCompressor.CheckRanges()
		{
			return ScanRanges;
		}

		/// <summary>
		/// Последовательность записей массива.
		/// </summary>
		public System.Collections.ArrayList Operands
		{
			get { return operands; }
			set { operands = value; }
		}

		System.Collections.ArrayList DataCompressor.GetOperands()
		{
			return Operands;
		}

		/// <summary>
		/// Токены формулы.
		/// </summary>
		public byte[] Data
		{
			get { return data; }
			set { this.data = value; }
		}

		byte[] DataCompressor.GetData()
		{
			return Data;
		}

		/// <summary>
		/// Проверяет, является ли формула вложенной.
		/// </summary>
		public bool HasNestedTokens
		{
			get
			{
				if( data != null )
				{
					int pos = 4;
					// Only the first token decides; later tokens are never looked at.
					switch( data[pos] )
					{
						case 0x7C:				// 124
						case 0x7D:				// 125
						case 0x5C:				// 92
						case 0x5D:				// 93
						case 0x2A:				// 42
						case 0x2B:				// 43
						case 0x3C:				// 60
						case 0x3D:				// 61
						case 0x4A:				// 74
						case 0x4B:				// 75
						case 0x6A:				// 106
						case 0x6B:				// 107
							return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Возвращает текст формулы.
		/// </summary>
		public string FormulaText
		{
			get
			{
				string text;
				// Array kinds ᜁ and ᜆ are rendered from operands, and reference kinds are decoded
				// from data by book.ᜫ(). Kind ᜀ and any unlisted kind give an empty string.
				switch (resultKind)
				{
					case ResultKind.ᜁ:
					case ResultKind.ᜆ:
						return ArrayHelper3.ᜀ(operands);
					case ResultKind.ᜅ:
						// For union kind ᜅ, the first character of the decoded text is dropped
						// before it is returned.
						text = book.ᜫ().ᜀ(-1, -1, data, 0, 0, false);
						return text.Substring(1, text.Length - 1);
					case ResultKind.ᜂ:
					case ResultKind.ᜃ:
					case ResultKind.ᜄ:
						return book.ᜫ().ᜀ(-1, -1, data, 0, 0, false);
				}
				return "";
			}
		}

		/// <summary>
		/// Вычисляет размер формулы массива по строкам или столбцам.
		/// </summary>
		private int GetArraySize(bool byColumns)
		{
			// Returns the largest height, or width when byColumns is true, among area tokens that
			// span more than one row and more than one column. All other tokens leave size at 1.
			// Example: an area over rows 2..5 and columns 1..3 gives 4 by rows or 3 by columns.
			int pos = 4;
			int size = 1;
			while (pos < data.Length - 4)
			{
				byte token = data[pos];
				switch (token)
				{
					case 41:
					case 73:
					case 105:
						pos += 3;
						break;
					case 57:
					case 89:
					case 121:
						pos += 7;
						break;
					case 58:
					case 90:
					case 122:
					// The 60/92/124 family shares the nine-byte width of single-cell tokens, and
					// 61/93/125 shares the fifteen-byte width of areas; their contents are not
					// read here.
					case 60:
					case 92:
					case 124:
						pos += 9;
						break;
					case 61:
					case 93:
					case 125:
						pos += 15;
						break;
					case 59:
					case 91:
					case 123:
					{
						int firstRow = System.BitConverter.ToInt32(data, pos + 3);
						int lastRow = System.BitConverter.ToInt32(data, pos + 7);
						int firstColumn = ByteConverter.ᜁ(data, pos + 11);
						int lastColumn = ByteConverter.ᜁ(data, pos + 13);
						if (firstRow > lastRow)
						{
							int swap = firstRow;
							firstRow = lastRow;
							lastRow = swap;
						}
						if (firstColumn > lastColumn)
						{
							int swap = firstColumn;
							firstColumn = lastColumn;
							lastColumn = swap;
						}
						// Both dimensions must exceed one for the area to affect the size.
						if (firstRow != lastRow && firstColumn != lastColumn)
						{
							int count = byColumns ? lastColumn - firstColumn + 1 : lastRow - firstRow + 1;
							if (count > size)
								size = count;
						}
						pos += 15;
						break;
					}
					default:
						pos++;
						break;
				}
			}
			return size;
		}

		/// <summary>
		/// Читает значения диапазонов формулы массива.
		/// </summary>
		internal System.Collections.ArrayList ReadArrayValues(bool byColumns, ref int size)
		{
			// Builds size parallel lists. With byColumns false, list k collects row firstRow+k
			// across the columns of each area; with byColumns true, it collects column
			// firstColumn+k down the rows. size is passed by reference and shrinks as empty lists
			// are dropped.
			System.Collections.ArrayList lists = new System.Collections.ArrayList();
			int bookIndex = 0;
			int refIndex = 0;
			int sheetIndex = 0;
			int pos = 4;
			bool anyValue = false;
			// One flag per list, set once a cell read into it is not blank; ReadValue leaves
			// entry.ᜄ false only for an existing cell whose kind is not ValueKind4.ᜃ.
			bool[] hasValue = new bool[size];
			for (int index = 0; index < size; index++)
				lists.Add(new System.Collections.ArrayList());
			while (pos < data.Length - 4)
			{
				byte token = data[pos];
				switch (token)
				{
					case 41:
					case 73:
					case 105:
						pos += 3;
						break;
					case 57:
					case 89:
					case 121:
						pos += 7;
						break;
					case 58:
					case 90:
					case 122:
					case 60:
					case 92:
					case 124:
						pos += 9;
						break;
					case 61:
					case 93:
					case 125:
						pos += 15;
						break;
					case 59:
					case 91:
					case 123:
					{
						// Book and sheet indexes both come from the reference entry at +1.
						refIndex = System.BitConverter.ToUInt16(data, pos + 1);
						bookIndex = book.ᜋ().ᜃ(refIndex);
						sheetIndex = book.ᜋ().ᜂ(refIndex);
						int firstRow = System.BitConverter.ToInt32(data, pos + 3);
						int lastRow = System.BitConverter.ToInt32(data, pos + 7);
						int firstColumn = ByteConverter.ᜁ(data, pos + 11);
						int lastColumn = ByteConverter.ᜁ(data, pos + 13);
						if (firstRow > lastRow)
						{
							int swap = firstRow;
							firstRow = lastRow;
							lastRow = swap;
						}
						if (firstColumn > lastColumn)
						{
							int swap = firstColumn;
							firstColumn = lastColumn;
							lastColumn = swap;
						}
						// An area in another book ends the scan at once. With no cached operands
						// the external range is read flat; otherwise the cached values are wrapped
						// as entries. Either way size becomes 1.
						if (bookIndex != book.jwe())
						{
							if (operands == null || operands.Count == 0)
							{
								size = 1;
								System.Collections.ArrayList external = new System.Collections.ArrayList();
								ReadExternalRange(external, false, firstRow, firstColumn, lastRow, lastColumn, bookIndex, sheetIndex);
								return external;
							}
							size = 1;
							System.Collections.ArrayList cached = new System.Collections.ArrayList();
							foreach (object value in operands)
								cached.Add(new CellEntry(value, 0, null));
							return cached;
						}
						// An unknown sheet also ends the scan with size 1, returning the cached
						// values wrapped as entries, or null when there are none.
						if (sheetIndex < 0 || sheetIndex >= book.Count)
						{
							size = 1;
							if (operands == null || operands.Count == 0)
								return null;
							System.Collections.ArrayList cached = new System.Collections.ArrayList();
							foreach (object value in operands)
								cached.Add(new CellEntry(value, 0, null));
							return cached;
						}
						// Only areas with several rows and several columns are read; other areas
						// are stepped over, as in GetArraySize.
						if (firstColumn != lastColumn && firstRow != lastRow)
						{
							Workbook2 sheet = book.ᜊ(sheetIndex).gxf();
							// Rows beyond sheet.ᜆ(0) are cut off; this bound limits the row loop
							// of the by-columns branch.
							if (lastRow > sheet.ᜆ(0))
								lastRow = sheet.ᜆ(0);
							if (!byColumns)
							{
								for (int column = firstColumn; column <= lastColumn; column++)
								{
									for (int index = 0; index < size; index++)
									{
										// Row index k goes into list k, so for an area of 3 rows
										// and 4 columns each of the 3 lists receives 4 entries.
										CellEntry entry = ReadValue((System.Collections.ArrayList)lists[index], sheet, firstRow + index, column, false);
										if (!entry.ᜄ)
										{
											hasValue[index] = true;
											anyValue = true;
										}
									}
								}
							}
							else
							{
								for (int row = firstRow; row <= lastRow; row++)
								{
									for (int index = 0; index < size; index++)
									{
										CellEntry entry = ReadValue((System.Collections.ArrayList)lists[index], sheet, row, firstColumn + index, false);
										if (!entry.ᜄ)
										{
											hasValue[index] = true;
											anyValue = true;
										}
									}
								}
							}
						}
						pos += 15;
						break;
					}
					default:
						pos++;
						break;
				}
			}
			// If every cell read was blank, the first list is returned alone and size drops to 1.
			if (!anyValue)
			{
				size = 1;
				return (System.Collections.ArrayList)lists[0];
			}
			// Removes each list whose flag stayed false and keeps listIndex aligned with the
			// shrinking list. Example: flags {true, false, true} remove the middle list, which
			// leaves two lists and size 2.
			int listIndex = 0;
			for (int flag = 0; flag < hasValue.Length; flag++)
			{
				if (!hasValue[flag])
				{
					lists.RemoveAt(listIndex--);
					size--;
				}
				listIndex++;
			}
			// A single remaining list is returned unwrapped with size 1, so a size of 1 always
			// comes with a flat list.
			if (lists.Count != 1)
				return lists;
			size = 1;
			return (System.Collections.ArrayList)lists[0];
		}

		/// <summary>
		/// Читает значения ячеек, на которые ссылается формула.
		/// </summary>
		public System.Collections.ArrayList ReadValues(bool byColumns, bool useCached, ref int size)
		{
			// Cached operands are used first only when useCached is set; ArrayHelper3 then shapes
			// them and sets size.
			if (useCached && operands != null && operands.Count > 0)
				return ArrayHelper3.ᜀ(operands, byColumns, useCached, ref size);
			bool hasInvalidReference = false;
			if (data != null)
			{
				// A size above 1 means at least one two-dimensional area, which is read as nested
				// lists; otherwise the flat path through EvaluateValues is taken with size 1.
				size = GetArraySize(byColumns);
				if (size > 1)
					return ReadArrayValues(byColumns, ref size);
			}
			size = 1;
			System.Collections.ArrayList values = EvaluateValues(false, useCached, ref hasInvalidReference);
			return values;
		}

		/// <summary>
		/// Читает значения диапазона внешней книги.
		/// </summary>
		private void ReadExternalRange(System.Collections.ArrayList values, bool numeric, int firstRow, int firstColumn, int lastRow, int lastColumn, int bookIndex, int sheetIndex)
		{
			// The sheet index is checked against Parts.Length before reading; when the sheet
			// cannot be read, a single placeholder entry is added instead of the range.
			var externalBook = book.ᜆ().ᜀ(bookIndex);
			if (sheetIndex >= 0 && externalBook.Parts != null && sheetIndex <= externalBook.Parts.Length)
			{
				ColumnBlock block = externalBook.GetValueAt(sheetIndex);
				// ᜀ() is called only on a non-null block, and the grid is built from the block
				// either way.
				if (block != null)
					block.ᜀ();
				object[][] grid = RangeValueReader.CreateObjectGrid(block, firstRow, firstColumn, lastRow, lastColumn);
				// Cells are added row by row. In text mode (numeric false) values become strings
				// and empty cells stay null; in numeric mode, non-double values and empty cells
				// become 0d.
				for (int rowIndex = 0; rowIndex < grid.Length; rowIndex++)
				{
					for (int columnIndex = 0; columnIndex < grid[rowIndex].Length; columnIndex++)
					{
						object value = grid[rowIndex][columnIndex];
						if (value != null)
						{
							if (!numeric)
								values.Add(new CellEntry(value.ToString(), 0, null));
							else if (value is double)
								values.Add(new CellEntry(value, 0, null));
							else
								values.Add(new CellEntry(0d, 0, null));
						}
						else if (!numeric)
							values.Add(new CellEntry(null, 0, null));
						else
							values.Add(new CellEntry(0d, 0, null));
					}
				}
				return;
			}
			if (!numeric)
			{
				values.Add(new CellEntry(null, 0, null));
				return;
			}
			values.Add(new CellEntry(0d, 0, null));
		}

		/// <summary>
		/// Возвращает первое значение формулы в виде текста.
		/// </summary>
		public string GetFirstValueText()
		{
			bool hasInvalidReference = false;
			System.Collections.ArrayList values = EvaluateValues(false, false, ref hasInvalidReference);
			// Any unresolved sheet makes the text empty, even if some values were read; otherwise
			// the text comes from ᜁ() of the first entry.
			if (hasInvalidReference)
				return "";
			if (values == null || values.Count == 0)
				return "";
			CellEntry entry = (CellEntry)values[0];
			return entry.ᜁ();
		}

		/// <summary>
		/// Вычисляет значения ячеек, на которые ссылается формула.
		/// </summary>
		public System.Collections.ArrayList EvaluateValues(bool numeric, bool useCached, ref bool hasInvalidReference)
		{
			// Sources in order: cached operands when useCached is set, then the operands of array
			// kinds ᜁ and ᜆ, then the tokens. Null is returned only when neither operand case
			// applies and data is null.
			hasInvalidReference = false;
			System.Collections.ArrayList values = new System.Collections.ArrayList();
			if (useCached && operands != null && operands.Count != 0)
			{
				ArrayHelper3.ᜀ(operands, values, numeric);
				return values;
			}
			if ((resultKind == ResultKind.ᜁ || resultKind == ResultKind.ᜆ) && operands != null)
			{
				ArrayHelper3.ᜀ(operands, values, numeric);
				return values;
			}
			if (data == null)
				return null;
			int pos = 4;
			int refIndex = 0;
			int bookIndex = 0;
			int sheetIndex = 0;
			Workbook2 sheet = null;
			// Values from all reference tokens are appended to one flat list in token order.
			while (pos < data.Length - 4)
			{
				byte token = data[pos];
				switch (token)
				{
					case 41:
					case 73:
					case 105:
						pos += 3;
						break;
					case 60:
					case 92:
					case 124:
						pos += 9;
						break;
					case 61:
					case 93:
					case 125:
						pos += 15;
						break;
					case 57:
					case 89:
					case 121:
					{
						// For a name token, the name is found by its one-based index at +3; an
						// unknown name is stepped over.
						refIndex = System.BitConverter.ToInt16(data, pos + 1);
						sheetIndex = book.ᜋ().ᜀ(book, refIndex);
						ArrayData name = book.ᜇ().ᜁ(System.BitConverter.ToInt16(data, pos + 3) - 1);
						if (name == null)
						{
							pos += 7;
							break;
						}
						CellRange3 range = name.mlj();
						// A name without a fixed range is evaluated with ValueSet. An array result
						// is flattened row by row, skipping null rows. A RangeReference on a known
						// sheet becomes a range that is read below.
						if (range == null)
						{
							ValueSet valueSet = new ValueSet(book.ᝅ());
							FormulaNode node = book.jwl().ᜀ(name, null);
							object result = valueSet.ᜀ(node, null);
							if (result is System.Array)
							{
								System.Array rows = (System.Array)result;
								for (int rowIndex = 0; rowIndex < rows.Length; rowIndex++)
								{
									System.Array items = (System.Array)rows.GetValue(rowIndex);
									if (items == null)
										continue;
									for (int itemIndex = 0; itemIndex < items.Length; itemIndex++)
										values.Add(new CellEntry(items.GetValue(itemIndex), 0, null));
								}
								pos += 7;
								break;
							}
							if (result is RangeReference)
							{
								RangeReference reference = (RangeReference)result;
								sheetIndex = reference.ᜁ;
								if (sheetIndex >= 0 && sheetIndex < book.Count)
								{
									// Height and width are derived from the bounds; rows 2..4 and
									// columns 1..1 give a height of 3 and a width of 1.
									range = new CellRange3(reference.ᜃ.nxq, reference.ᜃ.ᜂ,
										reference.ᜃ.ᜁ - reference.ᜃ.nxq + 1,
										reference.ᜃ.ᜃ - reference.ᜃ.ᜂ + 1,
										book.ᜊ(reference.ᜁ).gxf());
								}
							}
						}
						if (range != null)
						{
							sheet = range.ᜇ().gxf();
							CellBounds bounds = range.ᜆ();
							int firstRow = bounds.nxq;
							int firstColumn = bounds.ᜂ;
							int lastRow = bounds.ᜁ;
							int lastColumn = bounds.ᜃ;
							if (firstRow > lastRow)
							{
								int swap = firstRow;
								firstRow = lastRow;
								lastRow = swap;
							}
							if (firstColumn > lastColumn)
							{
								int swap = firstColumn;
								firstColumn = lastColumn;
								lastColumn = swap;
							}
							// A range over several rows reads only its first column, and a
							// single-row range reads each of its columns.
							if (firstRow != lastRow)
							{
								for (; firstRow <= lastRow; firstRow++)
									ReadValue(values, sheet, firstRow, firstColumn, numeric);
							}
							else
							{
								for (; firstColumn <= lastColumn; firstColumn++)
									ReadValue(values, sheet, firstRow, firstColumn, numeric);
							}
							pos += 7;
							break;
						}
						// When the name yields no range, the cached operands, if any, replace
						// everything gathered so far and end the scan.
						if (operands != null)
						{
							foreach (object value in operands)
								values.Add(new CellEntry(value, 0, null));
							return values;
						}
						// Otherwise, a sheet index above book.Count marks the result invalid and
						// adds a 0d placeholder.
						if (sheetIndex > book.Count)
						{
							hasInvalidReference = true;
							values.Add(new CellEntry(0d, 0, null));
						}
						pos += 7;
						break;
					}
					case 58:
					case 90:
					case 122:
					{
						refIndex = System.BitConverter.ToUInt16(data, pos + 1);
						bookIndex = book.ᜋ().ᜃ(refIndex);
						sheetIndex = book.ᜋ().ᜂ(refIndex);
						int row = System.BitConverter.ToInt32(data, pos + 3);
						int column = ByteConverter.ᜁ(data, pos + 7);
						// A cell in another book is read as a one-cell external range; a local
						// cell on an unknown sheet adds 0d and marks the result invalid.
						if (bookIndex != book.jwe())
						{
							ReadExternalRange(values, numeric, row, column, row, column, bookIndex, sheetIndex);
						}
						else if (sheetIndex >= 0 && sheetIndex < book.Count)
						{
							sheet = book.ᜊ(sheetIndex).gxf();
							ReadValue(values, sheet, row, column, numeric);
						}
						else
						{
							hasInvalidReference = true;
							values.Add(new CellEntry(0d, 0, null));
						}
						pos += 9;
						break;
					}
					case 59:
					case 91:
					case 123:
					{
						refIndex = System.BitConverter.ToUInt16(data, pos + 1);
						bookIndex = book.ᜋ().ᜃ(refIndex);
						sheetIndex = book.ᜋ().ᜂ(refIndex);
						int firstRow = System.BitConverter.ToInt32(data, pos + 3);
						int lastRow = System.BitConverter.ToInt32(data, pos + 7);
						int firstColumn = ByteConverter.ᜁ(data, pos + 11);
						int lastColumn = ByteConverter.ᜁ(data, pos + 13);
						if (firstRow > lastRow)
						{
							int swap = firstRow;
							firstRow = lastRow;
							lastRow = swap;
						}
						if (firstColumn > lastColumn)
						{
							int swap = firstColumn;
							firstColumn = lastColumn;
							lastColumn = swap;
						}
						if (bookIndex != book.jwe())
						{
							ReadExternalRange(values, numeric, firstRow, firstColumn, lastRow, lastColumn, bookIndex, sheetIndex);
						}
						else if (sheetIndex >= 0 && sheetIndex < book.Count)
						{
							sheet = book.ᜊ(sheetIndex).gxf();
							// Multi-row areas read only the first column, and rows past sheet.ᜆ(0)
							// are not looked up. Those rows get a blank entry built the same way
							// ReadValue builds one for a missing cell, including the zero tests
							// and the cell info from ArrayHelper3.ᜀ.
							if (firstRow != lastRow)
							{
								int rowCount = sheet.ᜆ(0);
								for (; firstRow <= lastRow; firstRow++)
								{
									if (firstRow <= rowCount)
									{
										ReadValue(values, sheet, firstRow, firstColumn, numeric);
									}
									else
									{
										CellInfo info = null;
										CellEntry entry = new CellEntry();
										values.Add(entry);
										if (sheet.oww(firstRow) == 0d || sheet.ᜈ(firstColumn) == 0d)
											entry.ᜃ = false;
										entry.ᜄ = true;
										entry.ᜆ = ValueKind4.ᜃ;
										info = ArrayHelper3.ᜀ(sheet, firstRow, firstColumn);
										if (!numeric)
											entry.fhh = "";
										else
											entry.fhh = 0d;
										if (info != null)
										{
											entry.fhi = info.ᜱ();
											entry.ᜂ = info.srq();
											entry.ᜅ = info.ᜦ();
										}
									}
								}
							}
							else
							{
								for (; firstColumn <= lastColumn; firstColumn++)
									ReadValue(values, sheet, firstRow, firstColumn, numeric);
							}
						}
						else
						{
							hasInvalidReference = true;
							values.Add(new CellEntry(0d, 0, null));
						}
						pos += 15;
						break;
					}
					default:
						pos++;
						break;
				}
			}
			// When any reference was invalid, all collected values are discarded and the cached
			// operands are returned instead, or an empty list if there are none.
			if (!hasInvalidReference)
				return values;
			values = new System.Collections.ArrayList();
			if (operands == null)
				return values;
			ArrayHelper3.ᜀ(operands, values, numeric);
			return values;
		}

		/// <summary>
		/// Читает значение ячейки листа и добавляет его в список.
		/// </summary>
		public CellEntry ReadValue(System.Collections.ArrayList values, Workbook2 sheet, int row, int column, bool numeric)
		{
			CellInfo info = null;
			EvaluationContext cell = null;
			CellEntry entry = new CellEntry();
			// ᜃ is cleared when sheet.oww(row) or sheet.ᜈ(column) is zero, and otherwise left at
			// the CellEntry default.
			if (sheet.oww(row) == 0d || sheet.ᜈ(column) == 0d)
				entry.ᜃ = false;
			// An existing cell of kind ValueKind4.ᜃ is treated as blank: ᜄ becomes true and the
			// value is an empty string, or 0d in numeric mode.
			cell = sheet.ᜄ(row, column);
			if (cell != null)
			{
				entry.ᜄ = false;
				entry.ᜆ = cell.kea();
				ValueKind4 kind = cell.kea();
				if (kind != ValueKind4.ᜃ)
				{
					entry.fhh = ToValue(cell);
				}
				else
				{
					entry.ᜄ = true;
					if (!numeric)
						entry.fhh = "";
					else
						entry.fhh = 0d;
				}
				// Cell info is taken from the cell only when cell.ᜆ() is true. When no info is
				// found, ᜂ becomes an empty string, fhi becomes 0 and ᜅ is left unset.
				if (cell.ᜆ())
					info = cell.kei();
				if (info == null)
				{
					entry.ᜂ = "";
					entry.fhi = 0;
				}
				else
				{
					entry.ᜂ = info.srq();
					entry.fhi = info.ᜱ();
					entry.ᜅ = info.ᜦ();
				}
			}
			else
			{
				// With no cell at this position the entry is blank, and its info is looked up
				// through ArrayHelper3 by row and column.
				entry.ᜄ = true;
				entry.ᜆ = ValueKind4.ᜃ;
				info = ArrayHelper3.ᜀ(sheet, row, column);
				if (!numeric)
					entry.fhh = "";
				else
					entry.fhh = 0d;
				if (info != null)
				{
					entry.fhi = info.ᜱ();
					entry.ᜂ = info.srq();
					entry.ᜅ = info.ᜦ();
				}
			}
			// The entry is appended before it is returned, so callers can inspect it without
			// adding it themselves.
			values.Add(entry);
			return entry;
		}

		/// <summary>
		/// Возвращает значение ячейки в виде числа.
		/// </summary>
		private double ToDouble(EvaluationContext cell)
		{
			// The boolean kind maps to 1 or 0, kinds ᜁ and ᜄ use ᝆ(), and all other kinds and any
			// exception give 0d.
			double result;
			try
			{
				switch (cell.kea())
				{
					case ValueKind4.ᜀ:
						result = cell.keg() ? 1 : 0;
						break;
					case ValueKind4.ᜁ:
					case ValueKind4.ᜄ:
						result = cell.ᝆ();
						break;
					default:
						result = 0d;
						break;
				}
			}
			catch
			{
				result = 0d;
			}
			return result;
		}

		/// <summary>
		/// Возвращает значение ячейки.
		/// </summary>
		private object ToValue(EvaluationContext cell)
		{
			// Kinds ᜂ, ᜃ, ᜅ and ᜆ are read through ᜪ(). Unlisted kinds and any exception give the
			// integer 0, not the double 0d.
			object result;
			try
			{
				switch (cell.kea())
				{
					case ValueKind4.ᜀ:
						result = cell.keu();
						break;
					case ValueKind4.ᜁ:
					case ValueKind4.ᜄ:
						result = cell.ᝆ();
						break;
					case ValueKind4.ᜂ:
					case ValueKind4.ᜃ:
					case ValueKind4.ᜅ:
					case ValueKind4.ᜆ:
						result = cell.ᜪ();
						break;
					default:
						result = 0;
						break;
				}
			}
			catch
			{
				result = 0;
			}
			return result;
		}

		/// <summary>
		/// Возвращает индексы книги и листа, на которые ссылается формула.
		/// </summary>
		public void GetPosition(out int bookIndex, out int sheetIndex)
		{
			// Without tokens, the position is this book and the formula's own sheet.
			if (data == null)
			{
				bookIndex = book.jwe();
				sheetIndex = SheetIndex;
				return;
			}
			// Only the reference index of the first token, at offset 5, is read, whatever that
			// token is; both indexes come from the same reference entry.
			int pos = 4;
			int refIndex = System.BitConverter.ToUInt16(data, pos + 1);
			sheetIndex = book.ᜋ().ᜂ(refIndex);
			bookIndex = book.ᜋ().ᜃ(refIndex);
		}

		/// <summary>
		/// Возвращает индекс листа, на который ссылается формула.
		/// </summary>
		public int ReferenceCount
		{
			get
			{
				// Returns a sheet index, resolved the same way as the sheetIndex of GetPosition.
				if (data == null)
					return SheetIndex;
				int pos = 4;
				int refIndex = System.BitConverter.ToUInt16(data, pos + 1);
				return book.ᜋ().ᜂ(refIndex);
			}
		}

		/// <summary>
		/// Записывает объединение ссылок в токены формулы.
		/// </summary>
		private void SetUnionFormula(string[] parts)
		{
			// A leading '(' means the whole union is parenthesized, so the first character of the
			// first part and the last character of the last part are removed.
			if (parts[0][0] == '(')
			{
				parts[0] = parts[0].Substring(1);
				string last = parts[parts.Length - 1];
				parts[parts.Length - 1] = last.Substring(0, last.Length - 1);
			}
			book.jwe();
			for (int index = 0; index < parts.Length; index++)
				parts[index] = parts[index].Trim();
			// Only the first part may carry the formula's leading '='.
			if (parts.Length > 0 && parts[0][0] == '=')
				parts[0] = parts[0].Substring(1);
			System.Collections.ArrayList items = new System.Collections.ArrayList(parts.Length);
			// size counts the three-byte header, one separator byte 16 for each part after the
			// first, the closing byte 21, and then each part's token body.
			int size = 3 + parts.Length - 1 + 1;
			for (int index = 0; index < parts.Length; index++)
			{
				string part = parts[index];
				// Each part is built as a standalone buffer, and its four header and four trailing
				// bytes are cut off, leaving only the token bytes.
				byte[] tokens = BuildReference(part);
				byte[] item = new byte[tokens.Length - 8];
				System.Array.Copy(tokens, 4, item, 0, item.Length);
				items.Add(item);
				size += item.Length;
			}
			// Two single-cell parts give bodies of 9 bytes each, so size is 3 + 1 + 1 + 18 = 23,
			// the buffer is 31 bytes, and the length written at +1 is 19.
			byte[] result = new byte[size + 8];
			System.Array.Copy(System.BitConverter.GetBytes(size), 0, result, 0, 4);
			int pos = 4;
			result[pos] = 41;
			System.Array.Copy(System.BitConverter.GetBytes((ushort)(size - 4)), 0, result, pos + 1, 2);
			pos += 3;
			for (int index = 0; index < items.Count; index++)
			{
				byte[] item = (byte[])items[index];
				System.Array.Copy(item, 0, result, pos, item.Length);
				pos += item.Length;
				// The separator follows the second and each later part, so three parts come out as
				// A B 16 C 16 21.
				if (index > 0)
				{
					result[pos] = 16;
					pos++;
				}
			}
			result[pos++] = 21;
			data = result;
			// Setting the kind last overrides whatever BuildReference set for the individual
			// parts.
			resultKind = ResultKind.ᜅ;
		}

		/// <summary>
		/// Возвращает индекс ссылки на лист текущей книги.
		/// </summary>
		internal int GetSheetIndex(int sheetIndex)
		{
			return book.ᜋ().ᜁ(book.jwe(), sheetIndex);
		}

		/// <summary>
		/// Ищет лист по имени.
		/// </summary>
		internal int FindSheet(string name)
		{
			int result = -1;
			// The comparison ignores case through ToUpper and stops at the first match; -1 means
			// no sheet of this book has the name.
			for (int index = 0; index < book.Count; index++)
			{
				if (name.ToUpper() == book.ᜊ(index).ᜮ().ToUpper())
				{
					result = index;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Разбирает формулу.
		/// </summary>
		private System.Collections.ArrayList ParseFormula(string formula)
		{
			// Null or empty text leaves the record with no operands and no tokens.
			if (formula == null)
				return null;
			if (formula == "")
				return null;
			operands = ParseValue(formula);
			return operands;
		}

		/// <summary>
		/// Возвращает количество элементов результата формулы.
		/// </summary>
		public int CountElements
		{
			get
			{
				// Cached operands are counted directly whenever the tokens fail ScanTokens, for
				// example when a reference points outside this book.
				if (operands != null && !ScanTokens)
					return operands.Count;
				switch (resultKind)
				{
					case ResultKind.ᜀ:
						return 0;
					case ResultKind.ᜁ:
					case ResultKind.ᜆ:
						if (operands == null)
							return 0;
						return operands.Count;
					case ResultKind.ᜂ:
						return 1;
					case ResultKind.ᜃ:
					{
						// Kind ᜃ counts rows, or columns when the area is a single row: rows 3..7
						// give 5, and row 2 with columns 2..4 gives 3.
						int rows = LastRow - FirstRow + 1;
						if (rows != 1)
							return rows;
						return LastColumn - FirstColumn + 1;
					}
					case ResultKind.ᜄ:
					{
						CellRange3 range = GetCellRange;
						if (range == null)
							return 0;
						// A range for which ᜍ() is 1 is counted by ᜀ() instead.
						if (range.ᜍ() == 1)
							return range.ᜀ();
						return range.ᜍ();
					}
					case ResultKind.ᜅ:
					{
						if (data == null)
							return 0;
						// Union kind ᜅ adds one per single-cell token and, for each area, its row
						// count, or its column count for a one-row area. Tokens of the 60 and 61
						// families add nothing.
						int count = 0;
						int pos = 4;
						while (pos < data.Length - 4)
						{
							byte token = data[pos];
							switch (token)
							{
								case 41:
								case 73:
								case 105:
									pos += 3;
									break;
								case 58:
								case 90:
								case 122:
									count++;
									pos += 9;
									break;
								case 60:
								case 92:
								case 124:
									pos += 9;
									break;
								case 61:
								case 93:
								case 125:
									pos += 15;
									break;
								case 59:
								case 91:
								case 123:
								{
									int firstRow = System.BitConverter.ToInt32(data, pos + 3);
									int lastRow = System.BitConverter.ToInt32(data, pos + 7);
									int firstColumn = ByteConverter.ᜁ(data, pos + 11);
									int lastColumn = ByteConverter.ᜁ(data, pos + 13);
									if (firstRow > lastRow)
									{
										int swap = firstRow;
										firstRow = lastRow;
										lastRow = swap;
									}
									if (firstColumn > lastColumn)
									{
										int swap = firstColumn;
										firstColumn = lastColumn;
										lastColumn = swap;
									}
									if (firstRow != lastRow)
										count += lastRow - firstRow + 1;
									else
										count += lastColumn - firstColumn + 1;
									pos += 15;
									break;
								}
								default:
									pos++;
									break;
							}
						}
						return count;
					}
				}
				// Any kind not handled above raises a FormulaException.
				throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", 14));
			}
		}

		/// <summary>
		/// Разбирает константу массива или ссылку.
		/// </summary>
		private System.Collections.ArrayList ParseValue(string text)
		{
			// An array literal must end with '}' and must not be empty; otherwise a
			// FormulaException is thrown.
			if (text[0] == '{')
			{
				if (text[text.Length - 1] != '}')
					throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", 10));
				string content = text.Substring(1, text.Length - 2).Trim();
				if (content == "")
					throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", 10));
				System.Collections.ArrayList values = new System.Collections.ArrayList();
				string[] items = ValueConverter.ᜂ(content, ',');
				// Starts as numeric kind ᜁ and switches to ᜆ at the first item that is not a
				// number, not accepted by BoolErrorFormatter and not one of the two keyword
				// strings.
				resultKind = ResultKind.ᜁ;
				for (int index = 0; index < items.Length; index++)
				{
					items[index] = items[index].Trim();
					try
					{
						if (TextHelper.ᜈ(items[index]))
						{
							double number = ValueConverter2.ᝍ(items[index]);
							values.Add(number);
						}
						else if (BoolErrorFormatter.ᜂ(items[index]))
						{
							values.Add(items[index]);
						}
						else if (items[index].ToUpper() == RecordTableEnumerator.b("", 10))
						{
							// A match of the first keyword is stored as 1d and a match of the
							// second as 0d.
							values.Add(1d);
						}
						else if (items[index].ToUpper() == RecordTableEnumerator.b("", 10))
						{
							values.Add(0d);
						}
						else
						{
							resultKind = ResultKind.ᜆ;
							break;
						}
					}
					catch (System.Exception)
					{
						// Any conversion failure inside the loop is reported as a FormulaException
						// instead of being passed through.
						throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", 10));
					}
				}
				if (resultKind == ResultKind.ᜆ)
				{
					// Once any item is non-numeric, the whole list is rebuilt as strings with
					// surrounding quotes stripped: {1, "a"} becomes the strings 1 and a.
					values.Clear();
					for (int index = 0; index < items.Length; index++)
					{
						string item = items[index].Trim();
						if (item != null && item != "" && item[0] == '"')
							item = item.Substring(1, item.Length - 2).Trim();
						values.Add(item);
					}
				}
				return values;
			}
			// A comma outside an array literal marks a union only if ArrayHelper3 splits the text
			// into more than one part; the union goes straight into data and no operands are kept.
			if (text.IndexOf(',') != -1)
			{
				string[] parts = ArrayHelper3.ᜀ(text);
				if (parts.Length > 1)
				{
					SetUnionFormula(parts);
					return null;
				}
			}
			// A single reference may be wrapped in one pair of parentheses.
			if (text[0] == '(' && text[text.Length - 1] == ')')
				text = text.Substring(1, text.Length - 2);
			data = BuildReference(text);
			// Name references keep the kind ᜄ that BuildReference set. Otherwise the buffer length
			// gives the shape: 17 bytes hold one cell (ᜂ) and any other length is treated as an
			// area (ᜃ).
			if (resultKind == ResultKind.ᜄ)
				return null;
			if (data == null)
				return null;
			if (data.Length == 17)
				resultKind = ResultKind.ᜂ;
			else
				resultKind = ResultKind.ᜃ;
			return null;
		}

		/// <summary>
		/// Раскладывает ссылку на лист или имя внешней книги и записывает ее в токены формулы.
		/// </summary>
		/// <param name="sheetName">Имя листа.</param>
		/// <param name="name">Ссылка на ячейку, диапазон или имя.</param>
		/// <returns>Токены формулы.</returns>
		private byte[] BuildNameReference(string sheetName, string name)
		{
			// The sheet name resolves to a reference index and an external book index.
			int[] reference = ValueConverter.ᜀ(book, sheetName);
			int refIndex = reference[0];
			int bookIndex = reference[1];
			int separator = name.IndexOf(':');
			int row = 0;
			int column = 0;
			byte[] tokens = null;
			int pos = 0;
			if (separator == -1)
			{
				// Without a colon, the text is either a cell or a name defined in the external
				// book, searched among its Children without regard to case; an unknown name throws
				// a FormulaException.
				bool isCell = TryParseCell(name, false, out row, out column);
				if (!isCell)
				{
					var externalBook = book.ᜆ().ᜀ(bookIndex);
					int nameIndex = -1;
					for (int index = 0; index < externalBook.Children.Count; index++)
					{
						CellGroup group = (CellGroup)externalBook.Children[index];
						if (group.ᜋ().ToUpper() == name.ToUpper())
						{
							nameIndex = index;
							break;
						}
					}
					if (nameIndex == -1)
						throw new FormulaException(ErrorCode2.ᜅ, RecordTableEnumerator.b("", 2));
					// Name buffer: 15 bytes, body length 7 at byte 0, token 57 at offset 4 and the
					// one-based name index at offset 7.
					tokens = new byte[15];
					tokens[0] = 7;
					pos = 4;
					tokens[pos] = 57;
					System.Array.Copy(System.BitConverter.GetBytes((ushort)nameIndex + 1), 0, tokens, pos + 3, 2);
					resultKind = ResultKind.ᜄ;
				}
				else
				{
					// Cell buffer: 17 bytes, body length 9 at byte 0, token 58 at offset 4, the
					// row from offset 7 and the column from offset 11.
					tokens = new byte[17];
					tokens[pos] = 9;
					pos = 4;
					tokens[pos] = 58;
					resultKind = ResultKind.ᜂ;
					ByteConverter.ᜂ(tokens, pos + 3, row, 0, true, false);
					ByteConverter.ᜀ(tokens, pos + 7, column, 0, true, false);
				}
			}
			else
			{
				resultKind = ResultKind.ᜃ;
				// Area buffer: 23 bytes with body length 15; first row at 7, last row at 11, first
				// column at 15 and last column at 17.
				tokens = new byte[23];
				tokens[pos] = 15;
				pos = 4;
				tokens[pos] = 59;
				string first = name.Substring(0, separator).Trim();
				TryParseCell(first, true, out row, out column);
				ByteConverter.ᜂ(tokens, pos + 3, row, 0, true, false);
				ByteConverter.ᜀ(tokens, pos + 11, column, 0, true, false);
				string last = name.Substring(separator + 1).Trim();
				TryParseCell(last, true, out row, out column);
				ByteConverter.ᜂ(tokens, pos + 7, row, 0, true, false);
				ByteConverter.ᜀ(tokens, pos + 13, column, 0, true, false);
			}
			// The reference index is written at bytes 5-6 for every shape.
			System.Array.Copy(System.BitConverter.GetBytes((ushort)refIndex), 0, tokens, 5, 2);
			return tokens;
		}

		/// <summary>
		/// Раскладывает ссылку и записывает ее в токены.
		/// </summary>
		private byte[] BuildReference(string formula)
		{
			// The text is upper-cased, so the sheet and name comparisons that follow do not depend
			// on case.
			if (formula[0] == '=')
				formula = formula.Substring(1).ToUpper();
			else
				formula = formula.ToUpper();
			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(RecordTableEnumerator.b("", 18));
			// A match marks the separator after a sheet qualifier: text before it is the sheet
			// name and text after it is the reference.
			System.Text.RegularExpressions.Match sheetMatch = regex.Match(formula);
			int sheetIndex = SheetIndex;
			bool hasSheet = false;
			if (sheetMatch.Success)
			{
				hasSheet = true;
				resultKind = ResultKind.ᜂ;
				string sheetName = formula.Substring(0, sheetMatch.Index).Trim();
				// Quotes around the sheet name are removed before lookup, and an empty quoted name
				// throws a FormulaException.
				if (sheetName[0] == '\'' && sheetName[sheetName.Length - 1] == '\'')
				{
					sheetName = sheetName.Substring(1, sheetName.Length - 2);
					sheetName = sheetName.Replace(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
					if (sheetName == null || sheetName == "")
						throw new FormulaException(ErrorCode2.ᜏ, RecordTableEnumerator.b("", 18));
				}
				sheetIndex = FindSheet(sheetName);
				formula = formula.Substring(sheetMatch.Index + 1).Trim();
				// A sheet not found in this book is passed to BuildNameReference as an external
				// reference.
				if (sheetIndex == -1)
					return BuildNameReference(sheetName, formula);
			}
			regex = new System.Text.RegularExpressions.Regex(RecordTableEnumerator.b("", 18));
			int refIndex = GetSheetIndex(sheetIndex);
			System.Text.RegularExpressions.Match rangeMatch = regex.Match(formula);
			int row = 0;
			int column = 0;
			byte[] tokens = null;
			int pos = 0;
			// A match of the second pattern splits the text into the first and last cells of an
			// area.
			if (rangeMatch.Success)
			{
				resultKind = ResultKind.ᜃ;
				tokens = new byte[23];
				tokens[0] = 15;
				pos = 4;
				tokens[pos] = 59;
				string first = formula.Substring(0, rangeMatch.Index).Trim();
				TryParseCell(first, true, out row, out column);
				ByteConverter.ᜂ(tokens, pos + 3, row, 0, true, false);
				ByteConverter.ᜀ(tokens, pos + 11, column, 0, true, false);
				string last = formula.Substring(rangeMatch.Index + 1).Trim();
				TryParseCell(last, true, out row, out column);
				ByteConverter.ᜂ(tokens, pos + 7, row, 0, true, false);
				ByteConverter.ᜀ(tokens, pos + 13, column, 0, true, false);
			}
			else if (formula.ToUpper() == RecordTableEnumerator.b("", 18))
			{
				// Text equal to the fixed string becomes a 17-byte token 60 with no row or column
				// written, and resultKind is not changed here.
				tokens = new byte[17];
				tokens[pos] = 9;
				pos = 4;
				tokens[pos] = 60;
			}
			else if (TryParseCell(formula, false, out row, out column))
			{
				tokens = new byte[17];
				tokens[pos] = 9;
				pos = 4;
				tokens[pos] = 58;
				resultKind = ResultKind.ᜂ;
				ByteConverter.ᜂ(tokens, pos + 3, row, 0, true, false);
				ByteConverter.ᜀ(tokens, pos + 7, column, 0, true, false);
			}
			else
			{
				bool isGlobal = false;
				int nameIndex;
				// An unqualified name is looked up first in the scope given by context.gyc() and
				// then with scope -1. In the second case isGlobal is set and the reference index
				// is replaced by the one for this book with sheet 65535.
				if (!hasSheet)
				{
					nameIndex = book.ᜇ().ᜁ(formula, context.gyc());
					if (nameIndex == -1)
					{
						nameIndex = book.ᜇ().ᜁ(formula, -1);
						isGlobal = true;
						refIndex = book.ᜋ().ᜁ(book.jwe(), 65535);
					}
				}
				else
				{
					nameIndex = book.ᜇ().ᜁ(formula, sheetIndex);
				}
				// An unknown name throws unless the text matches the third pattern, in which case
				// null is returned and no tokens are built.
				if (nameIndex == -1)
				{
					regex = new System.Text.RegularExpressions.Regex(RecordTableEnumerator.b("", 18));
					System.Text.RegularExpressions.Match nameMatch = regex.Match(formula);
					if (!nameMatch.Success)
						throw new FormulaException(ErrorCode2.ᜀ, RecordTableEnumerator.b("", 18));
					return null;
				}
				ArrayData name = book.ᜇ().ᜁ(nameIndex);
				// An unqualified name found in the sheet scope is replaced by a copy of its own
				// tokens, so later edits to data cannot change the name's stored array; a null
				// token array is returned as null.
				if (!hasSheet && !isGlobal)
				{
					byte[] nameTokens = name.ᜆ();
					tokens = nameTokens;
					if (nameTokens != null)
					{
						tokens = new byte[nameTokens.Length];
						System.Array.Copy(nameTokens, tokens, nameTokens.Length);
					}
					return tokens;
				}
				// Qualified or workbook-wide names become a 15-byte name token, the same shape
				// BuildNameReference writes.
				tokens = new byte[15];
				tokens[pos] = 7;
				pos = 4;
				tokens[pos] = 57;
				System.Array.Copy(System.BitConverter.GetBytes((ushort)nameIndex + 1), 0, tokens, pos + 3, 2);
				resultKind = ResultKind.ᜄ;
			}
			System.Array.Copy(System.BitConverter.GetBytes((ushort)refIndex), 0, tokens, 5, 2);
			return tokens;
		}

		/// <summary>
		/// Разбирает ссылку на ячейку.
		/// </summary>
		private bool TryParseCell(string text, bool allowRange, out int row, out int column)
		{
			bool rowFlag = false;
			bool columnFlag = false;
			bool extraRowFlag = false;
			bool extraColumnFlag = false;
			// The four extra flags the parser reports are discarded; only row, column and success
			// come back.
			bool result = CellReferenceParser.ᜀ(text, out row, out column, allowRange, ref rowFlag, ref columnFlag, ref extraRowFlag, ref extraColumnFlag);
			return result;
		}

		/// <summary>
		/// Проверяет, ссылается ли формула на диапазон из нескольких строк.
		/// </summary>
		public bool IsRangeReference
		{
			get
			{
				if (data == null)
					return false;
				// Only the 23-byte area buffer qualifies, and only when its first and last rows
				// differ.
				if (data.Length != 23)
					return false;
				int pos = 4;
				return System.BitConverter.ToInt32(data, pos + 3) != System.BitConverter.ToInt32(data, pos + 7);
			}
		}

		bool DataCompressor.IsRange()
		{
			return IsRangeReference;
		}

		/// <summary>
		/// Возвращает диапазон, на который ссылается имя в формуле.
		/// </summary>
		public CellRange3 GetCellRange
		{
			get
			{
				// Only kind ᜄ has a name to resolve.
				if (resultKind != ResultKind.ᜄ)
					return null;
				ArrayData name = null;
				int pos = 4;
				byte token = data[pos];
				switch (token)
				{
					// Tokens 35, 67 and 99 carry the one-based name index at +1. Tokens 57, 89 and
					// 105 carry it at +3 and are used only when the reference resolves to a sheet.
					case 35:
					case 67:
					case 99:
						name = book.ᜇ().ᜁ(System.BitConverter.ToInt16(data, pos + 1) - 1);
						break;
					case 57:
					case 89:
					case 105:
					{
						int refIndex = System.BitConverter.ToInt16(data, pos + 1);
						int sheetIndex = book.ᜋ().ᜀ(book, refIndex);
						if (sheetIndex != -1)
							name = book.ᜇ().ᜁ(System.BitConverter.ToInt16(data, pos + 3) - 1);
						break;
					}
				}
				if (name != null)
					return name.mlj();
				return null;
			}
		}

		/// <summary>
		/// Первая строка ссылки.
		/// </summary>
		public int FirstRow
		{
			get
			{
				// Reads offset 7 for any kind, so the result means a row only for cell and area
				// buffers.
				if (data != null)
				{
					int pos = 4;
					return System.BitConverter.ToInt32(data, pos + 3);
				}
				return 0;
			}
		}

		/// <summary>
		/// Первый столбец ссылки.
		/// </summary>
		public int FirstColumn
		{
			get
			{
				if (data == null)
					return 0;
				int pos = 4;
				// A single cell's column is at offset 11 and an area's first column at offset 15.
				// For a single cell, LastRow and LastColumn return the same values as FirstRow and
				// FirstColumn.
				switch (resultKind)
				{
					case ResultKind.ᜂ:
						return ByteConverter.ᜁ(data, pos + 7);
					case ResultKind.ᜃ:
						return ByteConverter.ᜁ(data, pos + 11);
				}
				return 0;
			}
		}

		/// <summary>
		/// Последняя строка ссылки.
		/// </summary>
		public int LastRow
		{
			get
			{
				if (data == null)
					return 0;
				int pos = 4;
				switch (resultKind)
				{
					case ResultKind.ᜂ:
						return System.BitConverter.ToInt32(data, pos + 3);
					case ResultKind.ᜃ:
						return System.BitConverter.ToInt32(data, pos + 7);
				}
				return 0;
			}
		}

		/// <summary>
		/// Последний столбец ссылки.
		/// </summary>
		public int LastColumn
		{
			get
			{
				if (data == null)
					return 0;
				int pos = 4;
				switch (resultKind)
				{
					case ResultKind.ᜂ:
						return ByteConverter.ᜁ(data, pos + 7);
					case ResultKind.ᜃ:
						return ByteConverter.ᜁ(data, pos + 13);
				}
				return 0;
			}
		}

		/// <summary>
		/// Тип результата формулы.
		/// </summary>
		public ResultKind ResultKind
		{
			get { return resultKind; }
			set { resultKind = value; }
		}

		/// <summary>
		/// Копирует формулу из другой записи и переназначает ее ссылки.
		/// </summary>
		public void CopyFrom(DataCompressor source, int index, CellSource options)
		{
			FormulaRecord record = null;
			// A FormulaOutput source is unwrapped through jat() to the record it holds.
			if (!(source is FormulaRecord))
				record = ((FormulaOutput)source).jat();
			else
				record = (FormulaRecord)source;
			resultKind = record.resultKind;
			if (record.operands != null)
			{
				// Operands go into a new list holding the same elements and data into a new array,
				// so edits to this record's list and bytes do not touch the source.
				operands = new System.Collections.ArrayList(record.operands.Count);
				operands.AddRange(record.operands);
			}
			if (record.data == null)
			{
				data = null;
				return;
			}
			data = new byte[record.data.Length];
			System.Array.Copy(record.data, data, data.Length);
			// When options.nem is set the copy keeps every index as it is; the same happens when
			// options.neo is spr᩠.ᜅ and both records share a book.
			if (options.nem)
				return;
			bool sameBook = record.book == book;
			if (options.neo == spr᩠.ᜅ && sameBook)
				return;
			// Fallback reference for this book with sheet bounds 65535, looked up with ᜀ and, if
			// missing, obtained with ᜁ; it replaces references that cannot be resolved.
			int defaultRef = book.ᜋ().ᜀ(book.jwe(), 65535, 65535);
			if (defaultRef == -1)
				defaultRef = book.ᜋ().ᜁ((ushort)book.jwe(), 65535, 65535);
			// tokens and data are the same array, so the rewrites below go straight into the
			// copied buffer.
			byte[] tokens = data;
			int pos = 4;
			while (pos < tokens.Length - 4)
			{
				byte token = tokens[pos];
				switch (token)
				{
					case 41:
					case 73:
					case 105:
						pos += 3;
						break;
					case 60:
					case 92:
					case 124:
						pos += 9;
						break;
					case 61:
					case 93:
					case 125:
						pos += 15;
						break;
					case 35:
					case 67:
					case 99:
					{
						// Five-byte name token: its one-based name index is mapped through
						// options.nep when an entry exists.
						int nameIndex = System.BitConverter.ToUInt16(data, pos + 1) - 1;
						if (options.nep[nameIndex] != null)
						{
							nameIndex = (int)options.nep[nameIndex];
							System.Array.Copy(System.BitConverter.GetBytes(nameIndex + 1), 0, tokens, pos + 1, 2);
						}
						pos += 5;
						break;
					}
					case 57:
					case 89:
					case 121:
					{
						// The source book's entry is read before the index is remapped, and its
						// book decides whether the name index at +3 is also mapped through
						// options.nep.
						int refIndex = System.BitConverter.ToUInt16(data, pos + 1);
						CellEntry3 sheetRef = record.book.ᜋ().ᜀ(refIndex);
						if (options.ᜉ[refIndex] != null)
						{
							refIndex = (int)options.ᜉ[refIndex];
							System.Array.Copy(System.BitConverter.GetBytes((ushort)refIndex), 0, tokens, pos + 1, 2);
						}
						if (sheetRef.gik == record.book.jwe())
						{
							int nameIndex = System.BitConverter.ToUInt16(data, pos + 3) - 1;
							if (options.nep[nameIndex] != null)
							{
								nameIndex = (int)options.nep[nameIndex];
								System.Array.Copy(System.BitConverter.GetBytes(nameIndex + 1), 0, tokens, pos + 3, 2);
							}
						}
						pos += 7;
						break;
					}
					case 58:
					case 59:
					case 90:
					case 91:
					case 122:
					case 123:
					{
						// A mapped reference index comes first. Otherwise, across books,
						// RangeValueReader.ResolveIndex supplies one, and a result of -1 falls
						// back to defaultRef. Within the same book, an unmapped index is kept.
						int refIndex = System.BitConverter.ToUInt16(data, pos + 1);
						if (options.ᜉ[refIndex] != null)
						{
							refIndex = (int)options.ᜉ[refIndex];
							System.Array.Copy(System.BitConverter.GetBytes((ushort)refIndex), 0, tokens, pos + 1, 2);
						}
						else if (!sameBook)
						{
							refIndex = RangeValueReader.ResolveIndex(refIndex, record.book, book, options.ᜉ, options.ᜊ);
							if (refIndex == -1)
								refIndex = defaultRef;
							System.Array.Copy(System.BitConverter.GetBytes((ushort)refIndex), 0, tokens, pos + 1, 2);
						}
						// The rewrite leaves the code byte unchanged, so it still selects the 9-
						// or 15-byte step.
						byte kind = tokens[pos];
						if (kind == 58 || kind == 90 || kind == 122)
							pos += 9;
						else
							pos += 15;
						break;
					}
					default:
						pos++;
						break;
				}
			}
		}

		/// <summary>
		/// Обновляет тип результата, если ссылки формулы больше не действительны.
		/// </summary>
		public void UpdateResultKind()
		{
			if (data == null)
				return;
			// Nothing changes unless ArrayLocator.ᜁ returns true for the tokens; in that case data
			// is dropped and the record becomes a constant.
			if (!ArrayLocator.ᜁ(data, -1, -1, book))
				return;
			data = null;
			// With no cached values, the record turns into the single number 0d of kind ᜁ.
			if (operands == null)
			{
				operands = new System.Collections.ArrayList();
				operands.Add(0d);
				resultKind = ResultKind.ᜁ;
				return;
			}
			// Reference kinds become ᜆ if any cached value is a string or bool, and ᜁ otherwise:
			// [1.0, "x"] gives ᜆ and [1.0, null] gives ᜁ. Array kinds ᜁ and ᜆ stay as they were.
			switch (resultKind)
			{
				case ResultKind.ᜀ:
				case ResultKind.ᜂ:
				case ResultKind.ᜃ:
				case ResultKind.ᜄ:
				case ResultKind.ᜅ:
					foreach (object value in operands)
					{
						if (value == null)
							continue;
						if (value is string || value is bool)
						{
							resultKind = ResultKind.ᜆ;
							return;
						}
					}
					resultKind = ResultKind.ᜁ;
					return;
			}
		}

		void DataCompressor.Refresh()
		{
			UpdateResultKind();
		}

		/// <summary>
		/// Создает формулу по данным записи.
		/// </summary>
		internal FormulaOutput CreateFormula()
		{
			// Operands are copied into a fresh list, the tokens are passed through StringDecoder.ᜀ
			// before being handed over, and the kind is set last.
			FormulaOutput formula = new FormulaOutput(book, context);
			if (operands != null)
			{
				formula.ᜀ(new System.Collections.ArrayList());
				formula.ᜆ().AddRange(operands);
			}
			if (data != null)
				formula.ᜀ(StringDecoder.ᜀ(data, -1));
			formula.ᜀ(resultKind);
			return formula;
		}
	}
}
