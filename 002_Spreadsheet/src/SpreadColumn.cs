/*
 * Holds one worksheet column's state: its width and hidden flag, its style and font, a comment or
 * filter object, one embedded control, and a list of tracked cell indices. Style and font are kept
 * as indices into pools on the owning spreadsheet, where 0 means the spreadsheet defaults, and
 * each change releases the old index before storing a new one. The getters hand out clones, so
 * callers edit a copy and write it back through a setter. The interface setters and the Apply
 * methods repaint, while the internal Set variants only update state.
 */
using System;
using System.Collections;

using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;

internal class ColumnBounds
{
	public int tag;

	public System.Drawing.Rectangle bounds = default(System.Drawing.Rectangle);
}
internal partial class SpreadColumn : ISpreadColumn
{
	/// <summary>
	/// Column position; it is passed as the column argument when comments and controls are built,
	/// with -1 as the row.
	/// </summary>
	private int index;

	/// <summary>
	/// The setters never store a value below 1; a width of exactly 1 is what IsHidden checks before
	/// restoring the default width.
	/// </summary>
	private int width;

	private bool hidden;

	private string text;

	/// <summary>
	/// Index into RangeSelectionState; 0 resolves to the spreadsheet's DefaultCellStyle.
	/// </summary>
	private int styleIndex;

	/// <summary>
	/// Index into CellSelectionState; 0 makes LoadFormat build a TextStyle from DefaultFont and
	/// DefaultForeColor.
	/// </summary>
	private int fontIndex;

	private int reserved;

	private ColumnComment comment;

	private EmbeddedControlBase oleControl;

	private Worksheet2 worksheet;

	private int drawingOrder;

	internal object tagValue;

	internal bool isUpdating;

	internal bool isLoading;

	/// <summary>
	/// Created on the first TrackCellIndex call; stays null until then.
	/// </summary>
	private ArrayList cellIndices;

	/// <summary>
	/// Filled on the first read of the Style property and assigned nowhere else.
	/// </summary>
	private CellStyle style;

	private int outlineLevel;

	private readonly FilterOptions filterOptions;

	int ISpreadColumn.OutlineLevel
	{
		get
		{
			return outlineLevel;
		}
		set
		{
			outlineLevel = value;
		}
	}

	internal SpreadColumn(Worksheet2 sheet, int columnIndex)
	{
		worksheet = sheet;
		index = columnIndex;
		width = sheet.DefaultColumnWidth();
		hidden = false;
		text = "";
		styleIndex = 0;
		fontIndex = 0;
		comment = null;
		oleControl = null;
		drawingOrder = -1;
		tagValue = null;
		isUpdating = false;
		isLoading = false;
		cellIndices = null;
		outlineLevel = 0;
		filterOptions = new FilterOptions(this);
	}

	IWorksheet ISpreadColumn.Worksheet
	{
		get
		{
			return worksheet;
		}
	}

	int ISpreadColumn.Index
	{
		get
		{
			return index;
		}
	}

	internal void SetColumnIndex(int columnIndex)
	{
		index = columnIndex;
	}

