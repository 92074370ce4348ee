/*
 * Turns parsed spreadsheet records into formula and shape objects. CellRecordReader decodes a
 * structured table reference from a byte buffer. It maps the external-reference index to a sheet
 * and looks up the table by its id. It then either builds an area reference for evaluation or
 * writes the reference as formula text, and both paths run the same validation first. TextLiteral
 * holds a formula's text constant and can compare itself with another literal through an optional
 * pattern built by Bind. ShapeFactory builds shapes by object type and registers text boxes,
 * pictures, check boxes, option buttons, combo boxes and comments with their sheet's collections.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

/// <summary>
/// Reads a structured table reference from a formula record.
/// </summary>
internal class CellRecordReader : BaseRecord
{
	/// <summary>
	/// The fields read by this reader end at offset+13: reference index at +2, flags at +4, table
	/// id at +6, first column at +10 and last column at +12.
	/// </summary>
	public CellRecordReader(byte[] iArray, int ic) : base(iArray, ic, 14)
	{
	}

	public override CellValue ReadValue(EvalContext context)
	{
		return default(CellValue);
	}

	public override Expression ReadReference(EvalContext context)
	{
		// Every failed check returns a reference error instead of throwing: another workbook, a
		// sheet index outside 0..Count-1, an unknown table id, a set bit under mask 0x30 in the
		// byte at offset+5, or a first column past the table's column count.
		byte[] data = GetData();
		int offset = GetOffset();
		Sheet sheet = context.GetSheet();
		int referenceIndex = System.BitConverter.ToUInt16(data, offset + 2);
		int bookIndex = sheet.GetExternalReferences().GetBookIndex(referenceIndex);
		int sheetIndex = sheet.GetExternalReferences().GetSheetIndex(referenceIndex);
		if (bookIndex != sheet.GetOwnBookIndex())
		{
			return ErrorValues.ReferenceError;
		}
		if (sheetIndex < 0 || sheetIndex >= sheet.Count)
		{
			return ErrorValues.ReferenceError;
		}
		ushort flags = System.BitConverter.ToUInt16(data, offset + 4);
		int tableId = System.BitConverter.ToInt32(data, offset + 6);
		CellTable table = sheet.GetWorksheet(sheetIndex).GetTables().FindTable(tableId);
		if (table == null)
		{
			return ErrorValues.ReferenceError;
		}
		if ((data[offset + 5] & 0x30) != 0)
		{
			return ErrorValues.ReferenceError;
		}
		int firstColumn = System.BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = System.BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= table.GetColumns().Count)
		{
			return ErrorValues.ReferenceError;
		}
		// A last column out of range does not fail; it collapses the reference to one column. With
		// 4 columns, first 1 and last 9 become 1..1.
		if (lastColumn >= table.GetColumns().Count)
		{
			lastColumn = firstColumn;
		}
		// Column numbers in the record are relative to the table. A table starting at sheet column
		// 3 turns relative column 1 into sheet column 4.
		firstColumn = table.GetFirstColumn() + firstColumn;
		lastColumn = table.GetFirstColumn() + lastColumn;
		int firstRow = table.GetFirstRow();
		int lastRow = table.GetLastRow();
		// Bits 0-1 give the column mode and bits 2-6 the row mode. Flags 0x21 decode to column
		// mode 1 and row mode 8; flags 0x40 decode to row mode 16.
		int columnMode = flags & 3;
		int rowMode = flags >> 2 & 31;
		// Row mode 8 selects only the table's last row, and only when the totals row is shown. Row
		// mode 16 selects the row of the formula cell. In both cases the column mode is ignored.
		if (rowMode == 8)
		{
			if (!table.ShowsTotalsRow())
			{
				return ErrorValues.ReferenceError;
			}
			firstRow = lastRow = table.GetLastRow();
		}
		else if (rowMode == 16)
		{
			firstRow = lastRow = context.Row;
		}
		else
		{
			// Otherwise the reference covers the data rows, so header and totals rows are trimmed.
			// A table over rows 5..20 with both rows present yields 6..19.
			if (table.HasHeaderRow())
			{
				firstRow++;
			}
			if (table.HasTotalsRow())
			{
				lastRow--;
			}
			// Column mode 0 widens the reference to every column of the table and discards the
			// decoded columns.
			if (columnMode == 0)
			{
				firstColumn = table.GetFirstColumn();
				lastColumn = table.GetLastColumn();
			}
		}
		return new AreaReference(new CellRange(sheet.GetExternalReferences().GetSheetReference(referenceIndex), firstRow, firstColumn, lastRow, lastColumn));
	}

	/// <summary>
	/// Both Evaluate overloads decode the reference again on each call and hand the work to the
	/// resulting expression, so they see the table's current bounds.
	/// </summary>
	public override Expression Evaluate(int row, int col, EvalContext context)
	{
		return ReadReference(context).Evaluate(row, col, context);
	}

	public virtual FormulaResult Evaluate(EvalContext context, CellValue value)
	{
		return ReadReference(context).Evaluate(context, value);
	}

	/// <summary>
	/// Repeats the checks of ReadReference in the same order. On any failure it appends the
	/// looked-up text and stops, so the builder gets no partial table name.
	/// </summary>
	public override void WriteTo(StringBuilder builder, EvalContext context)
	{
		int textKey = 10;
		byte[] data = GetData();
		int offset = GetOffset();
		Sheet sheet = context.GetSheet();
		int referenceIndex = System.BitConverter.ToUInt16(data, offset + 2);
		int bookIndex = sheet.GetExternalReferences().GetBookIndex(referenceIndex);
		int sheetIndex = sheet.GetExternalReferences().GetSheetIndex(referenceIndex);
		if (bookIndex != sheet.GetOwnBookIndex())
		{
			builder.Append(RecordTableEnumerator.GetString("", textKey));
			return;
		}
		if (sheetIndex < 0 || sheetIndex >= sheet.Count)
		{
			builder.Append(RecordTableEnumerator.GetString("", textKey));
			return;
		}
		ushort flags = System.BitConverter.ToUInt16(data, offset + 4);
		int tableId = System.BitConverter.ToInt32(data, offset + 6);
		CellTable table = sheet.GetWorksheet(sheetIndex).GetTables().FindTable(tableId);
		if (table == null)
		{
			builder.Append(RecordTableEnumerator.GetString("", textKey));
			return;
		}
		if ((data[offset + 5] & 0x30) != 0)
		{
			builder.Append(RecordTableEnumerator.GetString("", textKey));
			return;
		}
		int firstColumn = System.BitConverter.ToUInt16(data, offset + 10);
		int lastColumn = System.BitConverter.ToUInt16(data, offset + 12);
		if (firstColumn >= table.GetColumns().Count)
		{
			builder.Append(RecordTableEnumerator.GetString("", textKey));
			return;
		}
		if (lastColumn >= table.GetColumns().Count)
		{
			lastColumn = firstColumn;
		}
		int columnMode = flags & 3;
		int rowMode = flags >> 2 & 31;
		// Row modes 8 and 16 both write the table name and two opening brackets, then each escaped
		// column name between looked-up text. A second name is added only when the range spans
		// more than one column.
		if (rowMode == 8)
		{
			builder.Append(table.GetName());
			builder.Append('[');
			builder.Append('[');
			builder.Append(RecordTableEnumerator.GetString("", textKey));
			builder.Append(RecordTableEnumerator.GetString("", textKey));
			builder.Append(NameFormatter.Escape(table.GetColumns().GetColumn(firstColumn).GetName()));
			builder.Append(RecordTableEnumerator.GetString("", textKey));
			if (lastColumn != firstColumn)
			{
				builder.Append(RecordTableEnumerator.GetString("", textKey));
				builder.Append(NameFormatter.Escape(table.GetColumns().GetColumn(lastColumn).GetName()));
				builder.Append(RecordTableEnumerator.GetString("", textKey));
			}
			builder.Append(RecordTableEnumerator.GetString("", textKey));
			return;
		}
		if (rowMode == 16)
		{
			builder.Append(table.GetName());
			builder.Append('[');
			builder.Append('[');
			builder.Append(RecordTableEnumerator.GetString("", textKey));
			builder.Append(RecordTableEnumerator.GetString("", textKey));
			builder.Append(NameFormatter.Escape(table.GetColumns().GetColumn(firstColumn).GetName()));
			builder.Append(RecordTableEnumerator.GetString("", textKey));
			if (lastColumn != firstColumn)
			{
				builder.Append(RecordTableEnumerator.GetString("", textKey));
				builder.Append(NameFormatter.Escape(table.GetColumns().GetColumn(lastColumn).GetName()));
				builder.Append(RecordTableEnumerator.GetString("", textKey));
			}
			builder.Append(RecordTableEnumerator.GetString("", textKey));
			return;
		}
		// Column mode 0 writes the table name followed by looked-up text, without any column
		// names.
		if (columnMode == 0)
		{
			builder.Append(table.GetName());
			builder.Append(RecordTableEnumerator.GetString("", textKey));
			return;
		}
		// The table name is left out only when the formula cell is on the same sheet and inside
		// the table's row and column bounds. Inside the table, one column named Qty gives [Qty];
		// outside, a table named T gives T[Qty], provided escaping leaves the names unchanged.
		bool sameSheet = context.SheetIndex == sheetIndex;
		if (!sameSheet
			|| context.Row < table.GetFirstRow()
			|| context.Row > table.GetLastRow()
			|| context.Column < table.GetFirstColumn()
			|| context.Column > table.GetLastColumn())
		{
			builder.Append(table.GetName());
		}
		builder.Append('[');
		// A column range is wrapped in an extra bracket pair, with looked-up text between the two
		// escaped names.
		if (firstColumn != lastColumn)
		{
			builder.Append('[');
			builder.Append(NameFormatter.Escape(table.GetColumns().GetColumn(firstColumn).GetName()));
			builder.Append(RecordTableEnumerator.GetString("", textKey));
			builder.Append(NameFormatter.Escape(table.GetColumns().GetColumn(lastColumn).GetName()));
			builder.Append(']');
		}
		else
		{
			builder.Append(NameFormatter.Escape(table.GetColumns().GetColumn(firstColumn).GetName()));
		}
		builder.Append(']');
	}
}

/// <summary>
/// Text constant inside a formula.
/// </summary>
internal partial class TextLiteral : BaseValue
{
	public TextLiteral(string keyframesrgb)
	{
		text = keyframesrgb;
	}

	public string Text
	{
		get
		{
			return text;
		}
	}

	/// <summary>
	/// Changes only the text; a pattern already built by Bind stays in place and IsSameText keeps
	/// using it.
	/// </summary>
	public void SetText(string value)
	{
		text = value;
	}

	public override ValueKind Kind
	{
		get
		{
			return ValueKind.Text;
		}
	}

	public override object Value
	{
		get
		{
			return text;
		}
	}

	public override byte Code
	{
		get
		{
			return 23;
		}
	}

	public override bool Accepts(RefToken token)
	{
		return false;
	}

	public override bool IsEnabled
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Produces a resolved text value through ArrayUtils only when the options allow text, and
	/// returns null otherwise.
	/// </summary>
	public override ResolvedValue Resolve(EvalContext context, ResolveOptions options)
	{
		if (ArrayUtils.AllowsText(options))
		{
			return ArrayUtils.FromText(text, context);
		}
		return null;
	}

	public override TextLiteral Normalize(EvalContext context)
	{
		return this;
	}

	public override MatchResult CompareUpper(EvalContext context)
	{
		int textKey = 0;
		string upperText = text.ToUpper();
		if (upperText.Equals(RecordTableEnumerator.GetString("", textKey)))
		{
			return new MatchResult(true);
		}
		if (upperText.Equals(RecordTableEnumerator.GetString("", textKey)))
		{
			return new MatchResult(false);
		}
		return null;
	}

	public override void AppendQuoted(StringBuilder builder, EvalContext context)
	{
		int textKey = 16;
		builder.Append('\x0022');
		builder.Append(text.Replace(RecordTableEnumerator.GetString("", textKey), RecordTableEnumerator.GetString("", textKey)));
		builder.Append('\x0022');
	}

	/// <summary>
	/// Builds a pattern only for non-null, non-empty text. For empty text, any earlier pattern is
	/// kept.
	/// </summary>
	public void Bind(EvalContext context)
	{
		if (text != null && text != "")
		{
			pattern = context.CreatePattern(text);
		}
	}

	/// <summary>
	/// This literal's own pattern takes priority, then the other literal's pattern. Without either,
	/// the texts are compared ignoring case, so "abc" matches "ABC".
	/// </summary>
	public bool IsSameText(TextLiteral other)
	{
		if (pattern != null)
		{
			return MatchNameByRegex(pattern, other.text);
		}
		if (other.pattern != null)
		{
			return MatchNameByRegex(other.pattern, text);
		}
		return string.Compare(text, other.text, true) == 0;
	}

	/// <summary>
	/// The pattern object is either a Regex, tested with IsMatch, or a string compared with the
	/// input ignoring case. Any other type fails the string cast.
	/// </summary>
	private static bool MatchNameByRegex(object nameInformation, string nameTempInput)
	{
		if (nameInformation is Regex)
		{
			return ((Regex)nameInformation).IsMatch(nameTempInput);
		}
		return string.Compare((string)nameInformation, nameTempInput, true) == 0;
	}

	static TextLiteral()
	{
		// Default is a shared literal holding a single asterisk, created once when the type is
		// first used.
		Default = new TextLiteral("*");
	}
}

internal class ItemCollectionBase : SheetItemBase
{
	internal ItemCollectionBase(SheetHandle sheetgrume, object parentursprime, ItemOwner dataglossarySq, int capitalJQ)
		: base(sheetgrume, parentursprime, dataglossarySq, capitalJQ)
	{
	}
}

/// <summary>
/// Creates the shapes of a worksheet.
/// </summary>
internal class ShapeFactory : ShapeCollectionBase
{
	internal ShapeFactory(SheetHandle sheetApricot, object parentjetstats) : base((SheetContext)sheetApricot, parentjetstats)
	{
	}

	/// <summary>
	/// The base collection is set up first. A comments collection is created only when the sheet is
	/// a worksheet, so other sheet kinds have none.
	/// </summary>
	protected override void InitializeCollection()
	{
		base.InitializeCollection();
		if (m_sheet is MellaRio.Worksheet)
		{
			m_comments = new MellaRio.Collections.CommentsCollection((SheetHandle)ReservedHandle, this);
		}
	}

	[System.CLSCompliant(false)]
	internal override XlsShape CreateShape(TObjType typeOfObject, ShapeAnchor placement, MellaRio.ExcelParseOptions parseOptions, List<ShapeItem> listItems, int index)
	{
		XlsShape shape = null;
		XlsTextBoxShape textbox;
		CheckBoxShape button;
		MellaRio.RadioButton opbutton;
		XlsComboBoxShape combobox;
		TObjType type = typeOfObject;
		switch (type)
		{
			case TObjType.otChart:
				shape = new MellaRio.Chart((SheetHandle)ReservedHandle, this, placement, parseOptions);
				break;
			case TObjType.otText:
				textbox = new XlsTextBoxShape((SheetContext)(SheetHandle)ReservedHandle, this, placement, parseOptions);
				m_sheet.TypedTextBoxes.AddTextBox((MellaRio.Core.ITextBoxShape)textbox);
				shape = textbox;
				break;
			case TObjType.otButton:
			case TObjType.otPolygon:
			case TObjType.otReserved0:
				break;
			case TObjType.otPicture:
				shape = new MellaRio.ExcelPicture((SheetHandle)ReservedHandle, this, placement);
				(m_sheet.Pictures as XlsPicturesCollection).Add(shape as MellaRio.Core.IPictureShape);
				break;
			case TObjType.otCheckBox:
				button = new CheckBoxShape((SheetContext)(SheetHandle)ReservedHandle, this, placement, parseOptions);
				m_sheet.TypedCheckBoxes.AddCheckBox((MellaRio.Core.ICheckBox)button);
				shape = button;
				break;
			case TObjType.otOptionBtn:
				opbutton = new MellaRio.RadioButton((SheetContext)(SheetHandle)ReservedHandle, this, placement, parseOptions, index);
				m_sheet.TypedOptionButtons.AddRadioButton(opbutton);
				shape = opbutton;
				break;
			default:
				if (type == TObjType.otComboBox)
				{
					combobox = new XlsComboBoxShape((SheetContext)(SheetHandle)ReservedHandle, this, placement, parseOptions, listItems);
					m_sheet.TypedComboBoxes.AddComboBox((MellaRio.Core.IComboBoxShape)combobox);
					shape = combobox;
				}
				else if (type == TObjType.otComment)
				{
					// Comments are created through AppImplementation and then added to the
					// collection made in InitializeCollection.
					shape = AppImplementation.CreateComment(this, placement, parseOptions);
					m_comments.AddComment((MellaRio.Core.ICommentShape)shape);
				}
				break;
		}
		return shape;
	}
}
