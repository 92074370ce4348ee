/*
 * Holds one worksheet row's height, hidden flag, outline level and text, plus integer ids of its
 * style and font entries in spreadsheet-wide tables. Id 0 stands for the spreadsheet defaults
 * rather than a table entry. Each style or font change releases the old id and interns or acquires
 * the new value. The Set variants then repaint the view, while the Apply variants leave it
 * untouched. Setters on the ISpreadRow properties also mark a recalculation pending, because
 * height and visibility affect layout.
 */
using System;
using System.Drawing;
using Font = System.Drawing.Font;
using System.Windows.Forms;
using Spire.Spreadsheet.Forms;
using Spire.Spreadsheet.Forms.Utility;

internal partial class WorksheetRow : ISpreadRow
{    
    #region Fields
    byte _OutLevel;
    int _index;
    /// <summary>
    /// Never below 1; a non-positive request stores 1 and hides the row instead.
    /// </summary>
    int _height;
    bool _hidden;
    string _text;
    /// <summary>
    /// Zero means the spreadsheet's DefaultCellStyle; any other value is a key into
    /// RangeSelectionState.
    /// </summary>
    int _styleId;
    /// <summary>
    /// Zero means a TextStyle built from the view's default font and color; otherwise a key into
    /// CellSelectionState.
    /// </summary>
    int _fontId;
    Worksheet2 _workSheet;
    /// <summary>
    /// Lazily created by the Style getter and then returned on every later call.
    /// </summary>
    CellStyle _style;
    #endregion

    #region ProtoModel

    byte ISpreadRow.OutlineLevel
    {
        get { return _OutLevel; }
        set { _OutLevel = value; }
    }

    #endregion

    #region ProtoModelImpl

    internal WorksheetRow(Worksheet2 ws, int index)
    {
        _workSheet = ws;
        _index = index;
        _height = ws.DefaultRowHeight();
        _hidden = false;
        _text = "";
        _styleId = 0;
        _fontId = 0;
        _OutLevel = 0;
    }