	/// <summary>
	/// Uses the same clamping as the Width setter but does not mark a recalc or repaint; for
	/// example 0 gives width 1 and hidden true, while a positive value leaves the hidden flag as it
	/// was.
	/// </summary>
	internal void SetColumnWidth(int value)
	{
		if (value > 0)
		{
			width = value;
			return;
		}
		width = 1;
		hidden = true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetDrawingOrder()
	{
		return drawingOrder;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetDrawingOrder(int value)
	{
		drawingOrder = value;
	}

	/// <summary>
	/// On the first read this clones the resolved style and interns the clone, so styleIndex moves
	/// to a pool entry even when the column was on the default style. Every later read returns that
	/// same cached instance.
	/// </summary>
	CellStyle ISpreadColumn.Style
	{
		get
		{
			if (style == null)
			{
				style = CloneStyle();
				ApplyStyle(style);
			}
			return style;
		}
	}

	System.Drawing.Font ISpreadColumn.Font
	{
		get
		{
			return GetFont();
		}
		set
		{
			SetFont(value);
		}
	}

	System.Drawing.Color ISpreadColumn.FontColor
	{
		get
		{
			return GetFontColor();
		}
		set
		{
			SetFontColor(value);
		}
	}

	int ISpreadColumn.Width
	{
		get
		{
			return width;
		}
		// For example -5 stores width 1 and hides the column; a positive value sets the width but
		// does not unhide.
		set
		{
			if (value > 0)
			{
				width = value;
			}
			else
			{
				width = 1;
				hidden = true;
			}
			worksheet.GetSpreadsheet().MarkRecalcPending();
			worksheet.GetControl().Invalidate();
		}
	}

	bool ISpreadColumn.IsHidden
	{
		get
		{
			return hidden;
		}
		// Unhiding restores the default width only if the width was collapsed to 1. When hiding
		// the column that holds the active cell, the active cell moves to the left neighbour, or
		// to the right one when GetAdjacentIndex returns this same index.
		set
		{
			hidden = value;
			if (!value)
			{
				if (width == 1)
				{
					width = worksheet.DefaultColumnWidth();
				}
			}
			else
			{
				CellAdressInfo cellAdressInfo = worksheet.GetActiveCellAddress();
				if (cellAdressInfo.Column == index)
				{
					int nextColumn = worksheet.GetAdjacentIndex(SelectionType.Left, index);
					if (nextColumn == index)
					{
						nextColumn = worksheet.GetAdjacentIndex(SelectionType.Right, index);
					}
					worksheet.SetActiveCell(cellAdressInfo.Row, nextColumn);
				}
			}
			worksheet.GetSpreadsheet().MarkRecalcPending();
			worksheet.GetControl().Invalidate();
		}
	}

	string ISpreadColumn.Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	/// <summary>
	/// Returns a copy so that edits do not reach the pooled or default instance.
	/// </summary>
	internal CellStyle CloneStyle()
	{
		CellStyle cellStyle = ResolveStyle();
		return (CellStyle)cellStyle.Clone();
	}

	internal CellStyle ResolveStyle()
	{
		Spire.Spreadsheet.Forms.Spreadsheet spreadsheet = worksheet.GetSpreadsheet();
		if (styleIndex == 0)
		{
			return spreadsheet.DefaultCellStyle;
		}
		return spreadsheet.RangeSelectionState.GetStyle(styleIndex);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetStyleIndex()
	{
		return styleIndex;
	}

	/// <summary>
	/// Releases the current pool entry, interns the given style, stores the new index and repaints
	/// the spreadsheet.
	/// </summary>
	internal void ApplyStyle(CellStyle cellStyle)
	{
		Spire.Spreadsheet.Forms.Spreadsheet spreadsheet = worksheet.GetSpreadsheet();
		spreadsheet.RangeSelectionState.Release(styleIndex);
		styleIndex = spreadsheet.RangeSelectionState.Intern(cellStyle);
		spreadsheet.Invalidate();
	}

	/// <summary>
	/// Zero flags replace the whole style. Otherwise only the flagged attributes are copied from
	/// source onto a clone of the current style. For example, Color|Border takes the foreground
	/// colour plus all six border lines and colours from source and keeps everything else. The
	/// clone is taken before Release, so the current style is read while its entry is still held.
	/// </summary>
	internal void ApplyStyle(CellStyle source, StyleSet flags)
	{
		CellStyle cellStyle = default(CellStyle);
		if (flags != 0)
		{
			Spire.Spreadsheet.Forms.Spreadsheet spreadsheet = worksheet.GetSpreadsheet();
			cellStyle = CloneStyle();
			spreadsheet.RangeSelectionState.Release(styleIndex);
			if ((flags & StyleSet.Color) == StyleSet.Color)
			{
				cellStyle.ForegroundColor = source.ForegroundColor;
			}
			if ((flags & StyleSet.Custom) == StyleSet.Custom)
			{
				cellStyle.NumberFormat = source.NumberFormat;
			}
			if ((flags & StyleSet.HAlignment) == StyleSet.HAlignment)
			{
				cellStyle.HorizontalAlignment = source.HorizontalAlignment;
			}
			if ((flags & StyleSet.VAlignment) == StyleSet.VAlignment)
			{
				cellStyle.VerticalAlignment = source.VerticalAlignment;
			}
			if ((flags & StyleSet.TextWrapped) == StyleSet.TextWrapped)
			{
				cellStyle.WrapText = source.WrapText;
			}
			if ((flags & StyleSet.TextDirection) == StyleSet.TextDirection)
			{
				cellStyle.TextDirection = source.TextDirection;
			}
			if ((flags & StyleSet.CellLocked) == StyleSet.CellLocked)
			{
				cellStyle.Readonly = source.Readonly;
			}
			if ((flags & StyleSet.Border) == StyleSet.Border)
			{
				cellStyle.SetBorderLine(BorderType.Left, source.GetBorderLineType(BorderType.Left));
				cellStyle.SetBorderLine(BorderType.Top, source.GetBorderLineType(BorderType.Top));
				cellStyle.SetBorderLine(BorderType.Right, source.GetBorderLineType(BorderType.Right));
				cellStyle.SetBorderLine(BorderType.Bottom, source.GetBorderLineType(BorderType.Bottom));
				cellStyle.SetBorderLine(BorderType.DiagonalDown, source.GetBorderLineType(BorderType.DiagonalDown));
				cellStyle.SetBorderLine(BorderType.DiagonalUp, source.GetBorderLineType(BorderType.DiagonalUp));
				cellStyle.SetBorderColor(BorderType.Left, source.GetBorderColor(BorderType.Left));
				cellStyle.SetBorderColor(BorderType.Top, source.GetBorderColor(BorderType.Top));
				cellStyle.SetBorderColor(BorderType.Right, source.GetBorderColor(BorderType.Right));
				cellStyle.SetBorderColor(BorderType.Bottom, source.GetBorderColor(BorderType.Bottom));
				cellStyle.SetBorderColor(BorderType.DiagonalDown, source.GetBorderColor(BorderType.DiagonalDown));
				cellStyle.SetBorderColor(BorderType.DiagonalUp, source.GetBorderColor(BorderType.DiagonalUp));
			}
			if ((flags & StyleSet.NumberFormat) == StyleSet.NumberFormat)
			{
				cellStyle.BuiltInFormatIndex = source.BuiltInFormatIndex;
			}
			if ((flags & StyleSet.PatternColor) == StyleSet.PatternColor)
			{
				cellStyle.BackgroundColor = source.BackgroundColor;
			}
			if ((flags & StyleSet.Shrink) == StyleSet.Shrink)
			{
				cellStyle.Trimming = source.Trimming;
			}
			styleIndex = spreadsheet.RangeSelectionState.Intern(cellStyle);
			spreadsheet.Invalidate();
		}
		else
		{
			ApplyStyle(source);
		}
	}

	/// <summary>
	/// Font counterpart of ApplyStyle: releases fontIndex, acquires an entry for the format and
	/// repaints.
	/// </summary>
	internal void ApplyFormat(TextStyle format)
	{
		Spire.Spreadsheet.Forms.Spreadsheet spreadsheet = worksheet.GetSpreadsheet();
		spreadsheet.CellSelectionState.Release(fontIndex);
		fontIndex = spreadsheet.CellSelectionState.Acquire(format);
		spreadsheet.Invalidate();
	}

	/// <summary>
	/// Same pool swap as ApplyStyle(CellStyle) without the repaint.
	/// </summary>
	internal void SetStyle(CellStyle cellStyle)
	{
		Spire.Spreadsheet.Forms.Spreadsheet spreadsheet = worksheet.GetSpreadsheet();
		spreadsheet.RangeSelectionState.Release(styleIndex);
		styleIndex = spreadsheet.RangeSelectionState.Intern(cellStyle);
	}

	/// <summary>
	/// Same pool swap as ApplyFormat without the repaint.
	/// </summary>
	internal void SetFormat(TextStyle format)
	{
		Spire.Spreadsheet.Forms.Spreadsheet spreadsheet = worksheet.GetSpreadsheet();
		spreadsheet.CellSelectionState.Release(fontIndex);
		fontIndex = spreadsheet.CellSelectionState.Acquire(format);
	}

	/// <summary>
	/// Returns a cloned Font, so the caller gets its own instance rather than the pooled one.
	/// </summary>
	internal System.Drawing.Font GetFont()
	{
		return (System.Drawing.Font)GetFormat().GetFont().Clone();
	}

	internal System.Drawing.Color GetFontColor()
	{
		return GetFormat().GetColor();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetFontIndex()
	{
		return fontIndex;
	}

	/// <summary>
	/// Read-modify-write: it edits a copy of the current format, then swaps it into the pool
	/// through ApplyFormat. SetFontColor below follows the same steps.
	/// </summary>
	internal void SetFont(System.Drawing.Font font)
	{
		TextStyle textStyle = GetFormat();
		textStyle.SetFont(font);
		ApplyFormat(textStyle);
	}

	internal void SetFontColor(System.Drawing.Color color)
	{
		TextStyle textStyle = GetFormat();
		textStyle.SetColor(color);
		ApplyFormat(textStyle);
	}

	/// <summary>
	/// Clones the loaded value so that edits do not change the pooled entry or a default.
	/// </summary>
	internal TextStyle GetFormat()
	{
		TextStyle textStyle = LoadFormat();
		return (TextStyle)textStyle.Clone2();
	}

	/// <summary>
	/// With fontIndex 0, a new TextStyle is built on every call instead of being read from the
	/// pool.
	/// </summary>
	internal TextStyle LoadFormat()
	{
		TextStyle result;
		if (fontIndex == 0)
		{
			Spire.Spreadsheet.Forms.Spreadsheet spreadsheet = worksheet.GetSpreadsheet();
			result = new TextStyle(spreadsheet.DefaultFont, spreadsheet.DefaultForeColor);
		}
		else
		{
			Spire.Spreadsheet.Forms.Spreadsheet spreadsheet = worksheet.GetSpreadsheet();
			result = spreadsheet.CellSelectionState.GetValue(fontIndex);
		}
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ColumnComment GetComment()
	{
		return comment;
	}

	/// <summary>
	/// The first call creates the object. Later calls update its visibility and text and clear any
	/// filter set through SetFilter.
	/// </summary>
	internal void SetComment(bool visible, string commentText)
	{
		if (comment == null)
		{
			comment = new ColumnComment(worksheet, -1, index, visible, commentText);
		}
		else
		{
			comment.SetOption(visible);
			comment.SetText(commentText);
			comment.SetFilter((ICellFilter)null);
		}
		worksheet.GetControl().Invalidate();
	}

	/// <summary>
	/// Shares the comment object: a filter is stored on the same ColumnComment, so ClearComment
	/// removes both.
	/// </summary>
	internal void SetFilter(ICellFilter filter)
	{
		if (comment == null)
		{
			comment = new ColumnComment(worksheet, -1, index, filter);
		}
		else
		{
			comment.SetFilter(filter);
		}
		worksheet.GetControl().Invalidate();
	}

	internal void ClearComment()
	{
		comment = null;
		worksheet.GetControl().Invalidate();
	}

	/// <summary>
	/// Writes GetIndex() into the control's Column before returning it, so the control reflects any
	/// index change made through SetColumnIndex.
	/// </summary>
	IOleControl ISpreadColumn.OleControl
	{
		get
		{
			if (oleControl != null)
			{
				oleControl.Column = GetIndex();
			}
			return oleControl;
		}
	}

	FilterOptions ISpreadColumn.FilterOptions
	{
		get
		{
			return filterOptions;
		}
	}

	/// <summary>
	/// A null control is ignored. Otherwise it replaces any previous control, is marked active and
	/// gets this column's index.
	/// </summary>
	private void SetOleControl(EmbeddedControlBase control)
	{
		if (control != null)
		{
			control.IsActive = true;
			control.Column = GetIndex();
			oleControl = control;
			worksheet.GetControl().Invalidate();
		}
	}

	public IButtonControl AddButtonControl(int width, int height, string text)
	{
		ButtonCell button = new ButtonCell(worksheet, -1, index, width, height, text);
		SetOleControl(button);
		return button;
	}

	public ICheckBoxControl AddCheckBox()
	{
		CheckBoxObject checkBox = new CheckBoxObject(worksheet, -1, index);
		SetOleControl(checkBox);
		return checkBox;
	}

	/// <summary>
	/// Throws when items is null; values are passed as null.
	/// </summary>
	public void AddComboBoxControl(IList items)
	{
		if (items == null)
		{
			throw new Exception(HeaderClickEventHandler.b("LgA5Ki4METE+PQFPIzAWRCQ/MEpbWyhHHVcIXx8aTxtKCUodUVVdWQc cCFBSXkwIVEpLWAc ISFZIWw5XWxpaHx9CREM0PDA0PQ==", 4));
		}
		SetOleControl(new ComboBoxCell(worksheet, -1, index, items, null));
	}

	/// <summary>
	/// Both lists must be non-null and the same length; for example, 3 items with 2 values throws.
	/// </summary>
	internal void AddComboBoxControl(IList items, ICollection values)
	{
		if (items == null)
		{
			throw new Exception(HeaderClickEventHandler.b("LgA5Ki4METE+PQFPIzAWRCQ/MEpbWyhHHVcIXx8aTxtKCUodUVVdWQc cCFBSXkwIVEpLWAc ISFZIWw5XWxpaHx9CREM0PDA0PQ==", 4));
		}
		if (values == null)
		{
			throw new Exception(HeaderClickEventHandler.b("LgA5Ki4METE+PQFPIzAWRCQ/MEpbWyhHHVcIXx8aTxtKCUodUVVdWQc cCFBSXkwIVEpLWAc ISFZIWw5XWxpaHx9CREM0PDA0PQ==", 4));
		}
		if (items.Count != values.Count)
		{
			throw new Exception(HeaderClickEventHandler.b("LgA5Ki4METE+PQFPIzAWRCQ/MEpbWyhHHVcIXx8aTxtKCUodUVVdWQc cCFBSXkwIVEpLWAc ISFZIWw5XWxpaHx9CREM0PDA0PQ==", 4));
		}
		SetOleControl(new ComboBoxCell(worksheet, -1, index, items, values));
	}

	/// <summary>
	/// Drops the control reference and repaints; no other cleanup is done here.
	/// </summary>
	public void RemoveOleControl()
	{
		oleControl = null;
		worksheet.GetControl().Invalidate();
	}

	/// <summary>
	/// Duplicates are kept. ContainsCellIndex scans the whole list linearly and returns false while
	/// the list is still null.
	/// </summary>
	internal void TrackCellIndex(int cellIndex)
	{
		if (cellIndices == null)
		{
			cellIndices = new ArrayList();
		}
		cellIndices.Add(cellIndex);
	}

	internal bool ContainsCellIndex(int cellIndex)
	{
		if (cellIndices != null)
		{
			foreach (int current in cellIndices)
			{
				if (current == cellIndex)
				{
					return true;
				}
			}
		}
		return false;
	}
}
