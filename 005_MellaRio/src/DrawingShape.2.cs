/*
 * Forwards visibility, enabled state and alignment to an optional handler, and reads or writes the
 * style code and the anchor through the Commands() chain. Most of the code converts the anchor
 * between OneCell, TwoCell and Absolute placements, and SetMode is the only place the placement
 * changes. The setters for Left, Top, Right and Bottom switch to TwoCell, write one cell
 * coordinate, then call SetMode again so the values are converted back to the original placement.
 * The position getters return 0 for a primary view or a locked shape. For a tag-default shape they
 * scale anchor values by the parent Folder2's pixel size over 4000.
 */
using System;

internal partial class DrawingShape
{
	public ViewAdapter CreateAdapter()
	{
		return new ViewAdapter(this);
	}

	internal ParameterAccessor CreateCursor()
	{
		return new ParameterAccessor(this);
	}

	public bool IsVisible()
	{
		// With no handler the shape reports itself visible, and the setter below does nothing.
		if (Handler() == null)
		{
			return true;
		}
		return Handler().IsVisible();
	}

	public void SetVisible(bool visible)
	{
		if (Handler() == null)
		{
			return;
		}
		Handler().SetVisible(visible);
	}

	public bool IsEnabled()
	{
		if (Handler() == null)
		{
			return true;
		}
		return Handler().IsEnabled();
	}

	public void SetEnabled(bool enabled)
	{
		if (Handler() == null)
		{
			return;
		}
		Handler().SetEnabled(enabled);
	}

	public bool CheckEnabled()
	{
		return IsEnabled();
	}

	public void ResetEnabled(bool enabled)
	{
		SetEnabled(true);
	}

	public NodeKind GetAlignment()
	{
		// Without a handler the alignment falls back to NodeKind.Default.
		if (Handler() != null)
		{
			return Handler().GetAlignment();
		}
		return NodeKind.Default;
	}

	internal void SetAlignment(NodeKind alignment)
	{
		if (Handler() == null)
		{
			return;
		}
		Handler().SetAlignment(alignment);
	}

	public FormatCode GetStyle()
	{
		Type type = typeof(FormatCode);
		// The stored short may hold a number FormatCode does not name; such values come back as
		// Undefined instead of an unnamed enum value.
		if (!Enum.IsDefined(type, Commands().Format().GetCode()))
		{
			return FormatCode.Undefined;
		}
		return (FormatCode)Commands().Format().GetCode();
	}

	public void SetStyle(FormatCode style)
	{
		// Stores the enum's numeric value as a short, the type the format record uses.
		Commands().Format().SetCode((short)style);
	}

	public CellKind7 GetMode()
	{
		return Commands().Anchor().GetPlacement();
	}

