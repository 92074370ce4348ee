/*
 * Holds the state of one spreadsheet column for its worksheet: width, hidden flag, header text,
 * style, font, validation, one attached control, filter options and a list of marked integers.
 * Style and font are stored as indices into the owning spreadsheet's ga and fz collections, and
 * index 0 means the spreadsheet default. Each change calls ᜁ on the old index before ᜀ registers
 * the new value and returns the index kept here. Most members reached through ISpreadColumn end by
 * calling Invalidate on the spreadsheet so the change is repainted. SheetLimits groups named
 * constants, and ColumnLayout pairs an order with a bounds rectangle.
 */
using Spire.Spreadsheet.Forms;
using System;
using System.Collections;
using System.Drawing;
using Spire.Spreadsheet.Forms.Utility;

internal class ColumnLayout
{
	public int Order;

	public Rectangle Bounds = Rectangle.Empty;
}
internal partial class SpreadColumn : ISpreadColumn
{
    private int index;

    /// <summary>
    /// Kept at 1 or more: SetWidth and the Width setter turn any non-positive request into width 1
    /// and also hide the column.
    /// </summary>
    private int width;

    private bool isHidden;

    private string text;

    /// <summary>
    /// 0 selects the spreadsheet's default style fw; any other value is looked up in the
    /// spreadsheet's ga collection.
    /// </summary>
    private int styleIndex;

    /// <summary>
    /// 0 selects a default font built from the spreadsheet's fx and fy; any other value is looked
    /// up in fz.
    /// </summary>
    private int fontIndex;

    private int reservedValue;

    private bo validation;

    private q oleControl;

    private Worksheet2 worksheet;

    /// <summary>
    /// Starts at -1 and is changed only through SetDataIndex.
    /// </summary>
    private int dataIndex;

    internal object tag;

    internal bool primaryFlag;

    internal bool secondaryFlag;

    /// <summary>
    /// Stays null until AddMarkedIndex first runs, so readers must allow for null, as
    /// ContainsMarkedIndex does.
    /// </summary>
    private ArrayList markedIndices;

    /// <summary>
    /// Filled on the first read of Style and returned unchanged on later reads.
    /// </summary>
    private CellStyle cachedStyle;

    private int outlineLevel;

    private readonly FilterOptions filterOptions;

    int ISpreadColumn.OutlineLevel
    {
        get
        {
            return this.outlineLevel;
        }
        set
        {
            this.outlineLevel = value;
        }
    }

    internal SpreadColumn(Worksheet2 A_0, int A_1)
    {
        // The starting width comes from the worksheet's ᜇ(), the same value IsHidden restores when
        // a column of width 1 is shown again. The filter options are created once here, and the
        // field is readonly, so FilterOptions always returns that one object.
        this.worksheet = A_0;
        this.index = A_1;
        this.width = A_0.ᜇ();
        this.isHidden = false;
        this.text = "";
        this.styleIndex = 0;
        this.fontIndex = 0;
        this.validation = null;
        this.oleControl = null;
        this.dataIndex = -1;
        this.tag = null;
        this.primaryFlag = false;
        this.secondaryFlag = false;
        this.markedIndices = null;
        this.outlineLevel = 0;
        this.filterOptions = new FilterOptions(this);
    }

    Spire.Spreadsheet.Forms.IWorksheet ISpreadColumn.Worksheet
    {
        get
        {
            return this.worksheet;
        }
    }
	
	int ISpreadColumn.Index
	{
		get
		{
			return this.index;
		}
	}

