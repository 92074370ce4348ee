/*
 * Streams a sheet's cells into nested XML elements: WriteCell pulls rows and then cells from a
 * WorkbookCellSource and writes, for each cell, an optional reference, style and type attribute,
 * an optional formula element and an optional value element. A cell's style falls back from the
 * cell, to its row, to its column. Formula output depends on SharedFormulaList. A cell registered
 * there through WriteCellValue can later be pointed to by the cell whose GetNeighbor returns it,
 * so registration must happen before that lookup. QualifyColumnName memoizes column names in
 * ColumnNameCache, and WriteSheetFormatProperties writes sheet-wide format attributes.
 */
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter3
{
	private void WriteCell(XmlTextWriter writer)
	{
		Context.ahml.absx.asid(Sheet);
		writer.WriteStartElement(RecordTableEnumerator.b("", 5));
		ICellSource source = null;
		bool ignoreSpans = false;
		source = new WorkbookCellSource(Sheet);
		string rowName = null;
		CellInfo4 row = null;
		CellValue8 cell = null;
		// Starting at -2 means the first cell of a row never equals prevColumn + 1, even column 0
		// (since -2 + 1 = -1), so the first written cell always gets a reference attribute.
		int prevColumn = -2;
		while ((row = source.__n5feceb66ffc86f38d952786c()) != null)
		{
			prevColumn = -2;
			// The row's akce value plus one is reused both as this row's label and as the suffix
			// of every cell reference in the row, for example akce 0 gives label 1.
			rowName = ValueFormatter.anhq(row.akce + 1);
			writer.WriteStartElement(RecordTableEnumerator.b("", 5));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 5), rowName);
			bool hasRowStyle = row.akcx();
			int rowStyle = row.akcw();
			// Since ignoreSpans stays false, akcm alone decides whether akdj and akdk are passed
			// or both replaced with -1.
			if (!ignoreSpans && row.akcm())
				this.WriteCellAttributes(row, hasRowStyle ? rowStyle : -1, row.akdj(), row.akdk(), writer);
			else
				this.WriteCellAttributes(row, hasRowStyle ? rowStyle : -1, -1, -1, writer);

			while ((cell = source.__n6b86b273ff34fce19d6b804e()) != null)
			{
				int styleIndex = cell.GetStatus();
				// When uag is true, the cell is skipped if it has no style of its own, or if its
				// style is 15 while the row has no style and the column's style is also 15.
				// prevColumn is then left unchanged, so the next written cell gets a reference.
				if (cell.uag())
				{
					if (styleIndex == -1)
						continue;
					if (styleIndex == 15 && !hasRowStyle && Context.ahml.absx.asid(cell.Column()) == 15)
						continue;
				}
				// A missing cell style takes the row style when the row has one, otherwise the
				// column style; for example, cell -1 with row style 3 gives 3.
				if (styleIndex == -1)
				{
					if (row.akcx())
						styleIndex = rowStyle;
					else
						styleIndex = Context.ahml.absx.asid(cell.Column());
				}

				writer.WriteStartElement(RecordTableEnumerator.b("", 5));
				// The reference is omitted only for an adjacent cell when UseInlineValues is off;
				// for example, a previous column of 2 and a current column of 3 omits it, while a
				// current column of 5 writes it.
				if (UseInlineValues || cell.Column() != prevColumn + 1)
					writer.WriteAttributeString(RecordTableEnumerator.b("", 5), this.QualifyColumnName(rowName, cell));

				// Styles -1 and 15 write no style attribute, and neither does an index missing
				// from SharedStrings.yrx or a name equal to the fixed text.
				if (styleIndex != -1 && styleIndex != 15)
				{
					object styleName = SharedStrings.yrx[(object)styleIndex];
					if (styleName != null)
					{
						string styleText = (string)styleName;
						if (styleText != RecordTableEnumerator.b("", 5))
							writer.WriteAttributeString(RecordTableEnumerator.b("", 5), styleText);
					}
				}

				string typeName = null;
				string text = null;
				bool hasFormula = cell.HasFormula();
				CellKind5 kind = cell.GetValueKind();
				object value;
				double number;
				switch (kind)
				{
					case CellKind5.Boolean:
						typeName = RecordTableEnumerator.b("", 5);
						text = cell.ubc() ? RecordTableEnumerator.b("", 5) : RecordTableEnumerator.b("", 5);
						break;
					// Numbers and date-times are both written through the invariant culture, so
					// 1.5 never becomes "1,5" under a comma-decimal locale.
					case CellKind5.Number:
					case CellKind5.DateTime:
						typeName = RecordTableEnumerator.b("", 5);
						number = cell.uba();
						text = number.ToString(CultureInfo.InvariantCulture);
						break;
					case CellKind5.Error:
						typeName = RecordTableEnumerator.b("", 5);
						// The error text comes from ReadValue unless it is null or equals the
						// fixed text, in which case a fixed fallback is used.
						if (cell.ReadValue() != null && RecordTableEnumerator.b("", 5) != cell.ReadValue().ToString())
							text = cell.ReadValue().ToString();
						else
							text = RecordTableEnumerator.b("", 5);
						break;
					case CellKind5.Blank:
						break;
					case CellKind5.String:
						value = cell.uce();
						// An BinaryRecord3 writes its akdq index as text, a plain string goes
						// through angd, and any other value leaves both the type and the text
						// null.
						if (value is BinaryRecord3)
						{
							typeName = RecordTableEnumerator.b("", 5);
							int stringIndex = ((BinaryRecord3)value).akdq;
							text = ValueFormatter.anhq(stringIndex);
						}
						else if (value is string)
						{
							typeName = RecordTableEnumerator.b("", 5);
							text = ValueFormatter.angd((string)value);
						}
						break;
				}

				if (typeName != null && typeName != RecordTableEnumerator.b("", 5))
					writer.WriteAttributeString(RecordTableEnumerator.b("", 5), typeName);

				// The formula branches are tried in order: HasSpan, then IsVisible, then
				// ShouldRecalculate, and finally the cached text.
				if (hasFormula)
				{
					if (cell.HasSpan())
					{
						if (cell.ubk())
							this.WriteCellValue(writer, cell, false, -1);
					}
					else if (cell.IsVisible())
					{
						if (cell.IsMerged())
						{
							// The index returned by Add is written with the formula, so that a
							// later cell whose GetNeighbor returns this cell can refer to it.
							int sharedIndex = SharedFormulaList.Add((object)cell);
							this.WriteCellValue(writer, cell, true, sharedIndex);
						}
						else
						{
							CellValue8 neighbor = cell.GetNeighbor();
							int neighborIndex = SharedFormulaList.IndexOf((object)neighbor);
							// If the neighbor was never added, IndexOf returns -1 and this cell
							// gets no formula element at all.
							if (neighborIndex != -1)
							{
								writer.WriteStartElement(RecordTableEnumerator.b("", 5));
								if (cell.IsEquivalentTo(neighbor))
									writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
								writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
								writer.WriteAttributeString(RecordTableEnumerator.b("", 5), ValueFormatter.anhq(neighborIndex));
								writer.WriteEndElement();
							}
						}
					}
					else if (cell.ShouldRecalculate())
					{
						CellPropertySet properties = cell.ucc();
						if (properties != null)
						{
							writer.WriteStartElement(RecordTableEnumerator.b("", 5));
							string rangeText = ValueFormatter.angc(properties.omq);
							writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
							writer.WriteAttributeString(RecordTableEnumerator.b("", 5), rangeText);
							writer.WriteAttributeString(RecordTableEnumerator.b("", 5), properties.onc() ? RecordTableEnumerator.b("", 5) : RecordTableEnumerator.b("", 5));
							writer.WriteAttributeString(RecordTableEnumerator.b("", 5), properties.omz() ? RecordTableEnumerator.b("", 5) : RecordTableEnumerator.b("", 5));
							// When onc is true, both one and onb are written; when only omz is
							// true, only one is written; otherwise only onb is written.
							if (properties.onc())
							{
								writer.WriteAttributeString(RecordTableEnumerator.b("", 5), properties.one());
								writer.WriteAttributeString(RecordTableEnumerator.b("", 5), properties.onb());
							}
							else if (properties.omz())
							{
								writer.WriteAttributeString(RecordTableEnumerator.b("", 5), properties.one());
							}
							else
							{
								writer.WriteAttributeString(RecordTableEnumerator.b("", 5), properties.onb());
							}
							if (properties.ona())
								writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
							if (properties.omx())
								writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
							writer.WriteEndElement();
						}
					}
					else
					{
						string cachedText = cell.CachedText();
						if (cachedText != null && cachedText.Length > 0)
						{
							writer.WriteStartElement(RecordTableEnumerator.b("", 5));
							if (cell.IsEquivalentTo((CellValue8)null))
								writer.WriteAttributeString(RecordTableEnumerator.b("", 5), RecordTableEnumerator.b("", 5));
							string formulaText = ValueFormatter.anhx(cachedText);
							writer.WriteString(formulaText);
							writer.WriteEndElement();
						}
					}
				}

				// A null text writes no value element, an empty text writes an empty element, and
				// any other text becomes the element's content.
				if (text != null)
				{
					if (text.Length > 0)
					{
						writer.WriteStartElement(RecordTableEnumerator.b("", 5));
						writer.WriteString(text);
						writer.WriteEndElement();
					}
					else
					{
						writer.WriteElementString(RecordTableEnumerator.b("", 5), (string)null);
					}
				}

				writer.WriteEndElement();
				// prevColumn advances only after a cell has actually been written.
				prevColumn = cell.Column();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one formula element: a marker when IsEquivalentTo(null) holds, then either a shared
	/// flag with sharedIndex or a single non-shared attribute, then the range from ucb().aeeg(),
	/// and finally the cached text through anhx as its content.
	/// </summary>
	private void WriteCellValue(XmlTextWriter writer, CellValue8 cell, bool isShared, int sharedIndex)
	{
		string cachedText = cell.CachedText();
		writer.WriteStartElement(RecordTableEnumerator.b("", 6));
		if (cell.IsEquivalentTo((CellValue8)null))
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
		if (isShared)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), ValueFormatter.anhq(sharedIndex));
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
		}
		string rangeText = ValueFormatter.angc(cell.ucb().aeeg());
		writer.WriteAttributeString(RecordTableEnumerator.b("", 6), rangeText);
		string formulaText = ValueFormatter.anhx(cachedText);
		writer.WriteString(formulaText);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Returns true when there is no previous cell or the columns are not adjacent; for example,
	/// previous 4 and cell 5 gives false.
	/// </summary>
	private bool IsNextColumn(CellValue8 cell, CellValue8 previous)
	{
		if (previous == null)
			return true;
		if (cell.Column() != previous.Column() + 1)
			return true;
		return false;
	}

	/// <summary>
	/// Each column's name is computed once by avfu and then served from ColumnNameCache, and the
	/// row label passed in is appended to it.
	/// </summary>
	private string QualifyColumnName(string index, CellValue8 cell)
	{
		string result = null;
		object cached = ColumnNameCache[(object)cell.Column()];
		if (cached != null)
		{
			result = (string)cached;
		}
		else
		{
			result = DateConverter.avfu(cell.Column());
			ColumnNameCache[(object)cell.Column()] = (object)result;
		}
		return result + index;
	}

	private void WriteSheetFormatProperties(XmlTextWriter writer)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 8));
		double width = 0d;
		// Because division binds first, the width is arct + (5 / tbq); for example, arct 8 with
		// tbq 7 gives about 8.714. When arct is zero, the width stays 0.
		if (Sheet.lnm().agqz().arct() != 0d)
			width = Sheet.lnm().agqz().arct() + 5d / Host.afnx().tbq();
		writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.angb(width));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.angb(Sheet.lnm().agqi()));
		// The agqx and agqy flags each add a fixed attribute only in their non-default case, and
		// agqc and agql are written only when they are nonzero.
		if (!Sheet.lnm().agqx())
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
		if (Sheet.lnm().agqy())
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
		if (Sheet.lnm().agqc() != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.angb(Sheet.lnm().agqc()));
		if (Sheet.lnm().agql() != 0)
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), ValueFormatter.angb(Sheet.lnm().agql()));
		writer.WriteEndElement();
	}
}