	public void SetMode(CellKind7 mode)
	{
		// Primary views, tag-default shapes and requests for the current placement leave the
		// anchor untouched.
		if (IsPrimaryView())
		{
			return;
		}
		if (IsTagDefault())
		{
			return;
		}
		if (Commands().Anchor().GetPlacement() == mode)
		{
			return;
		}
		int first = 0;
		int second = 0;
		// A locked shape never becomes Absolute; its offsets are rescaled with the active view's
		// pixel width and height on a 4000 scale.
		if (IsLocked())
		{
			if (mode == CellKind7.Absolute)
			{
				return;
			}
			WorkbookContext2 context = (WorkbookContext2)Owner().GetContext();
			first = context.GetActiveView().ComputeWidthPixels();
			second = context.GetActiveView().ComputeHeightPixels();
			if (Commands().Anchor().GetPlacement() == CellKind7.OneCell)
			{
				// Example: width 800 px and a difference of 1000 give 800*1000/4000+0.5 = 200.5,
				// truncated to 200.
				int value = (int)(first * (Commands().Anchor().GetRightOffset() - Commands().Anchor().GetBottom()) / 4000f + 0.5);
				Commands().Anchor().SetStartOffset(value);
				value = (int)(second * (Commands().Anchor().GetHeight() - Commands().Anchor().GetTop()) / 4000f + 0.5);
				Commands().Anchor().SetEndOffset(value);
			}
			else
			{
				// The inverse scaling: 200 over 800 px gives 200*4000/800 = 1000, plus the stored
				// Bottom.
				Commands().Anchor().SetStartOffset((int)(Commands().Anchor().GetRightOffset() * 4000f / first + 0.5) + Commands().Anchor().GetBottom());
				Commands().Anchor().SetEndOffset((int)(Commands().Anchor().GetHeight() * 4000f / second + 0.5) + Commands().Anchor().GetTop());
			}
			Commands().Anchor().SetPlacement(mode);
			return;
		}
		int left = 0;
		int top = 0;
		int right = 0;
		int bottom = 0;
		if (Commands().Anchor().GetPlacement() == CellKind7.OneCell)
		{
			// All eight values are read before any write, so the writes below cannot change their
			// own inputs.
			left = Commands().Anchor().GetLeft();
			top = Commands().Anchor().GetTop();
			right = Commands().Anchor().GetRight();
			bottom = Commands().Anchor().GetBottom();
			int spanX = Commands().Anchor().GetWidth();
			int spanY = Commands().Anchor().GetHeight();
			int leftOffset = Commands().Anchor().GetLeftOffset();
			int rightOffset = Commands().Anchor().GetRightOffset();
			if (mode == CellKind7.Absolute)
			{
				// For Absolute, the distances from the origin cell are first stored in Top and
				// Bottom; the offsets below are then written for every target mode.
				first = ComputeRangeWidth(0, 0, right, bottom);
				second = MeasureRange(0, 0, left, top);
				Commands().Anchor().SetTop(second);
				Commands().Anchor().SetBottom(first);
			}
			first = ComputeRangeWidth(right, bottom, leftOffset, rightOffset);
			second = MeasureRange(left, top, spanX, spanY);
			Commands().Anchor().SetStartOffset(first);
			Commands().Anchor().SetEndOffset(second);
			Commands().Anchor().SetPlacement(mode);
			return;
		}
		if (Commands().Anchor().GetPlacement() == CellKind7.TwoCell)
		{
			left = Commands().Anchor().GetLeft();
			top = Commands().Anchor().GetTop();
			right = Commands().Anchor().GetRight();
			bottom = Commands().Anchor().GetBottom();
			// To OneCell, the right offset and height become index/offset pairs counted from the
			// current cells; to Absolute, distances are measured from the origin.
			if (mode == CellKind7.OneCell)
			{
				first = Commands().Anchor().GetRightOffset();
				second = Commands().Anchor().GetHeight();
				int[] bounds = ComputeBounds(right, bottom, first);
				Commands().Anchor().SetStartIndex(bounds[0]);
				Commands().Anchor().SetStartOffset(bounds[1]);
				bounds = ComputeSpan(left, top, second);
				Commands().Anchor().SetEndIndex(bounds[0]);
				Commands().Anchor().SetEndOffset(bounds[1]);
			}
			else if (mode == CellKind7.Absolute)
			{
				first = ComputeRangeWidth(0, 0, right, bottom);
				Commands().Anchor().SetBottom(first);
				second = MeasureRange(0, 0, left, top);
				Commands().Anchor().SetTop(second);
			}
			Commands().Anchor().SetPlacement(mode);
			return;
		}
		// Any other placement value is left as it is.
		if (Commands().Anchor().GetPlacement() != CellKind7.Absolute)
		{
			return;
		}
		// Absolute keeps origin distances in Bottom and Top; they are turned back into cell
		// index/offset pairs first, and the locals track the new cells for the OneCell step.
		first = Commands().Anchor().GetBottom();
		second = Commands().Anchor().GetTop();
		int[] span = ComputeSpan(0, 0, second);
		Commands().Anchor().SetLeft(span[0]);
		Commands().Anchor().SetTop(span[1]);
		left = span[0];
		top = span[1];
		span = ComputeBounds(0, 0, first);
		Commands().Anchor().SetRight(span[0]);
		Commands().Anchor().SetBottom(span[1]);
		right = span[0];
		bottom = span[1];
		if (mode == CellKind7.OneCell)
		{
			first = Commands().Anchor().GetRightOffset();
			second = Commands().Anchor().GetHeight();
			span = ComputeSpan(left, top, second);
			Commands().Anchor().SetEndIndex(span[0]);
			Commands().Anchor().SetEndOffset(span[1]);
			span = ComputeBounds(right, bottom, first);
			Commands().Anchor().SetStartIndex(span[0]);
			Commands().Anchor().SetStartOffset(span[1]);
		}
		// The placement is written last, after every value it governs.
		Commands().Anchor().SetPlacement(mode);
	}

	public int GetStartX()
	{
		if (IsPrimaryView())
		{
			return 0;
		}
		if (IsTagDefault())
		{
			Folder2 parent = (Folder2)Host;
			// Example: Top 2000 and a parent height of 300 px give 2000*300/4000+0.5 = 150.5,
			// truncated to 150, measured from the parent's start cell.
			int position = (int)(Commands().Anchor().GetTop() * parent.ComputeHeightPixels() / 4000f + 0.5);
			int[] span = ComputeSpan(parent.GetStartX(), parent.GetStartY(), position);
			return span[0];
		}
		if (IsLocked())
		{
			return 0;
		}
		if (GetMode() == CellKind7.TwoCell)
		{
			return Commands().Anchor().GetLeft();
		}
		if (GetMode() != CellKind7.OneCell)
		{
			// In Absolute placement Top holds a distance from the origin, which ComputeSpan turns
			// into a cell position.
			int value = Commands().Anchor().GetTop();
			int[] result = ComputeSpan(0, 0, value);
			return result[0];
		}
		return Commands().Anchor().GetLeft();
	}

