/*
 * Keeps one border's color, line style and diagonal-line flag behind an explicit IBorder
 * implementation. Both color views read from a single OColor field. KnownColor returns a value
 * only when that color is indexed, and Color returns one only when it is RGB; otherwise they
 * return None or the empty color. Application and Parent always return null. Clone makes a shallow
 * member-wise copy.
 */
using System;



using MellaRio.Core.Spreadsheet.Collections.Style;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Guard;
using MellaRio.Core.ConditionalExpressions;


/// <summary>
/// This object contains border information.
/// </summary>
internal class BorderLine3 : IBorder, ICloneable
{
    /// <summary>
    /// Starts as None, so a new border reads as None through KnownColor; both color setters write
    /// into this one field.
    /// </summary>
    private OColor color = new OColor(ExcelColors.None);
    private LineStyleType lineStyle;
    private bool bShowDiagonalLine;

    #region properties
    #region IBorder Interface
    ExcelColors IBorder.KnownColor
    {
        get
        {
            // An indexed value is cast straight to ExcelColors; an RGB color reads as None here.
            return this.color.ColorType == ColorType.Indexed ? (ExcelColors)this.color.Value : ExcelColors.None;
        }
        set
        {
            this.color.SetKnownColor(value);
        }
    }
    OColor IBorder.OColor
    {
        get { return this.color; }
    }
    Color IBorder.Color
    {
        // Only RGB values are converted to a drawing color; an indexed color reads as the empty
        // color.
        get { return this.color.ColorType == ColorType.RGB ? ColorConverter.ColorToDrawingColor(this.color.Value) : ColorConverter.EmptyColor; }
        set { this.color.SetStructValue<Color>(value); }
    }
    LineStyleType IBorder.LineStyle
    {
        get { return this.lineStyle; }
        set { this.lineStyle = value; }
    }
    bool IBorder.ShowDiagonalLine
    {
        get { return this.bShowDiagonalLine; }
        set { this.bShowDiagonalLine = value; }
    }
    #endregion
    #endregion
    #region IExcelApplication Members
    public AppContext Application
    {
        // No application context is attached to a border, so callers get null.
        get { return null; }
    }
    object IExcelApplication.Parent
    {
        get { return null; }
    }
    #endregion

    #region ICloneable Members

    public object Clone()
    {
        // Shallow copy: any reference-type fields are shared with the clone rather than
        // duplicated.
        return this.MemberwiseClone();
    }

    #endregion
}
