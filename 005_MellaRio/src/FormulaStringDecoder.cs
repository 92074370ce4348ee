/*
 * Turns binary formula token data into R1C1-style formula text. Most text goes into the shared
 * builder amje, and the shared cursor position or a passed offset tracks reading. The ArrayList
 * index holds start offsets of pieces already written to amje, so later tokens can insert braces,
 * commas or quotes in front of earlier output. The reference formatters build and return separate
 * strings instead of writing to amje.
 */
using System;
using System.Collections;
using System.Text;

internal partial class FormulaStringDecoder
{
	/// <summary>
	/// Records where the array starts, then reads a 32-bit column count and row count and writes
	/// the cells, with ';' between rows and ',' between columns. Each cell begins with a one-byte
	/// type tag.
	/// </summary>
	private void WriteArrayConstant(byte[] data, ArrayList index)
	{
		int rows, cols;
		byte type;
		double dVal;
		ushort len;
		string str;
		index.Add(amje.Length);
		amje.Append('{');
		cols = BitConverter.ToInt32(data, position);
		position += 4;
		rows = BitConverter.ToInt32(data, position);
		position += 4;
		for (int i = 0; i < rows; i++)
		{
			if (i != 0) amje.Append(';');
			for (int j = 0; j < cols; j++)
			{
				type = data[position];
				switch (type)
				{
					case 0x0:
						// The pre-increment steps past the tag before reading the 8-byte double,
						// so a number cell takes 9 bytes.
						dVal = BitConverter.ToDouble(data, ++position);
						amje.Append(dVal);
						position += 8;
						if (j != cols - 1) amje.Append(',');
						break;
					case 0x1:
						// len counts UTF-16 characters, so a cell with len 3 takes 1 + 2 + 6 = 9
						// bytes. An empty string writes nothing, not even quotes.
						len = BitConverter.ToUInt16(data, ++position);
						if (len == 0)
						{
							position += 2;
						}
						else
						{
							amje.Append("\"");
							str = Encoding.Unicode.GetString(data, position + 2, len * 2);
							position += 2 + len * 2;
							amje.Append(str);
							amje.Append("\"");
						}
						if (j != cols - 1) amje.Append(',');
						break;
					case 0x2:
						// Append(bool) writes True or False; the cell takes 2 bytes.
						amje.Append(data[position + 1] == 1);
						if (j != cols - 1) amje.Append(',');
						position += 2;
						break;
					case 0x4:
						// The code byte is rendered by CodeConverter; the cell takes 5 bytes in
						// all.
						amje.Append(CodeConverter.FormatByteKind(data[position + 1]));
						if (j != cols - 1) amje.Append(',');
						position += 5;
						break;
					default:
						break;
				}
			}
		}
		amje.Append('}');
	}

	/// <summary>
	/// Advances formulaPos past one token selected by the byte at formulaPos.
	/// </summary>
	private void SkipExtendedToken(byte[] data, ref int formulaPos, ArrayList index)
	{
		byte type;
		ushort len;
		type = data[formulaPos];
		switch (type)
		{
			case 0x4:
				// The length is read right after the 3-byte header and added from that same
				// offset, so the new position is header end plus len.
				formulaPos = formulaPos + 3;
				len = BitConverter.ToUInt16(data, formulaPos);
				formulaPos = formulaPos + len;
				return;
			case 0x10:
				// Wraps the most recently recorded piece, from its offset in index to the end of
				// amje, in braces.
				amje.Insert((int)index[index.Count - 1], '{');
				amje.Append('}');
				formulaPos = formulaPos + 3;
				return;
			default:
				formulaPos = formulaPos + 3;
				break;
		}
	}

	/// <summary>
	/// Converts a zero-based column number into one or two letters. For example, 0 gives A, 25
	/// gives Z, 26 gives AA and 27 gives AB; the largest byte, 255, gives IV.
	/// </summary>
	private void AppendColumnName(byte type, StringBuilder value)
	{

		byte b = (byte)(type / 26);
		byte a = (byte)(type % 26);
		if (b > 0)
		{
			char ch1 = (char)(b + 64);
			char ch2 = (char)(a + 65);
			value.Append(ch1); value.Append(ch2);
		}
		else
		{
			value.Append((char)(a + 65));
		}
	}

	private string ReadNameReference(byte[] data, int _index)
	{
		ushort refIndex = BitConverter.ToUInt16(data, _index);

		return ValueCodec.BuildReference(refIndex, context, 0, null);
	}

