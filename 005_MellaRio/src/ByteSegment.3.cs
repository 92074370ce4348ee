/*
 * Wraps a slice of a shared byte array as an Extended-kind formula token. Only slices whose first
 * byte is 24 are read: a second byte of 7 gives a 16-bit row and a one-byte column, and a second
 * byte of 29 gives a 32-bit index. ReadRecord turns the slice into a token, AppendTo writes its
 * text with help from the parse context, and MatchesRecord compares slices byte by byte.
 */
using System;
using System.Text;

internal class ByteSegment : AreaTokenBase
{
	private byte[] buffer;

	private int offset;

	private int length;

	/// <summary>
	/// Keeps the caller's array by reference, and reads in the second-byte-7 case need five bytes
	/// past the offset.
	/// </summary>
	public ByteSegment(byte[] A_0, int A_1, int A_2)
	{
		this.buffer = A_0;
		this.offset = A_1;
		this.length = A_2;
	}

	public byte[] Buffer()
	{
		return this.buffer;
	}

	public int Offset()
	{
		return this.offset;
	}

	public override ExpressionKind GetKind()
	{
		return ExpressionKind.Extended;
	}

	public override object Tag()
	{
		return null;
	}

	public override byte GetTokenByte()
	{
		return this.buffer[this.offset];
	}

	public override Cell ReadRecord(ParseContext A_0)
	{
		byte b = this.buffer[this.offset];
		if (b != 24)
		{
			return null;
		}
		byte b2 = this.buffer[this.offset + 1];
		if (b2 == 7)
		{
			// Example: bytes 0x04,0x00 give row 5, and the range runs from that row to 65535 in
			// that one column.
			int row = (int)BitConverter.ToUInt16(this.buffer, this.offset + 2) + 1;
			int column = this.buffer[this.offset + 4];
			return new AreaReferenceToken(new CellRange7((CellLocation)null, row, column, 65535, column));
		}
		if (b2 == 29 && A_0 != null && A_0.Kind == StreamKind.Binary)
		{
			BitConverter.ToInt32(this.buffer, this.offset + 2);
			A_0.GetBook().GetNameTable();
		}
		// Every first-byte-24 slice not handled above becomes a Ref error.
		return new ErrorToken(ErrorKind.Ref);
	}

	public override void AppendTo(StringBuilder A_0, ParseContext A_1)
	{
		int index = 3;
		byte b = this.buffer[this.offset];
		if (b != 24)
		{
			return;
		}
		byte b2 = this.buffer[this.offset + 1];
		if (b2 == 7)
		{
			// Unlike in ReadRecord, the row is not incremented before the table lookup.
			int row = (int)BitConverter.ToUInt16(this.buffer, this.offset + 2);
			int column = this.buffer[this.offset + 4];
			Cell2 table = A_1.Workbook.GetTables().FindTable(row, column);
			if (table != null)
			{
				string text = table.GetValue() as string;
				if (text != null)
				{
					A_0.Append(text);
					return;
				}
			}
		}
		else if (b2 == 29 && A_1 != null && A_1.Kind == StreamKind.Binary)
		{
			// The context's current token decides whether this index is written as a name or as an
			// array element.
			int nameIndex = BitConverter.ToInt32(this.buffer, this.offset + 2);
			NameToken nameToken = A_1.Token as NameToken;
			if (nameToken != null)
			{
				nameToken.AppendName(A_0, nameIndex, A_1.GetSheet());
				return;
			}
			ArrayToken arrayToken = A_1.Token as ArrayToken;
			if (arrayToken != null)
			{
				arrayToken.AppendElement(A_0, nameIndex);
				return;
			}
		}
		// Runs when nothing above appended text.
		A_0.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", index));
	}

	public override bool MatchesRecord(Cell A_0)
	{
		if (A_0.GetExpressionKind() != ExpressionKind.Extended)
		{
			return false;
		}
		// The cast assumes that every Extended-kind cell is a ByteSegment.
		ByteSegment other = (ByteSegment)A_0;
		if (this.length != other.length)
		{
			return false;
		}
		// The same array and offset with an equal length is the same slice, so the byte loop is
		// skipped.
		if (this.buffer == other.buffer && this.offset == other.offset)
		{
			return true;
		}
		for (int i = 0; i < this.length; i++)
		{
			if (this.buffer[this.offset + i] != other.buffer[other.offset + i])
			{
				return false;
			}
		}
		return true;
	}
}
