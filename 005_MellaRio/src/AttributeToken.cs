using System;
using System.Collections.Generic;
using System.Globalization;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// This ptg defines the kind of following operation. 
/// This defines SUM, (volatile/not volatile) document switcher, optimized if-then-else clause.
/// </summary>
[FormulaTokenAttribute(FormulaToken.tAttr)]
[CLSCompliant(false)]
internal partial class AttributeToken : FunctionVarToken
{
	#region Constructors
	/// <summary>
	/// Constructor
	/// </summary>
	public AttributeToken()
	{
		flags = 0;
		data = 0;
		this.ParamCount = 1;
		TokenCode = FormulaToken.tAttr;
	}

	/// <summary>
	/// Create ptg from incoming biff stream
	/// </summary>
	/// <param name="provider">The reader.</param>
	/// <param name="index">The index.</param>
	/// <param name="version">The version.</param>
	public AttributeToken(DataProvider provider, int index, MellaRio.ExcelVersion version)
		: base(provider, index, version)
	{
	}

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="option">Options</param>
	/// <param name="data">Option specific data</param>
	public AttributeToken( byte option, ushort data )
	{
		TokenCode = FormulaToken.tAttr;
		flags = option;
		this.data = data;
		ParamCount = (flags == 1 ? (byte)0 : (byte)1);
	}
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="option">Options</param>
	/// <param name="data">Option specific data</param>
	public AttributeToken( int option, int data ) : this( (byte)option, (ushort)data ){}
	#endregion

	#region Properties
	/// <summary>
	/// Gets options
	/// </summary>
	public byte Flags
	{
		get{ return flags; }
	}

	/// <summary>
	/// Gets or sets 2 option specific bytes
	/// </summary>
	public ushort Data
	{
		get{ return data; }
		set{ data = value; }
	}

	/// <summary>
	/// Gets low byte of the option specific data.
	/// </summary>
	public int Offset
	{
		get{ return data & 0xFF; }
		internal set { data = (ushort)((data & 0xFF00) | (value & 0xFF)); }
	}

	/// <summary>
	/// Gets number of spaces, or -1 when the ptg is not a space ptg.
	/// </summary>
	public int Spacing
	{
		get
		{
			if( IsSpace )
			{
				return data >> 8;
			}
			return -1;
		}
		set
		{
			if( !IsSpace )
				throw new System.NotSupportedException();
			if( value < 1 || value > 255 )
				throw new System.ArgumentOutOfRangeException("JMP", "");
			data = ( ushort )( ( data & 0xff ) + ( value << 8 ) );
		}
	}

	/// <summary>
	/// Gets or sets the 0x04 bit of the data of a space ptg.
	/// </summary>
	public bool IsMarked
	{
		get
		{
			if (IsSpace)
				return ((data & 4) != 0);
			return false;
		}
		set
		{
			if (IsSpace)
			{
				data = value ? (ushort)(data | 0x4) : (ushort)(data & ~0x4);
			}
			else
				throw new System.NotSupportedException();
		}
	}

	/// <summary>
	/// Value indicating whether volatile flag
	/// is set to this PTG.
	/// </summary>
	public bool IsSemi
	{
		get
		{
			return (flags & 0x01) == 0x01;
		}
		set
		{
			if (value)
				flags |= 0x01;
			else
				flags &= 0xFE;
		}
	}

	/// <summary>
	/// Value indicating whether current PTG is
	/// related to IF function.
	/// </summary>
	public bool IsIf
	{
		get
		{
			return (flags & 0x02) == 0x02;
		}
		set
		{
			if (value)
				flags |= 0x02;
			else
				flags &= 0xFD;
		}
	}

	/// <summary>
	/// Gets value indicating whether current PTG is
	/// related to PTG alike if-clause but is CHOOSE ( choose index jump
	/// )
	/// </summary>
	public bool IsChoose
	{
		get
		{
			return (flags & 0x04) == 0x04;
		}
		set
		{
			if (value)
				flags |= 0x04;
			else
				flags &= 0xFB;
		}
	}

