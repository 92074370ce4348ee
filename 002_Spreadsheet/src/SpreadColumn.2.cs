/*
 * Holds one worksheet column's state: its index, width, hidden flag, text, style and format
 * references, an optional filter and embedded control, and a list of selected rows. Style and
 * format are kept as integer indexes into the owning Spreadsheet's ga and fz tables, where index 0
 * means the sheet-wide default. Each change first passes the old index to ᜁ and then stores the
 * index that ᜀ returns. Most visible changes end with Invalidate on the Spreadsheet that the
 * worksheet returns.
 */
using System;
using System.Drawing;
using Spire.Spreadsheet.Forms;
using System.Collections;
using Utility = Spire.Spreadsheet.Forms.Utility;

internal partial class SpreadColumn : ISpreadColumn
{
	/// <summary>
	/// Position of the column. SetIndex can change it, and filters and controls are built with this
	/// value.
	/// </summary>
	private int index;

	/// <summary>
	/// Starts at worksheet.ᜇ(). Both width setters keep it at 1 or above, and a width of 1 is
	/// treated as collapsed when the column is unhidden.
	/// </summary>
	private int width;

	private bool isHidden;

	private string text;

	/// <summary>
	/// 0 means the spreadsheet's fw style is used. Any other value is looked up through
	/// spreadsheet.ga.
	/// </summary>
	private int styleIndex;

	/// <summary>
	/// 0 means a fresh ObjectKey is built from the spreadsheet's fx and fy. Any other value is
	/// looked up through spreadsheet.fz.
	/// </summary>
	private int formatIndex;

	private int spareValue;

	private ColumnFilter filter;

	private TextCellObject oleControl;

	private Worksheet2 worksheet;

	/// <summary>
	/// Stays -1 from construction until SetZOrder assigns a value.
	/// </summary>
	private int zOrder;

	internal object Tag;

	internal bool IsLocked;

	internal bool IsSelected;

	/// <summary>
	/// Created on the first AddSelectedRow call. While it is null, no row counts as selected.
	/// </summary>
	private ArrayList selectedRows;

	/// <summary>
	/// Cache filled by the Style getter on first read.
	/// </summary>
	private Utility.CellStyle style;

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
		width = sheet.ᜇ();
		isHidden = false;
		text = "";
		styleIndex = 0;
		formatIndex = 0;
		filter = null;
		oleControl = null;
		zOrder = -1;
		Tag = null;
		IsLocked = false;
		IsSelected = false;
		selectedRows = null;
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

	internal void SetIndex(int value)
	{
		index = value;
	}

	/// <summary>
	/// A width of zero or less stores 1 and marks the column hidden; for example, SetWidth(0) gives
	/// width 1 and isHidden true. A positive width leaves isHidden unchanged. Unlike the Width
	/// setter, this method does not call ic or Invalidate.
	/// </summary>
	internal void SetWidth(int value)
	{
		if (value > 0)
		{
			width = value;
		}
		else
		{
			width = 1;
			isHidden = true;
		}
	}

	internal int GetZOrder()
	{
		return zOrder;
	}

	internal void SetZOrder(int value)
	{
		zOrder = value;
	}

	/// <summary>
	/// On first read, the getter clones the sheet style and passes it to ApplyStyle, which changes
	/// styleIndex. Later reads return the same cached object.
	/// </summary>
	Utility.CellStyle ISpreadColumn.Style
	{
		get
		{
			if (style == null)
			{
				style = GetStyleCopy();
				ApplyStyle(style);
			}
			return style;
		}
	}

	System.Drawing.Font ISpreadColumn.Font
	{
		get
		{
			return GetFontCopy();
		}
		set
		{
			ApplyFont(value);
		}
	}

	Color ISpreadColumn.FontColor
	{
		get
		{
			return GetFontColor();
		}
		set
		{
			ApplyFontColor(value);
		}
	}

	int ISpreadColumn.Width
	{
		get
		{
			return width;
		}
		// Clamps the width like SetWidth and then calls ic and Invalidate on the spreadsheet.
		set
		{
			if (value > 0)
			{
				width = value;
			}
			else
			{
				width = 1;
				isHidden = true;
			}
			worksheet.__nf1d07b80994e46a0992108fb().ic();
			worksheet.__nf1d07b80994e46a0992108fb().Invalidate();
		}
	}

