/*
 * Reads, writes and renders one formula attribute token whose option byte holds bit flags and
 * whose 16-bit data word is read differently per flag: a low-byte offset, a high-byte space count,
 * or a count of trailing 16-bit entries. InfillPTG fills the option byte, the data word and, under
 * the sum flag, the entry array from a DataProvider. GetSize and ToByteArray write that same
 * layout back out. Flag properties edit the option byte in place, and the spacing properties need
 * the spaced flag set first. OnToString and ToString turn a spaced token into a run of spaces
 * merged into the rendered formula.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;


/// <summary>
/// Skip items (spaces)
/// </summary>
[CLSCompliant(false)]
[TokenCodeAttribute(FormulaToken.tAttr)]
internal partial class AttributeToken : VarFunctionToken
{
	#region .ctor

	/// <summary>
	/// .ctor
	/// </summary>
	public AttributeToken()
	{
		// With no flags set, the token counts one argument and renders as an empty string.
		options = 0;
		data = 0;
		ArgumentCount = 1;
		TokenCode = FormulaToken.tAttr;
	}

	/// <summary>
	/// .ctor
	/// </summary>
	public AttributeToken(DataProvider dataProvider, int index, ExcelVersion version) :
		base(dataProvider, index, version)
	{
	}

	/// <summary>
	/// .ctor
	/// </summary>
	/// <param name="value"></param>
	/// <param name="value2"></param>
	public AttributeToken(byte value, ushort value2)
	{
		TokenCode = FormulaToken.tAttr;
		options = value;
		data = value2;

		// Only an option byte of exactly 0x01 takes no argument; any other value, including 0x01
		// combined with more bits, counts one.
		ArgumentCount = (byte) ((options == 0x01) ? 0 : 1);
	}

	/// <summary>
	/// .ctor
	/// </summary>
	/// <param name="value"></param>
	/// <param name="value2"></param>
	public AttributeToken(int value, int value2): 
	   this((byte)value, (ushort)value2)
	{
	}
	#endregion

	#region Properties

	/// <summary>
	/// Gets flags
	/// </summary>
	public byte Flags
	{
		get { return options; }
	}

	/// <summary>
	/// Gets/Sets value
	/// </summary>
	public ushort Value
	{
		get { return data; }
		set { data = value; }
	}

	/// <summary>
	/// Gets/Sets offset
	/// </summary>
	public int Offset
	{
		get
		{
			// Offset is the low byte of the data word; for example, data 0x0305 gives 5.
			return data & 255;
		}
		internal set
		{
			// Keeps the high byte and replaces the low one, so data 0x0305 set to 9 becomes
			// 0x0309; values above 255 keep only their low byte.
			data = (ushort)(data & 65280 | value & 255);
		}
	}

	/// <summary>
	/// Gets/Sets spaces count
	/// </summary>
	public int SpaceCount
	{
		get
		{
			// Space count is the high byte and is reported only for spaced tokens; -1 means the
			// flag is off.
			if(IsSpaced)
				return data >> 8;

			return -1;
		}
		set
		{
			if (!IsSpaced)
				throw new NotSupportedException();

			if(value < 1)
				throw new ArgumentOutOfRangeException("Value", "Value");

			if(value > 0xFF)
				throw new ArgumentOutOfRangeException("Value", "Value");

			// Keeps the low byte, so data 0x0002 with a count of 3 becomes 0x0302.
			data = (ushort)((data & 255) + (value << 8));
		}
	}

	/// <summary>
	/// Gets/Sets skipped flag
	/// </summary>
	public bool IsSkipped
	{
		get
		{
			bool b = false;
			// Skipped is bit 0x04 of the data word's low byte, the same byte Offset uses.
			if (IsSpaced)
				b = ((data & 4) != 0);

			return b;
		}
		set 
		{
			if (!IsSpaced)
				throw new NotSupportedException();

			data = (ushort)(value ? data | 4 : data & ~4);
		}
	}

	/// <summary>Gets/Sets semi flag</summary>
	public bool IsSemi
	{
		get { return ((options & 0x01) == 0x01); }
		set
		{
			if(value)
				options |= 0x01;
			else options = (byte) (options & ~0x01);
		}
	}
	/// <summary>Gets/Sets optimized if flag</summary>
	public bool IsOptimizedIf
	{
		get { return ((options & 0x02) == 0x02); }
		set
		{
			if (value)
				options |= 0x02;
			else options = (byte)(options & ~0x02);
		}
	}

	/// <summary>Gets/Sets sum flag</summary>
	public bool IsSum
	{
		get { return ((options & 0x04) == 0x04); }
		set
		{
			if (value)
				options |= 0x04;
			else options = (byte)(options & ~0x04);
		}
	}
	
	/// <summary>Gets/Sets choose flag</summary>
	public bool IsChoose
	{
		get { return ((options & 0x08) == 0x08); }
		set
		{
			if (value)
				options |= 0x08;
			else options = (byte)(options & ~0x08);
		}
	}
	/// <summary>Gets/Sets space after flag</summary>
	public bool IsSpaceAfter
	{
		get { return ((options & 0x10) == 0x10); }
		set
		{
			if (value)
				options |= 0x10;
			else options = (byte)(options & ~0x10);
		}
	}


	/// <summary>Gets/Sets root flag</summary>
	public bool IsRoot
	{
		get { return ((options & 0x20) == 0x20); }
		set
		{
			if (value)
				options |= 0x20;
			else options = (byte)(options & ~0x20);
		}
	}

	/// <summary>Gets/Sets spaced flag</summary>
	public bool IsSpaced
	{
		get { return ((options & 0x40) == 0x40); }
		set
		{
			if (value)
				options |= 0x40;
			else options = (byte)(options & ~0x40);
		}
	}

	#endregion

	#region Methods

	#region Public

	/// <summary>
	/// Returns size
	/// </summary>
	/// <param name="version"></param>
	/// <returns></returns>
	public override int GetSize(ExcelVersion version)
	{
		// Sum tokens add two bytes per stored entry to the 4 header bytes, so three entries give
		// 10 bytes. This replaces the base size entirely.
		if (IsSum)
		{
			return 4 + 2 * rgWAttrs.Length;
		}
		else
		return 4;
	}

	/// <summary>
	/// Create string representation
	/// </summary>
	public override void OnToString(FormulaUtil helper, Stack<object> stack, bool isR1C1Mode)
	{
		if (!IsSpaced)
		{
			// Unspaced tokens with flags use the base rendering; an all-zero option byte leaves
			// the stack unchanged.
			if (options != 0)
				base.OnToString(helper, stack, isR1C1Mode);
			return;
		}
		string spaces = new string(' ', SpaceCount);
		if (!IsSkipped)
		{
			// An unskipped spaced token pushes itself so that a later step can consume it.
			stack.Push(this);
			return;
		}
		object top = stack.Pop();
		string text = top.ToString();
		// When the popped text begins with a space, the spaces attach to the entry beneath it, and
		// the popped entry is put back on top afterwards; otherwise the spaces attach to the
		// popped text.
		if (text.EndsWith("") && text[0] == ' ')
			text = stack.Pop().ToString();
		else
			top = null;
		stack.Push(string.Concat(text, spaces));
		if (top != null)
			stack.Push(top);
	}

	/// <summary>
	/// Create string representation
	/// </summary>
	public override string ToString(FormulaUtil helper, int row, int column, bool dollars, NumberFormatInfo info, bool isR1C1Mode)
	{
		#region Build String

		// Only a spaced token with none of these four flags yields text; every other case returns
		// empty.
		if (IsSpaceAfter)
			return string.Empty;
		if (IsOptimizedIf)
			return string.Empty;
		if (IsChoose)
			return string.Empty;
		if (IsSum)
			return string.Empty;
		if (IsSpaced)
		{
			int length = SpaceCount;
			return new string(' ', length);
		}
		if (options != 0)
			return string.Empty;

		return string.Empty;
		#endregion
	}

	/// <summary>
	/// Save token into array
	/// </summary>
	/// <param name="version"></param>
	/// <returns>Array</returns>
	public override byte[] ToByteArray(ExcelVersion version)
	{
		byte[] result = new byte[GetSize(version)];
		int i = 0;
		result[i++] = 0x19;
		result[i++] = options;
		// Writes the data word as two bytes in the platform byte order that BitConverter uses.
		result[i++] = BitConverter.GetBytes(data)[0];
		result[i] = BitConverter.GetBytes(data)[1];
		i++;
		if (IsSum)
		{
			// Copies the remaining GetSize - 4 bytes, two per entry, straight from the entry
			// array.
			Buffer.BlockCopy(rgWAttrs, 0, result, i, GetSize(version) - i);
		}
		return result;       
	}

	#endregion

	#region Internal

	/// <summary>
	/// Infill PTG
	/// </summary>
	/// <param name="dataProvider"></param>
	/// <param name="iIndex"></param>
	/// <param name="version"></param>
	public override void InfillPTG(DataProvider dataProvider, ref int iIndex, ExcelVersion version)
	{
		int from = iIndex;

		TokenCode = FormulaToken.tAttr;
		options = dataProvider.ReadByte(iIndex++);
		data = dataProvider.ReadUInt16(iIndex);
		iIndex += 2;

		if (IsSum)
		{
			// The data word holds the entry count minus one, so data 2 reads three 16-bit entries.
			int from_ = data + 1;
			rgWAttrs = new UInt16[from_];
			for (int i = 0; i < from_; i++)
			{
				rgWAttrs[i] = dataProvider.ReadUInt16(iIndex);
				iIndex += 2;
			}
		}
		else
		{
			if (this.options == 0x01)
				this.ArgumentCount = 0;
			else
				this.ArgumentCount = 1;
		}

		// Recomputes the index from the start position and GetSize, which counts one byte before
		// from. A plain token read at 10 has options at 10 and data at 11-12, and ends at 10 + 4 -
		// 1 = 13.
		iIndex = from + this.GetSize(version) - 1;

	}
	#endregion

	#endregion
}
