/*
 * Wraps one formula token as a view into a shared byte array at an offset, counting m_size bytes
 * as its own. Only a first byte of 24 is interpreted. Sub-token 7 becomes a one-column area when
 * parsed, or that cell's text when rendered. Sub-token 29 renders a pivot field name by asking the
 * owning node. Other sub-tokens parse to an NA error value or render fallback text.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class SubrecordToken : ElementBase
{
	private byte[] m_rgbPtgData;
	private int m_iPtgIndex;
	private int m_size;

	public SubrecordToken(byte[] ptgData, int ptgIndex, int size)
	{
		m_rgbPtgData = ptgData;
		m_iPtgIndex = ptgIndex;
		m_size = size;
	}

	public byte[] Data
	{
		get { return m_rgbPtgData; }
	}

	public int Offset
	{
		get { return m_iPtgIndex; }
	}

	public override ValueKind TokenCode
	{
		get
		{
			return ValueKind.Expression;
		}
	}

	public override object Value
	{
		get
		{
			return null;
		}
	}

	public override byte ptg
	{
		get
		{
			return m_rgbPtgData[m_iPtgIndex];
		}
	}

	public override FormulaExpression ParseFormula(EvalContext context)
	{
		byte token = m_rgbPtgData[m_iPtgIndex];
		if (token != 24)//extended
		{
			return null;
		}

		byte subToken = m_rgbPtgData[m_iPtgIndex + 1];
		if (subToken == 7)
		{
			// The stored 16-bit row is shifted up by one; for example, a stored 4 starts the area
			// at row 5, in the column given by byte 4, and runs to ushort.MaxValue.
			int row = BitConverter.ToUInt16(m_rgbPtgData, m_iPtgIndex + 2) + 1;
			int column = m_rgbPtgData[m_iPtgIndex + 4] & 0xFF;
			return new ReferenceExpression(new AreaReference((CellAddress)null, row, column, ushort.MaxValue, column));
		}

		return new EmptyValue(ErrorCode2.NA);
	}

	public override void AppendTo(StringBuilder builder, EvalContext context)
	{
		byte token = m_rgbPtgData[m_iPtgIndex];
		if (token != 24)//extended
		{
			return;
		}

		byte subToken = m_rgbPtgData[m_iPtgIndex + 1];
		if (subToken == 7)
		{
			// Here the row is used without the shift that ParseFormula applies. Only a string
			// value is appended; any other value falls through to the fallback text.
			Context cell = context.Sheet.GetCellTable().GetCell((int)BitConverter.ToUInt16(m_rgbPtgData, m_iPtgIndex + 2), m_rgbPtgData[m_iPtgIndex + 4] & 0xFF);
			if (cell != null)
			{
				object value = cell.GetValue();
				if (value is string)
				{
					builder.Append((string)value);
					return;
				}
			}
		}
		else if (subToken == 29 && context != null && context.ContextType == ContextKind.PivotTable)
		{
			// A 32-bit field index follows the two header bytes and is handed to whichever owner
			// type is present.
			int index = BitConverter.ToInt32(m_rgbPtgData, m_iPtgIndex + 2);
			if (context.Owner is DataNode)
			{
				((DataNode)context.Owner).AppendFieldName(builder, index, context.GetBook());
				return;
			}
			if (context.Owner is FunctionNode)
			{
				((FunctionNode)context.Owner).AppendFieldName(builder, index);
				return;
			}
		}

		// Reached for sub-tokens that produce no text of their own, and for a type 7 cell that is
		// missing or holds a non-string value.
		builder.Append(RecordTableEnumerator.b("", 14));
	}

	public override bool IsEqualTo(FormulaExpression pPtg)
	{
		if (pPtg.TokenCode != ValueKind.Expression)
		{
			return false;
		}

		SubrecordToken ptg = (SubrecordToken)pPtg;
		// Tokens of different sizes never match, whatever their bytes.
		if (m_size != ptg.m_size)
		{
			return false;
		}

		// The same array at the same offset holds identical bytes, so the byte loop is skipped.
		if (m_rgbPtgData == ptg.m_rgbPtgData && m_iPtgIndex == ptg.m_iPtgIndex)
		{
			return true;
		}

		// Otherwise, m_size bytes are compared one by one, each starting from its own token's
		// offset.
		for (int i = 0; i < m_size; i++)
		{
			if (m_rgbPtgData[m_iPtgIndex + i] != ptg.m_rgbPtgData[ptg.m_iPtgIndex + i])
			{
				return false;
			}
		}
		return true;
	}
}
