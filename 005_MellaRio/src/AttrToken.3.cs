/*
 * Represents a formula attribute token made of a flags byte and a 16-bit value, plus an offset
 * table when the choose bit is set. InfillPTG reads the flags, value and offsets from a
 * DataProvider, and GetSize and ToByteArray write the same layout back out. EmitToStack and
 * ToString render the token when a formula is turned back into text. Each flag bit has its own
 * getter and setter, and the space-count and choose-skip accessors use AttrValue only while the
 * space bit (64) is set.
 */
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio;
using MellaRio.Core;
using System;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections;
using System.Globalization;

[System.CLSCompliant(false)]
[FormulaSubToken(FormulaToken.tAttr)]
internal partial class AttrToken : VariableFunctionToken {
	public AttrToken() {
		this.Flags = 0;
		this.AttrValue = 0;
		set_ParamCount((byte) 1);
		this.TokenCode = FormulaToken.tAttr;
	}

	public AttrToken(DataProvider A_0, int A_1, ExcelVersion A_2)
		: base(A_0, A_1, A_2) {
	}

	/// <summary>
	/// ParamCount is 0 only when the flags byte is exactly 1; any other value, including 0, gives
	/// 1.
	/// </summary>
	public AttrToken(byte A_0, ushort A_1) {
		TokenCode = FormulaToken.tAttr;
		this.Flags = A_0;
		this.AttrValue = A_1;
		this.set_ParamCount(this.Flags == (byte) 1 ? (byte) 0 : (byte) 1);
	}

	/// <summary>
	/// Both ints are narrowed by truncation, so a flags argument of 257 becomes 1.
	/// </summary>
	public AttrToken(int A_0, int A_1)
		: this((byte) A_0, (ushort) A_1) {
	}

