using System;
using System.Diagnostics;
using System.Windows.Forms;
namespace Spire.Spreadsheet.Forms;

/// <summary>
/// Represents contiguous cell range
/// </summary>
public class CellRangeInfo
{
	private int top;

	private int left;

	private int bottom;

	private int right;

	private static SelectModel selection;

	private Worksheet2 sheet;

	/// <summary>
	/// sheet reference
	/// </summary>
	public IWorksheet Worksheet
	{
		get
		{
			return sheet;
		}
	}

	internal void SetWorksheet(Worksheet2 worksheet)
	{
		sheet = worksheet;
	}

	/// <summary>
	/// constructor, only for internal use
	/// </summary>
	public CellRangeInfo()
	{
		top = 0;
		left = 0;
		bottom = 0;
		right = 0;
	}

	/// <summary>
	/// create cell range with given cell index
	/// </summary>
	/// <param name="Top">top range</param>
	/// <param name="Left">left range</param>
	/// <param name="Bottom">bottom range</param>
	/// <param name="Right">right range</param>
	public CellRangeInfo(int Top, int Left, int Bottom, int Right)
	{
		top = Top;
		left = Left;
		bottom = Bottom;
		right = Right;
	}

	/// <summary>
	/// create cell range with given cell address
	/// </summary>
	/// <param name="rangeName">range name</param>
	public CellRangeInfo(string rangeName)
	{
		int firstRow;
		int firstColumn;
		int lastRow;
		int lastColumn;
		CellReferenceConverter.ParseRangeBounds(rangeName, out firstRow, out firstColumn, out lastRow, out lastColumn);
		top = firstRow;
		left = firstColumn;
		bottom = lastRow;
		right = lastColumn;
	}

	internal CellRangeInfo(string startCell, string endCell)
	{
		CellReferenceConverter.ParseCellReference(startCell, out top, out left);
		CellReferenceConverter.ParseCellReference(endCell, out bottom, out right);
	}

	internal CellRangeInfo(CellRangeInfo source)
	{
		if (source != null)
		{
			top = source.top;
			left = source.left;
			bottom = source.bottom;
			right = source.right;
			sheet = source.sheet;
		}
	}

	/// <summary>
	/// Copy other CellRange to current instance.
	/// </summary>
	/// <param name="cellRange">Source CellRange.</param>
	public void Copy(CellRangeInfo cellRange)
	{
		if (cellRange != null)
		{
			top = cellRange.top;
			left = cellRange.left;
			bottom = cellRange.bottom;
			right = cellRange.right;
			sheet = cellRange.sheet;
		}
	}

	internal bool IsSameAs(CellRangeInfo other)
	{
		if (other == null)
		{
			return false;
		}
		if (top == other.top)
		{
			if (left == other.left && bottom == other.bottom && right == other.right)
			{
				return sheet == other.sheet;
			}
			return false;
		}
		return false;
	}

	/// <summary>
	/// determins whether given value is equal to current cell range
	/// </summary>
	/// <param name="value"></param>
	/// <returns></returns>
	public override bool Equals(object value)
	{
		if (value == null)
		{
			return false;
		}
		if (GetType() != value.GetType())
		{
			return false;
		}
		return IsSameAs(value as CellRangeInfo);
	}

	/// <summary>
	/// Returns the hash code for this instance.
	/// </summary>
	/// <returns></returns>
	public override int GetHashCode()
	{
		return (sheet != null ? sheet.GetHashCode() : 0) ^ top ^ bottom ^ left ^ right;
	}

	/// <summary>
	/// get or set Top range 
	/// </summary>
	public int Top
	{
		get
		{
			return top;
		}
		set
		{
			if (top != value)
			{
				top = value;
				if (sheet != null)
				{
					sheet.PreviousSelection = new CellRangeInfo(this);
					if (sheet.GetSpreadsheet().SelectedCellRangeChangedEvent != null)
					{
						CellRangeEventArgs e = new CellRangeEventArgs(this);
						sheet.GetSpreadsheet().SelectedCellRangeChangedEvent(sheet.GetSpreadsheet(), e);
					}
				}
			}
		}
	}

