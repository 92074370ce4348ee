/*
 * Keeps a cell's position and its attached formula block in step when columns or rows are inserted
 * or deleted, and classifies the cell's stored value. Write, Shift, Seek, Advance and Retreat
 * first move Column or columnIndex when the cell lies in the affected range, then hand the old and
 * new position to WriteSegment or BinaryCodecHelper, which rewrite the block's agbc data and, if
 * present, the agbh() part. Each of these paths clears block.agbd once the block is rewritten. The
 * classifiers read AttachedTag, which holds either a plain value or a CellBlock3 whose agbe field
 * holds the value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using RelationTable = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator;

internal partial class Cell4
{
	internal void Write(int position, int count, Worksheet2 sheet, bool update)
	{
		int oldColumn;
		int newColumn;
		CellBlock3 block;
		// The column is captured before the shift so the helpers get both positions; for example,
		// with position 3, count 2 and Column 5, oldColumn is 5 and newColumn is 7, while a cell
		// at column 2 keeps 2 for both.
		oldColumn = Column;
		if (update && Column >= position)
		{
			Column += count;
		}
		newColumn = Column;
		if (HasCellValue())
		{
			block = (CellBlock3)AttachedTag;
			block.agbd = null;
			if (block.agbh() != null)
			{
				block.agbh().aefb(sheet, update, oldColumn, newColumn, count, position);
			}
			BinaryCodecHelper.WriteSessionData(sheet, update, position, count, oldColumn, newColumn, -1, -1, block.agbc);
		}
	}

	internal void Shift(CellBounds bounds, int count, Worksheet2 sheet, bool update)
	{
		int oldColumn = Column;
		short oldRow = columnIndex;
		// The cell moves only if columnIndex lies between bounds.aees and bounds.Bottom and Column
		// is at or right of bounds.Left.
		if (columnIndex >= bounds.aees && columnIndex <= bounds.Bottom && Column >= bounds.Left)
		{
			Column += count;
		}
		this.WriteSegment(ItemKind.InsertColumns, bounds, count, sheet, update, oldColumn, oldRow);
	}

	internal int Seek(CellBounds bounds, int count, Worksheet2 sheet, bool update)
	{
		int result = 0;
		int oldColumn = Column;
		short oldRow = columnIndex;
		if (columnIndex >= bounds.aees && columnIndex <= bounds.Bottom && Column >= bounds.Left)
		{
			// A cell whose Column falls between bounds.Left and bounds.aeer is inside the deleted
			// span, so the method returns 2 without moving it or calling WriteSegment; a cell
			// right of the span moves left by count and returns 1; any other cell returns 0.
			if (Column <= bounds.aeer)
			{
				return 2;
			}
			Column -= count;
			result = 1;
		}
		this.WriteSegment(ItemKind.DeleteColumns, bounds, count, sheet, update, oldColumn, oldRow);
		return result;
	}

	internal void Advance(CellBounds bounds, int count, Worksheet2 sheet, bool update)
	{
		if (Column >= bounds.Left && Column <= bounds.aeer && columnIndex >= bounds.aees)
		{
			columnIndex = (short)(columnIndex + count);
		}
		// The values passed as old are read after the shift, and the InsertRows branch of
		// WriteSegment does not read them.
		this.WriteSegment(ItemKind.InsertRows, bounds, count, sheet, update, Column, columnIndex);
	}

	internal bool Retreat(CellBounds bounds, int count, Worksheet2 sheet, bool update)
	{
		if (Column >= bounds.Left && Column <= bounds.aeer)
		{
			// Rows below bounds.Bottom move up by count; a row between bounds.aees and
			// bounds.Bottom is inside the deleted span, so the method returns true and skips
			// WriteSegment.
			if (columnIndex > bounds.Bottom)
			{
				columnIndex = (short)(columnIndex - count);
			}
			else if (columnIndex >= bounds.aees)
			{
				return true;
			}
		}
		this.WriteSegment(ItemKind.DeleteRows, bounds, count, sheet, update, Column, columnIndex);
		return false;
	}

	/// <summary>
	/// Does nothing unless AttachedTag is a CellBlock3; each kind runs its own BinaryCodecHelper
	/// routine on block.agbc and then clears block.agbd.
	/// </summary>
	internal void WriteSegment(ItemKind kind, CellBounds bounds, int count, Worksheet2 sheet, bool update, int oldColumn, int oldRow)
	{
		CellBlock3 block;
		switch (kind)
		{
		case ItemKind.InsertColumns:
			if (HasCellValue())
			{
				block = (CellBlock3)AttachedTag;
				BinaryCodecHelper.WritePacketData(bounds, count, sheet, update, block.agbc, -1, -1);
				block.agbd = null;
				if (block.agbh() != null)
				{
					block.agbh().aefb(sheet, update, bounds, count, ItemKind.InsertColumns, oldColumn, oldRow, Column, columnIndex);
				}
			}
			break;
		case ItemKind.DeleteRows:
			if (HasCellValue())
			{
				block = (CellBlock3)AttachedTag;
				BinaryCodecHelper.WritePacketSimple(bounds, count, sheet, update, block.agbc, -1, -1);
				block.agbd = null;
			}
			break;
		case ItemKind.InsertRows:
			if (HasCellValue())
			{
				block = (CellBlock3)AttachedTag;
				// InsertRows rewrites agbh().aefe() with the same call instead of notifying
				// agbh(), and DeleteRows does not touch agbh() at all.
				BinaryCodecHelper.WritePacketFull(bounds, count, sheet, update, block.agbc, -1, -1, 0, 0, 0, 0);
				block.agbd = null;
				if (block.agbh() != null)
				{
					BinaryCodecHelper.WritePacketFull(bounds, count, sheet, update, block.agbh().aefe(), -1, -1, 0, 0, 0, 0);
				}
			}
			break;
		case ItemKind.DeleteColumns:
			if (HasCellValue())
			{
				block = (CellBlock3)AttachedTag;
				BinaryCodecHelper.WritePacketRef(bounds, count, sheet, update, block.agbc, -1, -1);
				block.agbd = null;
				if (block.agbh() != null)
				{
					block.agbh().aefb(sheet, update, bounds, count, ItemKind.DeleteColumns, oldColumn, oldRow, Column, columnIndex);
				}
			}
			break;
		}
	}

	[SpecialName]
	public bool HasCellValue()
	{
		if (AttachedTag != null)
		{
			return AttachedTag is CellBlock3;
		}
		return false;
	}

	internal bool IsEqualTo(Cell4 other)
	{
		if (other != null)
		{
			// With a non-null argument the check is delegated to that other cell with null, so the
			// result describes the other cell, not this one.
			return other.IsEqualTo(null);
		}
		if (AttachedTag == null || !(AttachedTag is CellBlock3))
		{
			return false;
		}
		CellBlock3 block = (CellBlock3)AttachedTag;
		// When agbh() exists its aefe() data is tested and agbc is not consulted.
		if (block.agbh() != null)
		{
			return BinaryCodecHelper.IsMarked(Book.Book(), block.agbh().aefe(), -1);
		}
		if (block.agbc == null)
		{
			return false;
		}
		return BinaryCodecHelper.IsMarked(Book.Book(), block.agbc, -1);
	}

	[SpecialName]
	internal CellBlock3 GetCell()
	{
		if (AttachedTag is CellBlock3)
		{
			return (CellBlock3)AttachedTag;
		}
		return null;
	}

	/// <summary>
	/// Unwraps a CellBlock3 to its agbe value, so a block with a value reports that value's kind
	/// and a block with a null value reports Blank.
	/// </summary>
	internal CellKind6 ClassifyValue()
	{
		object obj = AttachedTag;
		TypeCode typeCode;
		if (obj == null)
		{
			return CellKind6.Blank;
		}
		if (obj is CellBlock3)
		{
			obj = ((CellBlock3)AttachedTag).agbe;
			if (obj == null)
			{
				return CellKind6.Blank;
			}
		}
		typeCode = Type.GetTypeCode(obj.GetType());
		switch (typeCode)
		{
		case TypeCode.Boolean:
			return CellKind6.Boolean;
		case TypeCode.Int32:
		case TypeCode.Double:
			return CellKind6.Number;
		case TypeCode.DateTime:
			return CellKind6.DateTime;
		case TypeCode.String:
			// Strings accepted by CodeConverter.IsKnownKey report Error, and the same test drives
			// HasStringValue.
			if (CodeConverter.IsKnownKey((string)obj))
			{
				return CellKind6.Error;
			}
			return CellKind6.Text;
		// A CellReference3 reaches this default branch and counts as Text.
		default:
			if (obj is CellReference3)
			{
				return CellKind6.Text;
			}
			return CellKind6.Other;
		}
	}

	/// <summary>
	/// Matches ClassifyValue except that Int32 and Double values report DateTime when
	/// ResolveRoot().apds() is true.
	/// </summary>
	[SpecialName]
	public CellKind6 GetKind()
	{
		object obj = AttachedTag;
		TypeCode typeCode;
		if (obj == null)
		{
			return CellKind6.Blank;
		}
		if (obj is CellBlock3)
		{
			obj = ((CellBlock3)AttachedTag).agbe;
			if (obj == null)
			{
				return CellKind6.Blank;
			}
		}
		typeCode = Type.GetTypeCode(obj.GetType());
		switch (typeCode)
		{
		case TypeCode.Boolean:
			return CellKind6.Boolean;
		case TypeCode.Int32:
		case TypeCode.Double:
			if (ResolveRoot().apds())
			{
				return CellKind6.DateTime;
			}
			return CellKind6.Number;
		case TypeCode.DateTime:
			return CellKind6.DateTime;
		case TypeCode.String:
			if (CodeConverter.IsKnownKey((string)obj))
			{
				return CellKind6.Error;
			}
			return CellKind6.Text;
		default:
			if (obj is CellReference3)
			{
				return CellKind6.Text;
			}
			return CellKind6.Other;
		}
	}

	/// <summary>
	/// Unlike ClassifyValue, this reads AttachedTag without unwrapping a CellBlock3, so a block
	/// yields Formula with number left at 0.
	/// </summary>
	internal ParsedNumberKind TryGetNumber(out double number)
	{
		int intValue;
		TypeCode typeCode;
		string text;
		int value;
		number = 0.0;
		if (AttachedTag == null)
		{
			return ParsedNumberKind.Blank;
		}
		typeCode = Type.GetTypeCode(AttachedTag.GetType());
		switch (typeCode)
		{
		case TypeCode.Boolean:
			number = ((bool)AttachedTag) ? 1.0 : 0.0;
			return ParsedNumberKind.Boolean;
		case TypeCode.Int32:
			intValue = (int)AttachedTag;
			number = intValue;
			// number always receives the value; the kind only tells whether it fits the packed
			// form, so an int outside the packed range returns Number.
			if (PackedNumberCodec.IsInPackedIntRange(intValue))
			{
				return ParsedNumberKind.Integer;
			}
			return ParsedNumberKind.Number;
		case TypeCode.Double:
			number = (double)AttachedTag;
			if (PackedNumberCodec.CanPackDouble(number))
			{
				return ParsedNumberKind.Integer;
			}
			return ParsedNumberKind.Number;
		case TypeCode.DateTime:
			number = DateConverter.avgo((DateTime)AttachedTag, Book.Book().tdi().afok().zqz());
			if (PackedNumberCodec.CanPackDouble(number))
			{
				return ParsedNumberKind.Integer;
			}
			return ParsedNumberKind.Number;
		case TypeCode.String:
			text = (string)AttachedTag;
			if (text != null)
			{
				// The seven-entry lookup is built on first use and kept in the static
				// LookupTables.bcgk for later calls.
				if (LookupTables.bcgk == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
					dictionary.Add(RelationTable.b("", 0), 0);
					dictionary.Add(RelationTable.b("", 0), 1);
					dictionary.Add(RelationTable.b("", 0), 2);
					dictionary.Add(RelationTable.b("", 0), 3);
					dictionary.Add(RelationTable.b("", 0), 4);
					dictionary.Add(RelationTable.b("", 0), 5);
					dictionary.Add(RelationTable.b("", 0), 6);
					LookupTables.bcgk = dictionary;
				}
				if (LookupTables.bcgk.TryGetValue(text, out value))
				{
					// Each matched key gives a fixed number together with Error.
					switch (value)
					{
					case 0:
						number = 7.0;
						return ParsedNumberKind.Error;
					case 1:
						number = 42.0;
						return ParsedNumberKind.Error;
					case 2:
						number = 29.0;
						return ParsedNumberKind.Error;
					case 3:
						number = 0.0;
						return ParsedNumberKind.Error;
					case 4:
						number = 36.0;
						return ParsedNumberKind.Error;
					case 5:
						number = 23.0;
						return ParsedNumberKind.Error;
					case 6:
						number = 15.0;
						return ParsedNumberKind.Error;
					}
				}
			}
			// Any string not in the table gives -1 and Text.
			number = -1.0;
			return ParsedNumberKind.Text;
		}
		// Object values leave the switch and are tested here: a CellReference3 yields its akel as
		// number with Text, a CellBlock3 yields Formula, and any other type Blank.
		if (AttachedTag is CellReference3)
		{
			number = ((CellReference3)AttachedTag).akel;
			return ParsedNumberKind.Text;
		}
		if (AttachedTag is CellBlock3)
		{
			return ParsedNumberKind.Formula;
		}
		return ParsedNumberKind.Blank;
	}

	/// <summary>
	/// Reads AttachedTag directly: a CellBlock3 is Formula, an unknown object type is Blank, and
	/// Int32 stays Integer, separate from Double's Number, unless ResolveRoot().apds() makes either
	/// DateTime.
	/// </summary>
	[SpecialName]
	internal CellKind5 GetTypeTag()
	{
		if (AttachedTag == null)
		{
			return CellKind5.Blank;
		}
		TypeCode typeCode = Type.GetTypeCode(AttachedTag.GetType());
		switch (typeCode)
		{
		case TypeCode.Boolean:
			return CellKind5.Boolean;
		case TypeCode.Int32:
			if (ResolveRoot().apds())
			{
				return CellKind5.DateTime;
			}
			return CellKind5.Integer;
		case TypeCode.Double:
			if (ResolveRoot().apds())
			{
				return CellKind5.DateTime;
			}
			return CellKind5.Number;
		case TypeCode.DateTime:
			return CellKind5.DateTime;
		case TypeCode.String:
			if (CodeConverter.IsKnownKey((string)AttachedTag))
			{
				return CellKind5.Error;
			}
			return CellKind5.Text;
		default:
			if (AttachedTag is CellReference3)
			{
				return CellKind5.Text;
			}
			if (AttachedTag is CellBlock3)
			{
				return CellKind5.Formula;
			}
			return CellKind5.Blank;
		}
	}

	[SpecialName]
	internal int AsInt()
	{
		if (AttachedTag is CellReference3)
		{
			return ((CellReference3)AttachedTag).akel;
		}
		return -1;
	}

	[SpecialName]
	public string FormatPosition()
	{
		return DateConverter.avgo(Column, columnIndex);
	}

	/// <summary>
	/// True only when a CellBlock3 holds a string value that CodeConverter.IsKnownKey accepts;
	/// plain string values not wrapped in a block return false.
	/// </summary>
	[SpecialName]
	public bool HasStringValue()
	{
		object obj;
		if (HasCellValue())
		{
			obj = ((CellBlock3)AttachedTag).agbe;
		}
		else
		{
			return false;
		}
		if (obj == null)
		{
			return false;
		}
		if (!(obj is string))
		{
			return false;
		}
		return CodeConverter.IsKnownKey((string)obj);
	}
}
