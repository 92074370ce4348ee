/*
 * Wraps a slice of a shared byte buffer as a formula token whose first byte is the opcode. Only
 * opcode 24 is handled. For it, the second byte picks a layout: subcode 7 carries a 16-bit row at
 * offset+2 and a column byte at offset+4, and subcode 29 carries a 32-bit index at offset+2.
 * Evaluate turns these bytes into a result, AppendTo turns them into text, and IsEquivalentTo
 * compares raw bytes.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class EncodedValueToken : FormulaToken
{
	/// <summary>
	/// The constructor keeps the caller's array reference, so changing those bytes later changes
	/// this token.
	/// </summary>
	private byte[] buffer;

	private int offset;

	/// <summary>
	/// Only IsEquivalentTo reads the length.
	/// </summary>
	private int length;

	public EncodedValueToken(byte[] buffer, int offset, int length)
	{
		this.buffer = buffer;
		this.offset = offset;
		this.length = length;
	}

	public byte[] Buffer
	{
		get
		{
			return buffer;
		}
	}

	public int Offset
	{
		get
		{
			return offset;
		}
	}

	public override object GetValue()
	{
		return null;
	}

	public override NodeKind TokenKind
	{
		get
		{
			return NodeKind.EncodedValue;
		}
	}

	public override byte OpCode
	{
		get
		{
			return buffer[offset];
		}
	}

	public override Expression Evaluate(EvalContext context)
	{
		// Any opcode other than 24 yields null.
		if (buffer[offset] != 24)
		{
			return null;
		}
		byte subCode = buffer[offset + 1];
		if (subCode == 7)
		{
			// A stored row of 4 becomes row 5 here.
			int row = BitConverter.ToUInt16(buffer, offset + 2) + 1;
			int column = buffer[offset + 4] & 0xFF;
			// The area runs from that row down to row 65535 in the one column.
			return new AreaPtg(new CellArea((CellLocation)null, row, column, 65535, column));
		}
		if (subCode == 29 && context != null && context.ResultCellType == CellType.Formula)
		{
			BitConverter.ToInt32(buffer, offset + 2);
			context.GetCurrentCell().GetOwner();
		}
		// Every other subcode, including 29, ends in a NotAvailable error result.
		return new EmptyResult(ErrorCode.NotAvailable);
	}

	public override void AppendTo(StringBuilder builder, EvalContext context)
	{
		if (buffer[offset] != 24)
		{
			return;
		}
		byte subCode = buffer[offset + 1];
		if (subCode == 7)
		{
			// The stored row is used here without the +1 that Evaluate adds.
			Comparand entry = context.Workbook.GetTable().GetEntry((int)BitConverter.ToUInt16(buffer, offset + 2), buffer[offset + 4] & 0xFF);
			if (entry != null)
			{
				object text = entry.GetValue();
				if (text is string)
				{
					builder.Append((string)text);
					return;
				}
			}
		}
		else if (subCode == 29 && context != null && context.ResultCellType == CellType.Formula)
		{
			int index = BitConverter.ToInt32(buffer, offset + 2);
			if (context.Formatter is NameFormatter)
			{
				((NameFormatter)context.Formatter).AppendName(builder, index, context.GetSheet());
				return;
			}
			if (context.Formatter is IntegerFormatter)
			{
				((IntegerFormatter)context.Formatter).AppendIndex(builder, index);
				return;
			}
		}
		// Reached whenever no branch above returned, including an entry that is missing or is not
		// a string.
		builder.Append(RecordTableEnumerator.DecodeString("", 2));
	}

	public override bool IsEquivalentTo(Expression expression)
	{
		if (expression.Kind != NodeKind.EncodedValue)
		{
			return false;
		}
		EncodedValueToken other = (EncodedValueToken)expression;
		if (length != other.length)
		{
			return false;
		}
		// Two tokens over the same slice are equal without comparing bytes.
		if (buffer == other.buffer && offset == other.offset)
		{
			return true;
		}
		int num = 0;
		while (num < length)
		{
			if (buffer[offset + num] != other.buffer[other.offset + num])
			{
				return false;
			}
			num++;
		}
		return true;
	}
}