	[System.Runtime.CompilerServices.SpecialName]
	public byte GetFlags() {
		return this.Flags;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ushort GetAttrValue() {
		return this.AttrValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetAttrValue(ushort A_0) {
		this.AttrValue = A_0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetLowByte() {
		// Masks to bits 0–7, so 0x0203 gives 3.
		return (int) this.AttrValue & (int) byte.MaxValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLowByte(int A_0) {
		// Keeps the high byte (65280 is 0xFF00) and takes only the low eight bits of A_0.
		this.AttrValue = (ushort) ((int) this.AttrValue & 65280 | A_0 & (int) byte.MaxValue);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetSpaceCount() {
		// The space count is the high byte, and -1 means the space bit is not set.
		if (this.IsSpace()) {
			return (int) this.AttrValue >> 8;
		}
		return -1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSpaceCount(int A_0) {
		if (!this.IsSpace()) {
			throw new NotSupportedException();
		}
		// Valid counts are 1..255, the range that fits the high byte.
		if (A_0 < 1) {
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(2214, 15), RecordTableEnumerator.b(2203, 15));
		}
		if (A_0 > (int) byte.MaxValue) {
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b(2214, 15), RecordTableEnumerator.b(2203, 15));
		}
		// Keeps the low byte and writes the count into the high byte, so 0x0005 with a count of 2
		// becomes 0x0205.
		this.AttrValue = (ushort) (((int) this.AttrValue & (int) byte.MaxValue) + (A_0 << 8));
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool HasChooseSkip() {
		if (this.IsSpace()) {
			return ((int) this.AttrValue & 4) != 0;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetChooseSkip(bool A_0) {
		if (!this.IsSpace()) {
			throw new NotSupportedException();
		}
		// -5 has every bit set except the bit of value 4, so false clears only that bit.
		this.AttrValue = A_0 ? (ushort) ((uint) this.AttrValue | 4U) : (ushort) ((int) this.AttrValue & -5);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSemiVolatile() {
		// Each flag accessor tests one bit of Flags (1, 2, 4, 8, 16, 32, 64). Clearing a bit uses
		// 255 minus that bit as the mask, so 255 - 2 = 253.
		return ((int) this.Flags & 1) == 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSemiVolatile(bool A_0) {
		if (A_0) {
			this.Flags |= (byte) 1;
		} else {
			this.Flags &= byte.MaxValue - (byte) 1;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsIf() {
		return ((int) this.Flags & 2) == 2;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIf(bool A_0) {
		if (A_0) {
			this.Flags |= (byte) 2;
		} else {
			this.Flags &= byte.MaxValue - (byte) 2;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsChoose() {
		return ((int) this.Flags & 4) == 4;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetChoose(bool A_0) {
		if (A_0) {
			this.Flags |= (byte) 4;
		} else {
			this.Flags &= byte.MaxValue - (byte) 4;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsGoto() {
		return ((int) this.Flags & 8) == 8;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetGoto(bool A_0) {
		if (A_0) {
			this.Flags |= (byte) 8;
		} else {
			this.Flags &= byte.MaxValue - (byte) 8;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSum() {
		return ((int) this.Flags & 16) == 16;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSum(bool A_0) {
		if (A_0) {
			this.Flags |= (byte) 16;
		} else {
			this.Flags &= byte.MaxValue - (byte) 16;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsBaxcel() {
		return ((int) this.Flags & 32) == 32;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetBaxcel(bool A_0) {
		if (A_0) {
			this.Flags |= (byte) 32;
		} else {
			this.Flags &= byte.MaxValue - (byte) 32;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSpace() {
		return ((int) this.Flags & 64) == 64;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSpace(bool A_0) {
		if (A_0) {
			this.Flags |= (byte) 64;
		} else {
			this.Flags &= byte.MaxValue - (byte) 64;
		}
	}

	public override int GetSize(ExcelVersion A_0) {
		if (this.IsChoose()) {
			// A choose token adds two bytes per offset, so 3 offsets give 10 bytes.
			return 4 + this.ChooseOffsets.Length * 2;
		}
		return 4;
	}

	public override void EmitToStack(FormulaUtil A_0, Stack<object> A_1, bool A_2) {
		if (this.IsSpace()) {
			string spaces = new string(' ', this.GetSpaceCount());
			// Without the choose-skip bit, the token itself is pushed for a later consumer.
			if (!this.HasChooseSkip()) {
				A_1.Push((object) this);
				return;
			}
			// With the skip bit, the top entry is popped, and Pop throws InvalidOperationException
			// on an empty stack.
			object top = A_1.Pop();
			string text = top.ToString();
			// If the top text passes the suffix test and starts with a space, the spaces are added
			// to the entry below it and the top is pushed back above the result. Otherwise the
			// spaces are added to the top text itself.
			if (text.EndsWith(RecordTableEnumerator.b(3568, 3)) && (int) text[0] == 32) {
				text = A_1.Pop().ToString();
			} else {
				top = (object) null;
			}
			A_1.Push((object) (text + spaces));
			if (top != null) {
				A_1.Push(top);
			}
			return;
		}
		// Zero flags emit nothing, and any other flags go to the base variable-function handling.
		if (this.Flags != (byte) 0) {
			base.EmitToStack(A_0, A_1, A_2);
		}
	}

	public override string ToString(FormulaUtil A_0, int A_1, int A_2, bool A_3, NumberFormatInfo A_4, bool A_5) {
		// The checks run in a fixed order, so a token with several bits set renders as the first
		// match: sum, if, goto, choose, space, then any other non-zero flag.
		if (this.IsSum()) {
			return RecordTableEnumerator.b(3848, 17);
		}
		if (this.IsIf()) {
			return RecordTableEnumerator.b(3886, 17);
		}
		if (this.IsGoto()) {
			return RecordTableEnumerator.b(3620, 17);
		}
		if (this.IsChoose()) {
			return string.Empty;
		}
		if (this.IsSpace()) {
			int spaceCount = this.GetSpaceCount();
			// A space token whose high byte is 0 renders as an empty string.
			return new string(' ', spaceCount);
		}
		if (this.Flags != (byte) 0) {
			return RecordTableEnumerator.b(3656, 17);
		}
		return string.Empty;
	}

	public override byte[] ToByteArray(ExcelVersion A_0) {
		byte[] result = new byte[this.GetSize(A_0)];
		int offset = 0;
		result[offset++] = (byte) 25;
		result[offset++] = this.Flags;
		// BitConverter writes the two value bytes in the machine's byte order.
		Buffer.BlockCopy(BitConverter.GetBytes(this.AttrValue), 0, result, offset, 2);
		offset += 2;
		if (this.IsChoose()) {
			// Copies the remaining GetSize - 4 bytes from the ushort array, which equals
			// ChooseOffsets.Length * 2.
			Buffer.BlockCopy(this.ChooseOffsets, 0, result, offset, this.GetSize(A_0) - offset);
		}
		return result;
	}

	public override void InfillPTG(DataProvider A_0, ref int A_1, ExcelVersion A_2) {
		int start = A_1;
		this.TokenCode = FormulaToken.tAttr;
		// On entry A_1 points at the flags byte, one past the token code.
		this.Flags = A_0.ReadByte(A_1++);
		this.AttrValue = A_0.ReadUInt16(A_1);
		A_1 += 2;
		if (this.IsChoose()) {
			// A choose token holds AttrValue + 1 offsets, so AttrValue 2 reads three offsets, or
			// six bytes.
			int count = (int) this.AttrValue + 1;
			this.ChooseOffsets = new ushort[count];
			for (int i = 0; i < count; i++) {
				this.ChooseOffsets[i] = A_0.ReadUInt16(A_1);
				A_1 += 2;
			}
		} else {
			this.set_ParamCount(this.Flags == (byte) 1 ? (byte) 0 : (byte) 1);
		}
		// The end is recomputed from start because the size includes the token code byte before
		// start, which leaves A_1 just past the token. For example, a plain token with start 10
		// ends at 13.
		A_1 = start + this.GetSize(A_2) - 1;
	}
}
