/*
 * A worksheet cell entry that pairs a row and column position with a CellComment shape, which is
 * created in the worksheet's shape collection when the entry is built. Text, style, alignment,
 * indent, border and record access all go through GetFormat. Visibility, lock state and the Width,
 * Height, Left and Top values are read and written on the comment shape itself. Entries are owned
 * by a WorksheetCellList, which supplies the worksheet. The list calls ApplyStyle right after
 * creating a positioned entry so the shape's anchor sits beside the cell.
 */
using System.Collections;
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

internal partial class WorksheetCell
{
	private CellComment comment;
	private WorksheetCellList owner;
	/// <summary>
	/// True only for entries built with a position or changed through set_IsRange.
	/// </summary>
	private bool isRange;
	private string label;
	private int row;
	/// <summary>
	/// Held as a short, so set_Column truncates values outside the short range.
	/// </summary>
	private short column;
	[SpecialName]
	public string get_Label()
	{
		return this.label;
	}
	[SpecialName]
	public void set_Label(string value)
	{
		this.label = value;
	}
	/// <summary>
	/// Unpositioned form: row and column stay 0 and isRange is false. The label comes from the
	/// worksheet's default.
	/// </summary>
	internal WorksheetCell(WorksheetCellList list)
	{
		this.owner = list;
		Worksheet4 sheet = this.owner.get_Worksheet();
		this.comment = new CellComment(sheet.method_119(), this);
		this.isRange = false;
		this.label = this.owner.get_Worksheet().method_7().method_169();
		return;
	}
	internal WorksheetCell(WorksheetCellList list, int rowIndex, int columnIndex)
	{
		this.isRange = true;
		this.row = rowIndex;
		this.column = (short) columnIndex;
		this.owner = list;
		Worksheet4 sheet = this.owner.get_Worksheet();
		this.comment = new CellComment(sheet.method_119(), this);
		this.label = this.owner.get_Worksheet().method_7().method_169();
		return;
	}
	[SpecialName]
	internal bool get_IsRange()
	{
		return this.isRange;
	}
	[SpecialName]
	internal void set_IsRange(bool value)
	{
		this.isRange = value;
	}
	[SpecialName]
	internal CellFormat4 GetFormat()
	{
		return this.get_Comment().method_204();
	}
	/// <summary>
	/// Places the comment's anchor relative to the cell, using method_174 to turn a row into a row
	/// anchor and method_178 to turn a column into a column anchor.
	/// </summary>
	internal void ApplyStyle()
	{
		int anchorColumn;
		this.comment.method_62().method_8().method_7(BorderStyle7.Code0);
		// Row 0 has no row above it, so 1 is passed directly instead of being computed.
		if (this.row == 0)
		{
			this.comment.method_62().method_8().method_11(1);
		}
		else
		{
			// Rows above 1048570 anchor five rows up; all other rows anchor one row up. Row 10
			// computes from row 9, and row 1048574 computes from row 1048569.
			if (this.row > 1048570)
			{
				this.comment.method_62().method_8().method_11(this.comment.method_174(0, 0, this.row - 5, 105));
			}
			else
			{
				this.comment.method_62().method_8().method_11(this.comment.method_174(0, 0, this.row - 1, 105));
			}
		}
		// The anchor normally goes one column to the right. Above column 16380 it goes three to
		// the left instead, so column 5 gives 6 and column 16382 gives 16379.
		if (this.column > 16380)
		{
			anchorColumn = (int) this.column - 3;
		}
		else
		{
			anchorColumn = (int) this.column + 1;
		}
		this.comment.method_62().method_8().method_15(this.comment.method_178(0, 0, anchorColumn, 240));
		this.comment.method_62().method_8().method_23(128);
		this.comment.method_62().method_8().method_19(74);
		return;
	}
	[SpecialName]
	public CellComment get_Comment()
	{
		return this.comment;
	}
	[SpecialName]
	public int get_Row()
	{
		return this.row;
	}
	internal void set_Row(int value)
	{
		this.row = value;
	}
	[SpecialName]
	public int get_Column()
	{
		return ( int) this.column;
	}
	internal void set_Column(int value)
	{
		this.column = (short) value;
	}
	[SpecialName]
	public string get_Text()
	{
		return this.GetFormat().method_21();
	}
	[SpecialName]
	public void set_Text(string value)
	{
		this.GetFormat().method_22(value);
	}
	[SpecialName]
	public string get_Style()
	{
		return this.GetFormat().method_23();
	}
	[SpecialName]
	public void set_Style(string value)
	{
		this.GetFormat().method_24(value);
	}
	[SpecialName]
	public FontRecord get_Border()
	{
		return this.GetFormat().method_26();
	}
	public CellRecord GetRecord(int start, int length)
	{
		return this.GetFormat().method_36(start, length);
	}
	public ArrayList GetRecordList()
	{
		return this.GetFormat().method_38();
	}
	internal FontRecord GetBorderSet()
	{
		return this.GetFormat().method_28();
	}
	[SpecialName]
	internal int get_Indent()
	{
		return this.GetFormat().method_33();
	}
	[SpecialName]
	internal void set_Indent(int value)
	{
		this.GetFormat().method_34(value);
	}
	[SpecialName]
	public bool get_Visible()
	{
		// The comment stores a hidden flag, so the value is inverted both ways.
		return ! this.comment.method_32();
	}
	[SpecialName]
	public void set_Visible(bool value)
	{
		this.comment.method_33(! value);
	}
	[SpecialName]
	public PriorityLevel4 get_HorizontalAlign()
	{
		return this.GetFormat().method_15();
	}
	[SpecialName]
	public void set_HorizontalAlign(PriorityLevel4 value)
	{
		this.GetFormat().method_16(value);
	}
	[SpecialName]
	public CellAlignment get_VerticalAlign()
	{
		return this.GetFormat().method_17();
	}
	[SpecialName]
	public void set_VerticalAlign(CellAlignment value)
	{
		this.GetFormat().method_18(value);
	}
	[SpecialName]
	public CellAlignment get_TextDirection()
	{
		return this.GetFormat().method_19();
	}
	[SpecialName]
	public void set_TextDirection(CellAlignment value)
	{
		this.GetFormat().method_20(value);
	}
	/// <summary>
	/// Copies format, range flag, visibility and label, but not row, column or the comment object,
	/// so the target keeps its own position.
	/// </summary>
	internal void CopyFrom(WorksheetCell source)
	{
		this.GetFormat().method_14(source.GetFormat());
		this.isRange = source.isRange;
		this.set_Visible(source.get_Visible());
		this.label = source.label;
		return;
	}
	[SpecialName]
	public bool get_Locked()
	{
		return this.comment.method_27().method_1();
	}
	[SpecialName]
	public void set_Locked(bool value)
	{
		this.comment.method_27().method_2(value);
	}
	[SpecialName]
	public double get_Width()
	{
		return this.get_Comment().method_125();
	}
	[SpecialName]
	public void set_Width(double value)
	{
		this.get_Comment().method_126(value);
	}
	[SpecialName]
	public double get_Height()
	{
		return this.get_Comment().method_115();
	}
	[SpecialName]
	public void set_Height(double value)
	{
		this.get_Comment().method_116(value);
	}
	[SpecialName]
	public double get_Left()
	{
		return this.get_Comment().method_110();
	}
	[SpecialName]
	public void set_Left(double value)
	{
		this.get_Comment().method_111(value);
	}
	[SpecialName]
	public double get_Top()
	{
		return this.get_Comment().method_120();
	}
	[SpecialName]
	public void set_Top(double value)
	{
		this.get_Comment().method_121(value);
	}
}
