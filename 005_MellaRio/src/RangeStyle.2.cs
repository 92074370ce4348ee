/*
 * Style bound to a range. It passes the range to the CellBaseStyle base and keeps its own typed
 * reference. It exposes the inherited borders and font through wrapper objects and returns the
 * workbook's inner workbook.
 */
using MellaRio;
using MellaRio.Base;
using MellaRio.Base.DataModel;
using MellaRio.Base.Drawing;
using MellaRio.Base.Drawing.Native;
using MellaRio.Base.Drawing.Shapes;
using MellaRio.Base.Drawing.Textbox;
using MellaRio.Base.Interface;
using MellaRio.Charts;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Convertor;
using MellaRio.Core.DataModel;
using MellaRio.Core.Interface;
using MellaRio.Core.OleSaveFormat;
using MellaRio.Core.PackageDocuments;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.BiffRecords;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.PageSetup;
using MellaRio.Core.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.QueryTable;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Subdocument;

class RangeStyle : CellBaseStyle
{
    XlsRange range;

    /// <summary>
    /// The CellRange argument is stored in the XlsRange field, so it must convert implicitly to
    /// XlsRange.
    /// </summary>
    public RangeStyle(CellRange range)
        : base(range)
    {
        this.range = range;
    }

    public RangeStyle(XlsRange range, int index)
        : base(range, index)
    {
        this.range = range;
    }

    /// <summary>
    /// A new wrapper is built on each call, so two calls return distinct objects over the same
    /// borders.
    /// </summary>
    public BordersCollection GetBorders()
    {
        return new BordersCollection(Borders);
    }

    /// <summary>
    /// Like GetBorders, this wraps the font afresh each time it is called.
    /// </summary>
    public ExcelFont GetFont()
    {
        return new ExcelFont(Font);
    }

    public Workbook GetWorkbook()
    {
        return Workbook.InnerWorkBook;
    }
}
