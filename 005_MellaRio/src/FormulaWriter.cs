/*
 * Turns stored formula records and parsed token trees into formula text for a Workbook2.
 * RenderFormula reads a cell's record bytes and either resolves the formula through another cell
 * or hands the bytes to ConvertFormula. AppendTokens walks a RecordNode tree recursively, choosing
 * the output for each node from its first data byte. AppendNameReference writes names, including
 * names in external or DDE links. Calling BuildIndexMap switches external links to numbered
 * brackets taken from indexMap, and Reset switches them back to written-out paths.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaWriter
{
	/// <summary>
	/// Mode flag: 1 after BuildIndexMap, 0 initially and after Reset; when 1, string literals go
	/// through CodeTranslator.angy and external links are written as bracketed numbers.
	/// </summary>
	private int rowIndex;

	/// <summary>
	/// Keys are positions in tokenStack.tel(); values are 1-based numbers that count only the kept
	/// entries.
	/// </summary>
	private Hashtable indexMap;

	private StringBuilder formulaText;

	private Workbook2 tokenStack;

	private Cell4 currentFormula;

	private int spareCountA;

	private int position;

	internal static bool IsBit7Set(byte value)
	{
		return (value & 128) != 0;
	}

	internal static bool IsBit6Set(byte value)
	{
		return (value & 0x40) != 0;
	}

	/// <summary>
	/// Relative entries and entries with a null or blank Prefix get no key and do not use up a
	/// number. Example: entries 0 kept, 1 relative, 2 kept gives i=0 → 1 and, with skipped=1, i=2 →
	/// 2+1-1 = 2.
	/// </summary>
	internal void BuildIndexMap()
	{
		rowIndex = 1;
		indexMap = new Hashtable();
		int skipped = 0;
		for (int i = 0; i < tokenStack.tel().Count; i++)
		{
			FilePath path = tokenStack.tel().ajyu(i);
			if (path.IsRelative || path.Prefix == null || path.Prefix.Trim() == "")
			{
				skipped++;
			}
			else
			{
				indexMap.Add(i, i + 1 - skipped);
			}
		}
	}

	internal void Reset()
	{
		rowIndex = 0;
		indexMap = null;
	}

	private bool IsActive
	{
		get
		{
			return rowIndex == 1;
		}
	}

	internal FormulaWriter(Workbook2 workbook)
	{
		formulaText = new StringBuilder();
		tokenStack = workbook;
	}

	/// <summary>
	/// The stored index is 1-based, so subtracting 1 gives the zero-based argument for qqj.
	/// </summary>
	private void AppendSheetReference(StringBuilder builder, byte[] data, int offset)
	{
		int index = BitConverter.ToUInt16(data, offset) - 1;
		builder.Append(tokenStack.tcs().qqj(index).aafj());
	}

	/// <summary>
	/// Byte 0 must be 7 and byte 4 must be 1 or 2 for the formula to be read from another cell at
	/// the encoded row and column.
	/// </summary>
	internal string RenderFormula(Cell4 cell)
	{
		currentFormula = cell;
		int offset = 4;
		byte[] data = cell.GetRecordBytes();
		if (data[offset] == 1 && data[0] == 7)
		{
			// The row is a 32-bit value in bytes 5–8, and the column is read by
			// ValueCodec.ReadShortRef from byte 9.
			int row = BitConverter.ToInt32(data, offset + 1);
			int column = ValueCodec.ReadShortRef(data, offset + 5);
			Cell4 target = cell.uay().agqt(row, column);
			if (target == null || target.Binding == null)
			{
				return null;
			}
			// Returns null if there is no target cell or it has no Binding; otherwise the final
			// argument is the negation of aefc().
			return ConvertFormula(-1, -1, target.Binding.aefe(), cell.uax(), cell.ube(), !target.Binding.aefc());
		}
		if (data[offset] == 2 && data[0] == 7)
		{
			int row = BitConverter.ToInt32(data, offset + 1);
			int column = ValueCodec.ReadShortRef(data, offset + 5);
			Cell4 target = cell.uay().agqz(row, column, false);
			if (target.Locator == null)
			{
				return null;
			}
			StringBuilder builder = new StringBuilder();
			CellProperties properties = target.Locator;
			builder.Append(RecordTableEnumerator.b("", 13));
			// The onz() and onw() parts are added only when onu() and ony() return true, while the
			// three pieces from RecordTableEnumerator.b are always written.
			if (properties.onu())
			{
				builder.Append(properties.onz());
			}
			builder.Append(RecordTableEnumerator.b("", 13));
			if (properties.ony())
			{
				builder.Append(properties.onw());
			}
			builder.Append(RecordTableEnumerator.b("", 13));
			return builder.ToString();
		}
		// Every other record is converted from its own bytes with the flag false.
		return ConvertFormula(-1, -1, data, cell.uax(), cell.ube(), false);
	}

	/// <summary>
	/// The node's byte 0 chooses the output, and row, column and flag are passed unchanged into
	/// every recursive call. Codes 3–17 write the left child, Name, then the right child; 18–19 put
	/// Name first; 20 puts it last.
	/// </summary>
	internal void AppendTokens(StringBuilder builder, RecordNode node, int row, int column, bool flag)
	{
		int offset = 0;
		byte[] data = node.Data;
		switch (data[0])
		{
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
			AppendTokens(builder, (RecordNode)node.Children[0], row, column, flag);
			builder.Append(node.Name);
			AppendTokens(builder, (RecordNode)node.Children[1], row, column, flag);
			return;
		case 18:
		case 19:
			builder.Append(node.Name);
			AppendTokens(builder, (RecordNode)node.Children[0], row, column, flag);
			return;
		case 20:
			AppendTokens(builder, (RecordNode)node.Children[0], row, column, flag);
			builder.Append(node.Name);
			return;
		case 21:
			builder.Append(RecordTableEnumerator.b("", 0));
			AppendTokens(builder, (RecordNode)node.Children[0], row, column, flag);
			builder.Append(RecordTableEnumerator.b("", 0));
			return;
		case 23:
			try
			{
				// Byte 1 starts a UInt16 character count, and the UTF-16 text follows from byte 3;
				// a count of 3 reads bytes 3–8.
				offset++;
				int length = BitConverter.ToUInt16(data, offset);
				builder.Append(RecordTableEnumerator.b("", 0));
				if (length > 0)
				{
					string text = Encoding.Unicode.GetString(data, offset + 2, 2 * length);
					text = text.Replace(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
					if (rowIndex != 1)
					{
						builder.Append(text);
					}
					else
					{
						builder.Append(CodeTranslator.angy(text));
					}
				}
				builder.Append(RecordTableEnumerator.b("", 0));
			}
			catch
			{
				// Any exception while decoding the literal is rethrown as an InvalidFormula
				// FormulaException.
				throw new FormulaException(ErrorCode3.InvalidFormula, RecordTableEnumerator.b("", 0));
			}
			return;
		case 24:
		{
			string operand = ReadOperand(data, ref offset, row, column);
			builder.Append(operand);
			return;
		}
		case 25:
			// Nothing at all is written when the node has no name or no children, and this code
			// adds no separator between the children.
			if (node.Name == null || node.Children.Count <= 0)
			{
				return;
			}
			builder.Append(node.Name);
			builder.Append(RecordTableEnumerator.b("", 0));
			for (int i = 0; i < node.Children.Count; i++)
			{
				AppendTokens(builder, (RecordNode)node.Children[i], row, column, flag);
			}
			builder.Append(RecordTableEnumerator.b("", 0));
			return;
		case 28:
			offset++;
			builder.Append(CodeConverter.FormatByteKind(data[offset]));
			return;
		case 29:
			if (data[1] != 0)
			{
				builder.Append(RecordTableEnumerator.b("", 0));
			}
			else
			{
				builder.Append(RecordTableEnumerator.b("", 0));
			}
			return;
		case 30:
		{
			// An unsigned 16-bit integer from bytes 1–2, written with invariant culture.
			ushort value = BitConverter.ToUInt16(data, 1);
			builder.Append(value.ToString(CultureInfo.InvariantCulture));
			return;
		}
		case 31:
		{
			double number = BitConverter.ToDouble(data, 1);
			// Only the upper bound uses the signed value, so 1E22 and 0 go to double.ToString,
			// while -1E22 and 5.5 go to NumberFormatter2.aubz.
			if (number >= 1E+21 || Math.Abs(number) <= 1E-21)
			{
				builder.Append(number.ToString());
			}
			else
			{
				builder.Append(NumberFormatter2.aubz(number));
			}
			return;
		}
		// Each family recurs at codes 32 apart, as in 35/67/99. The first child holds a jagged
		// array: cells are joined with ',' and rows with ';', so {{1,2},{3}} becomes "1,2;3".
		case 32:
		case 64:
		case 96:
		{
			object[][] rows = null;
			if (node.Children != null && node.Children.Count != 0)
			{
				rows = (object[][])node.Children[0];
			}
			for (int i = 0; i < rows.Length; i++)
			{
				for (int j = 0; j < rows[i].Length; j++)
				{
					builder.Append(rows[i][j]);
					if (j != rows[i].Length - 1)
					{
						builder.Append(',');
					}
				}
				if (i != rows.Length - 1)
				{
					builder.Append(';');
				}
			}
			return;
		}
		// Writes Name, then the children back to back between two fixed pieces.
		case 33:
		case 34:
		case 65:
		case 66:
		case 97:
		case 98:
			builder.Append(node.Name);
			builder.Append(RecordTableEnumerator.b("", 0));
			for (int i = 0; i < node.Children.Count; i++)
			{
				AppendTokens(builder, (RecordNode)node.Children[i], row, column, flag);
			}
			builder.Append(RecordTableEnumerator.b("", 0));
			return;
		case 35:
		case 67:
		case 99:
			AppendSheetReference(builder, data, 1);
			return;
		case 36:
		case 68:
		case 100:
			builder.Append(ReadNameText(data, 1));
			return;
		case 37:
		case 69:
		case 101:
		case 45:
		case 77:
		case 109:
			builder.Append(ReadAreaText(data, 1));
			return;
		case 42:
		case 74:
		case 106:
			builder.Append(RecordTableEnumerator.b("", 0));
			return;
		case 44:
		case 76:
		case 108:
			// Unlike the other reference cases, this one also uses the formula's row and column.
			builder.Append(ReadAbsoluteCellText(data, 1, row, column));
			return;
		case 57:
		case 89:
		case 121:
			// Offset is still 0 here, and AppendNameReference steps past the code byte itself.
			AppendNameReference(builder, data, offset);
			return;
		case 58:
		case 90:
		case 122:
		{
			offset++;
			// Bytes 1–2 index the reference. A result starting with '#' ends the output right
			// after '!', otherwise the text read from byte 3 follows.
			string reference = ValueCodec.BuildReference(BitConverter.ToUInt16(data, offset), tokenStack, rowIndex, indexMap);
			builder.Append(reference);
			builder.Append('!');
			if (reference[0] == '#')
			{
				return;
			}
			offset += 2;
			builder.Append(ReadNameText(data, offset));
			return;
		}
		case 59:
		case 91:
		case 123:
		{
			offset++;
			string reference = ValueCodec.BuildReference(BitConverter.ToUInt16(data, offset), tokenStack, rowIndex, indexMap);
			builder.Append(reference);
			builder.Append('!');
			if (reference[0] == '#')
			{
				return;
			}
			offset += 2;
			builder.Append(ReadAreaText(data, offset));
			return;
		}
		case 60:
		case 61:
		case 92:
		case 93:
		case 124:
		case 125:
			builder.Append(RecordTableEnumerator.b("", 0));
			return;
		default:
			return;
		}
	}

	/// <summary>
	/// Bytes 1–2 give nameIndex, which tds().mfa maps to a link position, and bytes 3–4 give a
	/// 1-based entry index. The path stays null when tel() is null, the position is out of range,
	/// or the path is relative, and the name is then resolved locally.
	/// </summary>
	private void AppendNameReference(StringBuilder builder, byte[] data, int offset)
	{
		offset++;
		int nameIndex = BitConverter.ToUInt16(data, offset);
		int pathIndex = tokenStack.tds().mfa(nameIndex);
		FilePath path = null;
		if (tokenStack.tel() != null && pathIndex < tokenStack.tel().Count)
		{
			path = tokenStack.tel().ajyu(pathIndex);
			if (path.IsRelative)
			{
				path = null;
			}
		}
		offset += 2;
		int entryIndex = BitConverter.ToUInt16(data, offset);
		if (path == null)
		{
			CellReference4 sheet = tokenStack.tcs().qqj(entryIndex - 1);
			// A nonzero aaft() is a 1-based sheet index. The sheet name is wrapped when it
			// contains any of three pieces, when bbkf accepts it, or when it parses as a cell
			// reference.
			if (sheet.aaft() != 0)
			{
				string sheetName = tokenStack.tdj(sheet.aaft() - 1).loo();
				if (sheetName.IndexOf(RecordTableEnumerator.b("", 0)) != -1 || sheetName.IndexOf(RecordTableEnumerator.b("", 0)) != -1 || sheetName.IndexOf(RecordTableEnumerator.b("", 0)) != -1 || NameValidator.bbkf(sheetName) || SpreadsheetRecordCodec.IsValidCellReference(sheetName))
				{
					sheetName = RecordTableEnumerator.b("", 0) + sheetName + RecordTableEnumerator.b("", 0);
				}
				builder.Append(sheetName + RecordTableEnumerator.b("", 0) + sheet.aafj());
			}
			else
			{
				builder.Append(sheet.aafj());
			}
			return;
		}
		if (path.IsAbsolute)
		{
			// Absolute links write only the upper-cased entry name, with no link prefix.
			ExternalName absoluteName = (ExternalName)path.Entries[entryIndex - 1];
			builder.Append(absoluteName.axux().ToUpper());
			return;
		}
		if (path.Mode == ValueKind6.External)
		{
			// The sheet name is used only when mfc returns an index inside Segments.
			string sheetName = null;
			if (path.Segments != null)
			{
				int sheetIndex = tokenStack.tds().mfc(nameIndex);
				if (sheetIndex >= 0 && sheetIndex < path.Segments.Length)
				{
					sheetName = path.Segments[sheetIndex];
				}
			}
			// With mode 0, prefix P and sheet S produce '[P]S'. With mode 1 and position 2 mapped
			// to 2, they produce [2]S, quoted only when bbkh accepts the sheet name.
			if (rowIndex != 1)
			{
				builder.Append('\'');
				if (sheetName != null)
				{
					builder.Append('[');
				}
				builder.Append(path.Prefix);
				if (sheetName != null)
				{
					builder.Append(']');
					builder.Append(sheetName);
				}
				builder.Append('\'');
			}
			else
			{
				bool quoted = sheetName != null && NameValidator.bbkh(sheetName);
				if (quoted)
				{
					builder.Append('\'');
				}
				builder.Append('[');
				builder.Append(indexMap[pathIndex]);
				builder.Append(']');
				if (sheetName != null)
				{
					builder.Append(sheetName);
				}
				if (quoted)
				{
					builder.Append('\'');
				}
			}
			builder.Append(RecordTableEnumerator.b("", 0));
			ExternalName externalName = (ExternalName)path.Entries[entryIndex - 1];
			builder.Append(externalName.axux().ToUpper());
			return;
		}
		// Links in any other mode append nothing.
		if (path.Mode != ValueKind6.Dde)
		{
			return;
		}
		// DDE links write the application and topic from SplitPath in mode 0 or the mapped number
		// in mode 1, then the upper-cased name in single quotes.
		if (rowIndex != 1)
		{
			string application;
			string topic;
			path.SplitPath(out application, out topic);
			builder.Append(application);
			builder.Append(RecordTableEnumerator.b("", 0));
			builder.Append(topic);
		}
		else
		{
			builder.Append('[');
			builder.Append(indexMap[pathIndex]);
			builder.Append(']');
		}
		builder.Append(RecordTableEnumerator.b("", 0));
		ExternalName linkedName = (ExternalName)path.Entries[entryIndex - 1];
		builder.Append('\'');
		builder.Append(linkedName.axux().ToUpper());
		builder.Append('\'');
	}
}
