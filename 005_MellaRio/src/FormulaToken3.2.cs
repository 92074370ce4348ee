/*
 * Base for formula tokens stored as a slice of a byte array, holding the array, a start offset and
 * a length. The first byte is exposed as the token code. Its own Parse and AppendTo handle only
 * tokens whose first byte is 24, branching on the second byte. Matches compares two tokens by
 * their bytes.
 */
using System;
using System.Text;
using MellaRio.Core.Parser.Biff_Records;

internal partial class FormulaToken3 : ArrayValueBase
{
	/// <summary>
	/// The constructor keeps the given array reference, so several tokens can share one buffer at
	/// different offsets.
	/// </summary>
	private readonly byte[] data;
	private readonly int offset;
	private readonly int length;

	public FormulaToken3(byte[] data, int offset, int length)
	{
		this.data = data;
		this.offset = offset;
		this.length = length;
	}

	public byte[] Data
	{
		get { return data; }
	}

	public int Offset
	{
		get { return offset; }
	}

	public override DataType Kind
	{
		get { return DataType.Extended; }
	}

	public override object Value
	{
		get { return null; }
	}

	public override byte TokenCode
	{
		get { return data[offset]; }
	}

	public override ArrayElement Parse(FormulaContext context)
	{
		if (data[offset] != 24)
			return null;
		byte subType = data[offset + 1];
		if (subType == 7)
		{
			// The stored row is raised by one and the column is a single byte, so row bytes 4 and
			// column 2 give rows 5 to 65535 in column 2, with no sheet position.
			int row = BitConverter.ToUInt16(data, offset + 2) + 1;
			int column = data[offset + 4] & 255;
			return new ReferenceToken2(new CellRange((CellPosition)null, row, column, 65535, column));
		}
		return new ErrorConstants(ParseError.NotAvailable);
	}

	public override void AppendTo(StringBuilder builder, FormulaContext context)
	{
		if (data[offset] != 24)
			return;
		byte subType = data[offset + 1];
		if (subType == 7)
		{
			// The cell is looked up at the stored row without the +1 used by Parse, and its text
			// is used only when aiqy() returns a string.
			Cell3 cell = context.aijc.fez().xks(BitConverter.ToUInt16(data, offset + 2), data[offset + 4] & 255);
			if (cell != null)
			{
				string cellText = cell.aiqy() as string;
				if (cellText != null)
				{
					builder.Append(cellText);
					return;
				}
			}
		}
		else if (subType == 29 && context != null && context.aiiz == ExpressionFlags.PivotTable)
		{
			int index = BitConverter.ToInt32(data, offset + 2);
			FunctionToken function = context.aijd as FunctionToken;
			if (function != null)
			{
				function.fsp(builder, index, context.aijz());
				return;
			}
			NameScope scope = context.aijd as NameScope;
			if (scope != null)
			{
				scope.lfd(builder, index);
				return;
			}
		}
		// Every path that has not returned earlier ends by appending the same fixed text.
		builder.Append(FilePassRecord.b("", 1));
	}

	public override bool Matches(ArrayElement element)
	{
		if (element.Kind != DataType.Extended)
			return false;
		FormulaToken3 other = (FormulaToken3)element;
		if (length != other.length)
			return false;
		// The same array and offset means the same bytes, so the loop is skipped.
		if (data == other.data && offset == other.offset)
			return true;
		for (int i = 0; i < length; i++)
		{
			if (data[offset + i] != other.data[other.offset + i])
				return false;
		}
		return true;
	}
}
