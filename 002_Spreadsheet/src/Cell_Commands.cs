/*
 * Supports spreadsheet cells with a set of small internal types: a named range that stores a
 * formula and parses it back into a sheet name and zero-based bounds, event arguments that give
 * handlers a cell's value and format lists, a reference-counted table of shared formats, a picture
 * anchored to a cell, and an undoable column-width change. NamedRange.GetArea first tries a
 * two-ended area and falls back to a single cell, and both paths share one regex-based cell
 * parser. ColumnWidthCommand applies its new width in Initialize and puts the old one back in
 * Detach.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using Spire.Spreadsheet.Forms;

#region NamedRange

[Serializable]
internal class NamedRange : INamedRange
{
	string name;
	string refersTo;

	/// <summary>
	/// A non-empty formula without a leading '=' gets one, so RefersTo always starts with '='
	/// unless it is null or empty. GetArea relies on this when it drops the first character.
	/// </summary>
	internal NamedRange(string rangeName, string formula)
	{
		name = rangeName;

		if (formula != null && formula.Length > 0 && formula[0] != '=')
			refersTo = "=" + formula;
		else 
			refersTo = formula;
	}

	#region INamedRange Members

	string INamedRange.Name
	{
		get { return name; }
		set { name = value; }
	}

	string INamedRange.RefersTo
	{
		get { return refersTo; }
	}

	#endregion

	/// <summary>
	/// Every output starts at -1 or null, which callers read as "not found". A two-ended area is
	/// tried first, and a single cell is parsed only if that fails.
	/// </summary>
	public void GetArea(out string sheetName, out int firstRow, out int firstColumn, out int lastRow, out int lastColumn)
	{
		firstColumn = -1;
		lastColumn = -1;
		firstRow = -1;
		lastRow = -1;
		sheetName = null;

		string formula = refersTo;
		if (formula == null) return;
		if (formula.Length < 2) return;

		// Drops the '=' that the constructor guarantees.
		formula = formula.Remove(0, 1);

		if (TryParseArea(formula, out firstColumn, out firstRow, out lastColumn, out lastRow, out sheetName))
			return;

		string range;
		int n;
		if (formula[0] != '\'')
		{
			if ((n = formula.IndexOf('!')) < 0)
			{
				sheetName = null;
				range = formula;
			}
			else
			{
				sheetName = formula.Substring(0, n);
				range = formula.Substring(n + 1);
			}
		}
		else
		{
			// A quoted sheet name needs a closing quote, then '!', then at least one character.
			// For "'My Sheet'!B3" the closing quote is at 9, so sheetName is "My Sheet" and range
			// is "B3".
			if ((n = formula.IndexOf('\'', 1)) < 0 || formula.Length < n + 3 || formula[n + 1] != '!')
				return;

			sheetName = formula.Substring(1, n - 1);
			range = formula.Substring(n + 2);
		}

		int column, row;
		ParseCell(range, out column, out row);
		// A cell that yields only a row or only a column is still returned, with the other bound
		// left at -1.
		if (column < 0 && row < 0)
			return;

		firstRow = row;
		lastRow = row;
		firstColumn = column;
		lastColumn = column;
	}

	/// <summary>
	/// Accepts three shapes: whole rows (digits on both ends), whole columns (letters on both
	/// ends), or two full cells. Any other mix, or a range without exactly one ':', returns false.
	/// </summary>
	private bool TryParseArea(string formula, out int firstColumn, out int firstRow, out int lastColumn, out int lastRow, out string sheetName)
	{
		firstColumn = lastColumn = firstRow = lastRow = -1;
		sheetName = null;
		string range;

		int endOfSheetName;
		if (formula[0] != '\'') // sheet name has no whitespace: xxx!A23:A27
		{
			// Text starting with #INVALID, in any case, is never treated as an area.
			if (formula.ToUpper().StartsWith("#INVALID"))
				return false;

			if ((endOfSheetName = formula.IndexOf('!')) >= 0)
			{
				sheetName = formula.Substring(0, endOfSheetName);
				range = formula.Substring(endOfSheetName + 1);
			}
			else
			{
				range = formula;
			}
		}
		else if ((endOfSheetName = formula.IndexOf('\'', 1)) >= 0 && formula.Length >= endOfSheetName + 3 && formula[endOfSheetName + 1] == '!')
		{
			sheetName = formula.Substring(1, endOfSheetName - 1);
			range = formula.Substring(endOfSheetName + 2);
		}
		else return false;

		string[] parts = range.Split(':');
		if (parts.Length != 2)
		{
			return false;
		}
		string start = parts[0];
		string end = parts[1];

		ParseCell(start, out firstColumn, out firstRow);
		ParseCell(end, out lastColumn, out lastRow);

		if (firstColumn < 0)
		{
			if (firstRow < 0 || lastColumn >= 0 || lastRow < 0)
				return false;
		}
		else if (firstRow < 0)
		{
			if (lastColumn < 0 || lastRow >= 0)
				return false;
		}
		else if (lastColumn < 0 || lastRow < 0)
		{
			return false;
		}

		// Puts the bounds in order. If the ends parse to rows 4 and 1, they are swapped to
		// firstRow 1 and lastRow 4. For whole-column areas both rows are -1, so nothing changes.
		if (firstRow > lastRow)
		{
			int temp = firstRow;
			firstRow = lastRow;
			lastRow = temp;
		}
		if (firstColumn > lastColumn)
		{
			int temp = firstColumn;
			firstColumn = lastColumn;
			lastColumn = temp;
		}		
		return true;
	}

	static NamedRange()
	{
		// Each Match returns the first run of lowercase letters or of digits, whichever comes
		// first in the text.
		cellRegex = new System.Text.RegularExpressions.Regex(@"(?<col>[a-z]{1,})|(?<row>[0-9]{1,})");
	}

	private static System.Text.RegularExpressions.Regex cellRegex;

	/// <summary>
	/// Letters become a zero-based column and digits become a zero-based row. If the regex finds
	/// nothing, both outputs stay -1.
	/// </summary>
	private void ParseCell(string cell, out int column, out int row)
	{
		column = row = -1;

		System.Text.RegularExpressions.Match m = cellRegex.Match(cell);
		if (!m.Success)
		{
			column = -1;
			return; 
		}
		System.Text.RegularExpressions.Group gc = m.Groups["col"];
		System.Text.RegularExpressions.Group gr = m.Groups["row"];
		if (gc.Success)
		{
			string s = gc.Value;
			// Two letters add a base-26 step. For "ab": a gives 0, then (1 + 0) * 26 + 1 = 27.
			column = char.ToUpper(s[0]) - 'A';
			if (s.Length == 2)
				column = ((1 + column) * 26) + (char.ToUpper(s[1]) - 'A');
		}
		if (gr.Success)
		{
			string s = gr.Value;
			// Rows in the text are one-based, so "12" gives row 11.
			row = int.Parse(s)-1;
		}
	}
}

#endregion 

#region Events 

#region CellDataEventArgs

/// <summary>
/// Handlers can set Handled to stop further processing. Values and Formats are the caller's own
/// list instances, so changes made through them reach the caller.
/// </summary>
internal class CellDataEventArgs : EventArgs
{
	private int rowIndex, columnIndex;
	private bool handled;

	private System.Collections.ArrayList values;
	private System.Collections.ArrayList formats;

	internal CellDataEventArgs(int row, int column, System.Collections.ArrayList cellValues, System.Collections.ArrayList cellFormats)
	{
		rowIndex = row;
		columnIndex = column;
		handled = false;

		values = cellValues;
		formats = cellFormats;
	}

	public int RowIndex
	{
		get { return rowIndex; }
	}

	public int ColumnIndex
	{
		get { return columnIndex; }
	}	
	
	public bool Handled
	{
		get { return handled; }
		set { handled = value; }
	}

	public System.Collections.ArrayList Values
	{
		get { return values; }
	}

	public System.Collections.ArrayList Formats
	{
		get { return formats; }
	}
}

#endregion 

#endregion 

#region SharedFormatTable

/// <summary>
/// Formats are stored once per key from SharedFormat.GetKey and shared by reference count. Callers
/// keep the returned key and must pair each Add with one Release.
/// </summary>
internal class SharedFormatTable
{
	private System.Collections.Hashtable table = new System.Collections.Hashtable();

	public SharedFormat this[int key]
	{
		get
		{
			// A missing key gives null, because Hashtable returns null for absent keys.
			return (((SharedFormatEntry)(table[key])) != null) ? ((SharedFormatEntry)(table[key])).Format : null;
		}
	}

	public int Add(SharedFormat format)
	{
		int num = SharedFormat.GetKey(format);
		object obj = table[num];
		if (obj != null)
		{
			SharedFormatEntry entry = (SharedFormatEntry)obj;
			// An equal key already exists, so the stored format is kept, the argument is not
			// stored, and only the count grows.
			entry.RefCount++;
		}
		else
		{
			obj = new SharedFormatEntry(format);
			table[num] = (SharedFormatEntry)obj;
		}
		return num;
	}

	/// <summary>
	/// Unknown keys are ignored. The entry is removed when its count reaches zero.
	/// </summary>
	public void Release(int key)
	{
		SharedFormatEntry entry = (SharedFormatEntry)table[key];
		if (entry == null)
		{
			return;
		}
		entry.RefCount = entry.RefCount - 1;
		if (entry.RefCount == 0)
		{
			table.Remove(key);
		}
	}
}
#endregion

#region CellPicture

/// <summary>
/// Holds either a decoded Image or raw encoded bytes with their format. Offsets start at 0 and
/// scales at 100 percent.
/// </summary>
internal class CellPicture : CellObjectBase, ICellPicture
{
	private Worksheet2 worksheet;
	private int row;
	private int column;

	internal bool AutoSize;

	private int horizontalOffset;
	private int verticalOffset;
	private int horizontalScale;
	private int verticalScale;

	internal System.Drawing.Imaging.ImageFormat Format;
	internal System.Drawing.Image Bitmap;

	internal byte[] ImageData;		
	internal int OriginalWidth;
	internal int OriginalHeight;

	internal CellPicture(Worksheet2 sheet, int rowIndex, int columnIndex, System.Drawing.Image image, bool autoSize)
		: base(sheet, rowIndex, columnIndex)
	{
		worksheet = sheet;
		row = rowIndex;
		column = columnIndex;
		
		horizontalOffset = 0;
		verticalOffset = 0;
		horizontalScale = 100;
		verticalScale = 100;
		
		AutoSize = autoSize;

		Bitmap = image;
		Format = (image != null) ? image.RawFormat : null;
		if (image != null)
		{
			GetPixelSize(image, out OriginalWidth, out OriginalHeight);
		}
		// Auto-size only grows the row and column to fit the picture's pixel size and never
		// shrinks them. With no image, they are reset to the sheet defaults.
		if (autoSize)
		{
			if (image != null)
			{
				if (OriginalHeight > _worksheet.Rows[Row].Height)
					_worksheet.Rows[Row].Height = OriginalHeight;
				if (OriginalWidth > _worksheet.Columns[Column].Width)
					_worksheet.Columns[Column].Width = OriginalWidth;
			}
			else
			{
				_worksheet.Rows[Row].Height = _worksheet.DefaultRowHeight;
				_worksheet.Columns[Column].Width = _worksheet.DefaultColumnWidth;
			}
		}
	}

	/// <summary>
	/// Built from encoded bytes. The image is decoded lazily by the Image property, and
	/// OriginalWidth and OriginalHeight are not set here.
	/// </summary>
	internal CellPicture(Worksheet2 sheet, int rowIndex, int columnIndex, System.Drawing.Imaging.ImageFormat format, byte[] data)
		: base(sheet, rowIndex, columnIndex)
	{
		worksheet = sheet;
		row = rowIndex;
		column = columnIndex;
		
		horizontalOffset = 0;
		verticalOffset = 0;
		horizontalScale = 100;
		verticalScale = 100;
		
		AutoSize = false;

		Format = format;
		ImageData = data;
	}

	/// <summary>
	/// Used only by Clone, which overwrites AutoSize with the source's value.
	/// </summary>
	private CellPicture(Worksheet2 sheet, int rowIndex, int columnIndex)
		: base(sheet, rowIndex, columnIndex)
	{
		worksheet = sheet;
		row = rowIndex;
		column = columnIndex;
		
		horizontalOffset = 0;
		verticalOffset = 0;
		horizontalScale = 100;
		verticalScale = 100;
		
		AutoSize = true;
	}

	Spire.Spreadsheet.Forms.IWorksheet ICellPicture.Worksheet
	{
		get { return worksheet; }
	}

	Spire.Spreadsheet.Forms.CellAdressInfo ICellPicture.Position
	{
		get { return new CellAdressInfo(row, column); }
	}

	int ICellPicture.HorizontalOffset
	{
		get { return horizontalOffset; }
		set { horizontalOffset = value; }
	}

	int ICellPicture.VerticalOffset
	{
		get { return verticalOffset; }
		set { verticalOffset = value; }
	}

	int ICellPicture.HorizontalScale
	{
		get { return horizontalScale; }
		set { horizontalScale = value; }
	}

	int ICellPicture.VerticalScale
	{
		get { return verticalScale; }
		set { verticalScale = value; }
	}

	System.Drawing.Image ICellPicture.Image
	{
		get
		{
			// Decodes ImageData once and caches the result in Bitmap, so later reads return the
			// same object.
			if (Bitmap == null)
			{
				if (ImageData != null)
				{
					System.IO.MemoryStream ms = new System.IO.MemoryStream(ImageData);
					System.Drawing.Image tmp = System.Drawing.Image.FromStream(ms);
					ms.Close();

					Bitmap = tmp;
				}
			}
			return Bitmap;
		}
	}

	internal int ScaledWidth
	{
		get
		{
			// Scale percentages apply only to pictures built from an Image, with integer
			// truncation. For example, width 33 at 50 percent gives 16.
			if (ImageData == null)
			{
				return OriginalWidth * horizontalScale / 100;
			}
			return OriginalWidth;
		}
	}

	internal int ScaledHeight
	{
		get
		{
			if (ImageData == null)
			{
				return OriginalHeight * verticalScale / 100;
			}
			return OriginalHeight;
		}
	}

	/// <summary>
	/// The bitmap is cloned so the copy owns its own image. The ImageData array is shared by
	/// reference between source and copy.
	/// </summary>
	protected internal override CellObjectBase Clone()
	{
		System.Drawing.Image a = Bitmap;

		// clone the image as well
		if (a != null)
			a = (System.Drawing.Image)a.Clone();


		CellPicture cop = new CellPicture(_worksheet as Worksheet2, _row, _col);

		cop.Bitmap = a;
		cop.Format = Format;
		cop.horizontalOffset = horizontalOffset;
		cop.verticalOffset = verticalOffset;
		cop.horizontalScale = horizontalScale;
		cop.verticalScale = verticalScale;
		cop.AutoSize = AutoSize;

		cop.ImageData = ImageData;
		cop.OriginalWidth = OriginalWidth;
		cop.OriginalHeight = OriginalHeight;

		return cop;
	}

	/// <summary>
	/// Converts image pixels to screen pixels using the image's DPI.
	/// </summary>
	internal void GetPixelSize(System.Drawing.Image image, out int width, out int height)
	{
		int screenResolutionX = (int)Spreadsheet.ScreenDpiX;
		int screenResolutionY = (int)Spreadsheet.ScreenDpiY;
		if (image != null)
		{
			width = image.Width;
			height = image.Height;
			try
			{
				// The image's own DPI is used when flag bit 4096 is set or its horizontal DPI
				// differs from the screen's. Otherwise 96 is assumed.
				bool imageHasSomeResolution = ((image.Flags & 4096) == 4096) ? true : (image.HorizontalResolution != screenResolutionX);
				double pictureHorizontalResolution = (imageHasSomeResolution) ? (image.HorizontalResolution) : 96;
				double pictureVerticalResolution = (imageHasSomeResolution) ? (image.VerticalResolution) : 96;
				// Rounds half up. A 300-pixel image at 300 DPI on a 96 DPI screen gives 300 * 96 /
				// 300 + 0.5 = 96.5, so 96.
				width = (int)(width * screenResolutionX/pictureHorizontalResolution + 0.5);
				height = (int)(height * screenResolutionY/pictureVerticalResolution + 0.5);
			}
			catch (Exception)
			{
				// On failure, the raw pixel size assigned above is returned.
				return;
			}
		}
		else
		{
			width = 0;
			height = 0;
		}
	}
}

#endregion 

#region ColumnWidthCommand

/// <summary>
/// An undoable column-width change: Initialize applies the new width, and Detach restores the old
/// one.
/// </summary>
internal class ColumnWidthCommand : CellHostBase
{
	private Worksheet2 worksheet;
	private int column;
	private int appliedWidth;
	private int restoredWidth;

	private ColumnWidthCommand(Worksheet2 sheet, int columnIndex, int newWidth, int oldWidth)
	{
		worksheet = sheet;
		column = columnIndex;
		appliedWidth = newWidth;
		restoredWidth = oldWidth;

		Spreadsheet spreadsheet = sheet.GetSpreadsheet();
		Bind(spreadsheet, sheet);
	}

	/// <summary>
	/// Returns null when there is nothing to record: no sheet, a negative column, or an unchanged
	/// width. Callers must check for null.
	/// </summary>
	internal static ColumnWidthCommand Create(Worksheet2 sheet, int columnIndex, int newWidth, int oldWidth)
	{
		if (sheet == null || columnIndex < 0 || newWidth == oldWidth)
			return null;

		ColumnWidthCommand command = new ColumnWidthCommand(sheet, columnIndex, newWidth, oldWidth);
		return command;
	}

	internal override void Detach()
	{
		SyncToSheet();
		worksheet.GetColumns()[column].Width = restoredWidth;
		RefreshView();
	}

	internal override void Initialize()
	{
		SyncToSheet();
		worksheet.GetColumns()[column].Width = appliedWidth;
		RefreshView();
	}

	/// <summary>
	/// Matches only a sheet-level lookup on the same worksheet, with row and column both -1, and
	/// never a specific cell.
	/// </summary>
	internal override bool TryLocate(Worksheet2 sheet, int rowIndex, int columnIndex)
	{
		if (!object.ReferenceEquals(worksheet, sheet))
			return false;
		if (rowIndex != -1)
			return false;
		if (columnIndex != -1)
			return false;

		return true;
	}
}

#endregion
