internal partial class DrawingShape
{
	/// <summary>
	/// Locked shapes report 0. Unless the mode is MoveAndSize and the tag is not default, the value
	/// is measured by ComputeRangeWidth from origin (0, 0) to the end coordinates; otherwise the
	/// anchor's left value is returned as stored.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal int ResolveLayout()
	{
		if (IsLocked())
		{
			return 0;
		}
		if (GetMode() != CellKind7.MoveAndSize || IsTagDefault())
		{
			return ComputeRangeWidth(0, 0, GetEndX(), GetEndY());
		}
		return Commands().GetAnchor().GetLeft();
	}

	/// <summary>
	/// Does nothing for locked or default-tag shapes. The current mode is saved and MoveAndSize is
	/// set before the anchor write, then the saved mode is put back, so the write happens under
	/// MoveAndSize whatever mode the shape was in.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	internal void ApplyOffset(int value)
	{
		if (IsLocked() || IsTagDefault())
		{
			return;
		}
		CellKind7 mode = GetMode();
		SetMode(CellKind7.MoveAndSize);
		Commands().GetAnchor().SetLeft(value);
		SetMode(mode);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetLayoutResult()
	{
		return ResolveLayout();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetOffset(int value)
	{
		ApplyOffset(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetExtent()
	{
		return ComputeFillColor();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLockLevel(int value)
	{
		ApplyFillColor(value);
	}

	/// <summary>
	/// For pictures, the current width is given as a percentage of the picture's own pixel width,
	/// so 150 px over a 100 px image gives 150. Every other shape reports 100.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public int GetScalePercent()
	{
		if (GetAlignment() == NodeKind.Picture)
		{
			PictureShape picture = (PictureShape)(object)this;
			return (int)(ComputeWidthPixels() * 100 / picture.LastItem().GetPixelWidth() + 0.5);
		}
		return 100;
	}

	/// <summary>
	/// Default-tag shapes scale the anchor's right value directly. Pictures scale from the image's
	/// pixel width, so the percent is relative to the image and not to the current size. Other
	/// shapes scale their current width: 201 px at 50 gives 100.5 + 0.5, which truncates to 101.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void ScaleBy(int percent)
	{
		if (IsTagDefault())
		{
			Commands().GetAnchor().SetRight((int)(Commands().GetAnchor().GetRight() * percent / 100f + 0.5));
			return;
		}
		if (GetAlignment() == NodeKind.Picture)
		{
			PictureShape picture = (PictureShape)(object)this;
			int scaledPicture = (int)(picture.LastItem().GetPixelWidth() * percent / 100f + 0.5);
			ApplyWidthPixels(scaledPicture);
			return;
		}
		int scaled = (int)(ComputeWidthPixels() * percent / 100f + 0.5);
		ApplyWidthPixels(scaled);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetScalePercentY()
	{
		if (GetAlignment() == NodeKind.Picture)
		{
			PictureShape picture = (PictureShape)(object)this;
			return (int)(ComputeHeightPixels() * 100 / picture.LastItem().GetPixelHeight() + 0.5);
		}
		return 100;
	}

	/// <summary>
	/// Non-positive percentages are rejected before anything is changed.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void ScaleHeightBy(int percent)
	{
		if (percent <= 0)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17));
		}
		// This branch uses integer arithmetic with no rounding, so a bottom of 99 at 50 percent
		// becomes 49.
		if (IsTagDefault())
		{
			Commands().GetAnchor().SetBottom(Commands().GetAnchor().GetBottom() * percent / 100);
			return;
		}
		if (GetAlignment() == NodeKind.Picture)
		{
			PictureShape picture = (PictureShape)(object)this;
			int scaledPicture = (int)(picture.LastItem().GetPixelHeight() * percent / 100f + 0.5);
			ApplyHeightPixels(scaledPicture);
			return;
		}
		int scaled = (int)(ComputeHeightPixels() * percent / 100f + 0.5);
		ApplyHeightPixels(scaled);
	}

	/// <summary>
	/// The anchor top is exposed only for locked or default-tag shapes; every other shape reads 0.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public int GetMinimum()
	{
		if (IsLocked() || IsTagDefault())
		{
			return Commands().GetAnchor().GetTop();
		}
		return 0;
	}

	/// <summary>
	/// Writes are ignored unless the shape is locked or default-tag, and values outside 0 to 4000
	/// throw.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetWidthChecked(int value)
	{
		if (!IsLocked() && !IsTagDefault())
		{
			return;
		}
		if (value < 0 || value > 4000)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 4));
		}
		// Outside MoveOnly only the top moves. In MoveOnly the height is kept: top 10, bottom 50,
		// set to 30 gives bottom 70.
		if (GetMode() != CellKind7.MoveOnly)
		{
			Commands().GetAnchor().SetTop(value);
			return;
		}
		int height = Commands().GetAnchor().GetBottom() - Commands().GetAnchor().GetTop();
		Commands().GetAnchor().SetTop(value);
		Commands().GetAnchor().SetBottom(value + height);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetSizeX()
	{
		if (IsLocked() || IsTagDefault())
		{
			return Commands().GetAnchor().GetLeft();
		}
		return 0;
	}

	/// <summary>
	/// Same rules as SetWidthChecked, applied to left and right: left 5, right 25, set to 40 in
	/// MoveOnly gives right 60.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetSizeX(int value)
	{
		if (!IsLocked() && !IsTagDefault())
		{
			return;
		}
		if (value < 0 || value > 4000)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 15));
		}
		if (GetMode() != CellKind7.MoveOnly)
		{
			Commands().GetAnchor().SetLeft(value);
			return;
		}
		int width = Commands().GetAnchor().GetRight() - Commands().GetAnchor().GetLeft();
		Commands().GetAnchor().SetLeft(value);
		Commands().GetAnchor().SetRight(width + value);
	}

	/// <summary>
	/// Default-tag shapes return the raw anchor right, and unlocked shapes return 0. Non-Relative
	/// modes return right minus left.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public int GetMaxWidth()
	{
		if (IsTagDefault())
		{
			return Commands().GetAnchor().GetRight();
		}
		if (!IsLocked())
		{
			return 0;
		}
		if (GetMode() != CellKind7.Relative)
		{
			return Commands().GetAnchor().GetRight() - Commands().GetAnchor().GetLeft();
		}
		// Relative mode rescales right against the root shape's pixel width onto a 0 to 4000
		// scale, capped at 4000: right 300 over a root width of 1200 gives 1000.
		WorkbookContext2 workbook = (WorkbookContext2)Owner().GetWorkbook();
		int width = (int)(Commands().GetAnchor().GetRight() * 4000f / workbook.GetRootShape().ComputeWidthPixels() + 0.5);
		if (width > 4000)
		{
			return 4000;
		}
		return width;
	}

	/// <summary>
	/// This is the inverse of GetMaxWidth. A default-tag shape has right set first and then still
	/// goes through the lock checks, so a locked one gets right written again below.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetMaxWidth(int value)
	{
		if (value < 0 || value > 4000)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2));
		}
		if (IsTagDefault())
		{
			Commands().GetAnchor().SetRight(value);
		}
		if (!IsLocked())
		{
			return;
		}
		if (GetMode() != CellKind7.Relative)
		{
			Commands().GetAnchor().SetRight(value + Commands().GetAnchor().GetLeft());
			return;
		}
		// In Relative mode, 1000 with a root width of 1200 gives 1000 × 1200 / 4000 = 300.
		WorkbookContext2 workbook = (WorkbookContext2)Owner().GetWorkbook();
		Commands().GetAnchor().SetRight((int)(value * workbook.GetRootShape().ComputeWidthPixels() / 4000f + 0.5));
	}

	/// <summary>
	/// Mirrors GetMaxWidth with bottom, top and the root shape's height.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public int GetMaxHeight()
	{
		if (IsTagDefault())
		{
			return Commands().GetAnchor().GetBottom();
		}
		if (!IsLocked())
		{
			return 0;
		}
		if (GetMode() != CellKind7.Relative)
		{
			return Commands().GetAnchor().GetBottom() - Commands().GetAnchor().GetTop();
		}
		WorkbookContext2 workbook = (WorkbookContext2)Owner().GetWorkbook();
		int height = (int)(Commands().GetAnchor().GetBottom() * 4000f / workbook.GetRootShape().ComputeHeightPixels() + 0.5);
		if (height > 4000)
		{
			return 4000;
		}
		return height;
	}

	/// <summary>
	/// Mirrors SetMaxWidth with bottom and top, scaled by the root shape's pixel height in Relative
	/// mode.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public void SetMaxHeight(int value)
	{
		if (value < 0 || value > 4000)
		{
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 2));
		}
		if (IsTagDefault())
		{
			Commands().GetAnchor().SetBottom(value);
		}
		if (!IsLocked())
		{
			return;
		}
		if (GetMode() != CellKind7.Relative)
		{
			Commands().GetAnchor().SetBottom(value + Commands().GetAnchor().GetTop());
			return;
		}
		WorkbookContext2 workbook = (WorkbookContext2)Owner().GetWorkbook();
		int height = (int)(value * workbook.GetRootShape().ComputeHeightPixels() / 4000f + 0.5);
		Commands().GetAnchor().SetBottom(height);
	}

	/// <summary>
	/// Host is exposed only for default-tag shapes; all others get null.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public Folder2 GetHost()
	{
		if (IsTagDefault())
		{
			return (Folder2)Host;
		}
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public FormatCode GetOwner()
	{
		return GetStyle();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsLocked2()
	{
		return GetLockState().IsLocked();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLocked(bool value)
	{
		GetLockState().SetLocked(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsHidden()
	{
		return GetVisibility().IsHidden();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetHidden(bool value)
	{
		GetVisibility().SetHidden(value);
	}

	/// <summary>
	/// The printed, protected and edit flags are kept on the command flags object, separate from
	/// the lock and visibility states above.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public bool IsPrinted()
	{
		return Commands().GetFlags().IsPrinted();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetProtected(bool value)
	{
		Commands().GetFlags().SetProtected(value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsProtected()
	{
		return Commands().GetFlags().IsProtected();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetAllowEdit(bool value)
	{
		Commands().GetFlags().SetAllowEdit(value);
	}

	/// <summary>
	/// Walks forward from cell index plus a fractional offset by length pixels and returns the end
	/// as {index, offset}. Offsets are fractions of UnitScale.Denominator. A zero length returns
	/// the start unchanged.
	/// </summary>
	internal int[] ComputeSpan(int index, int offset, int length)
	{
		int[] result = new int[2];
		if (length == 0)
		{
			result[0] = index;
			result[1] = offset;
			return result;
		}
		int width = 0;
		RecordTable3 table = Metrics().GetTable();
		// A start inside a cell first uses up that cell's remaining pixels. If the length fits
		// there, the end stays in the same cell with the offset advanced in proportion.
		if (offset != 0)
		{
			width = table.GetColumnPixelWidth(index);
			int remaining = (int)(width - width * offset / UnitScale.Denominator + 0.5);
			if (length <= remaining)
			{
				result[0] = index;
				result[1] = (int)(length * UnitScale.Denominator / width + offset + 0.5);
				return result;
			}
			index++;
			length -= remaining;
		}
		// The default cell size is a point width converted to pixels at DPI / 72.
		int defaultWidth = (int)(table.PointWidth() * Options().GetDpi() / 72d + 0.5);
		int position = 0;
		// With no custom entries, whole default cells are skipped at once, leaving length zero or
		// negative. For example, length 50 with default 20 gives count 3, index advanced by 2 and
		// length -10.
		if (table.GetCustomRows().Count == 0)
		{
			int count = (int)System.Math.Ceiling((double)length / (double)defaultWidth);
			index += count - 1;
			length -= defaultWidth * count;
			width = defaultWidth;
		}
		else
		{
			table.GetCustomRows().Find(index, out position);
			if (position >= table.GetCustomRows().Count)
			{
				int count = (int)System.Math.Ceiling((double)length / (double)defaultWidth);
				index += count - 1;
				length -= defaultWidth * count;
				width = defaultWidth;
			}
			else
			{
				CellRow row = table.GetCustomRows().GetAt(position);
				// Steps one cell at a time, using the custom size when the index matches the
				// current custom entry and the default size otherwise. It stops when the length
				// runs out or the index passes 1048575.
				while (index <= 1048575)
				{
					if (row.Index != index)
					{
						width = defaultWidth;
						length -= width;
						if (length <= 0)
						{
							break;
						}
						index++;
						continue;
					}
					width = (int)(row.GetSize() * Options().GetDpi() / 72d + 0.5);
					length -= width;
					if (length <= 0)
					{
						break;
					}
					position++;
					// Once the custom entries run out, the rest is covered in default-size jumps.
					// Here index advances by the full count because the current cell has already
					// been consumed.
					if (position >= table.GetCustomRows().Count)
					{
						int count = (int)System.Math.Ceiling((double)length / (double)defaultWidth);
						index += count;
						length -= defaultWidth * count;
						width = defaultWidth;
						break;
					}
					row = table.GetCustomRows().GetAt(position);
					index++;
				}
			}
		}
		// Length left over, or an exact finish at index 1048575, clamps the result to index
		// 1048575 with a full offset.
		if (length > 0 || (length == 0 && index == 1048575))
		{
			result[0] = 1048575;
			result[1] = (int)UnitScale.Denominator;
			return result;
		}
		// A negative length means the end falls inside the last cell, and length + width is the
		// pixels used in it. With width 20 and length -10 that is 10 px, giving half of
		// Denominator.
		if (length != 0)
		{
			result[0] = index;
			result[1] = (int)((length + width) * UnitScale.Denominator / width + 0.5);
			return result;
		}
		// An exact fit ends at the start of the next cell, and the offset stays 0 from the array's
		// initial value.
		result[0] = index + 1;
		return result;
	}

	/// <summary>
	/// Returns the pixel distance between two {index, offset} positions, with each offset clamped
	/// to Denominator. Within one cell it is the offset difference times the cell width; an end
	/// before the start gives 0.
	/// </summary>
	internal int MeasureRange(int startIndex, int startOffset, int endIndex, int endOffset)
	{
		int total = 0;
		int width = 0;
		RecordTable3 table = Metrics().GetTable();
		if (startOffset >= UnitScale.Denominator)
		{
			startOffset = (int)UnitScale.Denominator;
		}
		if (endOffset >= UnitScale.Denominator)
		{
			endOffset = (int)UnitScale.Denominator;
		}
		if (endIndex == startIndex)
		{
			width = table.GetColumnPixelWidth(startIndex);
			return (int)((endOffset - startOffset) * width / UnitScale.Denominator + 0.5);
		}
		if (endIndex < startIndex)
		{
			return 0;
		}
		width = table.GetColumnPixelWidth(startIndex);
		// Takes the part of the first cell that lies after startOffset.
		total += width - (int)(startOffset * width / UnitScale.Denominator + 0.5);
		int first = startIndex;
		startIndex++;
		int position = 0;
		int customCount = 0;
		table.GetCustomRows().Find(startIndex, out position);
		// Adds the pixel sizes of custom entries lying strictly between the first and last cells,
		// counting them so they are not also charged at the default size.
		while (position < table.GetCustomRows().Count)
		{
			CellRow row = table.GetCustomRows().GetAt(position);
			if (row.Index >= startIndex)
			{
				if (row.Index >= endIndex)
				{
					break;
				}
				customCount++;
				total += (int)(row.GetSize() * Options().GetDpi() / 72d + 0.5);
			}
			position++;
		}
		// The remaining cells in between are charged at the default size, but only when the table
		// does not report a custom width.
		int defaultCount = endIndex - first - 1 - customCount;
		if (defaultCount > 0 && !table.HasCustomWidth())
		{
			total += defaultCount * (int)(table.PointWidth() * Options().GetDpi() / 72d + 0.5);
		}
		// Adds the part of the end cell that lies before endOffset.
		width = table.GetColumnPixelWidth(endIndex);
		total += (int)(endOffset * width / UnitScale.Denominator + 0.5);
		return total;
	}
}