	public void SetLeft(int left)
	{
		// Validation runs before the early returns, so it applies even when nothing is changed.
		NameValidator.CheckLeft(left);
		if (IsPrimaryView())
		{
			return;
		}
		if (IsTagDefault())
		{
			return;
		}
		if (IsLocked())
		{
			return;
		}
		CellKind7 mode = GetMode();
		SetMode(CellKind7.TwoCell);
		Commands().Anchor().SetLeft(left);
		SetMode(mode);
	}

	public int GetStartY()
	{
		if (IsPrimaryView())
		{
			return 0;
		}
		if (IsTagDefault())
		{
			Folder2 parent = (Folder2)Host;
			int position = (int)(Commands().Anchor().GetTop() * parent.ComputeHeightPixels() / 4000f + 0.5);
			int[] span = ComputeSpan(parent.GetStartX(), parent.GetStartY(), position);
			return span[1];
		}
		if (IsLocked())
		{
			return 0;
		}
		if (GetMode() != CellKind7.TwoCell && GetMode() != CellKind7.OneCell)
		{
			int value = Commands().Anchor().GetTop();
			int[] result = ComputeSpan(0, 0, value);
			return result[1];
		}
		// In cell placements the row is clamped to UnitScale.MaxTop.
		if (Commands().Anchor().GetTop() > UnitScale.MaxTop)
		{
			return (int)UnitScale.MaxTop;
		}
		return Commands().Anchor().GetTop();
	}

	public void SetTop(int top)
	{
		// Values below 0 or above MaxTop are dropped without any change or signal.
		if (top < 0)
		{
			return;
		}
		if (top > UnitScale.MaxTop)
		{
			return;
		}
		if (IsPrimaryView())
		{
			return;
		}
		if (IsTagDefault())
		{
			return;
		}
		if (IsLocked())
		{
			return;
		}
		CellKind7 mode = GetMode();
		SetMode(CellKind7.TwoCell);
		Commands().Anchor().SetTop(top);
		SetMode(mode);
	}

	public int GetEndX()
	{
		if (IsPrimaryView())
		{
			return 0;
		}
		if (IsTagDefault())
		{
			Folder2 parent = (Folder2)Host;
			// Uses Bottom scaled by the parent's pixel width, counted from the parent's end cell.
			int position = (int)(Commands().Anchor().GetBottom() * parent.ComputeWidthPixels() / 4000f + 0.5);
			int[] bounds = ComputeBounds(parent.GetEndX(), parent.GetEndY(), position);
			return bounds[0];
		}
		if (IsLocked())
		{
			return 0;
		}
		if (GetMode() == CellKind7.TwoCell)
		{
			return Commands().Anchor().GetRight();
		}
		if (GetMode() != CellKind7.OneCell)
		{
			int value = Commands().Anchor().GetBottom();
			int[] result = ComputeBounds(0, 0, value);
			return result[0];
		}
		return Commands().Anchor().GetRight();
	}

	public void SetRight(int right)
	{
		NameValidator.CheckRight(right);
		if (IsPrimaryView())
		{
			return;
		}
		if (IsTagDefault())
		{
			return;
		}
		if (IsLocked())
		{
			return;
		}
		CellKind7 mode = GetMode();
		SetMode(CellKind7.TwoCell);
		Commands().Anchor().SetRight(right);
		SetMode(mode);
	}

	public int GetEndY()
	{
		if (IsPrimaryView())
		{
			return 0;
		}
		if (IsTagDefault())
		{
			Folder2 parent = (Folder2)Host;
			int position = (int)(Commands().Anchor().GetBottom() * parent.ComputeWidthPixels() / 4000f + 0.5);
			int[] bounds = ComputeBounds(parent.GetEndX(), parent.GetEndY(), position);
			return bounds[1];
		}
		if (IsLocked())
		{
			return 0;
		}
		if (GetMode() != CellKind7.TwoCell && GetMode() != CellKind7.OneCell)
		{
			int value = Commands().Anchor().GetBottom();
			int[] result = ComputeBounds(0, 0, value);
			return result[1];
		}
		// Clamped to UnitScale.MaxBottom in cell placements, as GetStartY clamps to MaxTop.
		if (Commands().Anchor().GetBottom() > UnitScale.MaxBottom)
		{
			return (int)UnitScale.MaxBottom;
		}
		return Commands().Anchor().GetBottom();
	}