	/// <summary>
	/// Formats an area from two 32-bit rows at +0 and +4 and two columns at +8 and +10. The bytes
	/// at +9 and +11 carry the flags: a set 0x80 bit makes that row relative and a set 0x40 bit
	/// makes that column relative. Absolute parts are written 1-based, so row 5 becomes R6.
	/// Relative parts are written as a bracketed offset and left out when it is zero. When first2D
	/// is false, the current row or column is subtracted first, so row 5 at rowIndex 3 gives R[2].
	/// </summary>
	private string FormatRelativeReference(byte[] data, int _index, int rowIndex, int colIndex, bool first2D)
	{
		int r1, c1, c2, r2;
		StringBuilder value = new StringBuilder();
		bool rs = true, cs = true, drs = true, dcs = true;
		byte r1Sv, r2Sv;

		r1 = BitConverter.ToInt32(data, _index);
		r2 = BitConverter.ToInt32(data, _index + 4);
		c1 = ValueCodec.ReadShortRef(data, _index + 8);
		c2 = ValueCodec.ReadShortRef(data, _index + 10);
		r1Sv = data[_index + 9];
		r2Sv = data[_index + 11];
		if ((r1Sv & 0x80) != 0)
			rs = false;
		if ((r1Sv & 0x40) != 0)
			cs = false;
		if ((r2Sv & 0x80) != 0)
			drs = false;
		if ((r2Sv & 0x40) != 0)
			dcs = false;

		// Whole columns are tested before whole rows, so a range spanning every row and every
		// column is written in C form.
		if (r1 == 0 && r2 == 1048575)
		{
			// whole columns
			value.Append('C');
			if (cs)
				value.Append(c1 + 1);
			else
			{
				if (!first2D)
					c1 -= colIndex;
				if (c1 != 0)
				{
					value.Append('[');
					value.Append(c1);
					value.Append(']');
				}
			}
			value.Append(':');
			value.Append('C');
			if (dcs)
				value.Append(c2 + 1);
			else
			{
				if (!first2D)
					c2 -= colIndex;
				if (c2 != 0)
				{
					value.Append('[');
					value.Append(c2);
					value.Append(']');
				}
			}
			return value.ToString();
		}

		if (c1 == 0 && c2 == 16383)
		{
			// whole rows
			value.Append('R');
			if (rs)
				value.Append(r1 + 1);
			else
			{
				if (!first2D)
					r1 -= rowIndex;
				if (r1 != 0)
				{
					value.Append('[');
					value.Append(r1);
					value.Append(']');
				}
			}
			value.Append(':');
			value.Append('R');
			if (drs)
				value.Append(r2 + 1);
			else
			{
				if (!first2D)
					r2 -= rowIndex;
				if (r2 != 0)
				{
					value.Append('[');
					value.Append(r2);
					value.Append(']');
				}
			}
			return value.ToString();
		}

		value.Append('R');
		if (rs)
			value.Append(r1 + 1);
		else
		{
			if (!first2D)
				r1 -= rowIndex;
			if (r1 != 0)
			{
				value.Append('[');
				value.Append(r1);
				value.Append(']');
			}
		}
		value.Append('C');
		if (cs)
			value.Append(c1 + 1);
		else
		{
			if (!first2D)
				c1 -= colIndex;
			if (c1 != 0)
			{
				value.Append('[');
				value.Append(c1);
				value.Append(']');
			}
		}
		value.Append(':');
		value.Append('R');
		if (drs)
			value.Append(r2 + 1);
		else
		{
			if (!first2D)
				r2 -= rowIndex;
			if (r2 != 0)
			{
				value.Append('[');
				value.Append(r2);
				value.Append(']');
			}
		}
		value.Append('C');
		if (dcs)
			value.Append(c2 + 1);
		else
		{
			if (!first2D)
				c2 -= colIndex;
			if (c2 != 0)
			{
				value.Append('[');
				value.Append(c2);
				value.Append(']');
			}
		}

		return value.ToString();

	}

	/// <summary>
	/// Formats one corner of an area. The flag byte is the one after the column's first byte.
	/// </summary>
	private string FormatExtendedReference(byte[] data, int rowPos, int colPos, int rowIndex, int colIndex)
	{
		int row, col;
		StringBuilder value = new StringBuilder();
		byte flag = data[colPos + 1];

		value.Append('R');
		if ((flag & 0x80) != 0)
		{
			value.Append('[');
			row = BitConverter.ToInt32(data, rowPos);
			// A relative row that would pass row 1048575 is treated as wrapped. For example, row
			// 1048574 at rowIndex 5 gives R[-2]. A zero offset is still written as R[0].
			if (row + rowIndex <= 1048575)
				value.Append(row);
			else
				value.Append(row - 1048575 - 1);
			value.Append(']');
		}
		else
		{
			value.Append(BitConverter.ToInt32(data, rowPos) + 1);
		}
		value.Append('C');
		if ((flag & 0x40) != 0)
		{
			col = ValueCodec.ReadShortRef(data, colPos);
			// Columns wrap at 16384 in the same way: col 16383 at colIndex 2 gives C[-1].
			if (col + colIndex > 16383)
				col = col - 16383 - 1;
			value.Append('[');
			value.Append(col);
			value.Append(']');
		}
		else
		{
			value.Append(ValueCodec.ReadShortRef(data, colPos) + 1);
		}
		return value.ToString();
	}

