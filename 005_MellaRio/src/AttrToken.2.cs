/*
 * Models one attribute formula token whose flag byte selects its role: semi, if, choose, goto,
 * sum, the flag named Baxcel, or space. The flag byte and a 16-bit value are read by InfillPTG and
 * written back by ToByteArray, and GetSize ties the two together. For a choose token, a table of
 * 16-bit entries follows the value. The space role stores a space count in the high byte of the
 * value and a skip bit in its low byte, which Evaluate and ToString turn into literal spaces.
 */
using System;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[FormulaTokenAttribute(FormulaToken.tAttr)]
internal class AttrToken : FunctionVarToken
{
	/// <summary>
	/// Each bit is one role, tested and set through isType and SetType.
	/// </summary>
	private byte m_flags;
	private ushort m_value;
	/// <summary>
	/// Holds value + 1 entries and is filled only when a choose token is read.
	/// </summary>
	private ushort[] m_data;

    public AttrToken() {
        m_flags = 0;
        this.m_value = 0;
        // With no flags set, the token counts as taking one argument.
        this.ArgumentsCount = (byte)1; TokenCode = FormulaToken.tAttr; }

	public AttrToken(DataProvider dataProvider, int pos, MellaRio.ExcelVersion ver)
			: base(dataProvider, pos, ver)
	{
	}
	public AttrToken(byte volatileBit, ushort gotoDistance)
	{
		TokenCode = FormulaToken.tAttr;
		m_flags = volatileBit;
		m_value = gotoDistance;
		// A flag byte of exactly 1 (semi alone) takes no argument, and any other value takes one.
		ArgumentsCount = m_flags == 1 ? (byte) 0 : (byte) 1;
	}
	public AttrToken(int volatileBit, int gotoDistance)
			: this((byte)volatileBit, (ushort)gotoDistance)
	{
	}

	public byte GetFlags()
	{
		return m_flags;
	}
	public ushort GetValue()
	{
		return m_value;
	}
	public void SetValue(ushort value)
	{
		m_value = value;
	}
	public int GetLowByte()
	{
		return m_value & 0xFF;
	}
	internal void SetLowByte(int value)
	{
		// Keeps the high byte and replaces only the low byte; for example, 0x0304 with value 0x1FF
		// becomes 0x03FF.
		m_value = (ushort)((m_value & 0xFF00) | (value & 0xFF));
	}
	/// <summary> -1: invalid value
	/// </summary>
	public int GetChooseCount()
	{
		// The count is kept in the high byte, so a value of 0x0304 gives 3.
		if (IsSpace())
			return m_value >> 8;
		return -1;
	}
	public void SetChooseCount(int value)
	{
		if (!IsSpace())
			throw new NotSupportedException();
		// Only 1 through 255 fit in the high byte; for example, 0x0004 with value 3 becomes
		// 0x0304, and the low byte is kept.
		if (value <= 255 && value >= 1)
			m_value = (ushort)(((m_value & 0xFF) + (value << 8)));
		else
			throw new ArgumentOutOfRangeException("value", "value");
	}
	public bool HasSkipFlag()
	{
		if (!IsSpace())
			return false;

		// The skip bit is bit 0x04 of the value, and it means anything only for a space token.
		return ((m_value & 0x04) != 0);
	}
	public void SetSkipFlag(bool value)
	{
		if (!IsSpace())
			throw new NotSupportedException();
		m_value = (ushort)(value ? m_value | 0x0004 : m_value & ~0x0004);
	}

	private bool isType(byte type)
	{
		// True only when every bit of type is set in the flags.
		return (m_flags & type) == type;
	}
	private void SetType(byte type, bool value)
	{
		if (value)
			m_flags |= type;
		else
			m_flags &= (byte)~type;
	}
	public bool IsSemi()
	{
		return isType(0x1);
	}
	public void SetSemi(bool value)
	{
		SetType(0x1, value);
	}
	public bool IsIf()
	{
		return isType(0x2);
	}
	public void SetIf(bool value)
	{
		SetType(0x2, value);
	}
	public bool IsChoose()
	{
		return isType(0x4);
	}
	public void SetChoose(bool value)
	{
		SetType(0x4, value);
	}
	public bool IsGoto()
	{
		return isType(0x8);
	}
	public void SetGoto(bool value)
	{
		SetType(0x8, value);
	}
	public bool IsSum()
	{
		return isType(0x10);
	}
	public void SetSum(bool value)
	{
		SetType(0x10, value);
	}
	public bool IsBaxcel()
	{
		return isType(0x20);
	}
	public void SetBaxcel(bool value)
	{
		SetType(0x20, value);
	}
	public bool IsSpace()
	{
		return isType(0x40);
	}
	public void SetSpace(bool value)
	{
		SetType(0x40, value);
	}