	public void SetBottom(int bottom)
	{
		// Out-of-range values are ignored silently, as in SetTop.
		if (bottom < 0)
		{
			return;
		}
		if (bottom > UnitScale.MaxBottom)
		{
			return;
		}
		if (IsPrimaryView())
		{
			return;
		}
		if (IsTagDefault())
		{
			return;
		}
		if (IsLocked())
		{
			return;
		}
		CellKind7 mode = GetMode();
		SetMode(CellKind7.TwoCell);
		Commands().Anchor().SetBottom(bottom);
		SetMode(mode);
	}

	public int FindLastVisibleIndex()
	{
		// Only OneCell shapes with custom widths are capped; any other case returns GetSpanX
		// unchanged.
		int result = GetSpanX();
		if (GetMode() != CellKind7.OneCell)
		{
			return result;
		}
		RecordTable3 table = Metrics().GetRecordTable();
		if (!table.HasCustomWidth())
		{
			return result;
		}
		RecordList3 rows = table.GetRows();
		// An empty row list gives 0, not the span.
		if (rows.Count == 0)
		{
			return 0;
		}
		// Scans from the last row; the first row that is not hidden caps the result at its index,
		// e.g. span 12 and last visible index 9 give 9. If every row is hidden, the span is
		// returned.
		for (int index = rows.Count - 1; index >= 0; index--)
		{
			CellRow row = rows.GetItem(index);
			if (row.IsHidden())
			{
				continue;
			}
			if (result > row.GetIndex())
			{
				result = row.GetIndex();
			}
			return result;
		}
		return result;
	}

	public int GetSpanX()
	{
		if (IsPrimaryView())
		{
			return 0;
		}
		if (IsTagDefault())
		{
			Folder2 parent = (Folder2)Host;
			int position = (int)((Commands().Anchor().GetTop() + Commands().Anchor().GetHeight()) * parent.ComputeHeightPixels() / 4000f + 0.5);
			int[] span = ComputeSpan(parent.GetStartX(), parent.GetStartY(), position);
			return span[0];
		}
		if (IsLocked())
		{
			return 0;
		}
		// OneCell stores the width directly. Absolute adds Top to the height and measures from the
		// origin, and TwoCell measures the height from its Left/Top cell.
		if (GetMode() == CellKind7.OneCell)
		{
			return Commands().Anchor().GetWidth();
		}
		int length = Commands().Anchor().GetHeight();
		int startX = 0;
		int startY = 0;
		if (GetMode() != CellKind7.TwoCell)
		{
			length += Commands().Anchor().GetTop();
		}
		else
		{
			startX = Commands().Anchor().GetLeft();
			startY = Commands().Anchor().GetTop();
		}
		int[] result = ComputeSpan(startX, startY, length);
		return result[0];
	}

	public void SetBounds(int left)
	{
		NameValidator.CheckLeft(left);
		if (IsPrimaryView())
		{
			return;
		}
		if (IsTagDefault())
		{
			return;
		}
		if (IsLocked())
		{
			return;
		}
		// The span is read before the placement switch, so it reflects the original placement;
		// ComputeLeftBounds then sets Left and Top in TwoCell before the placement is restored.
		int spanY = GetSpanY();
		CellKind7 mode = GetMode();
		SetMode(CellKind7.TwoCell);
		int height = Commands().Anchor().GetHeight();
		int[] bounds = ComputeLeftBounds(left, spanY, height);
		Commands().Anchor().SetLeft(bounds[0]);
		Commands().Anchor().SetTop(bounds[1]);
		SetMode(mode);
	}

	public int GetSpanY()
	{
		if (IsPrimaryView())
		{
			return 0;
		}
		if (IsTagDefault())
		{
			Folder2 parent = (Folder2)Host;
			int position = (int)((Commands().Anchor().GetTop() + Commands().Anchor().GetHeight()) * parent.ComputeHeightPixels() / 4000f + 0.5);
			int[] span = ComputeSpan(parent.GetStartX(), parent.GetStartY(), position);
			return span[1];
		}
		if (IsLocked())
		{
			return 0;
		}
		// Mirrors GetSpanX but returns the second element of the computed pair.
		if (GetMode() == CellKind7.OneCell)
		{
			return Commands().Anchor().GetHeight();
		}
		int length = Commands().Anchor().GetHeight();
		int startX = 0;
		int startY = 0;
		if (GetMode() != CellKind7.TwoCell)
		{
			length += Commands().Anchor().GetTop();
		}
		else
		{
			startX = Commands().Anchor().GetLeft();
			startY = Commands().Anchor().GetTop();
		}
		int[] result = ComputeSpan(startX, startY, length);
		return result[1];
	}
}
