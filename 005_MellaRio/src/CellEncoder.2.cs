/*
 * Turns the text of formula nodes into tagged byte arrays stored in node.Bytes. EncodeCell encodes
 * a single literal cell value. EncodeFormula tries, in order, a quoted string, a number, a
 * comma-separated union, an external name, a bracketed name and finally a reference or value, and
 * the first match wins. EncodeReference builds single-cell and sheet-qualified tokens and falls
 * back to ParseCellToken when parsing fails or throws. Byte 0 of each array is the tag, and
 * multi-byte fields are copied from BitConverter in platform byte order.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>
/// Writes out parsed tokens to PTG structures.
/// </summary>
internal partial class CellEncoder
{
	#region Methods

	#region Encode Cell

	/// <summary>
	/// Null or empty text yields nine zero bytes. Every other path sets node.Bytes before
	/// returning.
	/// </summary>
	private void EncodeCell(FormulaNode node)
	{
		string value = node.Text;
		if (value == null || value.Length == 0)
		{
			node.Bytes = new byte[9];
			return;
		}

		if (value[0] == '"')
		{
			// A leading quote is taken to pair with a trailing one, so the text needs at least two
			// characters for this Substring to succeed.
			value = value.Substring(1, value.Length - 2);
			if (value.Length == 0)
			{
				node.Bytes = new byte[4];
				node.Bytes[0] = 2;
				return;
			}
		}
		else if (ErrorConverter.IsErrorValue(value))
		{
			// Error values get nine bytes: tag 16, a one-byte code chosen by the comparisons
			// below, and seven zero bytes.
			node.Bytes = new byte[9];
			node.Bytes[0] = 16;

			if (value == "")
				node.Bytes[1] = 7;
			else if (value == "")
				node.Bytes[1] = 0;
			else if (value == "")
				node.Bytes[1] = 42;
			else if (value == "")
				node.Bytes[1] = 29;
			else if (value == "")
				node.Bytes[1] = 36;
			else if (value == "")
				node.Bytes[1] = 23;
			else if (value == "")
				node.Bytes[1] = 15;
			return;
		}
		else if (NameValidator.IsNumeric(value))
		{
			// Invariant culture means "1.5" parses with a dot on any machine; the eight bytes of
			// the double follow tag 1.
			double dv = double.Parse(value, CultureInfo.InvariantCulture);
			node.Bytes = new byte[9];
			node.Bytes[0] = 1;
			Array.Copy(BitConverter.GetBytes(dv), 0, node.Bytes, 1, 8);
			return;
		}
		else if (value.ToUpper().Equals("TRUE"))
		{
			// The check is case-insensitive because of ToUpper; byte 1 is 1 for true and stays 0
			// for false.
			node.Bytes = new byte[9];
			node.Bytes[0] = 4;
			node.Bytes[1] = 1;
			return;
		}
		else if (value.ToUpper().Equals("FALSE"))
		{
			node.Bytes = new byte[9];
			node.Bytes[0] = 4;
			return;
		}

		// Any remaining text, including non-empty quoted text with its quotes removed, becomes tag
		// 2, a two-byte character count, flag 1 and UTF-16 characters; "AB" gives
		// 2,2,0,1,'A',0,'B',0.
		node.Bytes = new byte[4 + value.Length * 2];
		node.Bytes[0] = 2;
		Array.Copy(BitConverter.GetBytes(value.Length), 0, node.Bytes, 1, 2);
		node.Bytes[3] = 1;
		Array.Copy(Encoding.Unicode.GetBytes(value), 0, node.Bytes, 4, value.Length * 2);
	}

	#endregion

	#region Encode Formula

	private void EncodeFormula(FormulaNode node, TokenKind6 kind)
	{
		// The text must be non-empty, because index 0 is read before any length check.
		if (node.Text[0] == '"' && node.Text[node.Text.Length - 1] == '"')
		{
			// The limit is 255 because the character count is stored in the single byte written
			// below.
			if (node.Text.Length - 2 > 255)
				throw new FormulaException(ErrorCode2.StringTooLong, ErrorMessage);

			if (node.Text == "")
			{
				node.Bytes = new byte[3];
				node.Bytes[0] = 23;
				return;
			}

			node.Text = node.Text.Substring(1, node.Text.Length - 2);
			node.Text = node.Text.Replace("", "");
			// When the compressed form has one byte per character it is kept and flag byte 2 stays
			// 0; otherwise UTF-16 is used with flag 1. Byte 1 always holds the character count,
			// not the byte count.
			byte[] textBytes = NameValidator.GetCompressedBytes(node.Text);
			if (textBytes.Length != node.Text.Length)
			{
				textBytes = Encoding.Unicode.GetBytes(node.Text);
				node.Bytes = new byte[textBytes.Length + 3];
				node.Bytes[2] = 1;
			}
			else
				node.Bytes = new byte[textBytes.Length + 3];

			node.Bytes[1] = (byte)node.Text.Length;
			Array.Copy(textBytes, 0, node.Bytes, 3, textBytes.Length);
			node.Bytes[0] = 23;
			return;
		}

		if (NameValidator.IsNumeric(node.Text))
		{
			double number = double.Parse(node.Text, CultureInfo.InvariantCulture);
			// Whole numbers from 0 to 65535 get tag 30 and a ushort, so 7 becomes 30,7,0. A
			// fraction, a negative value or a larger value gets tag 31 and a double; 7.5 leaves
			// 0.5 after truncation.
			if (number < 0d || number > 65535d || number - (ushort)number > double.Epsilon)
			{
				node.Bytes = new byte[9];
				node.Bytes[0] = 31;
				Array.Copy(BitConverter.GetBytes(number), 0, node.Bytes, 1, 8);
			}
			else
			{
				ushort integer = (ushort)number;
				node.Bytes = new byte[3];
				node.Bytes[0] = 30;
				Array.Copy(BitConverter.GetBytes(integer), 0, node.Bytes, 1, 2);
			}
			return;
		}

		if (node.Text.IndexOf(',') != -1)
		{
			string[] parts = ValueConverter.SplitUnion(node.Text);
			// With a null result or a single part, node.Text is untouched and the later checks
			// run.
			if (parts != null && parts.Length != 1)
			{
				ArrayList items = new ArrayList();
				// The start value 2 is the three-byte header minus one separator, because n items
				// get only n-1 separators. Two five-byte items give 2+6+6=14, which equals
				// 3+5+5+1.
				int size = 2;
				for (int i = 0; i < parts.Length; i++)
				{
					// node.Text is overwritten with each part so the encoders see it; after the
					// loop it holds the last part.
					node.Text = parts[i];
					node.Bytes = null;
					if (this.IsSheetQualified(node.Text))
						node.Bytes = EncodeReference(node, node.Text, kind);
					else
						node.Bytes = BuildValueBytes(node, kind);

					if (node.Bytes != null)
					{
						items.Add(node.Bytes);
						size += node.Bytes.Length + 1;
					}
				}

				node.Bytes = new byte[size];
				node.Bytes[0] = 41;
				Array.Copy(BitConverter.GetBytes((ushort)(size - 3)), 0, node.Bytes, 1, 2);
				int offset = 3;
				for (int i = 0; i < items.Count; i++)
				{
					byte[] item = (byte[])items[i];
					Array.Copy(item, 0, node.Bytes, offset, item.Length);
					offset += item.Length;
					if (i > 0)
					{
						// The separator follows the second and each later item, giving the order
						// item1 item2 16 item3 16.
						node.Bytes[offset] = 16;
						offset++;
					}
				}
				return;
			}
		}

		if (IsValidSheetName(node.Text))
		{
			int[] name = ArgumentParser.ResolveExternalName(Context, node.Text);
			node.Bytes = new byte[7];
			// Each of the three kinds has its own tag. Bytes 1 to 4 take the two resolved values
			// as ushorts, and bytes 5 and 6 stay zero.
			switch (kind)
			{
				case TokenKind6.Reference:
					node.Bytes[0] = 57;
					break;
				case TokenKind6.Value:
					node.Bytes[0] = 89;
					break;
				case TokenKind6.Array:
					node.Bytes[0] = 121;
					break;
			}
			Array.Copy(BitConverter.GetBytes((ushort)name[0]), 0, node.Bytes, 1, 2);
			Array.Copy(BitConverter.GetBytes((ushort)name[1]), 0, node.Bytes, 3, 2);
			return;
		}

		if (Context.GetSourceBook() == null && IsBracketedName(node.Text))
		{
			// Without a Book the sheet index passed on is -1.
			int sheetIndex = Book == null ? -1 : Book.GetCell().GetSheet().GetIndex();
			bool isVolatile;
			node.Bytes = ArrayDecoder.EncodeStructuredReference(Context, sheetIndex, FirstRowIndex, ColumnIndex,
				node.Text, kind, out isVolatile);
			// IsVolatile is only ever raised here, never cleared.
			if (isVolatile)
				IsVolatile = true;
			return;
		}

		if (this.IsSheetQualified(node.Text))
			node.Bytes = EncodeReference(node, node.Text, kind);
		else
			node.Bytes = BuildValueBytes(node, kind);
	}

	#endregion

	#region Encode Reference

	internal byte[] EncodeReference(FormulaNode node, string text, TokenKind6 kind)
	{
		if (Context != null && Context.GetNames() != null && Context.GetNames().Count != 0)
			Context.Reset();

		int row = 0, column = 0;
		bool absColumn = false, absRow = false;
		byte[] result;

		try
		{
			// If '!' ends the text, the first '!' is used instead, so "A!B!" splits into sheet "A"
			// and reference "B!".
			int index = text.LastIndexOf('!');
			if (index == text.Length - 1)
				index = text.IndexOf('!');

			if (index == -1)
			{
				bool extraRow = false, extraColumn = false;
				// Text is reassigned here, so the catch fallback in this branch receives the
				// uppercased text.
				text = text.ToUpper();

				if (!TryParseCellReference(text, out row, out column, false, ref absRow, ref absColumn, ref extraRow, ref extraColumn))
					return ParseCellToken(node, text, kind);

				byte[] bytes = new byte[5];

				// In array mode a relative row is stored as a 16-bit wrapped offset from
				// FirstRowIndex: FirstRowIndex 5 and row 3 give 65534, meaning -2. Columns wrap in
				// 8 bits the same way, so ColumnIndex 4 and column 2 give 254.
				if (!IsArray || absRow)
					Array.Copy(BitConverter.GetBytes(row), 0, bytes, 1, 2);
				else if (row < FirstRowIndex)
					Array.Copy(BitConverter.GetBytes((ushort)(65535 - FirstRowIndex + row + 1)), 0, bytes, 1, 2);
				else
					Array.Copy(BitConverter.GetBytes((ushort)(row - FirstRowIndex)), 0, bytes, 1, 2);

				if (!IsArray || absColumn)
					bytes[3] = (byte)column;
				else if (column < ColumnIndex)
					bytes[3] = (byte)(255 - ColumnIndex + column + 1);
				else
					bytes[3] = (byte)(column - ColumnIndex);

				// Bit 64 marks a relative column and bit 128 a relative row.
				if (!absColumn)
					bytes[4] |= 64;
				if (!absRow)
					bytes[4] |= 128;

				if (IsArray && (!absColumn || !absRow))
				{
					switch (kind)
					{
						case TokenKind6.Reference:
							bytes[0] = 44;
							break;
						case TokenKind6.Value:
							bytes[0] = 76;
							break;
						case TokenKind6.Array:
							bytes[0] = 108;
							break;
					}
				}
				else
				{
					switch (kind)
					{
						case TokenKind6.Reference:
							bytes[0] = 36;
							break;
						case TokenKind6.Value:
							bytes[0] = 68;
							break;
						case TokenKind6.Array:
							bytes[0] = 100;
							break;
					}
				}
				result = bytes;
			}
			else
			{
				string sheetName = text.Substring(0, index);
				sheetName = UnquoteName(sheetName);
				string reference = text.Substring(index + 1).ToUpper();
				// Index 0 is the reference index; indexes 1 and 2 are passed to BuildNameToken as
				// the first and last sheet. A reference index of -1 reparses the whole text.
				int[] indexes = ValueConverter.ResolveSheetIndexes(Context, sheetName);
				int referenceIndex = indexes[0];
				int sheetIndex = indexes[1];
				int lastSheetIndex = indexes[2];

				if (referenceIndex == -1)
					result = ParseCellToken(node, text, kind);
				else
				{
					bool extraRow = false, extraColumn = false;
					if (TryParseCellReference(reference, out row, out column, false, ref absRow, ref absColumn, ref extraRow, ref extraColumn))
					{
						byte[] bytes = new byte[7];
						// Row and column go in from byte 3, after the two-byte reference index at
						// bytes 1 and 2.
						this.EncodeMatchHeader(bytes, 3, row, column, absRow, absColumn);
						switch (kind)
						{
							case TokenKind6.Reference:
								bytes[0] = 58;
								break;
							case TokenKind6.Value:
								bytes[0] = 90;
								break;
							case TokenKind6.Array:
								bytes[0] = 122;
								break;
						}
						Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, bytes, 1, 2);
						result = bytes;
					}
					else if (reference == "")
					{
						byte[] bytes = new byte[7];
						switch (kind)
						{
							case TokenKind6.Reference:
								bytes[0] = 60;
								break;
							case TokenKind6.Value:
								bytes[0] = 92;
								break;
							case TokenKind6.Array:
								bytes[0] = 124;
								break;
						}
						Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, bytes, 1, 2);
						result = bytes;
					}
					else
						result = BuildNameToken(Context, sheetIndex, referenceIndex, lastSheetIndex, reference,
							node.GetNameScope(), kind);
				}
			}
		}
		catch (Exception)
		{
			// Any exception raised while encoding falls back to ParseCellToken.
			result = ParseCellToken(node, text, kind);
		}

		return result;
	}

	#endregion

	#endregion
}
