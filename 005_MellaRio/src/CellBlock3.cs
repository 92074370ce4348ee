/*
 * Holds one cell block: formula bytes, a name, a cached value, a target object that is either a
 * shape record or a properties object, and a flags byte. The query methods check for a visible
 * shape or ask the workbook's formula helper whether the bytes match a record type. ReadTables
 * reads table data from the shape bytes, then from a bound cell's shape, then from the block's own
 * bytes. The copy methods rebuild the bytes and shape for a destination workbook.
 */
using System;
using System.Collections;

internal partial class CellBlock3
{
	internal byte[] Data;
	internal string Name;
	internal object Value;
	/// <summary>
	/// Shape and Properties both read and write this one field, so setting either replaces the
	/// other, and each getter returns null when the stored object is of the other type.
	/// </summary>
	internal object Target;
	/// <summary>
	/// The low four bits hold Kind, value 16 is IsMarked and value 32 is IsPinned; the bits for 64
	/// and 128 are not touched here.
	/// </summary>
	internal byte Flags;

	internal ShapeRecord Shape
	{
		get
		{
			if (Target == null)
			{
				return null;
			}
			return Target as ShapeRecord;
		}
		set
		{
			Target = value;
		}
	}

	internal CellProperties Properties
	{
		get
		{
			if (Target == null)
			{
				return null;
			}
			return Target as CellProperties;
		}
		set
		{
			Target = value;
		}
	}

	internal byte Kind
	{
		get
		{
			return (byte)(Flags & 15);
		}
		set
		{
			Flags = (byte)(Flags & 240);
			// The value is ORed in unmasked, so only 0 to 15 leaves the marker bits as they were;
			// for example, 17 gives Kind 1 and also sets IsMarked.
			Flags = (byte)(Flags | value);
		}
	}

	internal bool IsMarked
	{
		get
		{
			return (Flags & 16) != 0;
		}
		set
		{
			Flags = (byte)(Flags & 239);
			if (value)
			{
				Flags = (byte)(Flags | 16);
			}
		}
	}

	internal bool IsPinned
	{
		get
		{
			return (Flags & 32) != 0;
		}
		set
		{
			Flags = (byte)(Flags & 223);
			if (value)
			{
				Flags = (byte)(Flags | 32);
			}
		}
	}

	internal CellBlock3()
	{
	}

	internal CellBlock3(string A_0, byte[] A_1, object A_2)
	{
		Name = A_0;
		Data = A_1;
		Value = A_2;
	}

	internal bool HasHiddenShape
	{
		get
		{
			if (Shape == null)
			{
				return false;
			}
			return Shape.IsHidden();
		}
	}

	internal bool HasVisibleShape
	{
		get
		{
			if (Shape == null)
			{
				return false;
			}
			return !Shape.IsHidden();
		}
	}

	internal bool IsSharedFormulaRecord(RecordTable3 A_0)
	{
		byte[] array = Data;
		if (array == null)
		{
			return false;
		}
		return A_0.Book().ten().MatchesFormulaRecord((byte)2, array);
	}

	internal bool HasActiveContent(RecordTable3 A_0)
	{
		if (Shape != null && !Shape.IsHidden())
		{
			return true;
		}
		// A pinned block without a visible shape counts as inactive whatever its bytes hold.
		if (IsPinned)
		{
			return false;
		}
		byte[] array = Data;
		if (array == null)
		{
			return false;
		}
		return A_0.Book().ten().MatchesFormulaRecord((byte)1, array);
	}

	internal bool ReadTables(RecordTable3 A_0, Workbook2 A_1, Hashtable A_2, Hashtable A_3)
	{
		// If the shape's read returns false, control falls through to the formula bytes.
		if (Shape != null && BinaryCodecHelper.ReadTableData(Shape.Data(), -1, -1, A_1, A_2, A_3))
		{
			return true;
		}
		if (Data == null)
		{
			return false;
		}
		// For a type 1 record, the position decoded from the bytes picks a cell, and that cell's
		// binding shape bytes are read in place of this block's own.
		if (A_1.ten().MatchesFormulaRecord((byte)1, Data))
		{
			int line = 0;
			int column = 0;
			A_1.ten().ReadFormulaPosition(Data, out line, out column);
			Cell4 cell = A_0.agqt(line, column);
			if (cell != null && cell.Binding() != null)
			{
				ShapeRecord expression = cell.Binding();
				byte[] array = expression.Data();
				return BinaryCodecHelper.ReadTableData(array, -1, -1, A_1, A_2, A_3);
			}
		}
		return BinaryCodecHelper.ReadTableData(Data, -1, -1, A_1, A_2, A_3);
	}

	internal void CopyFrom(CellBlock3 A_0, Workbook2 A_1, Workbook2 A_2, RenderState A_3)
	{
		Data = ArrayHelper.CloneFormulaTokens(A_1, A_2, A_0.Data, -1, 0, 0);
		if (A_0.Shape != null)
		{
			Shape = new ShapeRecord();
			Shape.CopyFrom(A_0.Shape, A_1, A_2);
			// When the render state carries a hashtable, it is read from the shape bytes if a
			// shape exists, otherwise from the data bytes.
			if (A_3.acan != null)
			{
				BinaryCodecHelper.ReadHashtable(Shape.Data(), -1, -1, A_3.acan, A_2);
			}
		}
		else if (A_3.acan != null)
		{
			BinaryCodecHelper.ReadHashtable(Data, -1, -1, A_3.acan, A_2);
		}
		Value = A_0.Value;
		IsPinned = A_0.IsPinned;
	}

	internal bool CopyFromCell(Cell4 A_0, CellBlock3 A_1, Cell4 A_2, RenderState A_3)
	{
		// This is true when both cells share a workbook, and only then may the catch fall back to
		// cloning.
		bool flag = A_0.OwnerSheet().Book() == A_2.OwnerSheet().Book();
		Value = A_0.GetDisplayValue();
		IsPinned = A_1.IsPinned;
		// When the source shape is hidden, tokens are cloned from the source cell's record bytes
		// and nothing is recompiled.
		if (A_1.Shape != null && A_1.Shape.IsHidden())
		{
			Data = ArrayHelper.CloneFormulaTokens(A_0.OwnerSheet().Book(), A_2.OwnerSheet().Book(), A_0.GetRecordBytes(), -1, 0, 0);
			if (A_0.Binding() != null)
			{
				Shape = new ShapeRecord();
				Shape.CopyFrom(A_0.Binding(), A_0.OwnerSheet().Book(), A_2.OwnerSheet().Book());
			}
			return true;
		}
		try
		{
			if (A_2.OwnerSheet() == A_0.OwnerSheet())
			{
				byte[] array = new byte[A_1.Data.Length];
				Array.Copy(A_1.Data, array, array.Length);
				Data = array;
			}
			else
			{
				Data = A_2.OwnerSheet().Book().ten().CompileFormulaBytes(A_2, A_0.DisplayText2().Trim(), (byte)0);
				Value = A_0.GetDisplayValue();
			}
		}
		catch
		{
			// Across workbooks, a failed compile returns false with Value and IsPinned already
			// overwritten.
			if (!flag)
			{
				return false;
			}
			Data = ArrayHelper.CloneFormulaTokens(A_0.OwnerSheet().Book(), A_2.OwnerSheet().Book(), A_0.GetRecordBytes(), -1, 0, 0);
			if (A_0.Binding() != null)
			{
				Shape = new ShapeRecord();
				Shape.CopyFrom(A_0.Binding(), A_0.OwnerSheet().Book(), A_2.OwnerSheet().Book());
			}
		}
		return true;
	}
}
