using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Drawing record that holds a text box's or cell comment's text, rotation, horizontal and vertical
/// alignment, visibility and rich-text cells, and keeps the plain string and the encoded TextData
/// payload in step.
/// </summary>
internal class ShapeTextBox : RecordBase5
{
	/// <summary>
	/// Set only by the comment constructor, so it stays null for a text box created from a
	/// workbook.
	/// </summary>
	internal CellData parent;
	private int rotation;
	private ArrayList cells;
	internal string text;
	private bool isAutoSize;
	private bool hasDefaultText;
	private ValueKind2 format;
	/// <summary>
	/// Encoded text payload. While it is non-null, BuildText rebuilds text from it, so the payload
	/// wins over any plain string stored earlier.
	/// </summary>
	internal byte[] TextData;
	private bool isModified;
	/// <summary>
	/// Set by every SetIsModified call, which tells an explicit false apart from a value that was
	/// never assigned.
	/// </summary>
	internal bool hasModifiedFlag;
	private TextAlignment3 horizontalAlign = TextAlignment3.Center;
	private TextAlignment3 verticalAlign = TextAlignment3.Center;
	private bool isVisible = true;

	internal ShapeTextBox(WorkbookContext2 workbook) : base(workbook)
	{
		rjl(ObjectKind2.TextBox);
	}

	internal ShapeTextBox(CellData parent) : base(parent.txg())
	{
		this.parent = parent;
		rjl(ObjectKind2.Comment);
	}

	public TextAlignment3 GetHorizontalAlign()
	{
		return horizontalAlign;
	}

	public void SetHorizontalAlign(TextAlignment3 value)
	{
		// Any value outside these five, such as Top or Bottom, is ignored and the previous
		// alignment is kept.
		switch (value)
		{
			case TextAlignment3.Center:
			case TextAlignment3.Distributed:
			case TextAlignment3.Justify:
			case TextAlignment3.Left:
			case TextAlignment3.Right:
				horizontalAlign = value;
				break;
		}
	}

	public TextAlignment3 GetVerticalAlign()
	{
		return verticalAlign;
	}

	public void SetVerticalAlign(TextAlignment3 value)
	{
		// Left, Right and any other value not listed are ignored without an error.
		switch (value)
		{
			case TextAlignment3.Bottom:
			case TextAlignment3.Center:
			case TextAlignment3.Distributed:
			case TextAlignment3.Justify:
			case TextAlignment3.Top:
				verticalAlign = value;
				break;
		}
	}

	public int GetRotation()
	{
		return rotation;
	}

	public void StoreRotation(int value)
	{
		// The range -90 to 90 is inclusive, and 255 is the one other accepted value. For example,
		// 90 and 255 are stored, but 91 or -91 throws.
		if ((value < -90 || value > 90) && value != 255)
		{
			throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
		}
		rotation = value;
	}

	public int ReadRotation()
	{
		return rotation;
	}

	public void SetRotation(int value)
	{
		StoreRotation(value);
	}

	internal ArrayList GetCells()
	{
		return cells;
	}

	internal void SetCells(ArrayList value)
	{
		cells = value;
	}

	public void ClearCells()
	{
		cells = null;
	}

	/// <summary>
	/// This is a linear search on the row and column pair. It keeps cell positions unique only for
	/// cells added through this method, because SetCells can install any list.
	/// </summary>
	public GridCell FindOrAddCell(int row, int column)
	{
		if (cells == null)
		{
			cells = new ArrayList();
		}
		for (int i = 0; i < cells.Count; i++)
		{
			GridCell cell = (GridCell)cells[i];
			if (cell.GetColumnIndex() == column && cell.GetRowIndex() == row)
			{
				return cell;
			}
		}
		// New cells go at the end of the list, so the list keeps the order in which cells were
		// first requested.
		GridCell newCell = new GridCell(row, column, rka().rov(), true);
		cells.Add(newCell);
		return newCell;
	}

