/*
 * Represents an attribute token in a binary formula: one option byte whose bits mark kinds such as
 * semi-volatile, if, choose, goto, sum and space, plus a 16-bit data word. InfillPTG reads the
 * option byte, the data word and, for choose, a jump table from a DataProvider, and GetSize and
 * ToByteArray write the same layout back. ApplyToStack and ToString turn the token into formula
 * text, where space tokens add runs of spaces whose length is the data word's high byte. All the
 * flag properties share m_options, so setting one bit leaves the others unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

[System.CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tAttr)]
internal class AttrPtg : FunctionVarToken
{
	private byte m_options;

	private ushort m_data;

	/// <summary>
	/// Only InfillPTG fills this, and only when the choose bit is set; it then holds the data word
	/// plus one entries.
	/// </summary>
	private ushort[] m_jumps;

	public AttrPtg()
	{
		m_options = 0;
		m_data = 0;
		ParamCount = 1;
		TokenCode = FormulaToken.tAttr;
	}

	public AttrPtg(DataProvider provider, int offset, ExcelVersion version) : base(provider, offset, version)
	{
	}

	public AttrPtg(byte options, ushort data)
	{
		TokenCode = FormulaToken.tAttr;
		m_options = options;
		m_data = data;
		// An option byte of exactly 1 (semi-volatile alone) gives zero parameters; any other
		// value, 0 included, gives one.
		ParamCount = (byte)(m_options == 1 ? 0 : 1);
	}

	public AttrPtg(int options, int data) : this((byte)options, (ushort)data)
	{
	}

	public byte OptionFlags
	{
		get
		{
			return m_options;
		}
	}

	public ushort DataWord
	{
		get
		{
			return m_data;
		}
		set
		{
			m_data = value;
		}
	}

	public int DataLowByte
	{
		get
		{
			return (int)(m_data & 255);
		}
		internal set
		{
			// Keeps the high byte and replaces the low one; e.g. data 0x0304 with value 0x1FF
			// gives 0x03FF.
			m_data = (ushort)(((int)m_data & 65280) | (value & 255));
		}
	}

	public int DataHighByte
	{
		get
		{
			// The high byte holds a space count only for space-data tokens; other tokens report
			// -1.
			if (IsSpaceData)
			{
				return m_data >> 8;
			}
			return -1;
		}
		set
		{
			int num = 3;
			if (!IsSpaceData)
			{
				throw new NotSupportedException();
			}
			if (value < 1 || value > 255)
			{
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", num), RecordTableEnumerator.b("", num));
			}
			// Keeps the low byte and puts value in the high byte; e.g. 0x0004 with value 3 gives
			// 0x0304.
			m_data = (ushort)(((int)m_data & 255) + (value << 8));
		}
	}

	public bool HasDataFlag
	{
		get
		{
			if (IsSpaceData)
			{
				return (m_data & 4) != 0;
			}
			return false;
		}
		set
		{
			if (!IsSpaceData)
			{
				throw new NotSupportedException();
			}
			// Masking with -5 clears bit 2 only and leaves the space count in the high byte as it
			// was.
			m_data = (ushort)(value ? ((int)m_data | 4) : ((int)m_data & -5));
		}
	}

	public bool IsSemiVolatile
	{
		get
		{
			return (m_options & 1) == 1;
		}
		set
		{
			if (value)
			{
				m_options |= 1;
				return;
			}
			m_options &= 254;
		}
	}

	public bool IsIf
	{
		get
		{
			return (m_options & 2) == 2;
		}
		set
		{
			if (value)
			{
				m_options |= 2;
				return;
			}
			m_options &= 253;
		}
	}

	public bool IsChoose
	{
		get
		{
			return (m_options & 4) == 4;
		}
		set
		{
			if (value)
			{
				m_options |= 4;
				return;
			}
			m_options &= 251;
		}
	}

	public bool IsGoto
	{
		get
		{
			return (m_options & 8) == 8;
		}
		set
		{
			if (value)
			{
				m_options |= 8;
				return;
			}
			m_options &= 247;
		}
	}

	public bool IsSum
	{
		get
		{
			return (m_options & 16) == 16;
		}
		set
		{
			if (value)
			{
				m_options |= 16;
				return;
			}
			m_options &= 239;
		}
	}

	public bool IsSpace
	{
		get
		{
			return (m_options & 32) == 32;
		}
		set
		{
			if (value)
			{
				m_options |= 32;
				return;
			}
			m_options &= 223;
		}
	}

	public bool IsSpaceData
	{
		get
		{
			return (m_options & 64) == 64;
		}
		set
		{
			if (value)
			{
				m_options |= 64;
				return;
			}
			m_options &= 191;
		}
	}

	public override int GetSize(ExcelVersion version)
	{
		if (IsChoose)
		{
			// Two bytes per jump entry on top of the token byte, the option byte and the data
			// word.
			return 4 + m_jumps.Length * 2;
		}
		return 4;
	}

	public override void ApplyToStack(FormulaUtil formulaUtil, Stack<object> operands, bool isForSerialization)
	{
		int num = 19;
		if (!IsSpaceData)
		{
			if (m_options != 0)
			{
				base.ApplyToStack(formulaUtil, operands, isForSerialization);
			}
			return;
		}
		string spaces = new string(' ', DataHighByte);
		if (!HasDataFlag)
		{
			// Without the data flag the token itself is pushed as an operand.
			operands.Push(this);
			return;
		}
		object last = operands.Pop();
		string text = last.ToString();
		// If the popped text has this ending and starts with a space, the spaces are appended to
		// the operand beneath it, and the popped one is pushed back on top afterwards.
		if (text.EndsWith(RecordTableEnumerator.b("", num)) && text[0] == ' ')
		{
			text = operands.Pop().ToString();
		}
		else
		{
			last = null;
		}
		operands.Push(text + spaces);
		if (last != null)
		{
			operands.Push(last);
		}
	}

	public override string ToString(FormulaUtil formulaUtil, int row, int col, bool bR1C1, NumberFormatInfo numberInfo, bool isForSerialization)
	{
		int num = 18;
		// The kind checks run in this order, so a token with several bits set gets the text of the
		// first match.
		if (IsSum)
		{
			return RecordTableEnumerator.b("", num);
		}
		if (IsIf)
		{
			return RecordTableEnumerator.b("", num);
		}
		if (IsGoto)
		{
			return RecordTableEnumerator.b("", num);
		}
		if (IsChoose)
		{
			return string.Empty;
		}
		if (IsSpaceData)
		{
			return new string(' ', DataHighByte);
		}
		if (m_options != 0)
		{
			return RecordTableEnumerator.b("", num);
		}
		return string.Empty;
	}

	public override byte[] ToByteArray(ExcelVersion version)
	{
		byte[] result = new byte[GetSize(version)];
		int index = 0;
		result[index++] = 25;
		result[index++] = m_options;
		Buffer.BlockCopy(BitConverter.GetBytes(m_data), 0, result, index, 2);
		index += 2;
		if (IsChoose)
		{
			// Copies the jump table's raw bytes into the rest of the buffer after the four header
			// bytes.
			Buffer.BlockCopy(m_jumps, 0, result, index, GetSize(version) - index);
		}
		return result;
	}

	public override void InfillPTG(DataProvider provider, ref int offset, ExcelVersion version)
	{
		int start = offset;
		TokenCode = FormulaToken.tAttr;
		m_options = provider.ReadByte(offset++);
		m_data = provider.ReadUInt16(offset);
		offset += 2;
		if (IsChoose)
		{
			// The data word holds the jump count minus one; e.g. data 2 reads three jumps.
			int count = m_data + 1;
			m_jumps = new ushort[count];
			for (int i = 0; i < count; i++)
			{
				m_jumps[i] = provider.ReadUInt16(offset);
				offset += 2;
			}
		}
		else
		{
			ParamCount = (byte)(m_options == 1 ? 0 : 1);
		}
		// The size counts a leading token byte that lies before start, hence the -1; e.g. a choose
		// token with data 2 has size 10, so offset becomes start + 9, just past the option byte,
		// the data word and six jump bytes.
		offset = start + GetSize(version) - 1;
	}
}
