/*
 * A drawing shape of kind const_19 bound to one WorksheetCell. It is created in the given shape
 * collection and keeps a reference to its owner cell, so code holding the shape can reach the
 * cell. It also builds a CellFormat4 over itself. OwnerCell and Cell both return that same field.
 */
using System.Runtime.CompilerServices;
using LanvoDex.Lists;
using MellaRio;
using spire.license;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Subtotal;
using MellaRio.Core.MetaData;
using MellaRio.Core.Carto;
using MellaRio.Core.Excel;
using MellaRio.Core.OleLink;
using MellaRio.Core.Formulas;
using MellaRio.Core.Coding;
using MellaRio.Core.Connections2007;
using MellaRio.Core.Security;
using MellaRio.Core.FormatParser;
using MellaRio.Core.IO;
using MellaRio.Core.QueryParser;
using MellaRio.Core.Spreadsheet.NamedRanges;
using MellaRio.Core.Spreadsheet.DHtml;
using MellaRio.Core.Localization;
using MellaRio.Core.RawRecord;
using MellaRio.Core.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.HtmlExport;
using MellaRio.Core.Spreadsheet.Charts;

internal class CellComment : ChartObject
{
	private WorksheetCell cell;
	internal CellComment(DrawingObjectCollection shapes, WorksheetCell ownerCell) : base(shapes, ShapeKind4.const_19, (object) shapes)
	{
		this.cell = ownerCell;
		this.class2163_0 = new CellFormat4(this);
		return;
	}
	[SpecialName]
	internal WorksheetCell get_OwnerCell()
	{
		return this.cell;
	}
	[SpecialName]
	public WorksheetCell get_Cell()
	{
		return this.cell;
	}
	/// <summary>
	/// Shape-level state comes from the base method_46 first. Then the owner cell's format, range
	/// flag, visibility and label are copied. The cell's row and column are left alone, so the copy
	/// stays at this comment's position.
	/// </summary>
	internal void CopyFrom(CellComment source, CopyContext context)
	{
		this.method_46(source, context);
		this.cell.CopyFrom(source.cell);
		return;
	}
}
