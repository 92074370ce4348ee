/*
 * Reads and writes a shape's position and size by converting pixel, inch, point and percent values
 * into coordinates on the host anchor returned by GetHost().GetAnchor(). Most members branch on
 * CanAdvance(). When it is false, offsets are stored relative to a cell and scaled by that
 * column's width or row's height against CellRange3.WidthScale or HeightScale. When it is true,
 * values are mapped onto a 0–4000 grid over the drawing area, clamped at 4000. ParentIsActive()
 * makes several setters return early and sends several getters straight to the anchor.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeFrame
{
	/// <summary>
	/// Returned by GetLinkedSource, cast to DocumentView, only while ParentIsActive() is true.
	/// </summary>
	internal object Parent;

	public void ApplyLeftMargin(int A_0)
	{
		if (ParentIsActive())
		{
			return;
		}
		if (!CanAdvance())
		{
			// In cell mode the pixel offset is measured inside the column at GetHorizontalEnd(),
			// so it cannot exceed that column's pixel width.
			Workbook3 workbook = SourceDetails().GetWorkbook();
			int columnWidth = workbook.GetColumnWidthPixels(GetHorizontalEnd());
			if (columnWidth < A_0)
			{
				throw new ArgumentException(RecordTableEnumerator.GetString("", 2));
			}
			// The offset becomes a fraction of the column scaled by WidthScale, rounded by adding
			// 0.5 before truncation; for example, 32 pixels in a 64-pixel column stores half of
			// WidthScale.
			SetVerticalOffset((int)(A_0 * CellRange3.WidthScale / columnWidth + 0.5));
			return;
		}
		WorkbookContext2 context = (WorkbookContext2)GetEnvironment().GetParent();
		// Maps pixels onto the 0–4000 grid: 150 pixels on a 600-pixel-wide drawing area gives
		// 150*4000/600 + 0.5 = 1000.5, truncated to 1000, and anything past the edge is clamped to
		// 4000.
		int num = (int)(A_0 * 4000f / context.GetDrawingArea().GetWidth() + 0.5);
		if (num > 4000)
		{
			num = 4000;
		}
		GetHost().GetAnchor().SetLeft(num);
	}

	public double LeftMarginInches
	{
		get
		{
			return PixelsToInches((double)GetColumnOffset());
		}
		set
		{
			// Inches and points are turned into pixels and passed to ApplyLeftMargin, so all its
			// checks and scaling apply; the getter reads GetColumnOffset().
			ApplyLeftMargin(InchesToPixels(value));
		}
	}

	public double LeftMarginPoints
	{
		get
		{
			return PixelsToPoints(GetColumnOffset());
		}
		set
		{
			ApplyLeftMargin(PointsToPixels(value));
		}
	}

	public int ReadRightMargin()
	{
		if (IsEmpty())
		{
			return 0;
		}
		if (!CanAdvance())
		{
			Workbook3 workbook = SourceDetails().GetWorkbook();
			int rowHeight = workbook.GetRowHeightPixels(GetHorizontalStart());
			// This reverses the scaling in ApplyRightMargin: the stored fraction of HeightScale is
			// multiplied back by the row's pixel height and rounded.
			return (int)(rowHeight * GetVerticalStart() / CellRange3.HeightScale + 0.5);
		}
		WorkbookContext2 context = (WorkbookContext2)GetEnvironment().GetParent();
		// Turns the 0–4000 anchor top back into pixels using the drawing area's height.
		return (int)(GetHost().GetAnchor().GetTop() * context.GetDrawingArea().GetHeight() / 4000f + 0.5);
	}

	public void ApplyRightMargin(int A_0)
	{
		if (ParentIsActive())
		{
			return;
		}
		if (!CanAdvance())
		{
			Workbook3 workbook = SourceDetails().GetWorkbook();
			int rowHeight = workbook.GetRowHeightPixels(GetHorizontalStart());
			// The offset must fit inside the row at GetHorizontalStart(), or an ArgumentException
			// is thrown.
			if (rowHeight < A_0)
			{
				throw new ArgumentException(RecordTableEnumerator.GetString("", 4));
			}
			SetVerticalPosition((int)(A_0 * CellRange3.HeightScale / rowHeight + 0.5));
			return;
		}
		WorkbookContext2 context = (WorkbookContext2)GetEnvironment().GetParent();
		int num = (int)(A_0 * 4000f / context.GetDrawingArea().GetHeight() + 0.5);
		if (num > 4000)
		{
			num = 4000;
		}
		GetHost().GetAnchor().SetTop(num);
	}

	public double RightMarginInches
	{
		get
		{
			return PixelsToInches((double)ReadRightMargin());
		}
		set
		{
			ApplyRightMargin(InchesToPixels(value));
		}
	}

	public double RightMarginPoints
	{
		get
		{
			return PixelsToPoints(ReadRightMargin());
		}
		set
		{
			ApplyRightMargin(PointsToPixels(value));
		}
	}

	internal int ReadHeaderMargin()
	{
		if (CanAdvance())
		{
			return 0;
		}
		if (GetAlignment() != DirectionKind.Default || ParentIsActive())
		{
			// With a non-Default alignment or an active parent, the value is computed from the
			// start cell and offsets, not read from the anchor.
			return ComputeTopOffset(0, 0, GetHorizontalStart(), GetVerticalStart());
		}
		return GetHost().GetAnchor().GetTop();
	}

	internal void ApplyHeaderMargin(int A_0)
	{
		if (CanAdvance() || ParentIsActive())
		{
			return;
		}
		DirectionKind alignment = GetAlignment();
		// The alignment is switched to Default so the anchor top is written under that layout,
		// then the saved alignment is applied again through ArrangeLayout.
		ArrangeLayout(DirectionKind.Default);
		GetHost().GetAnchor().SetTop(A_0);
		ArrangeLayout(alignment);
	}

	internal int ReadFooterMargin()
	{
		if (CanAdvance())
		{
			return 0;
		}
		if (GetAlignment() != DirectionKind.Default || ParentIsActive())
		{
			return ComputeBottomOffset(0, 0, GetHorizontalEnd(), GetVerticalEnd());
		}
		// The footer value is the anchor's left coordinate, mirroring ReadHeaderMargin, which uses
		// the top.
		return GetHost().GetAnchor().GetLeft();
	}

	internal void ApplyFooterMargin(int A_0)
	{
		if (CanAdvance() || ParentIsActive())
		{
			return;
		}
		DirectionKind alignment = GetAlignment();
		ArrangeLayout(DirectionKind.Default);
		GetHost().GetAnchor().SetLeft(A_0);
		ArrangeLayout(alignment);
	}

	public int FooterMargin
	{
		get
		{
			return ReadFooterMargin();
		}
	}

	public void SetFooterMargin(int A_0)
	{
		ApplyFooterMargin(A_0);
	}

	public int HeaderMargin
	{
		get
		{
			return ReadHeaderMargin();
		}
		set
		{
			ApplyHeaderMargin(value);
		}
	}

	public int ReadWidthPercent()
	{
		if (GetState() == RecordKind2.Embedded)
		{
			// The cast goes through object and throws InvalidCastException at runtime if this
			// instance is not a CellEntry5.
			CellEntry5 entry = (CellEntry5)(object)this;
			// Embedded shapes report their size against their original size: a width of 50 with an
			// original of 200 gives 25. Any other state reports 100.
			return (int)(GetWidth() * 100 / entry.GetOriginalSize().GetWidth() + 0.5);
		}
		return 100;
	}

	public void ApplyWidthPercent(int A_0)
	{
		if (ParentIsActive())
		{
			// With an active parent, the anchor's right coordinate is scaled directly: 800 at 50
			// percent becomes 400.
			GetHost().GetAnchor().SetRight((int)(GetHost().GetAnchor().GetRight() * A_0 / 100f + 0.5));
			return;
		}
		if (GetState() != RecordKind2.Embedded)
		{
			int width = (int)(GetWidth() * A_0 / 100f + 0.5);
			SetWidth(width);
			return;
		}
		CellEntry5 entry = (CellEntry5)(object)this;
		// Embedded shapes are sized from their original width, so repeated calls do not compound
		// the scaling.
		int originalWidth = (int)(entry.GetOriginalSize().GetWidth() * A_0 / 100f + 0.5);
		SetWidth(originalWidth);
	}

	public int ReadHeightPercent()
	{
		if (GetState() == RecordKind2.Embedded)
		{
			CellEntry5 entry = (CellEntry5)(object)this;
			return (int)(GetHeight() * 100 / entry.GetOriginalSize().GetHeight() + 0.5);
		}
		return 100;
	}

	public void ApplyHeightPercent(int A_0)
	{
		// Zero and negative percentages are rejected before any state changes.
		if (A_0 <= 0)
		{
			throw new ArgumentException(RecordTableEnumerator.GetString("", 10));
		}
		if (ParentIsActive())
		{
			GetHost().GetAnchor().SetBottom(GetHost().GetAnchor().GetBottom() * A_0 / 100);
			return;
		}
		if (GetState() != RecordKind2.Embedded)
		{
			int height = (int)(GetHeight() * A_0 / 100f + 0.5);
			SetHeight(height);
			return;
		}
		CellEntry5 entry = (CellEntry5)(object)this;
		int originalHeight = (int)(entry.GetOriginalSize().GetHeight() * A_0 / 100f + 0.5);
		SetHeight(originalHeight);
	}

	public int ReadFirstPageNumber()
	{
		if (CanAdvance() || ParentIsActive())
		{
			return GetHost().GetAnchor().GetTop();
		}
		return 0;
	}

	public void ApplyPageBreaks(int A_0)
	{
		if (!CanAdvance() && !ParentIsActive())
		{
			return;
		}
		if (A_0 < 0 || A_0 > 4000)
		{
			throw new ArgumentException(RecordTableEnumerator.GetString("", 11));
		}
		// Under Start alignment, moving the top keeps the height: top 100 and bottom 300 moved to
		// 500 give bottom 700. Other alignments move only the top.
		if (GetAlignment() != DirectionKind.Start)
		{
			GetHost().GetAnchor().SetTop(A_0);
			return;
		}
		// The height is taken before SetTop, because afterwards the old top is gone.
		int height = GetHost().GetAnchor().GetBottom() - GetHost().GetAnchor().GetTop();
		GetHost().GetAnchor().SetTop(A_0);
		GetHost().GetAnchor().SetBottom(A_0 + height);
	}

	public int ReadPageOrder()
	{
		if (CanAdvance() || ParentIsActive())
		{
			return GetHost().GetAnchor().GetLeft();
		}
		return 0;
	}

	public void ApplyPrintRange(int A_0)
	{
		if (!CanAdvance() && !ParentIsActive())
		{
			return;
		}
		if (A_0 < 0 || A_0 > 4000)
		{
			throw new ArgumentException(RecordTableEnumerator.GetString("", 10));
		}
		if (GetAlignment() != DirectionKind.Start)
		{
			GetHost().GetAnchor().SetLeft(A_0);
			return;
		}
		// The same width-preserving move as ApplyPageBreaks, applied to the left and right
		// coordinates.
		int width = GetHost().GetAnchor().GetRight() - GetHost().GetAnchor().GetLeft();
		GetHost().GetAnchor().SetLeft(A_0);
		GetHost().GetAnchor().SetRight(width + A_0);
	}

	public int ReadCustomWidth()
	{
		if (ParentIsActive())
		{
			return GetHost().GetAnchor().GetRight();
		}
		if (!CanAdvance())
		{
			return 0;
		}
		// Outside Center2 the width is right minus left on the anchor. Under Center2 the right
		// coordinate is mapped onto the 0–4000 grid by the drawing area's width and clamped.
		if (GetAlignment() != DirectionKind.Center2)
		{
			return GetHost().GetAnchor().GetRight() - GetHost().GetAnchor().GetLeft();
		}
		WorkbookContext2 context = (WorkbookContext2)GetEnvironment().GetParent();
		int num = (int)(GetHost().GetAnchor().GetRight() * 4000f / context.GetDrawingArea().GetWidth() + 0.5);
		if (num > 4000)
		{
			return 4000;
		}
		return num;
	}

	public void ApplyCustomWidth(int A_0)
	{
		if (A_0 < 0 || A_0 > 4000)
		{
			throw new ArgumentException(RecordTableEnumerator.GetString("", 14));
		}
		// There is no return here, so when CanAdvance() is also true the right coordinate is
		// written again by the branches below.
		if (ParentIsActive())
		{
			GetHost().GetAnchor().SetRight(A_0);
		}
		if (!CanAdvance())
		{
			return;
		}
		if (GetAlignment() != DirectionKind.Center2)
		{
			// Width is stored as an offset from the current left, so the left must already be in
			// place.
			GetHost().GetAnchor().SetRight(A_0 + GetHost().GetAnchor().GetLeft());
			return;
		}
		WorkbookContext2 context = (WorkbookContext2)GetEnvironment().GetParent();
		GetHost().GetAnchor().SetRight((int)(A_0 * context.GetDrawingArea().GetWidth() / 4000f + 0.5));
	}

	public int ReadCustomHeight()
	{
		if (ParentIsActive())
		{
			return GetHost().GetAnchor().GetBottom();
		}
		if (!CanAdvance())
		{
			return 0;
		}
		if (GetAlignment() != DirectionKind.Center2)
		{
			return GetHost().GetAnchor().GetBottom() - GetHost().GetAnchor().GetTop();
		}
		WorkbookContext2 context = (WorkbookContext2)GetEnvironment().GetParent();
		int num = (int)(GetHost().GetAnchor().GetBottom() * 4000f / context.GetDrawingArea().GetHeight() + 0.5);
		if (num > 4000)
		{
			return 4000;
		}
		return num;
	}

	public void ApplyCustomHeight(int A_0)
	{
		if (A_0 < 0 || A_0 > 4000)
		{
			throw new ArgumentException(RecordTableEnumerator.GetString("", 17));
		}
		if (ParentIsActive())
		{
			// As in ApplyCustomWidth, execution continues past this write into the CanAdvance()
			// branches.
			GetHost().GetAnchor().SetBottom(A_0);
		}
		if (!CanAdvance())
		{
			return;
		}
		if (GetAlignment() != DirectionKind.Center2)
		{
			GetHost().GetAnchor().SetBottom(A_0 + GetHost().GetAnchor().GetTop());
			return;
		}
		WorkbookContext2 context = (WorkbookContext2)GetEnvironment().GetParent();
		int bottom = (int)(A_0 * 4000f / context.GetDrawingArea().GetHeight() + 0.5);
		GetHost().GetAnchor().SetBottom(bottom);
	}

	public DocumentView GetLinkedSource()
	{
		if (ParentIsActive())
		{
			// A non-null Parent of another type throws InvalidCastException here. Without an
			// active parent the result is null.
			return (DocumentView)Parent;
		}
		return null;
	}

	public ShapeKind3 GetOwner()
	{
		return GetMode();
	}

	public bool IsPrintEnabled
	{
		get
		{
			return GetPrintSettings().GetPrintable();
		}
		set
		{
			GetPrintSettings().SetPrintable(value);
		}
	}

	public bool IsLocked
	{
		get
		{
			return GetProtection().GetLocked();
		}
		set
		{
			GetProtection().SetLocked(value);
		}
	}

	public bool IsAutoFit
	{
		get
		{
			// Auto-fit is kept in the host's settings, not on the anchor, so it does not depend on
			// CanAdvance() or the parent.
			return GetHost().GetSettings().GetAutoFit();
		}
		set
		{
			GetHost().GetSettings().SetAutoFit(value);
		}
	}
}