	private string FormatAreaReference(byte[] data, int _index, int rowIndex, int colIndex)
	{
		int r1, r2, c1, c2, col;
		StringBuilder value = new StringBuilder();
		bool rs = true, cs = true, drs = true, dcs = true;

		r1 = BitConverter.ToInt32(data, _index);
		r2 = BitConverter.ToInt32(data, _index + 4);
		c1 = ValueCodec.ReadShortRef(data, _index + 8);
		c2 = ValueCodec.ReadShortRef(data, _index + 10);
		if ((data[_index + 9] & 0x80) != 0)
			rs = false;
		if ((data[_index + 9] & 0x40) != 0)
			cs = false;
		if ((data[_index + 11] & 0x80) != 0)
			drs = false;
		if ((data[_index + 11] & 0x40) != 0)
			dcs = false;

		// Unlike FormatRelativeReference, whole rows are tested first here. Relative whole-row
		// offsets are read as 16-bit values at +0 and +2.
		if (c1 == 0 && c2 == 16383)
		{
			// whole rows
			value.Append('R');
			if (rs)
				value.Append(r1 + 1);
			else
			{
				value.Append('[');
				value.Append(BitConverter.ToInt16(data, _index));
				value.Append(']');
			}
			value.Append(':');
			value.Append('R');
			if (drs)
				value.Append(r2 + 1);
			else
			{
				value.Append('[');
				value.Append(BitConverter.ToInt16(data, _index + 2));
				value.Append(']');
			}
			return value.ToString();
		}

		if (r1 == 0 && r2 == 1048575)
		{
			// whole columns
			value.Append('C');
			if (cs)
				value.Append(c1 + 1);
			else
			{
				col = c1;
				if (col + colIndex > 16383)
					col = col - 16383 - 1;
				value.Append('[');
				value.Append(col);
				value.Append(']');
			}
			// A single column with matching modes at both ends is written once, for example C3
			// rather than C3:C3.
			if (dcs == cs && c1 == c2)
				return value.ToString();
			value.Append(':');
			value.Append('C');
			if (dcs)
				value.Append(c2 + 1);
			else
			{
				col = c2;
				if (col + colIndex > 16383)
					col = col - 16383 - 1;
				value.Append('[');
				value.Append(col);
				value.Append(']');
			}
			return value.ToString();
		}

		// First corner uses row +0 and column +8, the second uses row +4 and column +10.
		value.Append(FormatExtendedReference(data, _index, _index + 8, rowIndex, colIndex));
		value.Append(':');
		value.Append(FormatExtendedReference(data, _index + 4, _index + 10, rowIndex, colIndex));
		return value.ToString();
	}

	/// <summary>
	/// Reads a 32-bit row at +0, the column at +4 and the flags at +5. A relative row 7 at rowIndex
	/// 4 gives R[3], while row 4 gives a bare R.
	/// </summary>
	private string FormatSingleReference(byte[] data, int _index, int rowIndex, int colIndex)
	{
		int row, col;
		StringBuilder value;
		byte flag;

		row = BitConverter.ToInt32(data, _index);
		col = ValueCodec.ReadShortRef(data, _index + 4);
		flag = data[_index + 5];

		value = new StringBuilder();
		value.Append('R');
		if ((flag & 0x80) == 0)
		{
			value.Append(row + 1);
		}
		else if (row - rowIndex != 0)
		{
			value.Append('[');
			value.Append(row - rowIndex);
			value.Append(']');
		}
		value.Append('C');
		if ((flag & 0x40) == 0)
		{
			value.Append(col + 1);
		}
		else if (col - colIndex != 0)
		{
			value.Append('[');
			value.Append(col - colIndex);
			value.Append(']');
		}
		return value.ToString();
	}

	/// <summary>
	/// The byte at formulaPos, n, gives the number of pieces to join.
	/// </summary>
	private void ReorderUnionTokens(byte[] data, int formulaPos, ArrayList index)
	{
		int count, first, insertPos;

		count = data[formulaPos] - 1;
		// Commas go in front of the last n-2 recorded pieces, starting from the latest. Inserting
		// at later offsets first leaves the earlier offsets in index valid.
		for (int i = 1; i < count; i++)
		{
			insertPos = (int)index[index.Count - i];
			amje.Insert(insertPos, ',');
		}
		first = index.Count - count;
		// When n is 1 or less, no earlier piece is involved, so the quote opens at the current end
		// and that offset is recorded.
		if (first >= index.Count)
		{
			insertPos = amje.Length;
			index.Add(insertPos);
		}
		else
		{
			insertPos = (int)index[first];
		}
		amje.Insert(insertPos, '"');
		if (data[formulaPos] - 1 > 0)
		{
			// Drops the last n-1 entries, the joined pieces, from index. For n = 3 that removes
			// the two entries the quote and comma were placed at.
			index.RemoveRange(index.Count - data[formulaPos] + 1, data[formulaPos] - 1);
		}
		amje.Append('"');
	}
}