	internal void SetIndex(int A_0)
	{
		this.index = A_0;
	}
	/// <summary>
	/// Follows the same rule as the Width setter, so SetWidth(0) stores 1 and sets isHidden. Unlike
	/// the setter, it calls neither ic() nor Invalidate, so the caller must refresh the view.
	/// </summary>
	internal void SetWidth(int A_0)
	{
		if (A_0 > 0)
		{
			this.width = A_0;
			return;
		}
		this.width = 1;
		this.isHidden = true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int GetDataIndex()
	{
		return this.dataIndex;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal void SetDataIndex(int A_0)
	{
		this.dataIndex = A_0;
	}

	CellStyle ISpreadColumn.Style
	{
		// On first read it clones the base style and passes the clone to ApplyStyle, so styleIndex
		// then refers to the registered clone. Later reads return the cached object without
		// looking at styleIndex again.
		get
		{
			if (this.cachedStyle == null)
			{
				this.cachedStyle = this.CloneStyle();
				this.ApplyStyle(this.cachedStyle);
			}
			return this.cachedStyle;
		}
	}
	System.Drawing.Font ISpreadColumn.Font
	{
		get
		{
			return this.GetFont();
		}
		set
		{
			this.SetFont(value);
		}
	}
	System.Drawing.Color ISpreadColumn.FontColor
	{
		get
		{
			return this.GetFontColor();
		}
		set
		{
            this.SetFontColor(value);
		}
	}
	int ISpreadColumn.Width
	{
		get
		{
			return this.width;
		}
		set
		{
			// For example, Width = -5 stores 1 and sets IsHidden, while positive values are stored
			// as given. The ic() and Invalidate calls below run for every assignment.
			if (value <= 0)
			{
				this.width = 1;
				this.isHidden = true;
			}
			else
			{
				this.width = value;
			}
            this.worksheet.__nf1d07b80994e46a0992108fb().ic();
            this.worksheet.__nf1d07b80994e46a0992108fb().Invalidate();
			
		}
	}
	bool ISpreadColumn.IsHidden
	{
		get
		{
			return this.isHidden;
		}
		set
		{
			this.isHidden = value;
			// When the column holding the active cell is hidden, the active cell moves to the
			// column the worksheet's ᜀ returns for SelectionType.Left. If that result is still
			// this column, SelectionType.Right is tried instead, and the row stays the same.
			if (value == true)
			{
				CellAdressInfo activeCell = this.worksheet.ᜂ();
				if (activeCell.Column == this.index)
				{
					int target = this.worksheet.ᜀ(SelectionType.Left, this.index);
					if (target == this.index)
					{
						target = this.worksheet.ᜀ(SelectionType.Right, this.index);
					}
					this.worksheet.SetActiveCell(activeCell.Row, target);
				}
			}
			else if (this.width == 1)
			{
				this.width = this.worksheet.ᜇ();
			}
            this.worksheet.__nf1d07b80994e46a0992108fb().ic();
            this.worksheet.__nf1d07b80994e46a0992108fb().Invalidate();
		}
	}
	string ISpreadColumn.Text
	{
		get
		{
			return this.text;
		}
		set
		{
			this.text = value;
		}
	}
	internal CellStyle CloneStyle()
	{
		return (CellStyle)this.GetBaseStyle().Clone();
	}
    internal CellStyle GetBaseStyle()
	{
		CellStyle result;
		if (this.styleIndex == 0)
		{
            result = worksheet.__nf1d07b80994e46a0992108fb().fw;
		}
		else
		{
			result = worksheet.__nf1d07b80994e46a0992108fb().ga.ᜀ(this.styleIndex);
		}
		return result;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int GetStyleIndex()
	{
		return this.styleIndex;
	}
	/// <summary>
	/// ga.ᜁ receives the current index before ga.ᜀ registers A_0 and returns the new index.
	/// SetStyle uses the same order but does not repaint.
	/// </summary>
	internal void ApplyStyle(CellStyle A_0)
	{
        worksheet.__nf1d07b80994e46a0992108fb().ga.ᜁ(this.styleIndex);
        this.styleIndex = this.worksheet.__nf1d07b80994e46a0992108fb().ga.ᜀ(A_0);
        this.worksheet.__nf1d07b80994e46a0992108fb().Invalidate();
	}
	internal void ApplyStyle(CellStyle A_0, StyleSet A_1)
	{
		// A zero mask replaces the whole style. Otherwise the current style is cloned before ga.ᜁ
		// is called on the current index, and only the properties flagged in A_1 are copied from
		// A_0. For example, StyleSet.Color | StyleSet.HAlignment copies ForegroundColor and
		// HorizontalAlignment and leaves wrap, formats and borders unchanged.
		if (A_1 == 0)
		{
			this.ApplyStyle(A_0);
			return;
		}
		CellStyle cellStyle = this.CloneStyle();
		Spire.Spreadsheet.Forms.Spreadsheet spreadsheet = this.worksheet.__nf1d07b80994e46a0992108fb();
		spreadsheet.ga.ᜁ(this.styleIndex);
		if ((A_1 & StyleSet.CellLocked) == StyleSet.CellLocked)
		{
			cellStyle.Readonly = A_0.Readonly;
		}
		if ((A_1 & StyleSet.Custom) == StyleSet.Custom)
		{
			cellStyle.NumberFormat = A_0.NumberFormat;
		}
		if ((A_1 & StyleSet.TextWrapped) == StyleSet.TextWrapped)
		{
			cellStyle.WrapText = A_0.WrapText;
		}
		if ((A_1 & StyleSet.Color) == StyleSet.Color)
		{
			cellStyle.ForegroundColor = A_0.ForegroundColor;
		}
		if ((A_1 & StyleSet.Shrink) == StyleSet.Shrink)
		{
			cellStyle.Trimming = A_0.Trimming;
		}
		if ((A_1 & StyleSet.PatternColor) == StyleSet.PatternColor)
		{
            cellStyle.BackgroundColor = A_0.BackgroundColor;
		}
		if ((A_1 & StyleSet.HAlignment) == StyleSet.HAlignment)
		{
			cellStyle.HorizontalAlignment = A_0.HorizontalAlignment;
		}
		if ((A_1 & StyleSet.VAlignment) == StyleSet.VAlignment)
		{
			cellStyle.VerticalAlignment = A_0.VerticalAlignment;
		}
		if ((A_1 & StyleSet.NumberFormat) == StyleSet.NumberFormat)
		{
			cellStyle.BuiltInFormatIndex = A_0.BuiltInFormatIndex;
		}
		if ((A_1 & StyleSet.TextDirection) == StyleSet.TextDirection)
		{
			cellStyle.TextDirection = A_0.TextDirection;
		}
		// For each of the six border sides, the values A_0 gives through both ᜁ and ᜀ are written
		// to the clone.
		if ((A_1 & StyleSet.Border) == StyleSet.Border)
		{
			cellStyle.ᜀ(BorderType.Left, A_0.ᜁ(BorderType.Left));
			cellStyle.ᜀ(BorderType.Top, A_0.ᜁ(BorderType.Top));
			cellStyle.ᜀ(BorderType.Right, A_0.ᜁ(BorderType.Right));
			cellStyle.ᜀ(BorderType.Bottom, A_0.ᜁ(BorderType.Bottom));
			cellStyle.ᜀ(BorderType.DiagonalDown, A_0.ᜁ(BorderType.DiagonalDown));
			cellStyle.ᜀ(BorderType.DiagonalUp, A_0.ᜁ(BorderType.DiagonalUp));
			cellStyle.ᜀ(BorderType.Left, A_0.ᜀ(BorderType.Left));
			cellStyle.ᜀ(BorderType.Top, A_0.ᜀ(BorderType.Top));
			cellStyle.ᜀ(BorderType.Right, A_0.ᜀ(BorderType.Right));
			cellStyle.ᜀ(BorderType.Bottom, A_0.ᜀ(BorderType.Bottom));
			cellStyle.ᜀ(BorderType.DiagonalDown, A_0.ᜀ(BorderType.DiagonalDown));
			cellStyle.ᜀ(BorderType.DiagonalUp, A_0.ᜀ(BorderType.DiagonalUp));
		}
		this.styleIndex = spreadsheet.ga.ᜀ(cellStyle);
		spreadsheet.Invalidate();
	}
	/// <summary>
	/// Font counterpart of ApplyStyle: fz.ᜁ receives the current fontIndex, then fz.ᜀ registers A_0
	/// and returns the new index. SetFontInfo follows the same order without calling Invalidate.
	/// </summary>
	internal void ApplyFontInfo(d A_0)
	{
        Spire.Spreadsheet.Forms.Spreadsheet spreadsheet = this.worksheet.__nf1d07b80994e46a0992108fb();
		spreadsheet.fz.ᜁ(this.fontIndex);
		this.fontIndex = spreadsheet.fz.ᜀ(A_0);
		spreadsheet.Invalidate();
	}
	internal void SetStyle(CellStyle A_0)
	{
        Spire.Spreadsheet.Forms.Spreadsheet spreadsheet = this.worksheet.__nf1d07b80994e46a0992108fb();
		spreadsheet.ga.ᜁ(this.styleIndex);
		this.styleIndex = spreadsheet.ga.ᜀ(A_0);
	}
	internal void SetFontInfo(d A_0)
	{
        Spire.Spreadsheet.Forms.Spreadsheet spreadsheet = this.worksheet.__nf1d07b80994e46a0992108fb();
		spreadsheet.fz.ᜁ(this.fontIndex);
		this.fontIndex = spreadsheet.fz.ᜀ(A_0);
	}
	/// <summary>
	/// Returns a clone of the System.Drawing.Font, so a caller that disposes the result does not
	/// dispose the font held by the font info.
	/// </summary>
	internal System.Drawing.Font GetFont()
	{
		return (System.Drawing.Font)this.GetFontInfoCopy().ᜄ().Clone();
	}
	internal System.Drawing.Color GetFontColor()
	{
		return this.GetFontInfoCopy().ᜈ();
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int GetFontIndex()
	{
		return this.fontIndex;
	}
	/// <summary>
	/// SetFont and SetFontColor edit the result of GetFontInfoCopy rather than the base info, then
	/// pass it to ApplyFontInfo, which replaces fontIndex and repaints.
	/// </summary>
	internal void SetFont(System.Drawing.Font A_0)
	{
		d d = this.GetFontInfoCopy();
		d.ᜀ(A_0);
		this.ApplyFontInfo(d);
	}
	internal void SetFontColor(System.Drawing.Color A_0)
	{
		d d = this.GetFontInfoCopy();
		d.ᜀ(A_0);
		this.ApplyFontInfo(d);
	}
	internal d GetFontInfoCopy()
	{
		d d = this.GetBaseFontInfo();
		return (d)d.ᜀ();
	}
	internal d GetBaseFontInfo()
	{
		d result;
		// For index 0, a new d is built from fx and fy on every call instead of being read from
		// fz.
		if (this.fontIndex == 0)
		{
            Spire.Spreadsheet.Forms.Spreadsheet spreadsheet = this.worksheet.__nf1d07b80994e46a0992108fb();
			result = new d(spreadsheet.fx, spreadsheet.fy);
		}
		else
		{
            result = worksheet.__nf1d07b80994e46a0992108fb().fz.ᜀ(this.fontIndex);
		}
		return result;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bo GetValidation()
	{
		return this.validation;
	}
	/// <summary>
	/// An existing validation object is reused: both arguments are applied to it and a null x is
	/// passed. Otherwise a new one is created with row -1 and this column's index. In both cases
	/// the view is repainted.
	/// </summary>
	internal void SetValidation(bool A_0, string A_1)
	{
		if (this.validation != null)
		{
			this.validation.ᜀ(A_0);
			this.validation.ᜂ(A_1);
			this.validation.ᜀ((x)null);
		}
		else
		{
			this.validation = new bo(this.worksheet, -1, this.index, A_0, A_1);
		}
        worksheet.__nf1d07b80994e46a0992108fb().Invalidate();
	}
	internal void SetValidation(x A_0)
	{
		if (this.validation != null)
		{
			this.validation.ᜀ(A_0);
		}
		else
		{
			this.validation = new bo(this.worksheet, -1, this.index, A_0);
		}
        worksheet.__nf1d07b80994e46a0992108fb().Invalidate();
	}
	internal void RemoveValidation()
	{
		this.validation = null;
        worksheet.__nf1d07b80994e46a0992108fb().Invalidate();
	}
	Spire.Spreadsheet.Forms.IOleControl ISpreadColumn.OleControl
	{
		get
		{
			// Each read rewrites the control's Column from ᜏ() before returning it. The result is
			// null when no control is attached.
			if (this.oleControl != null)
			{
				this.oleControl.Column = this.ᜏ();
			}
			return this.oleControl;
		}
	}
	FilterOptions ISpreadColumn.FilterOptions
	{
		get
		{
			return this.filterOptions;
		}
	}
	/// <summary>
	/// A null argument is ignored. Otherwise the control receives ᜁ(true) and its Column, then
	/// replaces any control already attached, because the column holds only one.
	/// </summary>
	private void AttachOleControl(q A_0)
	{
		if (A_0 != null)
		{
			A_0.ᜁ(true);
			A_0.Column = this.ᜏ();
			this.oleControl = A_0;
            worksheet.__nf1d07b80994e46a0992108fb().Invalidate();
		}
	}
	public Spire.Spreadsheet.Forms.IButtonControl AddButtonControl(int A_0, int A_1, string A_2)
	{
		// Like the other Add methods, this creates the control with row -1 and this column's
		// index, then attaches it.
		an an = new an(worksheet, -1, this.index, A_0, A_1, A_2);
		this.AttachOleControl(an);
		return an;
	}
	public Spire.Spreadsheet.Forms.ICheckBoxControl AddCheckBox()
	{
		sprệ sprệ = new sprệ(worksheet, -1, this.index);
		this.AttachOleControl(sprệ);
		return sprệ;
	}
	public void AddComboBoxControl(IList A_0)
	{
        var b = 19;
        // A null list throws a plain Exception whose message comes from HeaderClickEventHandler.b
        // with an empty string and 19.
        if (A_0 == null)
		{
            throw new Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", b));
        }
		am am = new am(worksheet, -1, this.index, A_0, null);
		this.AttachOleControl(am);
	}
	internal void AddComboBoxControl(IList A_0, ICollection A_1)
	{
        var b = 3;
        // Both collections are required, and their counts must match: for example, three items
        // with two values throws. The second collection is passed to am together with the first.
        if (A_0 == null || A_1 == null)
		{
			throw new Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", b));
		}
		if (A_0.Count != A_1.Count)
		{
			throw new Exception(Spire.Spreadsheet.Forms.HeaderClickEventHandler.b("", b));
		}
		am am = new am(worksheet, -1, this.index, A_0, A_1);
		this.AttachOleControl(am);
	}
	/// <summary>
	/// Detaches the control and repaints; validation and filter options are left as they are.
	/// </summary>
	public void RemoveOleControl()
	{
		this.oleControl = null;
        worksheet.__nf1d07b80994e46a0992108fb().Invalidate();
	}
	internal void AddMarkedIndex(int A_0)
	{
		if (this.markedIndices == null)
		{
			this.markedIndices = new ArrayList();
		}
		// Values are appended without a check, so duplicates are kept.
		this.markedIndices.Add(A_0);
	}
	internal bool ContainsMarkedIndex(int A_0)
	{
		// Scans the boxed values one by one and returns false when nothing has been added yet.
		if (this.markedIndices != null)
		{
			foreach (int num in this.markedIndices)
			{
				if (num == A_0)
				{
					return true;
				}
			}
		}
		return false;
	}
}
internal class ColumnStub
{
	/// <summary>
	/// The constructor accepts a worksheet but stores nothing.
	/// </summary>
	public ColumnStub(Worksheet2 A_0)
	{
	}
}
internal class SheetLimits
{
    internal const int MaxRowIndex = 1048575;
    internal const int MaxOutlineDepth = 1023;
    internal const int MaxUInt16 = 65535;
    internal const int MaxByte = 255;
    internal const string LastColumnLabel = "XFD";
    /// <summary>
    /// The private constructor prevents instances, so the limits are read through the class name,
    /// as in SheetLimits.MaxRowIndex.
    /// </summary>
    private SheetLimits()
    {
    }
}