    /// <summary>
    /// Get Size
    /// </summary>
	public override int GetSize(MellaRio.ExcelVersion ver)
	{
		if (IsChoose())
			return (4 + m_data.Length * 2);
		else
			return 4;
	}

	public override void Evaluate(FormulaUtil fu, Stack<object> stack, bool bMandatory)
	{
		string strSpaces = null;
		object obj = null;
		String strValue = null;

		if (this.IsSpace())
		{
			strSpaces = new string(' ', this.GetChooseCount());
			// Without the skip bit, the token itself goes on the stack for a later step to use.
			if (!this.HasSkipFlag())
			{
				stack.Push(this);
				return;
			}
			obj = stack.Pop();
			strValue = obj.ToString();
			// If the top item starts with a space and ends with ";", the spaces go on the item
			// below it, and the top item is pushed back above the result. In every other case,
			// they are appended to the top item.
			if (strValue.EndsWith(";") && strValue[0] == ' ')
				strValue = stack.Pop().ToString();
			else
				obj = null;
			stack.Push(strValue + strSpaces);
			if (obj != null)
                stack.Push(obj);
			return;
		}

		// Any other token with flags set is evaluated as a variable-argument function, and a token
		// with no flags leaves the stack unchanged.
		if (m_flags != 0)
			base.Evaluate(fu, stack, bMandatory);
	}
    /// <summary>
    /// output string
    /// </summary>
    public override String ToString(FormulaUtil fu, int row, int column, bool isFirstToken, System.Globalization.NumberFormatInfo CultureInfoNumberFormat, bool isLinkFmla)
    {
        // The order of the checks decides the text when several flags are set; for example, sum
        // and space together give the sum text.
        if (this.IsSum())
        {
            return RecordTableEnumerator.b("", 14);
        }
        if (this.IsIf())
        {
            return RecordTableEnumerator.b("", 14);
        }
        if (this.IsGoto())
        {
            return RecordTableEnumerator.b("", 14);
        }
        if (this.IsChoose())
        {
            return string.Empty;
        }
        if (this.IsSpace())
        {
            int CountOfSpaces = this.GetChooseCount();
            return new string(' ', CountOfSpaces);
        }
        if (m_flags != 0)
        {
            return RecordTableEnumerator.b("", 14);
        }
        return string.Empty;
    }
    /// <summary>
    /// Converts this instance to bytes.
    /// </summary>
	public override byte[] ToByteArray(MellaRio.ExcelVersion ver)
	{
		byte[] res = new byte[GetSize(ver)];
		int num2 = 0;
		// The first byte is the fixed code 0x19, then the flags, then the value in the platform's
		// byte order.
		res[num2++] = 0x19;
		res[num2++] = m_flags;
		Buffer.BlockCopy(BitConverter.GetBytes(m_value), 0, res, num2, 2);
		num2 += 2;
		if (IsChoose())
			Buffer.BlockCopy(m_data, 0, res, num2, GetSize(ver) - num2);

		return res;
	}

	#region  InfillPTG Old parser
    /// <summary>
    /// infill PTG
    /// </summary>
	public override void InfillPTG(DataProvider dt, ref int pos, MellaRio.ExcelVersion ver)
	{
		int i;

		int store_pos = pos;
		TokenCode = FormulaToken.tAttr;
		// pos points just past the token's code byte, so the flags are read first.
		m_flags = dt.ReadByte(pos++);
		m_value = dt.ReadUInt16(pos);
		pos += 2;

		if (IsChoose())
		{
			// The value holds one less than the number of 16-bit entries that follow.
			int count = m_value + 1;
			m_data = new ushort[count];

			for (i = 0; i < count; i++)
			{
                m_data[i] = dt.ReadUInt16(pos);
				pos += 2;
			}
		}
		else
			ArgumentsCount = m_flags == 1 ? (byte)0 : (byte)1;

        // The code byte sits before the start position, so subtracting 1 leaves pos just past the
        // token. For example, a choose token with a value of 2 has size 10 and ends at store_pos +
        // 9.
        pos = store_pos + GetSize(ver) - 1;
	}
	#endregion

}
