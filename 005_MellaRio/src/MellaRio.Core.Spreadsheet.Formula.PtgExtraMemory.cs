/*
 * Wraps a slice of a byte array that holds one formula token, with the token code as the slice's
 * first byte. Parsing turns code 24 with sub-code 7 into a cell reference. Rendering appends text
 * taken from a cell or from a writer. Comparison checks the two slices byte for byte.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class ByteSegment : ExpressionBase
{
	private byte[] m_data;
	private int m_startIndex;
	private int m_length;

	public ByteSegment(byte[] data, int startIndex, int length)
	{
		this.m_data = data;
		this.m_startIndex = startIndex;
		this.m_length = length;
	}
	public byte[] Data { get { return m_data; } }
	public int Offset { get { return m_startIndex; } }

	public override TokenKind TokenType
	{
		get { return TokenKind.ExtraMemory; }
	}
	public override object Value
	{
		get { return null; }
	}
	public override byte TokenCode
	{
		get { return m_data[m_startIndex]; }
	}
	public override Expression Parse(EvalContext context)
	{
		byte tokenCode = m_data[m_startIndex];
		// Only token code 24 is handled, and any other code parses to null.
		if (tokenCode != 24)
			return null;
		byte subCode = m_data[m_startIndex + 1];
		if (subCode == 7)
		{
			// The row is read as an unsigned 16-bit value at offset 2 and made one-based, so 0
			// becomes 1. The column is the byte at offset 4.
			int row = BitConverter.ToUInt16(m_data, m_startIndex + 2) + 1;
			int column = m_data[m_startIndex + 4] & 0xFF;
			Sheet sheet = null;
			return new ReferenceToken(new CellReference(sheet, row, column, 65535, column));
		}
		// Any sub-code other than 7 parses to a not-available error.
		return new ParseError(ErrorCode.NotAvailable);
	}
	public override void AppendTo(StringBuilder result, EvalContext context)
	{
		if (m_data[m_startIndex] != 24)
			return;
		byte subCode = m_data[m_startIndex + 1];
		if (subCode == 7)
		{
			// The lookup passes the row exactly as read, without the +1 that Parse adds.
			Cell cell = context.feo.jld().adpe(BitConverter.ToUInt16(m_data, m_startIndex + 2), m_data[m_startIndex + 4] & 0xFF);
			if (cell != null)
			{
				string text = cell.rut() as string;
				if (text != null)
				{
					result.Append(text);
					return;
				}
			}
		}
		else if (subCode == 29 && context != null && context.fel == CellType.String)
		{
			// Sub-code 29 is used only when the context's cell type is String. It reads a 32-bit
			// index at offset 2.
			int iFirst = BitConverter.ToInt32(m_data, m_startIndex + 2);
			TextWriter textWriter = context.fep as TextWriter;
			// A TextWriter is tried before a NumberWriter, and the first one that matches appends
			// and returns.
			if (textWriter != null)
			{
				textWriter.ahem(result, iFirst, context.ffl());
				return;
			}
			NumberWriter numberWriter = context.fep as NumberWriter;
			if (numberWriter != null)
			{
				numberWriter.ajae(result, iFirst);
				return;
			}
		}
		// Every case not handled above falls through to appending this fixed string.
		result.Append(RecordTableEnumerator.b("", 12));
	}
	public override bool MatchesExpression(Expression other)
	{
		if (other.__ne629fa6598d732768f7c726b() != TokenKind.ExtraMemory)
			return false;
		ByteSegment ptg = other as ByteSegment;
		if (m_length != ptg.m_length)
			return false;
		// The same array and start index mean the slices are the same, so the byte loop is
		// skipped.
		if (m_data == ptg.m_data && m_startIndex == ptg.m_startIndex)
			return true;
		for (int i = 0; i < m_length; i++)
		{
			if (m_data[m_startIndex + i] != ptg.m_data[ptg.m_startIndex + i])
				return false;
		}
		return true;
	}
}
