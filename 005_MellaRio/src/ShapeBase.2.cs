internal partial class WorksheetShapeBase
{
	/// <summary>
	/// For two-cell shapes, returns the bottom-edge row from MeasureHeight, capped at the row of
	/// the last non-empty cell record. Other placement kinds, and workbooks without cells, return
	/// MeasureHeight unchanged. An existing but empty cell collection returns 0.
	/// </summary>
	public int FindPageIndex()
	{
		Workbook2 workbook;
		CellBlock2 cells;
		int index;
		CellRecord record;
		int row;
		row = MeasureHeight();
		if (GetPlacementKind() != NodeKind3.TwoCell)
		{
			return row;
		}
		workbook = GetWorksheet().GetWorkbook();
		if (!workbook.HasCells())
		{
			return row;
		}
		cells = workbook.GetCells();
		if (cells.Count == 0)
		{
			return 0;
		}
		// Scans from the last record backwards and stops at the first non-empty one. For example,
		// a bottom row of 40 with that record on row 25 returns 25. If every record is empty, the
		// uncapped row is returned.
		index = cells.Count - 1;
		while (index >= 0)
		{
			record = cells.GetRecord(index);
			if (!record.IsEmpty())
			{
				if (row > record.GetRow())
				{
					row = record.GetRow();
				}
				return row;
			}
			index--;
		}
		return row;
	}
	/// <summary>
	/// Returns the row of the shape's bottom edge; MeasureWidth returns the offset inside that row
	/// for the same position. Shapes that are first in the document, and grouped shapes, report 0.
	/// </summary>
	public int MeasureHeight()
	{
		Page2 page;
		int scaled;
		int row;
		int offset;
		int length;
		int[] position;
		if (IsFirstInDocument())
		{
			return 0;
		}
		if (IsNested())
		{
			page = (Page2)eof;
			// Nested anchors hold offsets as fractions of 4000 of the page height, and top plus
			// bottom is the bottom edge. For example, top 1000 and bottom 500 on an 800-unit page
			// give 1500 * 800 / 4000 = 300 units, measured down from the page's top row and
			// offset.
			scaled = (int)((GetShapeRecord().GetAnchor().GetTopOffset() + GetShapeRecord().GetAnchor().GetBottomOffset()) * page.GetHeight() / 4000f + 0.5);
			position = MeasureSegment(page.GetTopRow(), page.GetTopOffset(), scaled);
			return position[0];
		}
		if (IsGrouped())
		{
			return 0;
		}
		if (GetPlacementKind() == NodeKind3.TwoCell)
		{
			return GetShapeRecord().GetAnchor().GetBottomRow();
		}
		// For one-cell and absolute shapes the bottom offset stores the height, not an edge.
		// One-cell shapes measure it from the top cell; other kinds start at row 0 offset 0 and
		// add the top offset. For example, top 100 and height 50 measure 150 from the sheet
		// origin.
		length = GetShapeRecord().GetAnchor().GetBottomOffset();
		row = 0;
		offset = 0;
		if (GetPlacementKind() == NodeKind3.OneCell)
		{
			row = GetShapeRecord().GetAnchor().GetTopRow();
			offset = GetShapeRecord().GetAnchor().GetTopOffset();
		}
		else
		{
			length += GetShapeRecord().GetAnchor().GetTopOffset();
		}
		position = MeasureSegment(row, offset, length);
		return position[0];
	}
	/// <summary>
	/// Moves the shape so its bottom edge lands in the given row, keeping the current in-row offset
	/// and the stored height. The result of FindBackwardBreak becomes the new top row and offset.
	/// Shapes that are first, nested or grouped are left unchanged.
	/// </summary>
	public void SetRowHeight(int row)
	{
		int offset;
		NodeKind3 kind;
		int height;
		int[] position;
		TextHelper.ValidateRowIndex(row);
		if (IsFirstInDocument() || IsNested() || IsGrouped())
		{
			return;
		}
		offset = MeasureWidth();
		kind = GetPlacementKind();
		// The kind is switched to OneCell before the bottom offset is read as a height and the top
		// is rewritten, then restored. That way the read and the writes happen under the one-cell
		// layout whatever the shape's own kind is.
		SetPlacementKind(NodeKind3.OneCell);
		height = GetShapeRecord().GetAnchor().GetBottomOffset();
		position = FindBackwardBreak(row, offset, height);
		GetShapeRecord().GetAnchor().SetTopRow(position[0]);
		GetShapeRecord().GetAnchor().SetTopOffset(position[1]);
		SetPlacementKind(kind);
	}
	/// <summary>
	/// Mirrors MeasureHeight but returns position[1], the offset of the bottom edge inside its row.
	/// Two-cell shapes return the stored bottom offset directly.
	/// </summary>
	public int MeasureWidth()
	{
		Page2 page;
		int scaled;
		int row;
		int offset;
		int length;
		int[] position;
		if (IsFirstInDocument())
		{
			return 0;
		}
		if (IsNested())
		{
			page = (Page2)eof;
			scaled = (int)((GetShapeRecord().GetAnchor().GetTopOffset() + GetShapeRecord().GetAnchor().GetBottomOffset()) * page.GetHeight() / 4000f + 0.5);
			position = MeasureSegment(page.GetTopRow(), page.GetTopOffset(), scaled);
			return position[1];
		}
		if (IsGrouped())
		{
			return 0;
		}
		if (GetPlacementKind() == NodeKind3.TwoCell)
		{
			return GetShapeRecord().GetAnchor().GetBottomOffset();
		}
		length = GetShapeRecord().GetAnchor().GetBottomOffset();
		row = 0;
		offset = 0;
		if (GetPlacementKind() == NodeKind3.OneCell)
		{
			row = GetShapeRecord().GetAnchor().GetTopRow();
			offset = GetShapeRecord().GetAnchor().GetTopOffset();
		}
		else
		{
			length += GetShapeRecord().GetAnchor().GetTopOffset();
		}
		position = MeasureSegment(row, offset, length);
		return position[1];
	}
	/// <summary>
	/// Keeps the bottom-edge row and replaces only its in-row offset. Offsets outside
	/// 0..CellState.MaxRowOffset are ignored silently rather than rejected.
	/// </summary>
	public void ApplyHorizontalOffset(int offset)
	{
		int row;
		NodeKind3 kind;
		int height;
		int[] position;
		if (offset < 0 || offset > CellState.MaxRowOffset)
		{
			return;
		}
		if (IsFirstInDocument() || IsNested() || IsGrouped())
		{
			return;
		}
		row = MeasureHeight();
		kind = GetPlacementKind();
		SetPlacementKind(NodeKind3.OneCell);
		height = GetShapeRecord().GetAnchor().GetBottomOffset();
		position = FindBackwardBreak(row, offset, height);
		GetShapeRecord().GetAnchor().SetTopRow(position[0]);
		GetShapeRecord().GetAnchor().SetTopOffset(position[1]);
		SetPlacementKind(kind);
	}
	/// <summary>
	/// Column counterpart of MeasureHeight: returns the column of the right edge, found by walking
	/// the width from the left column with FindBreakPosition. Nested offsets are scaled by the page
	/// width, and two-cell shapes return the stored right column.
	/// </summary>
	public int ComputeOffsetX()
	{
		Page2 page;
		int scaled;
		int column;
		int offset;
		int length;
		int[] position;
		if (IsFirstInDocument())
		{
			return 0;
		}
		if (IsNested())
		{
			page = (Page2)eof;
			scaled = (int)((GetShapeRecord().GetAnchor().GetLeftOffset() + GetShapeRecord().GetAnchor().GetRightOffset()) * page.GetWidth2() / 4000f + 0.5);
			position = FindBreakPosition(page.GetLeftColumn(), page.GetLeftOffset(), scaled);
			return position[0];
		}
		if (IsGrouped())
		{
			return 0;
		}
		if (GetPlacementKind() == NodeKind3.TwoCell)
		{
			return GetShapeRecord().GetAnchor().GetRightColumn();
		}
		column = 0;
		offset = 0;
		length = GetShapeRecord().GetAnchor().GetRightOffset();
		if (GetPlacementKind() == NodeKind3.OneCell)
		{
			column = GetShapeRecord().GetAnchor().GetLeftColumn();
			offset = GetShapeRecord().GetAnchor().GetLeftOffset();
		}
		else
		{
			length += GetShapeRecord().GetAnchor().GetLeftOffset();
		}
		position = FindBreakPosition(column, offset, length);
		return position[0];
	}
	/// <summary>
	/// Places the right edge in the given column, keeping its in-column offset from ComputeOffsetY.
	/// FindForwardBreak then yields the new left column and offset, under the same temporary
	/// OneCell switch as SetRowHeight.
	/// </summary>
	public void SetOffsetX(int column)
	{
		int offset;
		NodeKind3 kind;
		int width;
		int[] position;
		TextHelper.ValidateColumnIndex(column);
		if (IsFirstInDocument() || IsNested() || IsGrouped())
		{
			return;
		}
		offset = ComputeOffsetY();
		kind = GetPlacementKind();
		SetPlacementKind(NodeKind3.OneCell);
		width = GetShapeRecord().GetAnchor().GetRightOffset();
		position = FindForwardBreak(column, offset, width);
		GetShapeRecord().GetAnchor().SetLeftColumn(position[0]);
		GetShapeRecord().GetAnchor().SetLeftOffset(position[1]);
		SetPlacementKind(kind);
	}
	/// <summary>
	/// Same walk as ComputeOffsetX but returns the offset of the right edge inside its column.
	/// Two-cell shapes return the stored right offset.
	/// </summary>
	public int ComputeOffsetY()
	{
		Page2 page;
		int scaled;
		int column;
		int offset;
		int length;
		int[] position;
		if (IsFirstInDocument())
		{
			return 0;
		}
		if (IsNested())
		{
			page = (Page2)eof;
			scaled = (int)((GetShapeRecord().GetAnchor().GetLeftOffset() + GetShapeRecord().GetAnchor().GetRightOffset()) * page.GetWidth2() / 4000f + 0.5);
			position = FindBreakPosition(page.GetLeftColumn(), page.GetLeftOffset(), scaled);
			return position[1];
		}
		if (IsGrouped())
		{
			return 0;
		}
		if (GetPlacementKind() == NodeKind3.TwoCell)
		{
			return GetShapeRecord().GetAnchor().GetRightOffset();
		}
		column = 0;
		offset = 0;
		length = GetShapeRecord().GetAnchor().GetRightOffset();
		if (GetPlacementKind() == NodeKind3.OneCell)
		{
			column = GetShapeRecord().GetAnchor().GetLeftColumn();
			offset = GetShapeRecord().GetAnchor().GetLeftOffset();
		}
		else
		{
			length += GetShapeRecord().GetAnchor().GetLeftOffset();
		}
		position = FindBreakPosition(column, offset, length);
		return position[1];
	}
	/// <summary>
	/// Keeps the right-edge column and replaces only its in-column offset. Values outside
	/// 0..CellState.MaxColumnOffset are ignored.
	/// </summary>
	public void SetOffsetY(int offset)
	{
		int column;
		NodeKind3 kind;
		int width;
		int[] position;
		if (offset < 0 || offset > CellState.MaxColumnOffset)
		{
			return;
		}
		if (IsFirstInDocument() || IsNested() || IsGrouped())
		{
			return;
		}
		column = ComputeOffsetX();
		kind = GetPlacementKind();
		SetPlacementKind(NodeKind3.OneCell);
		width = GetShapeRecord().GetAnchor().GetRightOffset();
		position = FindForwardBreak(column, offset, width);
		GetShapeRecord().GetAnchor().SetLeftColumn(position[0]);
		GetShapeRecord().GetAnchor().SetLeftOffset(position[1]);
		SetPlacementKind(kind);
	}
	/// <summary>
	/// Measures from the start of the right-edge column to the edge inside it. A zero offset
	/// short-circuits to 0 without calling MeasureEndWidth.
	/// </summary>
	public int GetOffsetSpan()
	{
		int column;
		int offset;
		column = ComputeOffsetX();
		offset = ComputeOffsetY();
		if (offset == 0)
		{
			return 0;
		}
		return MeasureEndWidth(column, 0, column, offset);
	}
	/// <summary>
	/// Row counterpart of GetOffsetSpan: measures from the top of the bottom-edge row to the edge,
	/// returning 0 when the edge sits exactly on the row boundary.
	/// </summary>
	public int GetSizeSpan()
	{
		int row;
		int offset;
		row = MeasureHeight();
		offset = MeasureWidth();
		if (offset == 0)
		{
			return 0;
		}
		return MeasureSpanWidth(row, 0, row, offset);
	}
	/// <summary>
	/// Width in device units. Nested shapes scale the right offset by the page width out of 4000.
	/// Grouped two-cell shapes scale right minus left by the group width. For example, a group 2000
	/// wide with left 1000 and right 3000 gives 1000. Any other grouped kind gives 0.
	/// </summary>
	public int GetWidth2()
	{
		NodeKind3 kind;
		Page2 page;
		Workbook5 parent;
		int leftColumn;
		int rightColumn;
		int leftOffset;
		int rightOffset;
		if (IsNested())
		{
			page = (Page2)eof;
			return (int)(GetShapeRecord().GetAnchor().GetRightOffset() / 4000f * page.GetWidth2() + 0.5);
		}
		if (IsGrouped())
		{
			kind = GetPlacementKind();
			switch (kind)
			{
				case NodeKind3.OneCell:
					return GetShapeRecord().GetAnchor().GetRightOffset();
				case NodeKind3.TwoCell:
					parent = (Workbook5)GetProperties().GetParent();
					return (int)(parent.GetGroupShape().GetWidth2() * (GetShapeRecord().GetAnchor().GetRightOffset() - GetShapeRecord().GetAnchor().GetLeftOffset()) / 4000f + 0.5);
			}
			return 0;
		}
		if (GetPlacementKind() == NodeKind3.OneCell)
		{
			return GetShapeRecord().GetAnchor().GetRightOffset();
		}
		// One-cell and absolute shapes store the width itself in the right offset. Two-cell shapes
		// measure the distance between their two column/offset corners.
		if (GetPlacementKind() == NodeKind3.Absolute)
		{
			return GetShapeRecord().GetAnchor().GetRightOffset();
		}
		leftColumn = GetShapeRecord().GetAnchor().GetLeftColumn();
		rightColumn = GetShapeRecord().GetAnchor().GetRightColumn();
		leftOffset = GetShapeRecord().GetAnchor().GetLeftOffset();
		rightOffset = GetShapeRecord().GetAnchor().GetRightOffset();
		return MeasureEndWidth(leftColumn, leftOffset, rightColumn, rightOffset);
	}
	/// <summary>
	/// Inverse of GetWidth2 for each placement kind; nested shapes are not changed.
	/// </summary>
	public void SetWidth(int width)
	{
		NodeKind3 kind;
		Workbook5 parent;
		int right;
		CellState anchor;
		int leftColumn;
		int leftOffset;
		int[] position;
		if (IsNested())
		{
			return;
		}
		if (IsGrouped())
		{
			kind = GetPlacementKind();
			switch (kind)
			{
				case NodeKind3.OneCell:
					GetShapeRecord().GetAnchor().SetRightOffset(width);
					return;
				case NodeKind3.TwoCell:
					parent = (Workbook5)GetProperties().GetParent();
					// Converts the width to 4000ths of the group width and adds the left offset,
					// capping the right offset at 4000. For example, width 500 in a group 2000
					// wide gives 1000, and with left 3500 the sum 4500 is stored as 4000.
					right = (int)(4000f * width / parent.GetGroupShape().GetWidth2() + 0.5) + GetShapeRecord().GetAnchor().GetLeftOffset();
					anchor = GetShapeRecord().GetAnchor();
					anchor.SetRightOffset(right > 4000 ? 4000 : right);
					return;
			}
			return;
		}
		if (GetPlacementKind() == NodeKind3.OneCell || GetPlacementKind() == NodeKind3.Absolute)
		{
			GetShapeRecord().GetAnchor().SetRightOffset(width);
			return;
		}
		leftColumn = GetShapeRecord().GetAnchor().GetLeftColumn();
		leftOffset = GetShapeRecord().GetAnchor().GetLeftOffset();
		// Two-cell shapes keep their left corner and get a new right column and offset, found by
		// walking the width from that corner.
		position = FindBreakPosition(leftColumn, leftOffset, width);
		GetShapeRecord().GetAnchor().SetRightColumn(position[0]);
		GetShapeRecord().GetAnchor().SetRightOffset(position[1]);
	}
	public double GetWidthCentimeters()
	{
		return ToLogicalUnits((double)GetWidth2());
	}
	public void SetWidthCentimeters(double value)
	{
		SetWidth(ToDeviceUnits(value));
	}
	public double GetWidthPoints()
	{
		// Device units converted with the document DPI: at 96 DPI, 192 units give 192 * 72 / 96 =
		// 144 points.
		return GetWidth2() * 72f / GetDocument().GetDpi();
	}
	public void SetWidthPoints(double value)
	{
		// Rounds to the nearest device unit: 10 points at 96 DPI is 13.33, and adding 0.5 then
		// truncating gives 13.
		SetWidth((int)(value * GetDocument().GetDpi() / 72d + 0.5));
	}
	public double GetWidthInches()
	{
		return ToPhysicalUnits(GetWidth2());
	}
	public void SetWidthInches(double value)
	{
		SetWidth(ToRoundedDeviceUnits(value));
	}
	/// <summary>
	/// Height counterpart of GetWidth2. The bottom offset holds the height for nested, one-cell and
	/// absolute shapes, and two-cell shapes measure between their row/offset corners.
	/// </summary>
	public int GetHeight()
	{
		NodeKind3 kind;
		Page2 page;
		Workbook5 parent;
		int topRow;
		int bottomRow;
		int topOffset;
		int bottomOffset;
		if (IsNested())
		{
			page = (Page2)eof;
			return (int)(GetShapeRecord().GetAnchor().GetBottomOffset() * page.GetHeight() / 4000f + 0.5);
		}
		if (IsGrouped())
		{
			kind = GetPlacementKind();
			switch (kind)
			{
				case NodeKind3.OneCell:
					return GetShapeRecord().GetAnchor().GetBottomOffset();
				case NodeKind3.TwoCell:
					parent = (Workbook5)GetProperties().GetParent();
					return (int)(parent.GetGroupShape().GetHeight() * (GetShapeRecord().GetAnchor().GetBottomOffset() - GetShapeRecord().GetAnchor().GetTopOffset()) / 4000f + 0.5);
			}
			return 0;
		}
		if (GetPlacementKind() == NodeKind3.OneCell)
		{
			return GetShapeRecord().GetAnchor().GetBottomOffset();
		}
		if (GetPlacementKind() == NodeKind3.Absolute)
		{
			return GetShapeRecord().GetAnchor().GetBottomOffset();
		}
		topRow = GetShapeRecord().GetAnchor().GetTopRow();
		bottomRow = GetShapeRecord().GetAnchor().GetBottomRow();
		topOffset = GetShapeRecord().GetAnchor().GetTopOffset();
		bottomOffset = GetShapeRecord().GetAnchor().GetBottomOffset();
		return MeasureSpanWidth(topRow, topOffset, bottomRow, bottomOffset);
	}
	public void SetHeight(int height)
	{
		NodeKind3 kind;
		Workbook5 parent;
		int bottom;
		CellState anchor;
		int topRow;
		int topOffset;
		int[] position;
		if (IsNested())
		{
			return;
		}
		if (IsGrouped())
		{
			kind = GetPlacementKind();
			switch (kind)
			{
				case NodeKind3.OneCell:
					GetShapeRecord().GetAnchor().SetBottomOffset(height);
					return;
				case NodeKind3.TwoCell:
					parent = (Workbook5)GetProperties().GetParent();
					// Same scaling and cap at 4000 as the grouped two-cell case of SetWidth, using
					// the group height and the top offset.
					bottom = (int)(4000f * height / parent.GetGroupShape().GetHeight() + 0.5) + GetShapeRecord().GetAnchor().GetTopOffset();
					anchor = GetShapeRecord().GetAnchor();
					anchor.SetBottomOffset(bottom > 4000 ? 4000 : bottom);
					return;
			}
			return;
		}
		if (GetPlacementKind() == NodeKind3.OneCell || GetPlacementKind() == NodeKind3.Absolute)
		{
			GetShapeRecord().GetAnchor().SetBottomOffset(height);
			return;
		}
		topRow = GetShapeRecord().GetAnchor().GetTopRow();
		topOffset = GetShapeRecord().GetAnchor().GetTopOffset();
		// Two-cell shapes keep their top corner, and MeasureSegment yields the new bottom row and
		// offset.
		position = MeasureSegment(topRow, topOffset, height);
		GetShapeRecord().GetAnchor().SetBottomRow(position[0]);
		GetShapeRecord().GetAnchor().SetBottomOffset(position[1]);
	}
	public double GetHeightCentimeters()
	{
		return ToLogicalUnits((double)GetHeight());
	}
	public void SetHeightCentimeters(double value)
	{
		SetHeight(ToDeviceUnits(value));
	}
	public double GetHeightPoints()
	{
		// Same DPI conversion as GetWidthPoints, applied to the height.
		return GetHeight() * 72f / GetDocument().GetDpi();
	}
	public void SetHeightPoints(double value)
	{
		SetHeight((int)(value * GetDocument().GetDpi() / 72d + 0.5));
	}
	public double GetHeightInches()
	{
		return ToPhysicalUnits(GetHeight());
	}
	public void SetHeightInches(double value)
	{
		SetHeight(ToRoundedDeviceUnits(value));
	}
	/// <summary>
	/// Grouped shapes return the left offset as a share of the group width out of 4000. Other
	/// shapes scale the left column's width by the left offset out of CellState.MaxColumnOffset.
	/// </summary>
	public int GetAvailableWidth()
	{
		Workbook5 parent;
		Workbook2 workbook;
		int columnWidth;
		if (IsGrouped())
		{
			parent = (Workbook5)GetProperties().GetParent();
			return (int)(parent.GetGroupShape().GetWidth2() * GetShapeRecord().GetAnchor().GetLeftOffset() / 4000f + 0.5);
		}
		workbook = GetWorksheet().GetWorkbook();
		columnWidth = workbook.GetColumnWidth(GetLeftColumn());
		return (int)(columnWidth * GetLeftOffset() / CellState.MaxColumnOffset + 0.5);
	}
}
