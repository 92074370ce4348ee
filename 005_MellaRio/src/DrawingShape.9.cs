internal partial class DrawingShape
{
	/// <summary>
	/// Returns the group field as stored, without creating one, so the result is null until a group
	/// has been assigned; CopyFrom adds children through EnsureGroup instead.
	/// </summary>
	internal ShapeGroup GetGroup()
	{
		return end;
	}

	internal bool IsLinkable()
	{
		// Four record kinds are linkable only while their record has a property block
		// (PeekProperties is non-null), seven kinds always are, and every other kind never is.
		// Each cast assumes the runtime type matches the reported kind; a mismatch throws
		// InvalidCastException.
		RecordKind2 state = GetState();
		switch (state)
		{
		case RecordKind2.Shape:
			return ((ShapeBase3)this).PeekProperties() != null;
		case RecordKind2.Group:
			return ((GroupRecord)this).PeekProperties() != null;
		case RecordKind2.Drawing:
			return ((DrawingRecord)this).PeekProperties() != null;
		case RecordKind2.ObjectProperties:
			return ((ObjectPropertiesRecord)this).PeekProperties() != null;
		case RecordKind2.Kind6:
		case RecordKind2.Kind7:
		case RecordKind2.Kind11:
		case RecordKind2.Kind12:
		case RecordKind2.Kind14:
		case RecordKind2.Extended:
		case RecordKind2.Kind25:
			return true;
		default:
			return false;
		}
	}

	public bool IsLocked2()
	{
		// Reads bit 1 of header slot 959 and passes false as GetBit's fallback value; SetLocked
		// writes the same bit.
		return GetHost().Header().GetBit(959, 1, false);
	}

	public void SetLocked(bool A_0)
	{
		// The protection attribute is detached before the lock bit is written into the header.
		Detach(AttributeKind2.Protection);
		GetHost().Header().SetBit(959, 1, A_0);
	}

	public bool IsVisible()
	{
		bool result = false;
		RecordKind2 state = GetState();
		// Kind8 and Kind24 pass true as the fallback for the visibility bit, and every other kind
		// passes false.
		if (state == RecordKind2.Kind8 || state == RecordKind2.Kind24)
		{
			result = true;
		}
		return GetHost().Header().GetBit(127, 7, result);
	}

	public void SetVisible2(bool A_0)
	{
		GetHost().Header().SetBit(127, 7, A_0);
	}

	public int GetRotation()
	{
		// The cast truncates toward zero: 45.9 gives 45 and -10.7 gives -10.
		return (int)GetRotationAngle();
	}

	public void SetRotation(int A_0)
	{
		SetRotationAngle(A_0);
	}

	public double GetRotationAngle()
	{
		return GetHost().Header().GetFloat(4, 0f);
	}

	public void SetRotationAngle(double A_0)
	{
		// Nothing happens when the new angle equals the stored one. Because the stored value is a
		// float, a double such as 0.1 reads back as 0.100000001490116, so it still differs from
		// the requested value on every later call.
		double angle = GetRotationAngle();
		if (angle != A_0)
		{
			// When the parent is not active, the layout is switched to Absolute. Offsets computed
			// from the old angle and then from the new angle are written into the anchor table,
			// and the original alignment is restored before the angle is stored. When the parent
			// is active, only the angle is written.
			if (!ParentIsActive())
			{
				DirectionKind alignment = GetAlignment();
				ArrangeLayout(DirectionKind.Absolute);
				int[] array = ComputeCornerPoints(angle);
				HostState.Table().SetFromColumnOffset(array[0]);
				HostState.Table().SetFromRowOffset(array[1]);
				HostState.Table().SetToColumnOffset(array[2]);
				HostState.Table().SetToRowOffset(array[3]);
				int[] array2 = ComputeEdgePoints(A_0);
				HostState.Table().SetFromColumnOffset(array2[0]);
				HostState.Table().SetFromRowOffset(array2[1]);
				HostState.Table().SetToColumnOffset(array2[2]);
				HostState.Table().SetToRowOffset(array2[3]);
				ArrangeLayout(alignment);
			}
			WriteRotationAngle(A_0);
		}
	}

	internal void WriteRotationAngle(double A_0)
	{
		// The angle is narrowed to float here, and GetRotationAngle widens it back, so precision
		// beyond float is lost.
		GetHost().Header().SetFloat(4, (float)A_0);
	}

	internal CellFormatting AddTextBody(string A_0)
	{
		// Builds a fresh one-range collection at (0,0,1,1) holding the text. Its first item is
		// stored as complex property 50050, and bit 3 of slot 959 is set. The returned item is
		// that same GetItem(0) result, so the caller can format what was stored.
		RangeCollection ranges = new RangeCollection(null);
		ranges.FindOrAddRange(0, 0, 1, 1, A_0);
		GetHost().Header().SetProperty(50050, LevelCode.Complex, ranges.GetItem(0));
		GetHost().Header().SetBit(959, 3, true);
		return ranges.GetItem(0);
	}

	public void ClearTextBody()
	{
		// Undoes AddTextBody: removes property 50050 and clears bit 3 of slot 959.
		GetHost().Header().RemoveProperty(50050);
		GetHost().Header().SetBit(959, 3, false);
	}

	internal CellFormatting GetTextBody()
	{
		return GetHost().Header().GetTextBody();
	}

	internal object GetTag()
	{
		// The tag shares the Parent member, so SetTag replaces Parent and GetTag returns whatever
		// Parent holds.
		return Parent;
	}

	internal void SetTag(object A_0)
	{
		Parent = A_0;
	}

	internal void CopyFrom(DrawingShape A_0, CopyContext A_1)
	{
		// Fill, Chart and Shadow are rebuilt only when the source has them. When the source value
		// is null, this shape keeps its own.
		if (A_0.Fill != null)
		{
			Fill = new FillFormat();
			Fill.Primary = A_0.Fill.Primary;
			Fill.Secondary = A_0.Fill.Secondary;
			Fill.Style = A_0.Fill.Style;
		}
		// Data is copied between the two shapes' source info with all offsets zero.
		Data = FormulaCopier.CopyData(A_0.SourceInfo(), SourceInfo(), A_0.Data, 0, 0, 0);
		GetHost().CopyEntriesFrom(A_0.GetHost());
		if (A_0.Text != null)
		{
			// Text is copied into this shape's text object only when the source has text;
			// otherwise existing text is left in place.
			EnsureText().CopyFrom(A_0.Text);
		}
		if (A_0.GetTarget() == null)
		{
			SetTarget(null);
		}
		else
		{
			// This branch copies into this shape's existing target, so a target must already exist
			// here when the source has one.
			GetTarget().CopyFrom(A_0.GetTarget());
		}
		set_IsPrintEnabled(A_0.IsPrintEnabled());
		IsAnchored = A_0.IsAnchored;
		Name = A_0.Name;
		IsAnchored = A_0.IsAnchored;
		if (A_0.Chart != null)
		{
			Chart = new TextLayout(this);
			Chart.CopyFrom(A_0.Chart);
		}
		if (A_0.Shadow != null)
		{
			Shadow = new ShadowFormat(GetMode());
			Shadow.CopyFrom(A_0.Shadow);
		}
		if (A_0.end != null && A_0.end.Children != null)
		{
			// Each source child is cloned and appended. Children already in this shape's group are
			// kept, and the copies follow them.
			foreach (ChildEntry item in A_0.end.Children)
			{
				ChildEntry entry = new ChildEntry();
				entry.CopyFrom(item);
				EnsureGroup().GetChildren().Add(entry);
			}
		}
	}

	public void SetAnchor(int A_0, int A_1, int A_2, int A_3)
	{
		// Takes from row, from column, to row and to column in that order, and zeroes all four
		// offsets. When the shape is not in Start mode, the mode is set to Start and ArrangeLayout
		// converts the values back to the original alignment.
		DirectionKind alignment = GetAlignment();
		GetHost().Table().SetFromColumn(A_1);
		GetHost().Table().SetFromColumnOffset(0);
		GetHost().Table().SetFromRow(A_0);
		GetHost().Table().SetFromRowOffset(0);
		GetHost().Table().SetToColumn(A_3);
		GetHost().Table().SetToColumnOffset(0);
		GetHost().Table().SetToRow(A_2);
		GetHost().Table().SetToRowOffset(0);
		if (alignment != DirectionKind.Start)
		{
			GetHost().Table().SetMode(DirectionKind.Start);
			ArrangeLayout(alignment);
		}
	}

	internal void SetScaledAnchor(int A_0, int A_1, int A_2, int A_3)
	{
		DirectionKind alignment = GetAlignment();
		// Works in Center2 mode and sets only the From cell. A nonzero pixel offset becomes scaled
		// units, offset × RowScale ÷ row size, rounded: an offset of 5 in a row of size 20 gives a
		// quarter of RowScale. A zero offset skips the size lookup.
		ArrangeLayout(DirectionKind.Center2);
		if (A_1 != 0)
		{
			int num = SourceDetails().GetMetrics().GetRowSize(A_0);
			A_1 = (int)(A_1 * CellRange3.RowScale / num + 0.5);
			GetHost().Table().SetFromRow(A_0);
			GetHost().Table().SetFromRowOffset(A_1);
		}
		else
		{
			GetHost().Table().SetFromRow(A_0);
			GetHost().Table().SetFromRowOffset(0);
		}
		if (A_3 != 0)
		{
			int num = SourceDetails().GetMetrics().GetColumnSize(A_2);
			A_3 = (int)(A_3 * CellRange3.ColumnScale / num + 0.5);
			GetHost().Table().SetFromColumn(A_2);
			GetHost().Table().SetFromColumnOffset(A_3);
		}
		else
		{
			GetHost().Table().SetFromColumn(A_2);
			GetHost().Table().SetFromColumnOffset(0);
		}
		ArrangeLayout(alignment);
	}

	internal void SetClampedAnchor(int A_0, int A_1, int A_2, int A_3)
	{
		DirectionKind alignment = GetAlignment();
		GetHost().Table().SetFromColumnOffset(A_0);
		GetHost().Table().SetFromRowOffset(A_1);
		// Each To offset is the From offset plus the size, capped at 4000: a column offset of 3500
		// with a width of 800 gives 4000.
		GetHost().Table().SetToColumnOffset((A_2 + A_0 < 4000) ? (A_2 + A_0) : 4000);
		GetHost().Table().SetToRowOffset((A_3 + A_1 < 4000) ? (A_3 + A_1) : 4000);
		if (alignment != DirectionKind.Start)
		{
			GetHost().Table().SetMode(DirectionKind.Start);
			ArrangeLayout(alignment);
		}
	}

	internal void SetAbsoluteAnchor(int A_0, int A_1, int A_2, int A_3)
	{
		// The mode is set to Absolute first and is not restored, so the shape stays in Absolute
		// mode.
		GetHost().Table().SetMode(DirectionKind.Absolute);
		GetHost().Table().SetFromRowOffset(A_1);
		GetHost().Table().SetFromColumnOffset(A_0);
		GetHost().Table().SetToColumnOffset(A_2);
		GetHost().Table().SetToRowOffset(A_3);
	}

	internal void GetAnchorOffsets(out int A_0, out int A_1, out int A_2, out int A_3)
	{
		// The offsets are read in Start mode and the alignment is restored afterwards. The out
		// values are from column, from row, to column and to row offsets.
		DirectionKind alignment = GetAlignment();
		if (alignment != DirectionKind.Start)
		{
			ArrangeLayout(DirectionKind.Start);
		}
		A_0 = GetHost().Table().GetFromColumnOffset();
		A_1 = GetHost().Table().GetFromRowOffset();
		A_2 = GetHost().Table().GetToColumnOffset();
		A_3 = GetHost().Table().GetToRowOffset();
		if (alignment != DirectionKind.Start)
		{
			ArrangeLayout(alignment);
		}
	}

	internal void SetAnchorExtents(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
	{
		DirectionKind alignment = GetAlignment();
		// Parameters are from row, from row offset, from column, from column offset, to row offset
		// and to column offset. They are stored as Center2 values and converted back when the mode
		// differs.
		GetHost().Table().SetToColumnOffset(A_5);
		GetHost().Table().SetToRowOffset(A_4);
		GetHost().Table().SetFromColumn(A_2);
		GetHost().Table().SetFromColumnOffset(A_3);
		GetHost().Table().SetFromRow(A_0);
		GetHost().Table().SetFromRowOffset(A_1);
		if (alignment != DirectionKind.Center2)
		{
			GetHost().Table().SetMode(DirectionKind.Center2);
			ArrangeLayout(alignment);
		}
	}

	internal void SetAnchorLayout(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5)
	{
		DirectionKind alignment = GetAlignment();
		// Has three paths. When IsReady is true, the From offsets are zeroed. Outside Center2
		// mode, the extents are scaled to the page: an extent of 200 on an 800-wide page gives
		// 1000.
		if (IsReady())
		{
			GetHost().Table().SetFromColumnOffset(0);
			GetHost().Table().SetFromRowOffset(0);
			if (alignment != DirectionKind.Center2)
			{
				// The workbook returned by the environment must be a WorkbookContext2, or this
				// cast throws.
				ChartShape pageShape = ((WorkbookContext2)GetEnvironment().GetWorkbook()).GetChartShape();
				GetHost().Table().SetToColumnOffset((int)(A_5 * 4000f / pageShape.GetWidth() + 0.5));
				GetHost().Table().SetToRowOffset((int)(A_4 * 4000f / pageShape.GetHeight() + 0.5));
			}
			else
			{
				GetHost().Table().SetToColumnOffset(A_5);
				GetHost().Table().SetToRowOffset(A_4);
			}
			return;
		}
		// When CanAdvance is false, this matches SetAnchorExtents, except that pixel offsets are
		// first scaled by row or column size.
		if (!CanAdvance())
		{
			int num9 = SourceDetails().GetMetrics().GetRowSize(A_0);
			A_1 = (int)(A_1 * CellRange3.RowScale / num9 + 0.5);
			num9 = SourceDetails().GetMetrics().GetColumnSize(A_2);
			A_3 = (int)(A_3 * CellRange3.ColumnScale / num9 + 0.5);
			GetHost().Table().SetToColumnOffset(A_5);
			GetHost().Table().SetToRowOffset(A_4);
			GetHost().Table().SetFromColumn(A_2);
			GetHost().Table().SetFromColumnOffset(A_3);
			GetHost().Table().SetFromRow(A_0);
			GetHost().Table().SetFromRowOffset(A_1);
			if (alignment != DirectionKind.Center2)
			{
				GetHost().Table().SetMode(DirectionKind.Center2);
				ArrangeLayout(alignment);
			}
			return;
		}
		ChartShape chartShape = ((WorkbookContext2)GetEnvironment().GetWorkbook()).GetChartShape();
		int num = chartShape.ReadFooterMargin();
		int num2 = chartShape.ReadHeaderMargin();
		int num3 = chartShape.GetWidth();
		int num4 = chartShape.GetHeight();
		// Otherwise the absolute pixel position of the start column, measured from the origin plus
		// its offset, is compared with the footer margin.
		int num5 = MeasureColumns(0, 0, A_2, 0) + A_3;
		int num6 = MeasureRows(0, 0, A_0, 0) + A_1;
		// Worked example with margin 100, width 800 and extent 200. A position of 150 is 50 past
		// the margin, so the From offset is 50×4000/800+0.5, truncated to 250, and the To offset
		// is 1000. A position of 300 or more sets both offsets to 4000.
		if (num5 <= num)
		{
			GetHost().Table().SetFromColumnOffset(0);
			if (A_5 < num3)
			{
				GetHost().Table().SetToColumnOffset((int)(A_5 * 4000f / num3 + 0.5));
			}
			else
			{
				GetHost().Table().SetToColumnOffset(4000);
			}
		}
		else if (num5 >= num + A_5)
		{
			GetHost().Table().SetFromColumnOffset(4000);
			GetHost().Table().SetToColumnOffset(4000);
		}
		else
		{
			int num8 = num5 - num;
			GetHost().Table().SetFromColumnOffset((int)(num8 * 4000f / num3 + 0.5));
			if (num8 + A_5 < num3)
			{
				GetHost().Table().SetToColumnOffset((int)(A_5 * 4000f / num3 + 0.5));
			}
			else
			{
				GetHost().Table().SetToColumnOffset(4000);
			}
		}
		// Rows are split three ways in the same manner, measured from the header margin.
		if (num6 <= num2)
		{
			GetHost().Table().SetFromRowOffset(0);
			if (A_4 < num4)
			{
				GetHost().Table().SetToRowOffset((int)(A_4 * 4000f / num4 + 0.5));
			}
			else
			{
				GetHost().Table().SetToRowOffset(4000);
			}
		}
		else if (num6 >= num2 + A_5)
		{
			GetHost().Table().SetFromRowOffset(4000);
			GetHost().Table().SetToRowOffset(4000);
		}
		else
		{
			int num7 = num6 - num2;
			GetHost().Table().SetFromRowOffset((int)(num7 * 4000f / num3 + 0.5));
			if (num7 + A_4 < num4)
			{
				GetHost().Table().SetToRowOffset((int)(A_4 * 4000f / num4 + 0.5));
			}
			else
			{
				GetHost().Table().SetToRowOffset(4000);
			}
		}
		// The computed offsets are labelled as Start mode.
		GetHost().Table().SetMode(DirectionKind.Start);
	}

	internal string SerializeAnchor()
	{
		DirectionKind alignment = GetAlignment();
		// Reads in Start mode and turns scaled offsets back into pixels using row height and
		// column width, then restores the alignment. Here height holds the from column index,
		// width the from row index, width3 the to column index and width4 the to row index.
		ArrangeLayout(DirectionKind.Start);
		int height = GetHost().Table().GetFromColumn();
		int width = GetHost().Table().GetFromRow();
		int num = SourceDetails().GetMetrics().GetRowHeight(width);
		int height2 = (int)(GetHost().Table().GetFromRowOffset() * num / CellRange3.RowScale + 0.5);
		num = SourceDetails().GetMetrics().GetColumnWidth(height);
		int width2 = (int)(GetHost().Table().GetFromColumnOffset() * num / CellRange3.ColumnScale + 0.5);
		int width3 = GetHost().Table().GetToColumn();
		int width4 = GetHost().Table().GetToRow();
		num = SourceDetails().GetMetrics().GetRowHeight(width4);
		int height3 = (int)(GetHost().Table().GetToRowOffset() * num / CellRange3.RowScale + 0.5);
		num = SourceDetails().GetMetrics().GetColumnWidth(width3);
		int height4 = (int)(GetHost().Table().GetToColumnOffset() * num / CellRange3.ColumnScale + 0.5);
		ArrangeLayout(alignment);
		return height + "Columns:(" + width2 + "," + width + "),Top:(" + height2 + "," + width3 + "),Width:(" + height4 + "," + width4 + ")" + height3;
	}

	internal void SetCropAnchor(int A_0, int A_1, int A_2, int A_3, int A_4, int A_5, int A_6, int A_7)
	{
		DirectionKind alignment = GetAlignment();
		int num = SourceDetails().GetMetrics().GetRowHeight(A_0);
		// An offset at or beyond the cell's size is clamped to full scale: an offset of 25 in a
		// row of height 20 becomes RowScale.
		if (num > A_1)
		{
			A_1 = (int)(A_1 * CellRange3.RowScale / num + 0.5);
		}
		else
		{
			A_1 = (int)CellRange3.RowScale;
		}
		num = SourceDetails().GetMetrics().GetColumnWidth(A_2);
		if (num > A_3)
		{
			A_3 = (int)(A_3 * CellRange3.ColumnScale / num + 0.5);
		}
		else
		{
			A_3 = (int)CellRange3.ColumnScale;
		}
		GetHost().Table().SetFromColumn(A_2);
		GetHost().Table().SetFromColumnOffset(A_3);
		GetHost().Table().SetFromRow(A_0);
		GetHost().Table().SetFromRowOffset(A_1);
		num = SourceDetails().GetMetrics().GetRowHeight(A_4);
		if (num > A_5)
		{
			A_5 = (int)(A_5 * CellRange3.RowScale / num + 0.5);
		}
		else
		{
			A_5 = (int)CellRange3.RowScale;
		}
		// A To column at or beyond 16383 is pinned to 16383 with a full column offset, and its
		// width is not looked up.
		if (A_6 < 16383)
		{
			num = SourceDetails().GetMetrics().GetColumnWidth(A_6);
			if (num > A_7)
			{
				A_7 = (int)(A_7 * CellRange3.ColumnScale / num + 0.5);
			}
			else
			{
				A_7 = (int)CellRange3.ColumnScale;
			}
		}
		else
		{
			A_6 = 16383;
			A_7 = (int)CellRange3.ColumnScale;
		}
		GetHost().Table().SetToColumn(A_6);
		GetHost().Table().SetToColumnOffset(A_7);
		GetHost().Table().SetToRow(A_4);
		GetHost().Table().SetToRowOffset(A_5);
		// As in SetAnchor, the values are labelled Start and then converted back to the original
		// alignment.
		if (alignment != DirectionKind.Start)
		{
			GetHost().Table().SetMode(DirectionKind.Start);
			ArrangeLayout(alignment);
		}
	}

	internal ShapeEnvironment GetEnvironment()
	{
		return Environment;
	}

	internal void SetEnvironment(ShapeEnvironment A_0)
	{
		Environment = A_0;
	}
}