	/// <summary>
	/// Gets value indicating whether current PTG is
	/// related to goto clause ( where the internal
	/// pointer of PTG evaluator should go to.
	/// </summary>
	public bool IsGoto
	{
		get
		{
			return (flags & 0x08) == 0x08;
		}
		set
		{
			if (value)
				flags |= 0x08;
			else
				flags &= 0xF7;
		}
	}

	/// <summary>
	/// Gets value indicating whether current PTG
	/// stands for an optimized SUM.
	/// </summary>
	public bool IsSum
	{
		get
		{
			return (flags & 0x10) == 0x10;
		}
		set
		{
			if (value)
				flags |= 0x10;
			else
				flags &= 0xEF;
		}
	}

	/// <summary>
	/// Gets value indicating whether the 0x20 option flag is set.
	/// </summary>
	public bool IsBaxcel
	{
		get
		{
			return (flags & 0x20) == 0x20;
		}
		set
		{
			if (value)
				flags |= 0x20;
			else
				flags &= 0xDF;
		}
	}

	/// <summary>
	/// Gets value indicating whether given ptg
	/// stands for whitespace.
	/// </summary>
	public bool IsSpace
	{
		get
		{
			return (flags & 0x40) == 0x40;
		}
		set
		{
			if (value)
				flags |= 0x40;
			else
				flags &= 0xBF;
		}
	}
	#endregion

	public override int GetSize(MellaRio.ExcelVersion version)
	{
		if( IsChoose )
		{
			return 4 + choices.Length * 2;
		}
		return 4;
	}

	public override void RenderToStack(FormulaUtil formulaUtil, Stack<object> stack, bool logicalAnd)
	{
		if (IsSpace)
		{
			string spaces = new string(' ', Spacing);
			if (!IsMarked)
			{
				stack.Push(this);
				return;
			}
			object keyObj = stack.Pop();
			string key = keyObj.ToString();
			if (key.EndsWith(" ") && key[0] == ' ')
				key = stack.Pop().ToString();
			else
				keyObj = null;
			stack.Push(key + spaces);
			if (keyObj != null)
				stack.Push(keyObj);
		}
		else if (flags != 0)
			base.RenderToStack(formulaUtil, stack, logicalAnd);
	}

	public override string ToString(FormulaUtil formulaUtil, int rowIndex, int columnIndex, bool isR1C1Mode, NumberFormatInfo numberFormat, bool showArrayBraces)
	{
		if (this.IsSum)
			return "";
		if (this.IsIf)
			return "";
		if (this.IsGoto)
			return "";
		if (this.IsChoose)
			return string.Empty;
		if (this.IsSpace)
		{
			int count = this.Spacing;
			return new string(' ', count);
		}
		if (flags == 0)
			return string.Empty;
		return "";
	}

	public override byte[] ToByteArray(MellaRio.ExcelVersion version)
	{
		byte[] retValue = new byte[GetSize(version)];

		int index = 0;

		retValue[index++] = (byte)FormulaToken.tAttr;
		retValue[index++] = this.flags;
		Buffer.BlockCopy(BitConverter.GetBytes(data), 0, retValue, index, 2);
		index += 2;

		if (IsChoose)
		{
			Buffer.BlockCopy(choices, 0, retValue, index, GetSize(version) - index);
		}
		return retValue;
	}

	public override void InfillPTG(DataProvider provider, ref int index, MellaRio.ExcelVersion version)
	{
		int start = index;
		TokenCode = FormulaToken.tAttr;

		this.flags = provider.ReadByte(index++);
		data = provider.ReadUInt16(index);
		index += 2;
		if (IsChoose)
		{
			int count = data + 1;
			choices = new ushort[count];
			for (int n = 0; n < count; n++)
			{
				choices[n] = provider.ReadUInt16(index);
				index += 2;
			}
		}
		else
		{
			ParamCount = (flags == 1 ? (byte)0 : (byte)1);
		}

		index = start + GetSize(version) - 1;
	}
}
