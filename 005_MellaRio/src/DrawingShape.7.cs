internal partial class DrawingShape
{
	/// <summary>
	/// The default passed to GetFlag is true only for Picture and Merged kinds, so when bit 7 of
	/// property 127 is not set those shapes read as visible and all other kinds as hidden.
	/// </summary>
	public bool Visible
	{
		get
		{
			bool defaultValue = false;
			NodeKind kind = GetAlignment();
			if (kind == NodeKind.Picture || kind == NodeKind.Merged)
			{
				defaultValue = true;
			}
			return Commands.Properties().GetFlag((ushort)127, 7, defaultValue);
		}
		set
		{
			Commands.Properties().SetFlag((ushort)127, 7, value);
		}
	}

	/// <summary>
	/// The int cast truncates toward zero, so 45.9 degrees reads as 45. Setting widens the int back
	/// to double and runs the full Rotation setter.
	/// </summary>
	public int RoundedRotation
	{
		get
		{
			return (int)Rotation;
		}
		set
		{
			Rotation = value;
		}
	}

	public double Rotation
	{
		get
		{
			// Rotation is kept as a single-precision property with 0 as its default, so a value
			// set as 0.1 comes back as the float nearest to it, not exactly 0.1.
			double rotation = Commands.Properties().GetSingle((ushort)4, 0f);
			return rotation;
		}
		set
		{
			double current = Rotation;
			// An equal value returns early, so the offsets are not rewritten and the property is
			// not stored again.
			if (current == value)
			{
				return;
			}
			// When the host is not a default shape, the offsets are recomputed. The mode is forced
			// to Absolute, the box is reset to the unrotated offsets for the old angle, and then
			// it is replaced by the rotated offsets for the new angle. The captured mode is
			// restored last, so both conversions happen in absolute coordinates.
			if (!IsTagDefault)
			{
				CellKind7 mode = GetMode();
				SetMode(CellKind7.Absolute);
				int[] offsets = GetUnrotatedOffsets(current);
				CommandBuffer.Placement().SetLeftOffset(offsets[0]);
				CommandBuffer.Placement().SetTopOffset(offsets[1]);
				CommandBuffer.Placement().SetRightOffset(offsets[2]);
				CommandBuffer.Placement().SetBottomOffset(offsets[3]);
				int[] rotated = GetRotatedOffsets(value);
				CommandBuffer.Placement().SetLeftOffset(rotated[0]);
				CommandBuffer.Placement().SetTopOffset(rotated[1]);
				CommandBuffer.Placement().SetRightOffset(rotated[2]);
				CommandBuffer.Placement().SetBottomOffset(rotated[3]);
				SetMode(mode);
			}
			// This line stores the angle for every shape, including default-hosted shapes whose
			// offsets were left unchanged.
			StoreRotation(value);
		}
	}

	internal void StoreRotation(double rotation)
	{
		Commands.Properties().SetSingle((ushort)4, (float)rotation);
	}

	/// <summary>
	/// A new single-range collection holds the address at 0,0 with size 1,1. Its range at index 0
	/// is stored as a reference property, and bit 3 of property 959 is set. The return value is
	/// GetRange(0), read a second time.
	/// </summary>
	internal CellAddress2 AddHyperlink(string address)
	{
		RangeCollection ranges = new RangeCollection(null);
		ranges.AddOrFindRange(0, 0, 1, 1, address);
		Commands.Properties().SetValue((ushort)50050, PropertyKind.Reference, (object)ranges.GetRange(0));
		Commands.Properties().SetFlag((ushort)959, 3, true);
		return ranges.GetRange(0);
	}

	/// <summary>
	/// RemoveHyperlink reverses AddHyperlink: it removes the same reference property and clears the
	/// same flag bit. Both must change together.
	/// </summary>
	public void RemoveHyperlink()
	{
		Commands.Properties().Remove((ushort)50050);
		Commands.Properties().SetFlag((ushort)959, 3, false);
	}

	internal CellAddress2 Hyperlink
	{
		get
		{
			return Commands.Properties().GetHyperlink();
		}
	}

	/// <summary>
	/// Tag is only another name for Host. IsTagDefault checks it when it holds a DrawingShape.
	/// </summary>
	internal object Tag
	{
		get
		{
			return Host;
		}
		set
		{
			Host = value;
		}
	}

	/// <summary>
	/// The anchor is rebuilt field by field in a new LinkInfo, and Helper and undoStack are also
	/// rebuilt as new objects. When source has no anchor, changeList, Helper or undoStack, this
	/// shape keeps its own. When source has no Handler, this shape's Handler is cleared.
	/// </summary>
	internal void CopyFrom(DrawingShape source, RenderState state)
	{
		if (source.Anchor != null)
		{
			Anchor = new LinkInfo();
			Anchor.Address = source.Anchor.Address;
			Anchor.SubAddress = source.Anchor.SubAddress;
			Anchor.Description = source.Anchor.Description;
		}
		Data = ArrayHelper.CopyData(source.Options, Options, source.Data, 0, 0, 0);
		Commands.CopyFrom(source.Commands);
		if (source.changeList != null)
		{
			GetChangeList().CopyFrom(source.changeList);
		}
		if (source.Handler == null)
		{
			Handler = null;
		}
		else
		{
			Handler.CopyFrom(source.Handler);
		}
		SetLocked(source.GetLocked());
		Dirty = source.Dirty;
		sourceReference = source.sourceReference;
		Dirty = source.Dirty;
		if (source.Helper != null)
		{
			Helper = new AttributeInfo(this);
			Helper.CopyFrom(source.Helper);
		}
		if (source.undoStack != null)
		{
			undoStack = new ColumnFormat2(GetStyle());
			undoStack.CopyFrom(source.undoStack);
		}
		// A missing source item list ends the copy, so this check must stay after every other
		// step. Each item is appended as a new NamedValue2 copy after whatever GetItems already
		// holds.
		if (source.items == null || source.items.ItemList == null)
		{
			return;
		}
		foreach (NamedValue2 item in source.items.ItemList)
		{
			NamedValue2 copy = new NamedValue2();
			copy.CopyFrom(item);
			GetItems().Items().Add((object)copy);
		}
	}

	/// <summary>
	/// All four edges are anchored to cells with zero offsets. When the captured mode was not
	/// TwoCell, the placement is switched to TwoCell and then SetMode is called with the captured
	/// mode.
	/// </summary>
	public void SetPlacement(int topRow, int leftColumn, int bottomRow, int rightColumn)
	{
		CellKind7 mode = GetMode();
		Commands.Placement().SetLeftColumn(leftColumn);
		Commands.Placement().SetLeftOffset(0);
		Commands.Placement().SetTopRow(topRow);
		Commands.Placement().SetTopOffset(0);
		Commands.Placement().SetRightColumn(rightColumn);
		Commands.Placement().SetRightOffset(0);
		Commands.Placement().SetBottomRow(bottomRow);
		Commands.Placement().SetBottomOffset(0);
		if (mode != CellKind7.TwoCell)
		{
			Commands.Placement().SetPlacementMode(CellKind7.TwoCell);
			SetMode(mode);
		}
	}

	/// <summary>
	/// Offsets are converted to row and column units relative to the size of the target row or
	/// column, rounded to the nearest unit. Example: rowOffset 10 in a row of height 20 gives 10 *
	/// RowUnits / 20 + 0.5, which is half of RowUnits. A zero offset skips the size lookup
	/// entirely.
	/// </summary>
	internal void SetScaledPlacement(int row, int rowOffset, int column, int columnOffset)
	{
		CellKind7 mode = GetMode();
		SetMode(CellKind7.OneCell);
		int size = 0;
		if (rowOffset == 0)
		{
			Commands.Placement().SetTopRow(row);
			Commands.Placement().SetTopOffset(0);
		}
		else
		{
			size = Metrics.GetDimensions().GetRowHeight(row);
			rowOffset = (int)(rowOffset * UnitScale.RowUnits / size + 0.5);
			Commands.Placement().SetTopRow(row);
			Commands.Placement().SetTopOffset(rowOffset);
		}
		if (columnOffset == 0)
		{
			Commands.Placement().SetLeftColumn(column);
			Commands.Placement().SetLeftOffset(0);
		}
		else
		{
			size = Metrics.GetDimensions().GetColumnWidth(column);
			columnOffset = (int)(columnOffset * UnitScale.ColumnUnits / size + 0.5);
			Commands.Placement().SetLeftColumn(column);
			Commands.Placement().SetLeftOffset(columnOffset);
		}
		SetMode(mode);
	}

	/// <summary>
	/// Right and bottom are left + width and top + height, capped at 4000. For example, left 3500
	/// with width 800 gives 4300, which is written as 4000. Left and top are written uncapped.
	/// </summary>
	internal void SetClampedBounds(int left, int top, int width, int height)
	{
		CellKind7 mode = GetMode();
		Commands.Placement().SetLeftOffset(left);
		Commands.Placement().SetTopOffset(top);
		Commands.Placement().SetRightOffset((width + left >= 4000) ? 4000 : (width + left));
		Commands.Placement().SetBottomOffset((height + top >= 4000) ? 4000 : (height + top));
		if (mode != CellKind7.TwoCell)
		{
			Commands.Placement().SetPlacementMode(CellKind7.TwoCell);
			SetMode(mode);
		}
	}

	/// <summary>
	/// This method switches to Absolute and leaves it set. The values are written as given, with no
	/// scaling and no clamping.
	/// </summary>
	internal void SetRawBounds(int left, int top, int right, int bottom)
	{
		Commands.Placement().SetPlacementMode(CellKind7.Absolute);
		Commands.Placement().SetTopOffset(top);
		Commands.Placement().SetLeftOffset(left);
		Commands.Placement().SetRightOffset(right);
		Commands.Placement().SetBottomOffset(bottom);
	}

	/// <summary>
	/// The offsets are always read in TwoCell mode. The method switches to TwoCell only when needed
	/// and restores the captured mode afterwards.
	/// </summary>
	internal void GetBounds(out int left, out int top, out int right, out int bottom)
	{
		CellKind7 mode = GetMode();
		if (mode != CellKind7.TwoCell)
		{
			SetMode(CellKind7.TwoCell);
		}
		left = Commands.Placement().GetLeftOffset();
		top = Commands.Placement().GetTopOffset();
		right = Commands.Placement().GetRightOffset();
		bottom = Commands.Placement().GetBottomOffset();
		if (mode != CellKind7.TwoCell)
		{
			SetMode(mode);
		}
	}

	/// <summary>
	/// Width and height go straight into the right and bottom offsets without scaling, and the
	/// placement is written in OneCell form.
	/// </summary>
	internal void SetFullPlacement(int topRow, int topOffset, int leftColumn, int leftOffset, int height, int width)
	{
		CellKind7 mode = GetMode();
		Commands.Placement().SetRightOffset(width);
		Commands.Placement().SetBottomOffset(height);
		Commands.Placement().SetLeftColumn(leftColumn);
		Commands.Placement().SetLeftOffset(leftOffset);
		Commands.Placement().SetTopRow(topRow);
		Commands.Placement().SetTopOffset(topOffset);
		if (mode != CellKind7.OneCell)
		{
			Commands.Placement().SetPlacementMode(CellKind7.OneCell);
			SetMode(mode);
		}
	}

	/// <summary>
	/// Three paths are possible, and HasLockedState is tested before IsLocked. A chart owner on a
	/// chart sheet zeroes left and top and writes width and height, either raw in OneCell mode or
	/// scaled by the chart area. A non-chart owner scales the offsets as SetScaledPlacement does
	/// and writes them in OneCell form. Any other owner maps the position into the chart area.
	/// </summary>
	internal void ApplyLayout(int topRow, int topOffset, int leftColumn, int leftOffset, int height, int width)
	{
		CellKind7 mode = GetMode();
		if (HasLockedState)
		{
			Commands.Placement().SetLeftOffset(0);
			Commands.Placement().SetTopOffset(0);
			if (mode != CellKind7.OneCell)
			{
				BaseRecord area = ((WorkbookContext2)Owner.GetContext()).GetChartArea();
				// Example: width 150 in an area 600 wide gives 150 * 4000 / 600 + 0.5 = 1000.5,
				// which truncates to 1000.
				Commands.Placement().SetRightOffset((int)(width * 4000f / area.GetWidth() + 0.5));
				Commands.Placement().SetBottomOffset((int)(height * 4000f / area.GetHeight() + 0.5));
				return;
			}
			Commands.Placement().SetRightOffset(width);
			Commands.Placement().SetBottomOffset(height);
			return;
		}
		if (!IsLocked)
		{
			int size = Metrics.GetDimensions().GetRowHeight(topRow);
			topOffset = (int)(topOffset * UnitScale.RowUnits / size + 0.5);
			size = Metrics.GetDimensions().GetColumnWidth(leftColumn);
			leftOffset = (int)(leftOffset * UnitScale.ColumnUnits / size + 0.5);
			Commands.Placement().SetRightOffset(width);
			Commands.Placement().SetBottomOffset(height);
			Commands.Placement().SetLeftColumn(leftColumn);
			Commands.Placement().SetLeftOffset(leftOffset);
			Commands.Placement().SetTopRow(topRow);
			Commands.Placement().SetTopOffset(topOffset);
			if (mode != CellKind7.OneCell)
			{
				Commands.Placement().SetPlacementMode(CellKind7.OneCell);
				SetMode(mode);
			}
			return;
		}
		BaseRecord chartArea = ((WorkbookContext2)Owner.GetContext()).GetChartArea();
		int areaX = chartArea.GetX();
		int areaY = chartArea.GetY();
		int areaWidth = chartArea.GetWidth();
		int areaHeight = chartArea.GetHeight();
		// x and y are the shape's top-left position, measured by ComputeRangeWidth and
		// MeasureRange from 0 up to leftColumn and topRow, plus the offsets.
		int x = ComputeRangeWidth(0, 0, leftColumn, 0) + leftOffset;
		int y = MeasureRange(0, 0, topRow, 0) + topOffset;
		// A start at or left of areaX is pinned to 0. A start past the right edge sets both
		// offsets to 4000. Otherwise the left offset is the distance into the area in parts of
		// 4000, and the right offset is the width in those parts, capped at 4000 when the shape
		// overruns the area. Example: areaX 100, width 800, x 300 gives a left offset of 1000, and
		// a width of 400 gives 2000.
		if (x > areaX)
		{
			if (x < areaX + areaWidth)
			{
				int offsetX = x - areaX;
				Commands.Placement().SetLeftOffset((int)(offsetX * 4000f / areaWidth + 0.5));
				if (offsetX + width < areaWidth)
				{
					Commands.Placement().SetRightOffset((int)(width * 4000f / areaWidth + 0.5));
				}
				else
				{
					Commands.Placement().SetRightOffset(4000);
				}
			}
			else
			{
				Commands.Placement().SetLeftOffset(4000);
				Commands.Placement().SetRightOffset(4000);
			}
		}
		else
		{
			Commands.Placement().SetLeftOffset(0);
			if (width < areaWidth)
			{
				Commands.Placement().SetRightOffset((int)(width * 4000f / areaWidth + 0.5));
			}
			else
			{
				Commands.Placement().SetRightOffset(4000);
			}
		}
		// The vertical mapping follows the same rules, using y, areaY and areaHeight.
		if (y > areaY)
		{
			if (y < areaY + areaHeight)
			{
				int offsetY = y - areaY;
				Commands.Placement().SetTopOffset((int)(offsetY * 4000f / areaHeight + 0.5));
				if (offsetY + height < areaHeight)
				{
					Commands.Placement().SetBottomOffset((int)(height * 4000f / areaHeight + 0.5));
				}
				else
				{
					Commands.Placement().SetBottomOffset(4000);
				}
			}
			else
			{
				Commands.Placement().SetTopOffset(4000);
				Commands.Placement().SetBottomOffset(4000);
			}
		}
		else
		{
			Commands.Placement().SetTopOffset(0);
			if (height < areaHeight)
			{
				Commands.Placement().SetBottomOffset((int)(height * 4000f / areaHeight + 0.5));
			}
			else
			{
				Commands.Placement().SetBottomOffset(4000);
			}
		}
		// This path always ends in TwoCell mode and does not restore the captured mode.
		Commands.Placement().SetPlacementMode(CellKind7.TwoCell);
	}

	internal string FormatValues()
	{
		int value = 13;
		CellKind7 mode = GetMode();
		// The placement is read in TwoCell mode. Each offset is converted back from units to sizes
		// through the row and column extents, which reverses ApplyGeometry's scaling up to
		// rounding. The captured mode is restored before formatting.
		SetMode(CellKind7.TwoCell);
		int leftColumn = Commands.Placement().GetLeftColumn();
		int topRow = Commands.Placement().GetTopRow();
		int size = Metrics.GetDimensions().GetRowExtent(topRow);
		// Example: a stored top offset of half of RowUnits in a row extent of 20 gives 10.
		int topOffset = (int)(Commands.Placement().GetTopOffset() * size / UnitScale.RowUnits + 0.5);
		size = Metrics.GetDimensions().GetColumnExtent(leftColumn);
		int leftOffset = (int)(Commands.Placement().GetLeftOffset() * size / UnitScale.ColumnUnits + 0.5);
		int rightColumn = Commands.Placement().GetRightColumn();
		int bottomRow = Commands.Placement().GetBottomRow();
		size = Metrics.GetDimensions().GetRowExtent(bottomRow);
		int bottomOffset = (int)(Commands.Placement().GetBottomOffset() * size / UnitScale.RowUnits + 0.5);
		size = Metrics.GetDimensions().GetColumnExtent(rightColumn);
		int rightOffset = (int)(Commands.Placement().GetRightOffset() * size / UnitScale.ColumnUnits + 0.5);
		SetMode(mode);
		// The array alternates the eight values with the result of the same
		// RecordTableEnumerator.b call. string.Concat joins them in the order left column, left
		// offset, top row, top offset, right column, right offset, bottom row, bottom offset.
		object[] value2 = new object[15]
		{
			leftColumn,
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᬶ", value),
			leftOffset,
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᬶ", value),
			topRow,
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᬶ", value),
			topOffset,
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᬶ", value),
			rightColumn,
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᬶ", value),
			rightOffset,
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᬶ", value),
			bottomRow,
			MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("ᬶ", value),
			bottomOffset
		};
		return string.Concat(value2);
	}

	internal void ApplyGeometry(int topRow, int topOffset, int leftColumn, int leftOffset, int bottomRow, int bottomOffset, int rightColumn, int rightOffset)
	{
		CellKind7 mode = GetMode();
		int size = Metrics.GetDimensions().GetRowExtent(topRow);
		// An offset equal to or larger than the extent is capped at the full RowUnits or
		// ColumnUnits instead of being scaled. An offset of 30 in an extent of 20 therefore
		// becomes the full unit. A zero extent also takes this branch for non-negative offsets, so
		// it never divides.
		if (size > topOffset)
		{
			topOffset = (int)(topOffset * UnitScale.RowUnits / size + 0.5);
		}
		else
		{
			topOffset = (int)UnitScale.RowUnits;
		}
		size = Metrics.GetDimensions().GetColumnExtent(leftColumn);
		if (size > leftOffset)
		{
			leftOffset = (int)(leftOffset * UnitScale.ColumnUnits / size + 0.5);
		}
		else
		{
			leftOffset = (int)UnitScale.ColumnUnits;
		}
		Commands.Placement().SetLeftColumn(leftColumn);
		Commands.Placement().SetLeftOffset(leftOffset);
		Commands.Placement().SetTopRow(topRow);
		Commands.Placement().SetTopOffset(topOffset);
		size = Metrics.GetDimensions().GetRowExtent(bottomRow);
		if (size > bottomOffset)
		{
			bottomOffset = (int)(bottomOffset * UnitScale.RowUnits / size + 0.5);
		}
		else
		{
			bottomOffset = (int)UnitScale.RowUnits;
		}
		// A right column at or beyond 16383 is clamped to 16383 with a full-width offset, and its
		// extent lookup is skipped.
		if (rightColumn >= 16383)
		{
			rightColumn = 16383;
			rightOffset = (int)UnitScale.ColumnUnits;
		}
		else
		{
			size = Metrics.GetDimensions().GetColumnExtent(rightColumn);
			if (size > rightOffset)
			{
				rightOffset = (int)(rightOffset * UnitScale.ColumnUnits / size + 0.5);
			}
			else
			{
				rightOffset = (int)UnitScale.ColumnUnits;
			}
		}
		Commands.Placement().SetRightColumn(rightColumn);
		Commands.Placement().SetRightOffset(rightOffset);
		Commands.Placement().SetBottomRow(bottomRow);
		Commands.Placement().SetBottomOffset(bottomOffset);
		if (mode != CellKind7.TwoCell)
		{
			Commands.Placement().SetPlacementMode(CellKind7.TwoCell);
			SetMode(mode);
		}
	}

	/// <summary>
	/// Owner, Options and Metrics all read through Children, which must be set before any of them
	/// is used.
	/// </summary>
	internal ItemList2 Owner
	{
		get
		{
			return Children;
		}
		set
		{
			Children = value;
		}
	}

	internal ushort Code
	{
		get
		{
			return CodeValue;
		}
		set
		{
			CodeValue = value;
		}
	}

	internal Workbook2 Options
	{
		get
		{
			return Children.GetWorkbook();
		}
	}

	internal Worksheet2 Metrics
	{
		get
		{
			return Children.GetWorksheet();
		}
	}

	internal CommandWriter Commands
	{
		get
		{
			return CommandBuffer;
		}
	}

	internal ChartSeriesRef Handler
	{
		get
		{
			return Extension;
		}
		set
		{
			Extension = value;
		}
	}

	public bool IsDefault
	{
		get
		{
			// The result is true only for Chart-kind shapes that have a Handler. IsTagDefault
			// reads this on the host to decide whether Rotation rewrites offsets.
			if (Handler == null)
			{
				return false;
			}
			return GetAlignment() == NodeKind.Chart;
		}
	}

	internal bool IsLocked
	{
		get
		{
			return Children.IsChart();
		}
	}

	internal bool HasLockedState
	{
		get
		{
			// Both conditions are needed: a chart owner and a worksheet of kind ChartSheet.
			if (Children.IsChart())
			{
				return Metrics.GetSheetKind() == SheetKind2.ChartSheet;
			}
			return false;
		}
	}

	internal bool IsReadOnly
	{
		get
		{
			return Children.IsReadOnly();
		}
	}

	internal bool IsTagDefault
	{
		get
		{
			if (Host is DrawingShape)
			{
				return ((DrawingShape)Host).IsDefault;
			}
			return false;
		}
	}

	internal int GetPaddedSize
	{
		get
		{
			// Nested shapes report a fixed 90. Otherwise the result is the frame size plus 8, with
			// another 8 for default shapes. A frame of 40 gives 48, or 56 for a default shape.
			if (IsNested)
			{
				return 90;
			}
			int size = Commands.GetFrameSize() + 8;
			if (IsDefault)
			{
				size += 8;
			}
			return size;
		}
	}

	internal bool IsNested
	{
		get
		{
			// All three conditions are needed: the Control kind, a fixed placement, and a linked
			// record.
			if (GetAlignment() != NodeKind.Control)
			{
				return false;
			}
			if (!Commands.Placement().IsFixed())
			{
				return false;
			}
			return ((CellRecord)(object)this).GetLinkedRecord() != null;
		}
	}

	internal bool IsMerged
	{
		get
		{
			NodeKind kind = GetAlignment();
			if (kind == NodeKind.Merged)
			{
				return true;
			}
			return false;
		}
	}

	public bool HasAlternateText
	{
		get
		{
			// Only a non-empty string counts as alternate text; null and "" both give false.
			string text = Commands.Properties().GetString((ushort)49344);
			if (text != null)
			{
				return text != "";
			}
			return false;
		}
	}
}