    IWorksheet ISpreadRow.Worksheet
    {
        get { return _workSheet; }
    }
    int ISpreadRow.Index
    {
        get { return _index; }
    }
    internal void SetRowIndex(int row)
    {
        _index = row;
    }
    /// <summary>
    /// Same clamping as the Height setter, but without recalculation or repaint. A positive height
    /// never clears the hidden flag: SetHeight(0) gives height 1 and hidden, and a later
    /// SetHeight(20) leaves the row hidden.
    /// </summary>
    internal void SetHeight(int height)
    {
        if (height <= 0)
        {
            _height = 1;
            _hidden = true;
            return;
        }
        _height = height;
    }
    int ISpreadRow.Height
    {
        get
        {
            return _height;
        }
        set
        {
            if (value <= 0)
            {
                _height = 1;
 				_hidden = true;
            }
            else
            {
                _height = value;
            }
            _workSheet.GetSpreadsheet().MarkRecalcPending();
            _workSheet.GetSpreadsheet().Invalidate();
        }
    }
    bool ISpreadRow.IsHidden
    {
        get
        {
            return _hidden;
        }
        // On unhide, a height of 1 is treated as the collapsed marker and reset to the default, so
        // a deliberately 1-pixel row also grows.
        set
        {
            _hidden = value;
			if(value == false)
			{
				if(_height == 1)
				{
					_height = _workSheet.DefaultRowHeight();
				}
			}
			else
			{
	            // Hiding the active row moves the active cell up; if the upward lookup returns the
	            // same row, it moves down instead, keeping the column.
	            CellAdressInfo pos = _workSheet.GetActiveCellAddress();
				if (_index == pos.Row)
				{
					int active_y = _workSheet.GetAdjacentIndex(SelectionType.Up, _index);
					if (active_y == _index)
					{
						active_y = _workSheet.GetAdjacentIndex(SelectionType.Down, _index);
					}
					_workSheet.SetActiveCell(active_y, pos.Column);
				}
			}
            
            _workSheet.GetSpreadsheet().MarkRecalcPending();
            _workSheet.GetSpreadsheet().Invalidate();
        }
    }
    string ISpreadRow.Text
    {
        get
        {
            return _text;
        }
        set
        {
            _text = value;
        }
    }
    CellStyle ISpreadRow.Style
    {
        get
        {
            // The first access gives the row its own copy of the resolved style and interns it, so
            // the row no longer shares id 0.
            if (_style == null)
            {
                _style = CloneCurrentStyle();
                SetStyle(_style);
            }
            return _style;
        }
    }
    Font ISpreadRow.Font
    {
        get { return GetFont(); }
        set { SetFont(value); }
    }
    Color ISpreadRow.FontColor
    {
        get { return GetFontColor(); }
        set { SetFontColor(value); }
    }
    /// <summary>
    /// Returns a copy, so callers can edit it without altering the shared table entry or the
    /// default style.
    /// </summary>
    internal CellStyle CloneCurrentStyle()
    {
        return (CellStyle)ResolveStyle().Clone();
    }
    internal CellStyle ResolveStyle()
    {
        if (_styleId == 0)
        {
            return _workSheet.GetSpreadsheet().DefaultCellStyle;
        }
        else
        {
            return _workSheet.GetSpreadsheet().RangeSelectionState.GetStyle(_styleId);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetStyleIndex()
    {
        return _styleId;
    }

    internal void SetStyle(CellStyle style)
    {
        Spire.Spreadsheet.Forms.Spreadsheet view = _workSheet.GetSpreadsheet();
        // The old id is released before the new style is interned, so the row never holds two
        // table entries.
        view.RangeSelectionState.Release(_styleId);
        _styleId = view.RangeSelectionState.Intern(style);
        view.Invalidate();
    }

    internal void SetStyle(CellStyle style, StyleSet styleset)
    {
        // A zero mask replaces the whole style. Otherwise only the flagged groups are copied onto
        // a copy of the current style. For StyleSet.Color | StyleSet.HAlignment, ForegroundColor
        // and HorizontalAlignment change and everything else is kept.
        if (styleset == 0)
        {
            SetStyle(style);
            return;
        }

        CellStyle old = CloneCurrentStyle();

        if ((styleset & StyleSet.Border) == StyleSet.Border)
        {
            old.SetBorderLine(BorderType.Left, style.GetBorderLineType(BorderType.Left));
            old.SetBorderLine(BorderType.Top, style.GetBorderLineType(BorderType.Top));
            old.SetBorderLine(BorderType.Right, style.GetBorderLineType(BorderType.Right));
            old.SetBorderLine(BorderType.Bottom, style.GetBorderLineType(BorderType.Bottom));
            old.SetBorderLine(BorderType.DiagonalDown, style.GetBorderLineType(BorderType.DiagonalDown));
            old.SetBorderLine(BorderType.DiagonalUp, style.GetBorderLineType(BorderType.DiagonalUp));

            old.SetBorderColor(BorderType.Left, style.GetBorderColor(BorderType.Left));
            old.SetBorderColor(BorderType.Top, style.GetBorderColor(BorderType.Top));
            old.SetBorderColor(BorderType.Right, style.GetBorderColor(BorderType.Right));
            old.SetBorderColor(BorderType.Bottom, style.GetBorderColor(BorderType.Bottom));
            old.SetBorderColor(BorderType.DiagonalDown, style.GetBorderColor(BorderType.DiagonalDown));
            old.SetBorderColor(BorderType.DiagonalUp, style.GetBorderColor(BorderType.DiagonalUp));
        }

        if((styleset & StyleSet.TextDirection) == StyleSet.TextDirection)
            old.TextDirection = style.TextDirection;

        if ((styleset & StyleSet.VAlignment) == StyleSet.VAlignment)
            old.VerticalAlignment = style.VerticalAlignment;

        if ((styleset & StyleSet.HAlignment) == StyleSet.HAlignment)
            old.HorizontalAlignment = style.HorizontalAlignment;

        if ((styleset & StyleSet.TextWrapped) == StyleSet.TextWrapped)
            old.WrapText = style.WrapText;

        if ((styleset & StyleSet.Shrink) == StyleSet.Shrink)
            old.Trimming = style.Trimming;

        if ((styleset & StyleSet.Color) == StyleSet.Color)
            old.ForegroundColor = style.ForegroundColor;
        
        if ((styleset & StyleSet.PatternColor) == StyleSet.PatternColor)
            old.BackgroundColor = style.BackgroundColor;

        if((styleset & StyleSet.CellLocked) == StyleSet.CellLocked)
            old.Readonly = style.Readonly;

        // NumberFormat copies only the built-in format index, while Custom copies the format
        // string; both flags are needed to carry a full format.
        if ((styleset & StyleSet.NumberFormat) == StyleSet.NumberFormat)
        {
            old.BuiltInFormatIndex = style.BuiltInFormatIndex;
        }

        if ((styleset & StyleSet.Custom) == StyleSet.Custom)
            old.NumberFormat = style.NumberFormat;

        SetStyle(old);
    }

    internal void SetFontFormat(TextStyle font)
    {
        Spire.Spreadsheet.Forms.Spreadsheet view = _workSheet.GetSpreadsheet();
        view.CellSelectionState.Release(_fontId);
        _fontId = view.CellSelectionState.Acquire(font);
        view.Invalidate();
    }
    #region
    /// <summary>
    /// Same id exchange as SetStyle but without Invalidate.
    /// </summary>
    internal void ApplyStyle(CellStyle style)
    {
        Spire.Spreadsheet.Forms.Spreadsheet view = _workSheet.GetSpreadsheet();
        view.RangeSelectionState.Release(_styleId);
        _styleId = view.RangeSelectionState.Intern(style);
    }
    internal void ApplyFontFormat(TextStyle font)
    {
        Spire.Spreadsheet.Forms.Spreadsheet view = _workSheet.GetSpreadsheet();
        view.CellSelectionState.Release(_fontId);
        _fontId = view.CellSelectionState.Acquire(font);
    }
    internal Font GetFont()
    {
        // A clone is returned, so disposing or changing it does not affect the stored TextStyle.
        return (Font)(GetFontFormat().GetFont().Clone());
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetFontIndex()
    {
        return _fontId;
    }

    public Color GetFontColor()
    {
        return GetFontFormat().GetColor();
    }
    /// <summary>
    /// Read-modify-write on a copy, then the edited copy is acquired as a new font id.
    /// </summary>
    internal void SetFont(Font font)
    {
        TextStyle style = GetFontFormat();
        style.SetFont(font);
        SetFontFormat(style);
    }    
    internal void SetFontColor(Color clr)
    {
        TextStyle style = GetFontFormat();
        style.SetColor(clr);
        SetFontFormat(style);
    }
    internal TextStyle GetFontFormat()
    {
        return (TextStyle)ResolveFontFormat().Clone2();
    }
    internal TextStyle ResolveFontFormat()
    {
        Spire.Spreadsheet.Forms.Spreadsheet view = _workSheet.GetSpreadsheet();
        // With id 0, a fresh TextStyle is built from the view defaults on each call.
        return _fontId != 0 ? view.CellSelectionState.GetValue(_fontId) : new TextStyle(view.DefaultFont, view.DefaultForeColor);
    }
    #endregion
    #endregion
}