	public string BuildText()
	{
		// When a payload exists, the cached text field is overwritten on each call. Otherwise the
		// method returns whatever SetText, SetTextInternal or SetSource last stored.
		if (TextData != null)
		{
			WorkbookContext2 workbook = rka();
			BinaryStream stream = FormulaFactory.apiz(workbook.rov(), workbook.rox());
			stream.__n5feceb66ffc86f38d952786c(TextData);
			text = stream.__n7902699be42c8a8e46fbbb45();
		}
		return text;
	}

	public void SetText(string value)
	{
		// Null is allowed. A string of 256 characters throws, while one of 255 is accepted.
		if (value != null && value.Length > 255)
		{
			throw new RecordException(ErrorCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
		text = value;
		isAutoSize = false;
		if (value != null)
		{
			hasDefaultText = false;
		}
		else
		{
			hasDefaultText = true;
		}
		// Dropping the cells and the payload makes the new plain string the text in force. Without
		// this, BuildText would replace it with the decoded old payload.
		cells = null;
		TextData = null;
	}

	/// <summary>
	/// Unlike SetText, there is no length check, cells and TextData stay as they were, and a
	/// non-null value leaves hasDefaultText unchanged.
	/// </summary>
	internal void SetTextInternal(string value)
	{
		text = value;
		isAutoSize = false;
		if (value == null)
		{
			hasDefaultText = true;
		}
	}

	public bool HasText()
	{
		// When the default-text flag is set, the method returns false before any payload is
		// decoded.
		if (hasDefaultText)
		{
			return false;
		}
		string current = BuildText();
		if (current == null)
		{
			return false;
		}
		if (current == "")
		{
			return false;
		}
		return true;
	}

	public void ResetText(bool keepText)
	{
		// With false, SetText(null) clears everything and sets hasDefaultText. With true, only the
		// flag is cleared, and auto-size is turned on when the current text is null or empty.
		if (!keepText)
		{
			SetText(null);
			return;
		}
		hasDefaultText = false;
		string current = BuildText();
		if (current == null || current == "")
		{
			isAutoSize = true;
		}
	}

	internal static void ApplyStyleToShape(WorkbookContext2 workbook, CellData3 font, bool isShape)
	{
		CellData3 defaultFont = workbook.rpi().__n2c624232cdd221771294dfbb();
		font.xqd(defaultFont);
		font.xqu();
		// For shapes, when defaultFont reports FontSize, xpp gets 1.2 times xqk (10 gives 12) and
		// the method returns before the colour step. Otherwise xpp gets 18, and style indexes 41
		// to 48 switch the colour to white.
		if (isShape)
		{
			if (!defaultFont.xpr(RecordFlag.Bold))
			{
				font.xpu(true);
			}
			if (defaultFont.xpr(RecordFlag.FontSize))
			{
				font.xpp(defaultFont.xqk() * 1.2);
				return;
			}
			int styleIndex = workbook.roa();
			font.xpp(18d);
			if (styleIndex >= 41 && styleIndex <= 48)
			{
				font.xpc.SetColor(AttributeId.Rgb, Color.White.ToArgb());
			}
			return;
		}
		if (!defaultFont.xpr(RecordFlag.Bold))
		{
			font.xpu(true);
		}
		// For other objects the value from xqk is passed on unscaled, and the white-colour check
		// runs whether or not FontSize is reported.
		if (defaultFont.xpr(RecordFlag.FontSize))
		{
			font.xpp(defaultFont.xqk());
		}
		int index = workbook.roa();
		if (index >= 41 && index <= 48)
		{
			font.xpc.SetColor(AttributeId.Rgb, Color.White.ToArgb());
		}
	}

	internal bool GetIsAutoSize()
	{
		return isAutoSize;
	}

	internal void SetIsAutoSize(bool value)
	{
		isAutoSize = value;
	}

	internal bool GetHasDefaultText()
	{
		return hasDefaultText;
	}

	internal void SetHasDefaultText(bool value)
	{
		hasDefaultText = value;
	}

	public override int GetTop()
	{
		return rkw();
	}

	public override void SetTop(int value)
	{
		// Writes the value through rkv, then changes three base-class flags in this order. SetLeft
		// follows the same pattern with its own setters.
		rkv(value);
		rjv(true);
		rlg(false);
		rko(false);
	}

	public override int GetLeft()
	{
		return rky();
	}

	public override void SetLeft(int value)
	{
		rkx(value);
		rjt(true);
		rlg(false);
		rkq(false);
	}

	public ValueKind2 GetFormat()
	{
		return format;
	}

	public void SetFormat(ValueKind2 value)
	{
		format = value;
	}

	internal void CopyFrom(ShapeTextBox source, CopyOptions options)
	{
		rjl(source);
		SetHasDefaultText(source.GetHasDefaultText());
		rotation = source.rotation;
		horizontalAlign = source.horizontalAlign;
		verticalAlign = source.verticalAlign;
		format = source.format;
		text = source.text;
		source.BuildDisplayText();
		// When the source has no cells or an empty list, this object's existing cells are left in
		// place.
		if (source.GetCells() != null && source.GetCells().Count > 0)
		{
			cells = new ArrayList();
			// Each cell is rebuilt for this object's workbook with its entry copied, so no
			// GridCell instance is shared with the source.
			for (int i = 0; i < source.cells.Count; i++)
			{
				GridCell sourceCell = (GridCell)source.cells[i];
				GridCell cell = new GridCell(sourceCell.GetRowIndex(), sourceCell.GetColumnIndex(), rka().rov(), true);
				cell.GetEntry().xqd(sourceCell.GetEntry());
				cells.Add(cell);
			}
		}
		if (source.TextData != null)
		{
			// The payload is decoded in the source workbook's context and encoded again in the
			// target context, so the copy is tied to this workbook.
			WorkbookContext sourceContext = source.rka().rox();
			WorkbookContext targetContext = rka().rox();
			BinaryStream sourceStream = FormulaFactory.apiz(sourceContext.lnj(), sourceContext);
			sourceStream.__n5feceb66ffc86f38d952786c(source.TextData);
			BinaryStream targetStream = FormulaFactory.apiz(targetContext.lnj(), targetContext);
			targetStream.__n5feceb66ffc86f38d952786c(sourceStream, sourceContext.lov(), options);
			TextData = targetStream.__n4b227777d4dd1fc61c6f884f();
		}
		isAutoSize = source.isAutoSize;
		isVisible = source.isVisible;
	}

	internal bool CanRender()
	{
		// Returns false only when both conditions hold: rkd().arfz() is false and the border style
		// is None.
		if (!rkd().arfz() && rkf().oqx() == BorderStyle8.None)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Unlike BuildText, this leaves the text field untouched and returns null when there is no
	/// payload.
	/// </summary>
	public string BuildDisplayText()
	{
		if (TextData == null)
		{
			return null;
		}
		WorkbookContext2 workbook = rka();
		BinaryStream stream = FormulaFactory.apiz(workbook.rov(), workbook.rox());
		stream.__n5feceb66ffc86f38d952786c(TextData);
		stream.__n5feceb66ffc86f38d952786c(CellType.Text);
		return stream.__ne7f6c011776e8db7cd330b54();
	}

	public void SetSource(string value)
	{
		WorkbookContext2 workbook = rka();
		BinaryStream stream = FormulaFactory.apiz(workbook.rov(), workbook.rox(), value);
		TextData = stream.__n4b227777d4dd1fc61c6f884f();
		// If the stream produced a payload, text is decoded from it. Otherwise the raw value is
		// kept and TextData stays null.
		if (stream.__n4b227777d4dd1fc61c6f884f() != null)
		{
			text = stream.__n7902699be42c8a8e46fbbb45();
			return;
		}
		text = value;
	}

	internal bool GetIsModified()
	{
		return isModified;
	}

	internal void SetIsModified(bool value)
	{
		isModified = value;
		hasModifiedFlag = true;
	}

	internal bool GetIsVisible()
	{
		return isVisible;
	}

	internal void SetIsVisible(bool value)
	{
		isVisible = value;
	}
}
