/*
 * Stores a formula as encoded bytes, together with a list of selected indices into the range that
 * formula refers to and a few plain settings. EncodeFormula turns text into bytes by trying up to
 * three encoders in turn, and DecodeFormulaText turns the bytes back into text. ParseFormulaInfo
 * reads the area from the bytes, and GetRangeSize derives the range size from that area.
 * UpdateIndex checks indices against the range size, and GetReferencedRanges maps each index to a
 * cell. ApplyIndex also writes into a linked cell taken from fub() before it replaces the
 * selection.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellFormula : Document
{
	private byte[] formulaBytes;
	/// <summary>
	/// Holds the selected indices as boxed ushort values. Null and an empty list both mean that
	/// nothing is selected.
	/// </summary>
	private System.Collections.ArrayList indexList;
	private bool isVolatile;
	private spr1817 formulaType;
	private int rowIndex;
	private int columnOffset;
	private int tokenCount;
	private int startIndex = 1;
	private int maxLength = 8;

	internal CellFormula(spr1062 workbook) : base(workbook, ValueState.ListBox, (object)workbook)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] GetFormulaBytes()
	{
		return this.formulaBytes;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFormulaBytes(byte[] bytes)
	{
		this.formulaBytes = bytes;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string DecodeFormulaText()
	{
		string text;
		if (this.formulaBytes == null)
		{
			return null;
		}
		text = this.fqx().sqb().anrr(0, this.formulaBytes.Length, this.formulaBytes, 0, 0, false);
		// A leading '=' is removed so that callers get the bare expression. Null or empty text is
		// returned unchanged.
		if (text == null || text == "" || text[0] != '=')
		{
			return text;
		}
		return text.Substring(1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void EncodeFormula(string formula)
	{
		int num;
		bool flag;
		byte[] array;
		int[] array2;
		// Null or empty input clears the stored formula instead of encoding it.
		if (formula == null || formula == "")
		{
			this.formulaBytes = null;
			return;
		}
		flag = false;
		try
		{
			array = spr1928.aled(this.fqx(), this.fqy().lgz(), formula, false, true, false, out flag);
			// When the first encoder reports success through flag, its bytes are stored as they
			// are.
			if (flag)
			{
				this.formulaBytes = array;
				return;
			}
			array2 = this.fqx().sqf().qen(this.fqy().lgz(), formula, false, false);
			// Element 1 of the lookup result is the index that is used; -1 clears the formula.
			num = array2[1];
			if (num == -1)
			{
				this.formulaBytes = null;
				return;
			}
			// Builds a 5-byte result: byte 0 is 35, and bytes 1–2 get the low two bytes of num+1.
			// For example, num 4 gives {35, 5, 0, 0, 0}, and the last two bytes stay zero.
			array = new byte[5];
			array[0] = 35;
			Array.Copy(BitConverter.GetBytes(num + 1), 0, array, 1, 2);
			this.formulaBytes = array;
		}
		catch
		{
			// If any step above throws, the formula is encoded again with a prefix by a third
			// encoder.
			this.formulaBytes = this.fqx().sry().ltu(RecordTableEnumerator.b("", 17) + formula, 0, 0, default(spr656), default(EvalFlags), false, false);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal AreaInfo ParseFormulaInfo()
	{
		bool flag = false;
		return Hyperlink.anra(this.fqx(), this.formulaBytes, 0, 0, 0, out flag);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetRangeSize()
	{
		if (this.formulaBytes == null)
		{
			return 0;
		}
		AreaInfo array = this.ParseFormulaInfo();
		// The size counts both ends. With adbz 2 and adca 6, the result is 6 - 2 + 1 = 5.
		return array.adca - array.adbz + 1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetFirstIndex()
	{
		if (this.indexList != null && this.indexList.Count != 0)
		{
			// Entries are boxed ushort values, so they have to be unboxed as ushort before they
			// widen to int.
			return (ushort)this.indexList[0];
		}
		return -1;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void ApplyIndex(int index)
	{
		bool flag;
		AreaInfo array;
		Cell2 cell;
		int num;
		int num2;
		// When the fub() bytes parse, the cell at (adbz, adcb) is updated. Multi clamps the cell's
		// existing number to the range size, and a cell that holds no number is reset to 0. The
		// other types write index+1, clamped to the range size, so index 9 with a range of 5
		// writes 5; a negative index writes null.
		if (this.fub() != null)
		{
			byte[] array2 = this.fub();
			flag = false;
			array = Hyperlink.anra(this.fqx(), array2, 0, 0, 0, out flag);
			if (flag)
			{
				cell = this.fqy().leq().afnj(array.adbz, array.adcb, false);
				if (this.formulaType == spr1817.Multi)
				{
					if (cell.tpa() != OperandKind.Number)
					{
						cell.tol(0);
					}
					else
					{
						num = cell.tpl();
						num2 = this.GetRangeSize();
						if (num > num2)
						{
							num = num2;
						}
						cell.tol(num);
					}
				}
				else if (index < 0)
				{
					cell.tol((string)null);
				}
				else
				{
					num = index + 1;
					num2 = this.GetRangeSize();
					if (num > num2)
					{
						num = num2;
					}
					cell.tol(num);
				}
			}
		}
		if (index == -1)
		{
			this.indexList = null;
			return;
		}
		// -1 clears the selection. Any other value outside 0..65535 throws, because entries are
		// stored as ushort.
		if (index < 0 || index > 65535)
		{
			throw new System.ArgumentException(RecordTableEnumerator.b("", 4));
		}
		if (this.indexList == null)
		{
			this.indexList = new System.Collections.ArrayList();
		}
		else
		{
			// The selection is replaced, not extended, so afterwards it holds exactly index.
			this.indexList.Clear();
		}
		this.indexList.Add((ushort)index);
	}

	/// <summary>
	/// Unlike ApplyIndex, this does no range check and does not write to the linked cell.
	/// </summary>
	internal void SetSingleIndex(int index)
	{
		if (index == -1)
		{
			this.indexList = null;
			return;
		}
		this.indexList = new System.Collections.ArrayList();
		this.indexList.Add((ushort)index);
	}

	public void UpdateIndex(int index, bool selected)
	{
		bool found;
		// With no formula the range size is 0, so every index throws here.
		if (index < 0 || index >= this.GetRangeSize())
		{
			throw new System.ArgumentException(RecordTableEnumerator.b("", 1));
		}
		// For types other than Single that already have a selection, this adds or removes the
		// index in place. Searching first stops the same index from being added twice. The linked
		// cell is left unchanged.
		if (this.GetFormulaType() != spr1817.Single && this.indexList != null && this.indexList.Count != 0)
		{
			found = false;
			for (int i = 0; i < this.indexList.Count; i++)
			{
				if ((ushort)this.indexList[i] == index)
				{
					found = true;
					if (!selected)
					{
						this.indexList.RemoveAt(i);
					}
					break;
				}
			}
			if (selected && !found)
			{
				this.indexList.Add((ushort)index);
			}
			return;
		}
		// For Single, or when nothing is selected yet, the change goes through ApplyIndex.
		// Selecting therefore replaces the whole selection, and deselecting clears it even when a
		// different index is the one selected.
		if (!selected)
		{
			this.ApplyIndex(-1);
			return;
		}
		this.ApplyIndex(index);
	}

	public bool ContainsIndex(int index)
	{
		if (this.indexList == null)
		{
			return false;
		}
		if (this.indexList.Count == 0)
		{
			return false;
		}
		foreach (ushort num in this.indexList)
		{
			if ((int)num == index)
			{
				return true;
			}
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Cell2[] GetReferencedRanges()
	{
		System.Collections.ArrayList arrayList;
		bool flag;
		AreaResolver resolver;
		AreaInfo array;
		int sheetReference;
		int sheetIndex;
		Cell2[] result;
		if (this.formulaBytes == null)
		{
			return null;
		}
		if (this.indexList == null || this.indexList.Count == 0)
		{
			return null;
		}
		arrayList = new System.Collections.ArrayList();
		resolver = this.fqy().leq();
		flag = false;
		array = Hyperlink.anra(this.fqx(), this.formulaBytes, 0, 0, 0, out flag);
		sheetReference = FormulaEvaluator.anrj(this.fqx(), this.formulaBytes, 0);
		// A value other than -1 makes the method resolve cells on another sheet. If that sheet
		// index is out of range, the method returns null.
		if (sheetReference != -1)
		{
			sheetIndex = this.fqx().src().lvk(sheetReference);
			if (sheetIndex < 0 || sheetIndex >= this.fqx().Count)
			{
				return null;
			}
			resolver = this.fqx().squ(sheetIndex).leq();
		}
		foreach (ushort index in this.indexList)
		{
			// Each index is an offset from adbz in column adcb. With adbz 10, index 2 resolves
			// position 12.
			arrayList.Add(resolver.afnj(array.adbz + index, array.adcb, false));
		}
		result = new Cell2[arrayList.Count];
		for (int i = 0; i < result.Length; i++)
		{
			result[i] = (Cell2)arrayList[i];
		}
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal System.Collections.ArrayList GetIndexList()
	{
		return this.indexList;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetIndexList(System.Collections.ArrayList list)
	{
		this.indexList = list;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsVolatile()
	{
		return this.isVolatile;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetVolatile(bool value)
	{
		this.isVolatile = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public spr1817 GetFormulaType()
	{
		return this.formulaType;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFormulaType(spr1817 value)
	{
		this.formulaType = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetRowIndex()
	{
		return this.rowIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetRowIndex(int value)
	{
		this.rowIndex = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetColumnOffset()
	{
		return this.columnOffset;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetColumnOffset(int value)
	{
		this.columnOffset = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetTokenCount()
	{
		return this.tokenCount;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetTokenCount(int value)
	{
		this.tokenCount = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetStartIndex()
	{
		return this.startIndex;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetStartIndex(int value)
	{
		this.startIndex = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetMaxLength()
	{
		return this.maxLength;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetMaxLength(int value)
	{
		this.maxLength = value;
	}

	internal void CopyFrom(CellFormula source, spr3686 context)
	{
		this.fpp(source, context);
		this.formulaType = source.formulaType;
		this.isVolatile = source.isVolatile;
		// The bytes are produced by spr1425.ltu from both workbooks instead of being assigned
		// directly.
		this.formulaBytes = spr1425.ltu(source.fqx(), this.fqx(), source.formulaBytes, 0, 0, 0);
		if (source.indexList == null)
		{
			this.indexList = null;
			return;
		}
		// The list is copied entry by entry, so later changes to one object's selection do not
		// reach the other.
		this.indexList = new System.Collections.ArrayList();
		foreach (ushort index in source.indexList)
		{
			this.indexList.Add(index);
		}
	}
}
