/*
 * Reads and writes a drawing object's flags, size, attached range and anchor through its drawing.
 * Flags and the size value live in the drawing's Index() store and are keyed by number, while
 * anchor cells and offsets live in Chunks(). Most anchor setters first save the current anchor
 * kind. They then write cells and offsets in the units of one fixed kind, stamp that kind on the
 * chunks, and call SetAnchorKind with the saved kind. Pixel offsets are scaled against sheet
 * metrics by CellState.ColumnScale or RowScale, and window-relative offsets become fractions of
 * 4000.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class DrawingObject
{
	internal ShapeItemList GetItems()
	{
		return this.Items;
	}

	/// <summary>
	/// Kinds greater than 19 are tested by number before the named switch. Each branch that calls
	/// GetFormulaValue casts this object to a concrete type, so a runtime type that does not match
	/// its kind throws InvalidCastException.
	/// </summary>
	internal bool HasFormulaValue()
	{
		FormatKind2 kind = this.GetObjectType();
		if ((int)kind > 19)
		{
			if (kind == (FormatKind2)25)
			{
				return true;
			}
			if (kind == (FormatKind2)30)
			{
				return ((FormulaCellV4)(object)this).GetFormulaValue() != null;
			}
			return false;
		}

		switch (kind)
		{
			case FormatKind2.Rectangle:
				return ((FormulaCell)(object)this).GetFormulaValue() != null;
			case FormatKind2.Oval:
				return ((DerivedFormatCollection)(object)this).GetFormulaValue() != null;
			case FormatKind2.Arc:
				return ((FormulaCellV3)(object)this).GetFormulaValue() != null;
			case FormatKind2.Text:
			// These six kinds report true without any formula lookup.
			case FormatKind2.Button:
			case FormatKind2.CheckBox:
			case FormatKind2.OptionButton:
			case FormatKind2.Label:
			case FormatKind2.GroupBox:
				return true;
			default:
				return false;
		}
	}

	public bool GetProtected()
	{
		// Reads bit 1 of property 959 and returns false when the store gives back the default.
		return this.GetDrawing().Index().GetBit(959, 1, false);
	}

	public void SetProtected(bool value)
	{
		// The capability check runs before the bit is written.
		this.CheckCapability(Capability.Protection);
		this.GetDrawing().Index().SetBit(959, 1, value);
	}

	/// <summary>
	/// Pictures and kind 24 default to true and every other kind to false. The default is handed to
	/// GetBit and used only when the bit has no stored value.
	/// </summary>
	public bool HasFormulaBody()
	{
		bool defaultValue = false;
		FormatKind2 kind = this.GetObjectType();
		if (kind == FormatKind2.Picture || kind == (FormatKind2)24)
		{
			defaultValue = true;
		}
		return this.GetDrawing().Index().GetBit(127, 7, defaultValue);
	}

	/// <summary>
	/// Writes the same bit 7 of property 127 that HasFormulaBody reads.
	/// </summary>
	public void SetVisibleFlag(bool value)
	{
		this.GetDrawing().Index().SetBit(127, 7, value);
	}

	/// <summary>
	/// The cast truncates toward zero, so a stored 3.9 is returned as 3.
	/// </summary>
	public int GetColumn()
	{
		return (int)this.GetWidth();
	}

	public void SetColumn(int value)
	{
		this.SetWidth(value);
	}

	public double GetWidth()
	{
		// The value is stored as a float under key 4, defaults to 0 and is widened to double on
		// return.
		double result = this.GetDrawing().Index().GetFloat(4, 0f);
		return result;
	}

	public void SetWidth(double value)
	{
		double old = this.GetWidth();
		// An exact equality test; an unchanged value skips all anchor work and the store write.
		if (old == value)
		{
			return;
		}

		// When bounds are not fixed, the anchor is switched to Absolute while offsets are
		// rewritten. Offsets from GetBoundsBefore(old) are written first, then those from
		// GetBoundsAfter(value), and the saved kind is restored last. Both arrays must hold at
		// least four entries, in the order from-row, from-column, to-row, to-column offset.
		if (!this.HasFixedBounds())
		{
			NodeKind3 selectedKind = this.GetAnchorKind();
			this.SetAnchorKind(NodeKind3.Absolute);
			int[] arr = this.GetBoundsBefore(old);
			this.Drawing.Chunks().SetFromRowOffset(arr[0]);
			this.Drawing.Chunks().SetFromColumnOffset(arr[1]);
			this.Drawing.Chunks().SetToRowOffset(arr[2]);
			this.Drawing.Chunks().SetToColumnOffset(arr[3]);
			int[] arr1 = this.GetBoundsAfter(value);
			this.Drawing.Chunks().SetFromRowOffset(arr1[0]);
			this.Drawing.Chunks().SetFromColumnOffset(arr1[1]);
			this.Drawing.Chunks().SetToRowOffset(arr1[2]);
			this.Drawing.Chunks().SetToColumnOffset(arr1[3]);
			this.SetAnchorKind(selectedKind);
		}

		// Runs whether or not the anchor was adjusted.
		this.SetHeightInternal(value);
	}

	internal void SetHeightInternal(double value)
	{
		// Narrowing to float can lose precision, so a later read may not compare equal to the
		// double passed in.
		this.GetDrawing().Index().SetFloat(4, (float)value);
	}

	/// <summary>
	/// Builds a new single-entry collection, stores its first range under key 50050 and sets bit 3
	/// of property 959. The range returned is the same object that was stored. RemoveShape undoes
	/// both steps.
	/// </summary>
	internal CellRange2 CreateComment(string text)
	{
		CellRangeCollection ranges = new CellRangeCollection(null);
		ranges.AddRangeOrReuse(0, 0, 1, 1, text);
		this.GetDrawing().Index().SetValue(50050, ShapeKind.Range, ranges.RangeAt(0));
		this.GetDrawing().Index().SetBit(959, 3, true);
		return ranges.RangeAt(0);
	}

	public void RemoveShape()
	{
		this.GetDrawing().Index().Remove(50050);
		this.GetDrawing().Index().SetBit(959, 3, false);
	}

	internal CellRange2 GetRange()
	{
		return this.GetDrawing().Index().GetRange();
	}

	internal object GetTag()
	{
		return this.eof;
	}

	internal void SetTag(object value)
	{
		this.eof = value;
	}

	/// <summary>
	/// Fill, Style, Border and Comments are replaced only when the source has them; when the source
	/// value is null, this object keeps its own. Data is passed through ByteTransformer between the
	/// two owner books before the drawing is copied.
	/// </summary>
	internal void CopyFrom(DrawingObject source, CellSource cellSource)
	{
		if (source.Fill != null)
		{
			this.Fill = new FillFormat();
			this.Fill.Kind = source.Fill.Kind;
			this.Fill.Color = source.Fill.Color;
			this.Fill.Transparency = source.Fill.Transparency;
		}

		this.Data = ByteTransformer.Transform(source.GetOwnerBook(), this.GetOwnerBook(), source.Data, 0, 0, 0);
		this.GetDrawing().CopyFrom(source.GetDrawing());

		if (source.Style != null)
		{
			this.EnsureStyle().CopyFrom(source.Style);
		}

		// Copies into this object's existing owner, so GetOwner() must not return null here
		// whenever the source has an owner.
		if (source.GetOwner() != null)
		{
			this.GetOwner().CopyFrom(source.GetOwner());
		}
		else
		{
			this.SetOwner(null);
		}

		this.SetLocation(source.GetLocation());
		this.IsVisible = source.IsVisible;
		this.Name = source.Name;
		this.IsVisible = source.IsVisible;

		if (source.Border != null)
		{
			this.Border = new BorderFormat(this);
			this.Border.CopyFrom(source.Border);
		}

		if (source.Comments != null)
		{
			this.Comments = new CommentList(this.GetParent());
			this.Comments.CopyFrom(source.Comments);
		}

		// Source items are appended to this object's entries without clearing them first, so
		// copying twice duplicates the items.
		if (source.Items == null || source.Items.Entries == null)
		{
			return;
		}

		foreach (ShapeItem item in source.Items.Entries)
		{
			ShapeItem copy = new ShapeItem();
			copy.CopyFrom(item);
			this.EnsureItems().GetEntries().Add(copy);
		}
	}

	/// <summary>
	/// Sets whole cells with zero offsets in Relative units. When the saved kind is not Relative,
	/// the chunks are stamped Relative and SetAnchorKind is then called with the saved kind. When
	/// it is already Relative, nothing further happens.
	/// </summary>
	public void SetAnchor(int fromColumn, int fromRow, int toColumn, int toRow)
	{
		NodeKind3 selectedKind = this.GetAnchorKind();
		this.GetDrawing().Chunks().SetFromRow(fromRow);
		this.GetDrawing().Chunks().SetFromRowOffset(0);
		this.GetDrawing().Chunks().SetFromColumn(fromColumn);
		this.GetDrawing().Chunks().SetFromColumnOffset(0);
		this.GetDrawing().Chunks().SetToRow(toRow);
		this.GetDrawing().Chunks().SetToRowOffset(0);
		this.GetDrawing().Chunks().SetToColumn(toColumn);
		this.GetDrawing().Chunks().SetToColumnOffset(0);

		if (selectedKind != NodeKind3.Relative)
		{
			this.GetDrawing().Chunks().SetAnchorKind(NodeKind3.Relative);
			this.SetAnchorKind(selectedKind);
		}
	}

	internal void SetPosition(int column, int columnOffset, int row, int rowOffset)
	{
		NodeKind3 selectedKind = this.GetAnchorKind();
		// The anchor is switched to CellBased before any write, and the saved kind is restored at
		// the end.
		this.SetAnchorKind(NodeKind3.CellBased);
		int scale = 0;

		if (columnOffset == 0)
		{
			this.GetDrawing().Chunks().SetFromColumn(column);
			this.GetDrawing().Chunks().SetFromColumnOffset(0);
		}
		else
		{
			scale = this.GetSheet().GetMetrics().GetColumnPixelWidth(column);
			// Converts a pixel offset to cell units, rounding by adding 0.5. For example, 32
			// pixels in a 64-pixel column gives half of ColumnScale. A zero offset takes the other
			// branch and skips the metric lookup.
			columnOffset = (int)(columnOffset * CellState.ColumnScale / scale + 0.5);
			this.GetDrawing().Chunks().SetFromColumn(column);
			this.GetDrawing().Chunks().SetFromColumnOffset(columnOffset);
		}

		if (rowOffset == 0)
		{
			this.GetDrawing().Chunks().SetFromRow(row);
			this.GetDrawing().Chunks().SetFromRowOffset(0);
		}
		else
		{
			scale = this.GetSheet().GetMetrics().GetRowPixelHeight(row);
			rowOffset = (int)(rowOffset * CellState.RowScale / scale + 0.5);
			this.GetDrawing().Chunks().SetFromRow(row);
			this.GetDrawing().Chunks().SetFromRowOffset(rowOffset);
		}

		this.SetAnchorKind(selectedKind);
	}

	/// <summary>
	/// The from offsets are taken as given. The to offsets are the start plus the extent, capped at
	/// 4000, so top 3500 with height 800 gives 4000, not 4300.
	/// </summary>
	internal void ExtendBounds(int top, int left, int height, int width)
	{
		NodeKind3 selectedKind = this.GetAnchorKind();

		this.GetDrawing().Chunks().SetFromRowOffset(top);
		this.GetDrawing().Chunks().SetFromColumnOffset(left);

		this.GetDrawing().Chunks().SetToRowOffset(height + top >= 4000 ? 4000 : height + top);
		this.GetDrawing().Chunks().SetToColumnOffset(width + left >= 4000 ? 4000 : width + left);

		if (selectedKind != NodeKind3.Relative)
		{
			this.GetDrawing().Chunks().SetAnchorKind(NodeKind3.Relative);
			this.SetAnchorKind(selectedKind);
		}
	}

	internal void SetPlacement(int top, int left, int bottom, int right)
	{
		// Stamps Absolute on the chunks and keeps it, with no restore. Cells are not touched, only
		// the four offsets.
		this.GetDrawing().Chunks().SetAnchorKind(NodeKind3.Absolute);
		this.GetDrawing().Chunks().SetFromColumnOffset(left);
		this.GetDrawing().Chunks().SetFromRowOffset(top);
		this.GetDrawing().Chunks().SetToRowOffset(bottom);
		this.GetDrawing().Chunks().SetToColumnOffset(right);
	}

	internal void GetPlacement(out int top, out int left, out int bottom, out int right)
	{
		// Offsets are read while the anchor is Relative, and any other kind is restored
		// afterwards, so callers always get Relative values.
		NodeKind3 selectedKind = this.GetAnchorKind();

		if (selectedKind != NodeKind3.Relative)
		{
			this.SetAnchorKind(NodeKind3.Relative);
		}

		top = this.GetDrawing().Chunks().GetFromRowOffset();
		left = this.GetDrawing().Chunks().GetFromColumnOffset();

		bottom = this.GetDrawing().Chunks().GetToRowOffset();
		right = this.GetDrawing().Chunks().GetToColumnOffset();

		if (selectedKind != NodeKind3.Relative)
		{
			this.SetAnchorKind(selectedKind);
		}
	}

	/// <summary>
	/// All six values are written in CellBased units, with the same stamp-then-restore step used
	/// when the saved kind differs.
	/// </summary>
	internal void SetFullLayout(int column, int columnOffset, int row, int rowOffset, int right, int bottom)
	{
		NodeKind3 selectedKind = this.GetAnchorKind();

		this.GetDrawing().Chunks().SetToRowOffset(bottom);
		this.GetDrawing().Chunks().SetToColumnOffset(right);
		this.GetDrawing().Chunks().SetFromRow(row);
		this.GetDrawing().Chunks().SetFromRowOffset(rowOffset);
		this.GetDrawing().Chunks().SetFromColumn(column);
		this.GetDrawing().Chunks().SetFromColumnOffset(columnOffset);

		if (selectedKind != NodeKind3.CellBased)
		{
			this.GetDrawing().Chunks().SetAnchorKind(NodeKind3.CellBased);
			this.SetAnchorKind(selectedKind);
		}
	}

	internal void ApplyTransform(int column, int columnOffset, int row, int rowOffset, int height, int width)
	{
		NodeKind3 selectedKind = this.GetAnchorKind();

		// Window-anchored objects start at offset 0. Unless the anchor is CellBased, their extent
		// is scaled to 4000 of the window size. Width goes to the to-row offset and height to the
		// to-column offset, as in the branch below.
		if (this.IsWindowAnchored())
		{
			this.GetDrawing().Chunks().SetFromRowOffset(0);
			this.GetDrawing().Chunks().SetFromColumnOffset(0);

			if (selectedKind != NodeKind3.CellBased)
			{
				ViewWindow window = ((Workbook5)this.GetProperties().GetWorkbook()).GetWindowInfo();
				this.GetDrawing().Chunks().SetToRowOffset((int)(width * 4000f / window.GetWidth() + 0.5));
				this.GetDrawing().Chunks().SetToColumnOffset((int)(height * 4000f / window.GetHeight() + 0.5));
				return;
			}

			this.GetDrawing().Chunks().SetToRowOffset(width);
			this.GetDrawing().Chunks().SetToColumnOffset(height);
			return;
		}

		// Sheet-anchored objects have their pixel offsets converted to cell units the same way
		// SetPosition does, and they are written as CellBased.
		if (!this.IsViewRelative())
		{
			int scale = this.GetSheet().GetMetrics().GetColumnPixelWidth(column);
			columnOffset = (int)(columnOffset * CellState.ColumnScale / scale + 0.5);
			scale = this.GetSheet().GetMetrics().GetRowPixelHeight(row);
			rowOffset = (int)(rowOffset * CellState.RowScale / scale + 0.5);
			this.GetDrawing().Chunks().SetToRowOffset(width);
			this.GetDrawing().Chunks().SetToColumnOffset(height);
			this.GetDrawing().Chunks().SetFromRow(row);
			this.GetDrawing().Chunks().SetFromRowOffset(rowOffset);
			this.GetDrawing().Chunks().SetFromColumn(column);
			this.GetDrawing().Chunks().SetFromColumnOffset(columnOffset);

			if (selectedKind != NodeKind3.CellBased)
			{
				this.GetDrawing().Chunks().SetAnchorKind(NodeKind3.CellBased);
				this.SetAnchorKind(selectedKind);
			}
			return;
		}

		// View-relative objects measure their position from the sheet origin and express it as a
		// fraction of 4000 of the view window.
		ViewWindow view = ((Workbook5)this.GetProperties().GetWorkbook()).GetWindowInfo();
		int viewLeft = view.GetLeft();
		int viewTop = view.GetTop();
		int viewWidth = view.GetWidth();
		int viewHeight = view.GetHeight();

		int x = this.MeasureEndWidth(0, 0, row, 0) + rowOffset;
		int y = this.MeasureSpanWidth(0, 0, column, 0) + columnOffset;

		if (x > viewLeft)
		{
			if (x < viewLeft + width)
			{
				int dx = x - viewLeft;
				// For example, dx 200 in an 800-pixel view gives (200 × 4000 / 800) + 0.5, which
				// truncates to 1000. The extent is capped at 4000 when it would pass the right
				// edge.
				this.GetDrawing().Chunks().SetFromRowOffset((int)(dx * 4000f / viewWidth + 0.5));
				if (dx + width < viewWidth)
				{
					this.GetDrawing().Chunks().SetToRowOffset((int)(width * 4000f / viewWidth + 0.5));
				}
				else
				{
					this.GetDrawing().Chunks().SetToRowOffset(4000);
				}
			}
			else
			{
				// A start past the visible span puts both offsets at 4000.
				this.GetDrawing().Chunks().SetFromRowOffset(4000);
				this.GetDrawing().Chunks().SetToRowOffset(4000);
			}
		}
		else
		{
			// A start at or before the view's left edge is clamped to 0, and only the extent is
			// scaled.
			this.GetDrawing().Chunks().SetFromRowOffset(0);
			if (width < viewWidth)
			{
				this.GetDrawing().Chunks().SetToRowOffset((int)(width * 4000f / viewWidth + 0.5));
			}
			else
			{
				this.GetDrawing().Chunks().SetToRowOffset(4000);
			}
		}

		if (y > viewTop)
		{
			if (y < viewTop + width)
			{
				int dy = y - viewTop;
				this.GetDrawing().Chunks().SetFromColumnOffset((int)(dy * 4000f / viewWidth + 0.5));
				if (dy + height < viewHeight)
				{
					this.GetDrawing().Chunks().SetToColumnOffset((int)(height * 4000f / viewHeight + 0.5));
				}
				else
				{
					this.GetDrawing().Chunks().SetToColumnOffset(4000);
				}
			}
			else
			{
				this.GetDrawing().Chunks().SetFromColumnOffset(4000);
				this.GetDrawing().Chunks().SetToColumnOffset(4000);
			}
		}
		else
		{
			this.GetDrawing().Chunks().SetFromColumnOffset(0);
			if (height < viewHeight)
			{
				this.GetDrawing().Chunks().SetToColumnOffset((int)(height * 4000f / viewHeight + 0.5));
			}
			else
			{
				this.GetDrawing().Chunks().SetToColumnOffset(4000);
			}
		}

		// Leaves the anchor Relative, with no restore of the saved kind.
		this.GetDrawing().Chunks().SetAnchorKind(NodeKind3.Relative);
	}

	/// <summary>
	/// Reads the anchor in Relative units and converts each offset back to pixels as offset × cell
	/// size / scale, rounded. The output is from-row, from-row pixels, from-column, from-column
	/// pixels, then the same four values for the to corner. Each value after the first is preceded
	/// by the string that RecordTableEnumerator.GetString("", 5) returns.
	/// </summary>
	internal string ToRecordString()
	{
		int align = 5;
		NodeKind3 selectedKind = this.GetAnchorKind();
		this.SetAnchorKind(NodeKind3.Relative);
		int x = this.GetDrawing().Chunks().GetFromRow();
		int dx = this.GetDrawing().Chunks().GetFromColumn();
		int dg = this.GetSheet().GetMetrics().GetColumnWidth(dx);
		int x2 = (int)(this.GetDrawing().Chunks().GetFromColumnOffset() * dg / CellState.ColumnScale + 0.5);
		int scale = this.GetSheet().GetMetrics().GetRowHeight(x);
		int y1 = (int)(this.GetDrawing().Chunks().GetFromRowOffset() * scale / CellState.RowScale + 0.5);
		int y = this.GetDrawing().Chunks().GetToRow();
		int dy = this.GetDrawing().Chunks().GetToColumn();
		int xNumber = this.GetSheet().GetMetrics().GetColumnWidth(dy);
		int x1 = (int)(this.GetDrawing().Chunks().GetToColumnOffset() * xNumber / CellState.ColumnScale + 0.5);
		int yNumber = this.GetSheet().GetMetrics().GetRowHeight(y);
		int y2 = (int)(this.GetDrawing().Chunks().GetToRowOffset() * yNumber / CellState.RowScale + 0.5);
		this.SetAnchorKind(selectedKind);

		return x.ToString() +
			RecordTableEnumerator.GetString("", align) + y1.ToString() +
			RecordTableEnumerator.GetString("", align) + dx.ToString() +
			RecordTableEnumerator.GetString("", align) + x2.ToString() +
			RecordTableEnumerator.GetString("", align) + y.ToString() +
			RecordTableEnumerator.GetString("", align) + y2.ToString() +
			RecordTableEnumerator.GetString("", align) + dy.ToString() +
			RecordTableEnumerator.GetString("", align) + x1.ToString();
	}

	internal void ApplyGeometry(int fromColumn, int fromColumnOffset, int fromRow, int fromRowOffset, int toColumn, int toColumnOffset, int toRow, int toRowOffset)
	{
		NodeKind3 selectedKind = this.GetAnchorKind();

		int size = this.GetSheet().GetMetrics().GetColumnWidth(fromColumn);
		// An offset smaller than the cell size is scaled, so 20 in a 40-unit column gives half of
		// ColumnScale. An offset equal to or larger than the size clamps to the full ColumnScale.
		if (size > fromColumnOffset)
		{
			fromColumnOffset = (int)(fromColumnOffset * CellState.ColumnScale / size + 0.5);
		}
		else
		{
			fromColumnOffset = (int)CellState.ColumnScale;
		}

		size = this.GetSheet().GetMetrics().GetRowHeight(fromRow);
		if (size > fromRowOffset)
		{
			fromRowOffset = (int)(fromRowOffset * CellState.RowScale / size + 0.5);
		}
		else
		{
			fromRowOffset = (int)CellState.RowScale;
		}

		this.GetDrawing().Chunks().SetFromRow(fromRow);
		this.GetDrawing().Chunks().SetFromRowOffset(fromRowOffset);
		this.GetDrawing().Chunks().SetFromColumn(fromColumn);
		this.GetDrawing().Chunks().SetFromColumnOffset(fromColumnOffset);

		size = this.GetSheet().GetMetrics().GetColumnWidth(toColumn);
		if (size > toColumnOffset)
		{
			toColumnOffset = (int)(toColumnOffset * CellState.ColumnScale / size + 0.5);
		}
		else
		{
			toColumnOffset = (int)CellState.ColumnScale;
		}

		// Rows at or beyond 16383 are pinned to 16383 with a full row offset, and the row-height
		// lookup is skipped.
		if (toRow >= 16383)
		{
			toRow = 16383;
			toRowOffset = (int)CellState.RowScale;
		}
		else
		{
			size = this.GetSheet().GetMetrics().GetRowHeight(toRow);
			if (size > toRowOffset)
			{
				toRowOffset = (int)(toRowOffset * CellState.RowScale / size + 0.5);
			}
			else
			{
				toRowOffset = (int)CellState.RowScale;
			}
		}

		this.GetDrawing().Chunks().SetToRow(toRow);
		this.GetDrawing().Chunks().SetToRowOffset(toRowOffset);
		this.GetDrawing().Chunks().SetToColumn(toColumn);
		this.GetDrawing().Chunks().SetToColumnOffset(toColumnOffset);

		// Stored in Relative units, then restored to the saved kind as in SetAnchor.
		if (selectedKind != NodeKind3.Relative)
		{
			this.GetDrawing().Chunks().SetAnchorKind(NodeKind3.Relative);
			this.SetAnchorKind(selectedKind);
		}
	}

	internal ShapeProperties GetProperties()
	{
		return this.Properties;
	}
}
