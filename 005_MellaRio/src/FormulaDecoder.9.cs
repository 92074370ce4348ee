/*
 * Turns a cell's stored formula bytes into formula text by walking a tree of decoded tokens.
 * ConvertFormula picks the source bytes: the cell's own, the content of another cell its header
 * points to, or an annotation. AppendTokens then writes each node recursively into a
 * StringBuilder. External workbook and DDE references print either file and sheet names or a
 * numbered [n] book label; which one depends on the mode flag that BuildIndexMap turns on and
 * Reset turns off. BuildIndexMap must run before any shared-mode decoding that reaches an external
 * book, because that path reads indexMap.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal partial class FormulaDecoder
{
	/// <summary>
	/// Acts as a mode flag: BuildIndexMap sets it to 1 and Reset sets it to 0, and 1 switches
	/// string and external-book output to shared form.
	/// </summary>
	private int externSheetIndex;
	/// <summary>
	/// Maps an external book's position to its 1-based label, counting only books that have a
	/// non-blank file name.
	/// </summary>
	private Hashtable indexMap;
	private StringBuilder buffer;
	private SheetContext3 tokenSource;
	private Cell5 formulaContext;
	private int pendingCount;
	private int position;

	internal static bool IsBit7Set(byte value)
	{
		return (value & 0x80) != 0;
	}

	internal static bool IsBit6Set(byte value)
	{
		return (value & 0x40) != 0;
	}

	/// <summary>
	/// Example: for books [internal, "a.xls", "", "b.xls"], the skip counter reaches 1 at index 0
	/// and 2 at index 2, so index 1 maps to 1+1-1=1 and index 3 maps to 3+1-2=2.
	/// </summary>
	internal void BuildIndexMap()
	{
		SheetEntry value = null;
		externSheetIndex = 1;
		indexMap = new Hashtable();
		int num = 0;
		int num2 = 0;
		while (num2 < tokenSource.ExternalBooks().Count)
		{
			value = tokenSource.ExternalBooks().GetBook(num2);
			if (value.IsInternal())
			{
				num++;
			}
			else if (value.FileName() == null)
			{
				num++;
			}
			else if (value.FileName().Trim() == "")
			{
				num++;
			}
			else
			{
				indexMap.Add(num2, num2 + 1 - num);
			}
			num2++;
		}
	}

	internal void Reset()
	{
		externSheetIndex = 0;
		indexMap = null;
	}

	private bool IsSharedMode
	{
		get
		{
			return externSheetIndex == 1;
		}
	}

	internal FormulaDecoder(SheetContext3 context)
	{
		buffer = new StringBuilder();
		tokenSource = context;
	}

	private void AppendNameReference(StringBuilder builder, byte[] data, int offset)
	{
		// The stored name index is 1-based, so subtracting one turns it into the list position.
		int num = BitConverter.ToUInt16(data, offset) - 1;
		builder.Append(tokenSource.DefinedNames().Get(num).GetName());
	}

	internal string ConvertFormula(Cell5 cell)
	{
		formulaContext = cell;
		int startIndex = 4;
		byte[] array = cell.GetRawBytes();
		// Type 7 with a header byte of 1 points at another cell, whose row is stored as an Int32
		// at offset 5 and whose column as a 14-bit value at offset 9. The referenced formula is
		// decoded with this cell's row and column.
		if (array[startIndex] == 1 && array[0] == 7)
		{
			int num = BitConverter.ToInt32(array, startIndex + 1);
			int num2 = FormulaRefCodec.ReadUInt14(array, startIndex + 5);
			Cell5 obj = cell.Owner().GetCell(num, num2);
			if (obj == null)
			{
				return null;
			}
			if (obj.Content() == null)
			{
				return null;
			}
			return ReadFormula(-1, -1, obj.Content().GetBytes(), cell.RowIndex(), cell.ColumnIndex(), !obj.Content().IsShared());
		}
		// With a header byte of 2, the output is built from the target cell's annotation as
		// apostrophe, prefix, apostrophe, text, apostrophe. For example, prefix A and text B give
		// 'A'B'.
		if (array[startIndex] == 2 && array[0] == 7)
		{
			int num = BitConverter.ToInt32(array, startIndex + 1);
			int num2 = FormulaRefCodec.ReadUInt14(array, startIndex + 5);
			Cell5 obj2 = cell.Owner().FindCell(num, num2, false);
			if (obj2.Summary() == null)
			{
				return null;
			}
			StringBuilder stringBuilder = new StringBuilder();
			Annotation obj3 = obj2.Summary();
			stringBuilder.Append("'");
			if (obj3.HasPrefix())
			{
				stringBuilder.Append(obj3.GetPrefix());
			}
			stringBuilder.Append("'");
			if (obj3.HasText())
			{
				stringBuilder.Append(obj3.GetText());
			}
			stringBuilder.Append("'");
			return stringBuilder.ToString();
		}
		return ReadFormula(-1, -1, array, cell.RowIndex(), cell.ColumnIndex(), false);
	}

	/// <summary>
	/// Dispatches on the node's type byte in array[0]. Most reference and function groups list a
	/// base code together with that code plus 32 and plus 64, and each variant in a group is
	/// handled the same way. Operator nodes rely on their children for their operands and on
	/// GetText for the symbol.
	/// </summary>
	internal void AppendTokens(StringBuilder builder, DecodeState node, int row, int column, bool isShared)
	{
		int num = 0;
		byte[] array = node.GetBytes();
		switch (array[0])
		{
		// Binary operators write left operand, operator text, right operand; no parentheses are
		// added here, since case 21 supplies them.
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
			AppendTokens(builder, (DecodeState)node.Children()[0], row, column, isShared);
			builder.Append(node.GetText());
			AppendTokens(builder, (DecodeState)node.Children()[1], row, column, isShared);
			return;
		case 18:
		case 19:
			builder.Append(node.GetText());
			AppendTokens(builder, (DecodeState)node.Children()[0], row, column, isShared);
			return;
		case 20:
			AppendTokens(builder, (DecodeState)node.Children()[0], row, column, isShared);
			builder.Append(node.GetText());
			return;
		case 21:
			builder.Append("(");
			AppendTokens(builder, (DecodeState)node.Children()[0], row, column, isShared);
			builder.Append(")");
			return;
		// String literal: a UInt16 character count at offset 1 is followed by UTF-16 text at
		// offset 3. Embedded quotes are doubled, and any read failure is rethrown as
		// InvalidFormula.
		case 23:
			try
			{
				num++;
				int length = BitConverter.ToUInt16(array, num);
				builder.Append("\"");
				if (length > 0)
				{
					string text = Encoding.Unicode.GetString(array, num + 2, 2 * length);
					text = text.Replace("\"", "\"\"");
					if (externSheetIndex == 1)
					{
						builder.Append(ValueFormatter.Format(text));
					}
					else
					{
						builder.Append(text);
					}
				}
				builder.Append("\"");
			}
			catch
			{
				throw new SpreadsheetException(ErrorCode.InvalidFormula, "");
			}
			return;
		case 24:
		{
			string text2 = ReadToken(array, ref num, row, column);
			builder.Append(text2);
			return;
		}
		// A function node with null text or no arguments writes nothing at all. This differs from
		// the cases for codes 33 and above, which always write the parentheses.
		case 25:
		{
			if (node.GetText() == null)
			{
				return;
			}
			if (node.Children().Count <= 0)
			{
				return;
			}
			builder.Append(node.GetText());
			builder.Append("(");
			for (int i = 0; i < node.Children().Count; i++)
			{
				AppendTokens(builder, (DecodeState)node.Children()[i], row, column, isShared);
			}
			builder.Append(")");
			return;
		}
		case 28:
			num++;
			builder.Append(TextHelper.GetErrorText(array[num]));
			return;
		case 29:
			if (array[1] != 0)
			{
				builder.Append("");
				return;
			}
			builder.Append("");
			return;
		case 30:
		{
			ushort num3 = BitConverter.ToUInt16(array, 1);
			builder.Append(num3.ToString(CultureInfo.InvariantCulture));
			return;
		}
		case 31:
		{
			// Values at or above 1e21, and values whose magnitude is at most 1e-21 (including
			// zero), use the default ToString. All other values go through NumberFormatter.
			double value = BitConverter.ToDouble(array, 1);
			if (value >= 1E+21)
			{
				builder.Append(value.ToString());
				return;
			}
			if (Math.Abs(value) <= 1E-21)
			{
				builder.Append(value.ToString());
				return;
			}
			builder.Append(NumberFormatter.Format(value));
			return;
		}
		// Array constant: columns are joined by ',' and rows by ';'. For example, [[1,2],[3,4]]
		// becomes 1,2;3,4. No braces are written here.
		case 32:
		case 64:
		case 96:
		{
			object[][] rows = null;
			if (node.Children() != null && node.Children().Count != 0)
			{
				rows = (object[][])node.Children()[0];
			}
			for (int o = 0; o < rows.Length; o++)
			{
				for (int r = 0; r < rows[o].Length; r++)
				{
					builder.Append(Convert.ToString(rows[o][r]));
					if (r != rows[o].Length - 1)
					{
						builder.Append(',');
					}
				}
				if (o != rows.Length - 1)
				{
					builder.Append(';');
				}
			}
			return;
		}
		case 33:
		case 34:
		case 65:
		case 66:
		case 97:
		case 98:
		{
			builder.Append(node.GetText());
			builder.Append("(");
			for (int s = 0; s < node.Children().Count; s++)
			{
				AppendTokens(builder, (DecodeState)node.Children()[s], row, column, isShared);
			}
			builder.Append(")");
			return;
		}
		case 35:
		case 67:
		case 99:
			AppendNameReference(builder, array, 1);
			return;
		case 36:
		case 68:
		case 100:
			builder.Append(ReadNameReference(array, 1));
			return;
		case 37:
		case 69:
		case 101:
			builder.Append(ReadCellReference(array, 1));
			return;
		case 42:
		case 74:
		case 106:
			builder.Append("#REF!");
			return;
		case 44:
		case 76:
		case 108:
			builder.Append(ReadReferenceWithSheet(array, 1, row, column));
			return;
		case 45:
		case 77:
		case 109:
			builder.Append(ReadCellReference(array, 1));
			return;
		case 57:
		case 89:
		case 121:
		{
			// The UInt16 at offset 1 selects an extern sheet entry, which gives a book index. The
			// UInt16 at offset 3 is a 1-based name index.
			num++;
			int num4 = BitConverter.ToUInt16(array, num);
			int num5 = tokenSource.ExternSheets().GetBookIndex(num4);
			SheetEntry entry = null;
			if (tokenSource.ExternalBooks() != null && num5 < tokenSource.ExternalBooks().Count)
			{
				entry = tokenSource.ExternalBooks().GetBook(num5);
				if (entry.IsInternal())
				{
					entry = null;
				}
			}
			num += 2;
			int num6 = BitConverter.ToUInt16(array, num);
			// A missing or internal book means the name is one of this workbook's defined names. A
			// sheet index of 0 marks a workbook-level name; any other value is a 1-based worksheet
			// number, and that sheet's name is written as a prefix.
			if (entry == null)
			{
				AreaReference name = tokenSource.DefinedNames().Get(num6 - 1);
				if (name.GetSheetIndex() == 0)
				{
					builder.Append(name.GetName());
					return;
				}
				string sheetName = tokenSource.GetWorksheet(name.GetSheetIndex() - 1).GetName();
				if (sheetName.IndexOf("") != -1 || sheetName.IndexOf("") != -1 || sheetName.IndexOf("") != -1 || TextHelper2.NeedsQuotes(sheetName) || ReferenceEncoder.IsValidReference(sheetName))
				{
					sheetName = "'" + sheetName + "'";
				}
				builder.Append(sheetName + "!" + name.GetName());
				return;
			}
			if (entry.IsAddIn())
			{
				CellFormat6 format = (CellFormat6)entry.Names()[num6 - 1];
				builder.Append(format.GetName().ToUpper());
				return;
			}
			// The sheet name is taken only when the extern sheet's index falls inside the book's
			// sheet list. Otherwise just the file name or book label is written.
			if (entry.Kind() == CellKind5.ExternalWorkbook)
			{
				string bookSheet = null;
				if (entry.SheetNames() != null)
				{
					int num7 = tokenSource.ExternSheets().GetSheetIndex(num4);
					if (num7 >= 0 && num7 < entry.SheetNames().Length)
					{
						bookSheet = entry.SheetNames()[num7];
					}
				}
				// Outside shared mode, the output is the file name in apostrophes, with the sheet
				// appended after [file] when one is known.
				if (externSheetIndex != 1)
				{
					builder.Append('\'');
					if (bookSheet != null)
					{
						builder.Append('[');
					}
					builder.Append(entry.FileName());
					if (bookSheet != null)
					{
						builder.Append(']');
						builder.Append(bookSheet);
					}
					builder.Append('\'');
				}
				else
				{
					// In shared mode, the book is written as its indexMap label, which relies on
					// BuildIndexMap having filled the map for this book index.
					bool quoted = bookSheet != null && TextHelper2.HasSpecialChars(bookSheet);
					if (quoted)
					{
						builder.Append('\'');
					}
					builder.Append('[');
					builder.Append(indexMap[num5]);
					builder.Append(']');
					if (bookSheet != null)
					{
						builder.Append(bookSheet);
					}
					if (quoted)
					{
						builder.Append('\'');
					}
				}
				builder.Append("!");
				CellFormat6 format2 = (CellFormat6)entry.Names()[num6 - 1];
				builder.Append(format2.GetName().ToUpper());
				return;
			}
			// Book kinds other than add-in, external workbook and DDE produce no output.
			if (entry.Kind() != CellKind5.Dde)
			{
				return;
			}
			if (externSheetIndex != 1)
			{
				string application;
				string topic;
				entry.GetDdeLink(out application, out topic);
				builder.Append(application);
				builder.Append("");
				builder.Append(topic);
			}
			else
			{
				builder.Append('[');
				builder.Append(indexMap[num5]);
				builder.Append(']');
			}
			builder.Append("!");
			CellFormat6 format3 = (CellFormat6)entry.Names()[num6 - 1];
			builder.Append('\'');
			builder.Append(format3.GetName().ToUpper());
			builder.Append('\'');
			return;
		}
		case 58:
		case 90:
		case 122:
		{
			// For a 3D name, the sheet prefix is built from the extern sheet index at offset 1. A
			// prefix starting with '#' is an error marker, so nothing is read after the '!'.
			num++;
			int num8 = BitConverter.ToUInt16(array, num);
			string text3 = FormulaRefCodec.BuildSheetReference(num8, tokenSource, externSheetIndex, indexMap);
			builder.Append(text3);
			builder.Append('!');
			if (text3[0] == '#')
			{
				return;
			}
			num += 2;
			builder.Append(ReadNameReference(array, num));
			return;
		}
		case 59:
		case 91:
		case 123:
		{
			num++;
			int num9 = BitConverter.ToUInt16(array, num);
			string text4 = FormulaRefCodec.BuildSheetReference(num9, tokenSource, externSheetIndex, indexMap);
			builder.Append(text4);
			builder.Append('!');
			if (text4[0] == '#')
			{
				return;
			}
			// The cell reference follows the two-byte extern sheet index, at offset 3.
			num += 2;
			builder.Append(ReadCellReference(array, num));
			return;
		}
		case 60:
		case 61:
		case 92:
		case 93:
		case 124:
		case 125:
			builder.Append("#REF!");
			return;
		default:
			return;
		}
	}
}