	/// <summary>
	/// set or get the Bottom range
	/// </summary>
	public int Bottom
	{
		get
		{
			return bottom;
		}
		set
		{
			if (bottom != value)
			{
				bottom = value;
				if (sheet != null)
				{
					sheet.PreviousSelection = new CellRangeInfo(this);
					if (sheet.GetSpreadsheet().SelectedCellRangeChangedEvent != null)
					{
						CellRangeEventArgs e = new CellRangeEventArgs(this);
						sheet.GetSpreadsheet().SelectedCellRangeChangedEvent(sheet.GetSpreadsheet(), e);
					}
				}
			}
		}
	}

	/// <summary>
	/// get or set the Left of range
	/// </summary>
	public int Left
	{
		get
		{
			return left;
		}
		set
		{
			if (left != value)
			{
				left = value;
				if (sheet != null)
				{
					sheet.PreviousSelection = new CellRangeInfo(this);
					if (sheet.GetSpreadsheet().SelectedCellRangeChangedEvent != null)
					{
						CellRangeEventArgs e = new CellRangeEventArgs(this);
						sheet.GetSpreadsheet().SelectedCellRangeChangedEvent(sheet.GetSpreadsheet(), e);
					}
				}
			}
		}
	}

	/// <summary>
	/// get or set the right
	/// </summary>
	public int Right
	{
		get
		{
			return right;
		}
		set
		{
			if (right != value)
			{
				right = value;
				if (sheet != null)
				{
					sheet.PreviousSelection = new CellRangeInfo(this);
					if (sheet.GetSpreadsheet().SelectedCellRangeChangedEvent != null)
					{
						CellRangeEventArgs e = new CellRangeEventArgs(this);
						sheet.GetSpreadsheet().SelectedCellRangeChangedEvent(sheet.GetSpreadsheet(), e);
					}
				}
			}
		}
	}

	private static SelectModel Selection
	{
		get
		{
			return selection;
		}
		set
		{
			selection = value;
		}
	}

	/// <summary>
	/// return the cell address
	/// </summary>
	public string Address
	{
		get
		{
			if (Worksheet.Spreadsheet.UseR1C1Address)
			{
				string text = CellReferenceConverter.ToRowColumnReference(top, left);
				return text + ":" + CellReferenceConverter.ToRowColumnReference(bottom, right);
			}
			string text2 = CellReferenceConverter.ToA1Reference(top, left);
			return text2 + ":" + CellReferenceConverter.ToA1Reference(bottom, right);
		}
	}

	internal bool ContainsRow(int rowIndex)
	{
		if (rowIndex <= bottom)
		{
			return rowIndex >= top;
		}
		return false;
	}

	internal bool ContainsColumn(int columnIndex)
	{
		if (columnIndex <= right)
		{
			return columnIndex >= left;
		}
		return false;
	}

	internal bool ContainsCell(CellAdressInfo cell)
	{
		int row = cell.Row;
		int column = cell.Column;
		switch (Selection)
		{
		case SelectModel.BOX:
			if (column < 0 && row >= top && row <= bottom && left == 0 && right == Worksheet.ColumnCount - 1)
			{
				return true;
			}
			if (row < 0 && column >= left && column <= right && top == 0 && bottom == Worksheet.RowCount - 1)
			{
				return true;
			}
			return row >= top && row <= bottom && column >= left && column <= right;
		case SelectModel.COLUMN:
			return column >= left && column <= right;
		case SelectModel.ROW:
			return row >= top && row <= bottom;
		case SelectModel.COLUMNFLOW:
			if (column < left || column > right)
			{
				return false;
			}
			if (column == left && row < top)
			{
				return false;
			}
			if (column == right && row > bottom)
			{
				return false;
			}
			return true;
		case SelectModel.ROWFLOW:
			if (row < top || row > bottom)
			{
				return false;
			}
			if (row == top && column < left)
			{
				return false;
			}
			if (row == bottom && column > right)
			{
				return false;
			}
			return true;
		default:
			return true;
		}
	}

	internal SelectEdge GetSelectEdges(CellAdressInfo cell)
	{
		int row = cell.Row;
		int column = cell.Column;
		SelectEdge selectEdge = 0;
		if (column == left)
		{
			selectEdge |= SelectEdge.LEFT;
		}
		if (column == right)
		{
			selectEdge |= SelectEdge.RIGHT;
		}
		if (row == top)
		{
			selectEdge |= SelectEdge.TOP;
		}
		if (row == bottom)
		{
			selectEdge |= SelectEdge.BOTTOM;
		}
		return selectEdge;
	}