	bool ISpreadColumn.IsHidden
	{
		get
		{
			return isHidden;
		}
		// Hiding the column that holds the active cell moves the active cell to the column
		// returned for SelectionType.Left. If that is still this column, it asks for
		// SelectionType.Right instead. Unhiding a column whose width is 1 restores width ᜇ(). For
		// example, Width = 0 gives width 1 and hidden, and then IsHidden = false gives width ᜇ().
		set
		{
			isHidden = value;
			if (value)
			{
				CellAdressInfo activeCell = worksheet.ᜂ();
				if (activeCell.Column == index)
				{
					int column = worksheet.ᜀ(SelectionType.Left, index);
					if (column == index)
					{
						column = worksheet.ᜀ(SelectionType.Right, index);
					}
					worksheet.SetActiveCell(activeCell.Row, column);
				}
			}
			else if (width == 1)
			{
				width = worksheet.ᜇ();
			}
			worksheet.__nf1d07b80994e46a0992108fb().ic();
			worksheet.__nf1d07b80994e46a0992108fb().Invalidate();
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
	/// Gives callers a clone of the style, so changes to it do not go to the object the spreadsheet
	/// holds.
	/// </summary>
	internal Utility.CellStyle GetStyleCopy()
	{
		return (Utility.CellStyle)GetStyleFromSheet().Clone();
	}

	/// <summary>
	/// Returns the spreadsheet's own instance, either fw or the ga entry, without copying it.
	/// </summary>
	internal Utility.CellStyle GetStyleFromSheet()
	{
		Utility.CellStyle fw;
		if (styleIndex == 0)
		{
			Spreadsheet spreadsheet = worksheet.__nf1d07b80994e46a0992108fb();
			fw = spreadsheet.fw;
		}
		else
		{
			Spreadsheet spreadsheet2 = worksheet.__nf1d07b80994e46a0992108fb();
			fw = spreadsheet2.ga.ᜀ(styleIndex);
		}
		return fw;
	}

	internal int GetStyleIndex()
	{
		return styleIndex;
	}

	/// <summary>
	/// The old styleIndex goes to ga.ᜁ before it is overwritten with the index ga.ᜀ returns for the
	/// new style. Reversing the order would lose the old index.
	/// </summary>
	internal void ApplyStyle(Utility.CellStyle cellStyle)
	{
		Spreadsheet spreadsheet = worksheet.__nf1d07b80994e46a0992108fb();
		spreadsheet.ga.ᜁ(styleIndex);
		styleIndex = spreadsheet.ga.ᜀ(cellStyle);
		spreadsheet.Invalidate();
	}

	/// <summary>
	/// With flags 0, the whole source is applied. Otherwise the method starts from a copy of the
	/// current style, taken before ga.ᜁ is called, and copies only the flagged attributes from
	/// source. For example, Color|HAlignment copies ForegroundColor and HorizontalAlignment and
	/// keeps every other attribute. The Border flag copies both ᜁ and ᜀ values for all six border
	/// types.
	/// </summary>
	internal void ApplyStyleFlags(Utility.CellStyle source, Utility.StyleSet flags)
	{
		if (flags == 0)
		{
			ApplyStyle(source);
			return;
		}
		Utility.CellStyle cellStyle = GetStyleCopy();
		Spreadsheet spreadsheet = worksheet.__nf1d07b80994e46a0992108fb();
		spreadsheet.ga.ᜁ(styleIndex);
		if ((flags & Utility.StyleSet.Color) == Utility.StyleSet.Color)
		{
			cellStyle.ForegroundColor = source.ForegroundColor;
		}
		if ((flags & Utility.StyleSet.Border) == Utility.StyleSet.Border)
		{
			cellStyle.ᜀ(Utility.BorderType.Left, source.ᜁ(Utility.BorderType.Left));
			cellStyle.ᜀ(Utility.BorderType.Top, source.ᜁ(Utility.BorderType.Top));
			cellStyle.ᜀ(Utility.BorderType.Right, source.ᜁ(Utility.BorderType.Right));
			cellStyle.ᜀ(Utility.BorderType.Bottom, source.ᜁ(Utility.BorderType.Bottom));
			cellStyle.ᜀ(Utility.BorderType.DiagonalDown, source.ᜁ(Utility.BorderType.DiagonalDown));
			cellStyle.ᜀ(Utility.BorderType.DiagonalUp, source.ᜁ(Utility.BorderType.DiagonalUp));
			cellStyle.ᜀ(Utility.BorderType.Left, source.ᜀ(Utility.BorderType.Left));
			cellStyle.ᜀ(Utility.BorderType.Top, source.ᜀ(Utility.BorderType.Top));
			cellStyle.ᜀ(Utility.BorderType.Right, source.ᜀ(Utility.BorderType.Right));
			cellStyle.ᜀ(Utility.BorderType.Bottom, source.ᜀ(Utility.BorderType.Bottom));
			cellStyle.ᜀ(Utility.BorderType.DiagonalDown, source.ᜀ(Utility.BorderType.DiagonalDown));
			cellStyle.ᜀ(Utility.BorderType.DiagonalUp, source.ᜀ(Utility.BorderType.DiagonalUp));
		}
		if ((flags & Utility.StyleSet.TextDirection) == Utility.StyleSet.TextDirection)
		{
			cellStyle.TextDirection = source.TextDirection;
		}
		if ((flags & Utility.StyleSet.VAlignment) == Utility.StyleSet.VAlignment)
		{
			cellStyle.VerticalAlignment = source.VerticalAlignment;
		}
		if ((flags & Utility.StyleSet.HAlignment) == Utility.StyleSet.HAlignment)
		{
			cellStyle.HorizontalAlignment = source.HorizontalAlignment;
		}
		if ((flags & Utility.StyleSet.Shrink) == Utility.StyleSet.Shrink)
		{
			cellStyle.Trimming = source.Trimming;
		}
		if ((flags & Utility.StyleSet.TextWrapped) == Utility.StyleSet.TextWrapped)
		{
			cellStyle.WrapText = source.WrapText;
		}
		if ((flags & Utility.StyleSet.NumberFormat) == Utility.StyleSet.NumberFormat)
		{
			cellStyle.BuiltInFormatIndex = source.BuiltInFormatIndex;
		}
		if ((flags & Utility.StyleSet.Custom) == Utility.StyleSet.Custom)
		{
			cellStyle.NumberFormat = source.NumberFormat;
		}
		if ((flags & Utility.StyleSet.PatternColor) == Utility.StyleSet.PatternColor)
		{
			cellStyle.BackgroundColor = source.BackgroundColor;
		}
		if ((flags & Utility.StyleSet.CellLocked) == Utility.StyleSet.CellLocked)
		{
			cellStyle.Readonly = source.Readonly;
		}
		styleIndex = spreadsheet.ga.ᜀ(cellStyle);
		spreadsheet.Invalidate();
	}

	/// <summary>
	/// Uses the same order on fz and formatIndex as ApplyStyle uses on ga and styleIndex.
	/// </summary>
	internal void ApplyFormat(ObjectKey format)
	{
		Spreadsheet spreadsheet = worksheet.__nf1d07b80994e46a0992108fb();
		spreadsheet.fz.ᜁ(formatIndex);
		formatIndex = spreadsheet.fz.ᜀ(format);
		spreadsheet.Invalidate();
	}

	/// <summary>
	/// Same as ApplyStyle without Invalidate, so the caller must trigger any repaint.
	/// </summary>
	internal void SetStyle(Utility.CellStyle cellStyle)
	{
		Spreadsheet spreadsheet = worksheet.__nf1d07b80994e46a0992108fb();
		spreadsheet.ga.ᜁ(styleIndex);
		styleIndex = spreadsheet.ga.ᜀ(cellStyle);
	}

	/// <summary>
	/// Same as ApplyFormat without Invalidate.
	/// </summary>
	internal void SetFormat(ObjectKey format)
	{
		Spreadsheet spreadsheet = worksheet.__nf1d07b80994e46a0992108fb();
		spreadsheet.fz.ᜁ(formatIndex);
		formatIndex = spreadsheet.fz.ᜀ(format);
	}

	/// <summary>
	/// Also clones the Font taken from the format, so the caller may change or dispose it.
	/// </summary>
	internal System.Drawing.Font GetFontCopy()
	{
		return (System.Drawing.Font)CloneFormat().ᜄ().Clone();
	}

	internal Color GetFontColor()
	{
		return CloneFormat().ᜈ();
	}

	internal int GetFormatIndex()
	{
		return formatIndex;
	}

	/// <summary>
	/// Edits the result of CloneFormat and then registers it through ApplyFormat.
	/// </summary>
	internal void ApplyFont(System.Drawing.Font font)
	{
		ObjectKey format = CloneFormat();
		format.ᜀ(font);
		ApplyFormat(format);
	}

	internal void ApplyFontColor(Color color)
	{
		ObjectKey format = CloneFormat();
		format.ᜀ(color);
		ApplyFormat(format);
	}

	internal ObjectKey CloneFormat()
	{
		ObjectKey format = GetFormat();
		return (ObjectKey)format.ᜀ();
	}

	/// <summary>
	/// With formatIndex 0, each call builds a new ObjectKey from fx and fy instead of looking one
	/// up in fz.
	/// </summary>
	internal ObjectKey GetFormat()
	{
		ObjectKey result = null;
		if (formatIndex != 0)
		{
			Spreadsheet spreadsheet = worksheet.__nf1d07b80994e46a0992108fb();
			result = spreadsheet.fz.ᜀ(formatIndex);
		}
		else
		{
			Spreadsheet spreadsheet2 = worksheet.__nf1d07b80994e46a0992108fb();
			result = new ObjectKey(spreadsheet2.fx, spreadsheet2.fy);
		}
		return result;
	}

	internal ColumnFilter GetFilter()
	{
		return filter;
	}

	/// <summary>
	/// An existing filter is updated in place with the enabled flag, the criteria and a null
	/// ControlData. Otherwise a new filter is built with -1 and this column's index.
	/// </summary>
	internal void ApplyFilter(bool enabled, string criteria)
	{
		if (filter != null)
		{
			filter.ᜀ(enabled);
			filter.ᜂ(criteria);
			filter.ᜀ((ControlData)null);
		}
		else
		{
			filter = new ColumnFilter(worksheet, -1, index, enabled, criteria);
		}
		worksheet.__nf1d07b80994e46a0992108fb().Invalidate();
	}

	/// <summary>
	/// Updates an existing filter's data, or creates a filter from the data if there is none.
	/// </summary>
	internal void ApplyFilterData(ControlData data)
	{
		if (filter != null)
		{
			filter.ᜀ(data);
		}
		else
		{
			filter = new ColumnFilter(worksheet, -1, index, data);
		}
		worksheet.__nf1d07b80994e46a0992108fb().Invalidate();
	}

	internal void RemoveFilter()
	{
		filter = null;
		worksheet.__nf1d07b80994e46a0992108fb().Invalidate();
	}

	/// <summary>
	/// Assigns the result of ᜏ() to the control's Column on every read before returning the
	/// control.
	/// </summary>
	IOleControl ISpreadColumn.OleControl
	{
		get
		{
			if (oleControl != null)
			{
				oleControl.Column = ᜏ();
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
	/// A null control is ignored, with no change and no Invalidate. Otherwise the control is marked
	/// hidden, given its Column and replaces any previous control.
	/// </summary>
	private void SetOleControl(TextCellObject control)
	{
		if (control != null)
		{
			control.SetHidden(true);
			control.Column = ᜏ();
			oleControl = control;
			worksheet.__nf1d07b80994e46a0992108fb().Invalidate();
		}
	}

	public IButtonControl AddButtonControl(int width, int height, string caption)
	{
		ButtonControl button = new ButtonControl(worksheet, -1, index, width, height, caption);
		SetOleControl(button);
		return button;
	}

	public ICheckBoxControl AddCheckBox()
	{
		CheckBoxControl checkBox = new CheckBoxControl(worksheet, -1, index);
		SetOleControl(checkBox);
		return checkBox;
	}

	/// <summary>
	/// Null items throw a plain Exception. The combo box is built with null values.
	/// </summary>
	public void AddComboBoxControl(IList items)
	{
		if (items != null)
		{
			CellStyleProvider comboBox = new CellStyleProvider(worksheet, -1, index, items, null);
			SetOleControl(comboBox);
			return;
		}
		throw new Exception(HeaderClickEventHandler.b("蔇諉芸蘵芫蘶芳蘲被蚱", 13));
	}

	/// <summary>
	/// Both lists must be non-null and the same size; for example, 3 items with 2 values throws.
	/// </summary>
	internal void AddComboBoxWithItems(IList items, ICollection values)
	{
		if (items != null && values != null && items.Count == values.Count)
		{
			CellStyleProvider comboBox = new CellStyleProvider(worksheet, -1, index, items, values);
			SetOleControl(comboBox);
			return;
		}
		throw new Exception(HeaderClickEventHandler.b("蔇諉芸蘵芫蘶芳蘲被蚱", 2));
	}

	public void RemoveOleControl()
	{
		oleControl = null;
		worksheet.__nf1d07b80994e46a0992108fb().Invalidate();
	}

	/// <summary>
	/// Rows are not checked for duplicates, so the same row can be added more than once.
	/// </summary>
	internal void AddSelectedRow(int row)
	{
		if (selectedRows == null)
		{
			selectedRows = new ArrayList();
		}
		selectedRows.Add(row);
	}

	/// <summary>
	/// Scans the list linearly and returns false when it was never created.
	/// </summary>
	internal bool ContainsRow(int row)
	{
		if (selectedRows != null)
		{
			foreach (int selectedRow in selectedRows)
			{
				if (selectedRow == row)
				{
					return true;
				}
			}
		}
		return false;
	}
}