	/// <summary>
	/// get alpha label by the given column index
	/// </summary>
	/// <param name="columnIndex">index of column</param>
	/// <returns></returns>
	public string GetAlphaLabel(int columnIndex)
	{
		char[] array = new char[10];
		int length = 0;
		while (columnIndex > 0 && length < 9)
		{
			columnIndex--;
			array[length] = (char)(columnIndex % 26 + 65);
			columnIndex /= 26;
			length++;
		}
		char[] array2 = new char[length];
		for (int i = 0; i < length; i++)
		{
			array2[length - i - 1] = array[i];
		}
		return new string(array2);
	}

	/// <summary>
	/// add new rows into given cell range
	/// </summary>
	/// <param name="rowIndex">the start of new add rows</param>
	/// <param name="count">the count of add rows</param>
	/// <returns>true if add sucessfully,false if the range is MaxValue or ends before the given row</returns>
	public bool InsertRows(int rowIndex, int count)
	{
		if (bottom != int.MaxValue)
		{
			if (bottom < rowIndex)
			{
				return false;
			}
			if (top >= rowIndex)
			{
				top += count;
			}
			bottom += count;
			return true;
		}
		return false;
	}

	/// <summary>
	/// add new column into given range
	/// </summary>
	/// <param name="columnIndex">the start column of new add column</param>
	/// <param name="count">the count of add columns</param>
	/// <returns>true if add sucessfully,false if the range is MaxValue or ends before the given column</returns>
	public bool InsertColumns(int columnIndex, int count)
	{
		if (right != int.MaxValue)
		{
			if (right < columnIndex)
			{
				return false;
			}
			if (left >= columnIndex)
			{
				left += count;
			}
			right += count;
			return true;
		}
		return false;
	}

	/// <summary>
	/// return the string represents 
	/// </summary>
	/// <returns></returns>
	public override string ToString()
	{
		return "(" + top + "," + bottom + ")(" + left + "," + right + ")";
	}

	/// <summary>
	/// union range
	/// </summary>
	/// <param name="rangeInfo"></param>
	/// <returns></returns>
	public CellRangeInfo UnionRange(CellRangeInfo rangeInfo)
	{
		return UnionRange(this, rangeInfo);
	}

	/// <summary>
	/// return the small union range,please check the result of function,the result may not contains in any given 
	/// </summary>
	/// <param name="r1">range 1</param>
	/// <param name="r2">range 2</param>
	/// <returns>the small union range</returns>
	[DebuggerStepThrough]
	public static CellRangeInfo UnionRange(CellRangeInfo r1, CellRangeInfo r2)
	{
		CellRangeInfo result = new CellRangeInfo
		{
			left = Math.Min(r1.left, r2.left),
			right = Math.Max(r1.right, r2.right),
			top = Math.Min(r1.top, r2.top),
			bottom = Math.Max(r1.bottom, r2.bottom)
		};
		if (result.left <= result.right && result.top <= result.bottom)
		{
			return result;
		}
		return new CellRangeInfo();
	}

	public CellRangeInfo IntersectRange(CellRangeInfo rangeInfo)
	{
		return IntersectRange(this, rangeInfo);
	}

	public static CellRangeInfo IntersectRange(CellRangeInfo r1, CellRangeInfo r2)
	{
		CellRangeInfo result = new CellRangeInfo
		{
			left = Math.Max(r1.left, r2.left),
			right = Math.Min(r1.right, r2.right),
			top = Math.Max(r1.top, r2.top),
			bottom = Math.Min(r1.bottom, r2.bottom)
		};
		if (result.left <= result.right && result.top <= result.bottom)
		{
			return result;
		}
		return null;
	}

	/// <summary>
	/// return the offset of range
	/// </summary>
	/// <param name="rowOffset">row offset</param>
	/// <param name="colOffset">column offset</param>
	/// <returns>offset range</returns>
	public CellRangeInfo OffsetRange(int rowOffset, int colOffset)
	{
		CellRangeInfo shifted = (CellRangeInfo)Clone();
		shifted.top += rowOffset;
		shifted.bottom += rowOffset;
		shifted.left += colOffset;
		shifted.right += colOffset;
		return shifted;
	}

	public virtual object Clone()
	{
		CellRangeInfo cellRangeInfo = new CellRangeInfo();
		CopyAllMembers(cellRangeInfo);
		return cellRangeInfo;
	}

	protected void CopyAllMembers(CellRangeInfo rg)
	{
		rg.sheet = sheet;
		rg.bottom = bottom;
		rg.left = left;
		rg.right = right;
		rg.top = top;
	}
}
