/*
 * Converts one drawing record into a single element appended to the document root, with attributes
 * for identity, alternative text, border colour, size, number format and line style. It then adds
 * child elements for fill, stroke, image and cropping, plus a client-data block of placement,
 * anchor, macro and link settings. BuildSheetSizeSpec and BuildCellLayout both turn cell-anchored
 * relative coordinates into absolute ones with the same formula over the renderer's view state.
 * GetPageIndex draws on the shared pageCounter field, so the order in which records are written
 * fixes the automatic indices they get.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{
	private void WritePageSetup(PageSetupInfo setup)
	{
		int key = 16;
		RecordBase record = setup.Record;
		// The element goes directly under the document root, and every other element in this
		// method nests inside it.
		XmlElement shapeElement = this.AddElement(Document.DocumentElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), mainNamespace);

		string name = GetSafeName(record);
		if (name != null)
		{
			this.AddAttribute(shapeElement, RecordTableEnumerator.b("", key), name);
		}

		// An alias wins over the name. With neither, the attribute is built from ShapeId. With a
		// name whose trailing number matches ShapeId's, no extra attribute is written.
		string alias = GetSafeAlias(record);
		if (alias != null)
		{
			this.AddQualifiedAttribute(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), relationshipNamespace, alias);
		}
		else if (name == null)
		{
			this.AddAttribute(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key) + setup.ShapeId);
		}
		else if (CodeMapper.ParseTrailingNumber(name) != CodeMapper.ParseTrailingNumber(setup.ShapeId))
		{
			this.AddQualifiedAttribute(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), relationshipNamespace, RecordTableEnumerator.b("", key) + setup.ShapeId);
		}

		this.AddAttribute(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));

		string altText = record.GetAlternativeText();
		// Both null and empty alternative text are skipped, so no empty attribute is emitted.
		if (altText != null && altText != "")
		{
			this.AddAttribute(shapeElement, RecordTableEnumerator.b("", key), altText);
		}

		CellBorder border = record.GetBorder();
		if (border != null)
		{
			this.AddAttribute(shapeElement, RecordTableEnumerator.b("", key), border.ToColorText());
		}

		// BuildSheetSizeSpec calls GetPageIndex, so this line uses up a pageCounter value when the
		// record has no explicit ShapeIndex.
		this.AddAttribute(shapeElement, RecordTableEnumerator.b("", key), this.BuildSheetSizeSpec(record));
		this.AddAttribute(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		this.AddAttribute(shapeElement, RecordTableEnumerator.b("", key), GetNumberFormat(record));

		if (record.GetLineFormat().IsVisible())
		{
			this.AddAttribute(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			this.AddAttribute(shapeElement, RecordTableEnumerator.b("", key), GetFormula(record));
			// Properties and Flags are each checked for null first, so records without properties
			// still get the other line attributes, just no weight.
			if (record.Properties != null && record.Properties.Flags != null && record.Properties.Flags.HasFlag(FeatureFlags.LineWeight))
			{
				this.AddAttribute(shapeElement, RecordTableEnumerator.b("", key), string.Concat(record.GetLineFormat().GetWeight(), RecordTableEnumerator.b("", key)));
			}
		}

		this.AddQualifiedAttribute(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), relationshipNamespace, RecordTableEnumerator.b("", key));
		XmlElement fillElement = this.AddElement(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), mainNamespace);
		this.AddAttribute(fillElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));

		// Stroke is added after fill and before the image, so the children appear in that order.
		if (record.GetLineFormat().IsVisible())
		{
			XmlElement strokeElement = this.AddElement(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), mainNamespace);
			this.AddAttribute(strokeElement, RecordTableEnumerator.b("", key), CodeMapper.ToKeyword(record.GetLineFormat().GetDashStyle()));
			this.AddAttribute(strokeElement, RecordTableEnumerator.b("", key), CodeMapper.ToPlatformKey(record.GetLineFormat().GetCompoundStyle()));
		}

		if (setup.RelationId != null)
		{
			XmlElement imageElement = this.AddElement(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), mainNamespace);
			this.AddQualifiedAttribute(imageElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), relationshipNamespace, setup.RelationId);
			this.AddQualifiedAttribute(imageElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), relationshipNamespace, "");

			// Each crop side is written only when nonzero and is scaled by 65536 and truncated.
			// For example, 0.1 gives 6553.6, which is written as 6553.
			double crop = record.GetCrop().GetCropTop();
			if (crop != 0d)
			{
				this.AddQualifiedAttribute(imageElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), relationshipNamespace, string.Concat((int)(crop * 65536d), RecordTableEnumerator.b("", key)));
			}
			crop = record.GetCrop().GetCropBottom();
			if (crop != 0d)
			{
				this.AddQualifiedAttribute(imageElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), relationshipNamespace, string.Concat((int)(crop * 65536d), RecordTableEnumerator.b("", key)));
			}
			crop = record.GetCrop().GetCropLeft();
			if (crop != 0d)
			{
				this.AddQualifiedAttribute(imageElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), relationshipNamespace, string.Concat((int)(crop * 65536d), RecordTableEnumerator.b("", key)));
			}
			crop = record.GetCrop().GetCropRight();
			if (crop != 0d)
			{
				this.AddQualifiedAttribute(imageElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), relationshipNamespace, string.Concat((int)(crop * 65536d), RecordTableEnumerator.b("", key)));
			}
		}

		// WriteCell runs before the client-data element is created, so its output comes before
		// that block.
		this.WriteCell(shapeElement, record);
		XmlElement clientData = this.AddElement(shapeElement, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), extensionNamespace);
		this.AddAttribute(clientData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));

		// MoveAndSize adds both of these children, Move adds only the second, and any other
		// placement adds neither.
		if (record.GetPlacement() == Alignment.MoveAndSize)
		{
			this.AddElement(clientData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), extensionNamespace);
		}
		if (record.GetPlacement() == Alignment.MoveAndSize || record.GetPlacement() == Alignment.Move)
		{
			this.AddElement(clientData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), extensionNamespace);
		}

		XmlElement anchorElement = this.AddElement(clientData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), extensionNamespace);
		// The anchor text is either the record's own anchor string or column/row positions
		// computed from the sheet metrics.
		XmlHelper.SetInnerText(anchorElement, this.BuildCellLayout(record));

		if (record.GetMacro() != null)
		{
			XmlElement macroElement = this.AddElement(clientData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), extensionNamespace);
			XmlHelper.SetInnerText(macroElement, record.GetMacro());
		}

		XmlElement linkElement = this.AddElement(clientData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), extensionNamespace);
		XmlHelper.SetInnerText(linkElement, record.GetFormulaLink());

		// Records with an image relation get an element with fixed text; the others get the
		// element without text.
		if (setup.RelationId != null)
		{
			XmlElement formatElement = this.AddElement(clientData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), extensionNamespace);
			XmlHelper.SetInnerText(formatElement, RecordTableEnumerator.b("", key));
		}
		else
		{
			this.AddElement(clientData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), extensionNamespace);
		}

		this.AddElement(clientData, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), extensionNamespace);
	}

	/// <summary>
	/// Free-floating records return their stored anchor text. Cell-anchored records are converted
	/// to absolute pixels and then located within the column widths and row heights.
	/// </summary>
	private string BuildCellLayout(RecordBase record)
	{
		int key = 5;
		if (!record.IsCellAnchored())
		{
			return record.GetAnchorText();
		}

		SheetRenderer2 renderer = (SheetRenderer2)((CellList)record.GetParent()).GetRenderer();
		OwnerNode view = renderer.ViewState();
		Workbook2 metrics = record.GetWorkbook().GetMetrics();
		// Relative values are scaled by view size over 4000 and rounded half up for non-negative
		// results. For example, view left 10, relative left 1000 and view width 800 give 10 + 200
		// + 0.5, so 210.
		int left = (int)(view.GetLeft() + record.GetRelativeLeft() * view.GetWidth() / 4000d + 0.5);
		int top = (int)(view.GetTop() + record.GetRelativeTop() * view.GetHeight() / 4000d + 0.5);
		int width = (int)(record.GetRelativeWidth() * view.GetWidth() / 4000d + 0.5);
		int height = (int)(record.GetRelativeHeight() * view.GetHeight() / 4000d + 0.5);

		int leftColumn = -1;
		int leftOffset = -1;
		int topRow = -1;
		int topOffset = -1;
		int rightColumn = -1;
		int rightOffset = -1;
		int bottomRow = -1;
		int bottomOffset = -1;

		// position is the running right edge of the columns. The first column whose edge reaches
		// left gets that edge, and the offset is measured from the column's start. With 64-pixel
		// columns and left 100, column 1 (edge 128) is chosen with offset 100 − 64 = 36.
		int position = 0;
		for (int column = 0; column <= view.GetLastColumn(); column++)
		{
			int columnWidth = metrics.GetColumnWidth(column);
			position += columnWidth;
			if (position >= left && leftColumn == -1)
			{
				leftColumn = column;
				leftOffset = left - (position - columnWidth);
			}
			// With width 50 the right edge is 150. Column 2 (edge 192) is the first to reach it,
			// giving offset 150 − 128 = 22.
			if (position >= left + width && rightColumn == -1)
			{
				rightColumn = column;
				rightOffset = left + width - (position - columnWidth);
			}
		}

		// Rows are scanned the same way as columns, with the running position reset to zero.
		position = 0;
		for (int row = 0; row <= view.GetLastRow(); row++)
		{
			int rowHeight = metrics.GetRowHeight(row);
			position += rowHeight;
			if (position >= top && topRow == -1)
			{
				topRow = row;
				topOffset = top - (position - rowHeight);
			}
			if (position >= top + height && bottomRow == -1)
			{
				bottomRow = row;
				bottomOffset = top + height - (position - rowHeight);
			}
		}

		// A column or row past the last one in the view stays −1. Negative offsets are raised to
		// 0, but the −1 indices are written as they are.
		object[] parts = new object[15];
		parts[0] = leftColumn;
		parts[1] = RecordTableEnumerator.b("", key);
		parts[2] = Math.Max(0, leftOffset);
		parts[3] = RecordTableEnumerator.b("", key);
		parts[4] = topRow;
		parts[5] = RecordTableEnumerator.b("", key);
		parts[6] = Math.Max(0, topOffset);
		parts[7] = RecordTableEnumerator.b("", key);
		parts[8] = rightColumn;
		parts[9] = RecordTableEnumerator.b("", key);
		parts[10] = Math.Max(0, rightOffset);
		parts[11] = RecordTableEnumerator.b("", key);
		parts[12] = bottomRow;
		parts[13] = RecordTableEnumerator.b("", key);
		parts[14] = Math.Max(0, bottomOffset);
		return string.Concat(parts);
	}

	/// <summary>
	/// Both branches build the same eleven-part layout. The free-floating branch uses the record's
	/// own left, top, width and height, while the cell-anchored one computes them with the same
	/// formula as BuildCellLayout.
	/// </summary>
	private string BuildSheetSizeSpec(RecordBase record)
	{
		int key = 4;
		string spec = null;
		if (!record.IsCellAnchored())
		{
			object[] parts = new object[11];
			parts[0] = RecordTableEnumerator.b("", key);
			parts[1] = record.GetLeft();
			parts[2] = RecordTableEnumerator.b("", key);
			parts[3] = record.GetTop();
			parts[4] = RecordTableEnumerator.b("", key);
			parts[5] = CodeMapper.ToInvariantString(record.GetWidth());
			parts[6] = RecordTableEnumerator.b("", key);
			parts[7] = CodeMapper.ToInvariantString(record.GetHeight());
			parts[8] = RecordTableEnumerator.b("", key);
			parts[9] = this.GetPageIndex(record);
			parts[10] = RecordTableEnumerator.b("", key);
			spec = string.Concat(parts);
		}
		else
		{
			SheetRenderer2 renderer = (SheetRenderer2)((CellList)record.GetParent()).GetRenderer();
			OwnerNode view = renderer.ViewState();
			record.GetWorkbook().GetMetrics();
			int left = (int)(view.GetLeft() + record.GetRelativeLeft() * view.GetWidth() / 4000d + 0.5);
			int top = (int)(view.GetTop() + record.GetRelativeTop() * view.GetHeight() / 4000d + 0.5);
			int width = (int)(record.GetRelativeWidth() * view.GetWidth() / 4000d + 0.5);
			int height = (int)(record.GetRelativeHeight() * view.GetHeight() / 4000d + 0.5);

			object[] parts = new object[11];
			parts[0] = RecordTableEnumerator.b("", key);
			parts[1] = left;
			parts[2] = RecordTableEnumerator.b("", key);
			parts[3] = top;
			parts[4] = RecordTableEnumerator.b("", key);
			parts[5] = CodeMapper.ToInvariantString(width);
			parts[6] = RecordTableEnumerator.b("", key);
			parts[7] = CodeMapper.ToInvariantString(height);
			parts[8] = RecordTableEnumerator.b("", key);
			parts[9] = this.GetPageIndex(record);
			parts[10] = RecordTableEnumerator.b("", key);
			spec = string.Concat(parts);
		}

		// A Comment record must be a CellFormat, or the cast throws InvalidCastException. Its
		// suffix depends on its entry's visibility, and for other kinds only a hidden record gets
		// a suffix.
		if (record.GetKind() == RecordKind3.Comment)
		{
			CellEntry3 entry = ((CellFormat)record).GetEntry();
			if (entry.IsVisible())
			{
				spec += RecordTableEnumerator.b("", key);
			}
			else
			{
				spec += RecordTableEnumerator.b("", key);
			}
		}
		else if (record.IsHidden())
		{
			spec += RecordTableEnumerator.b("", key);
		}

		// A text-box suffix is appended after any visibility suffix.
		if (record.GetKind() == RecordKind3.TextBox)
		{
			spec += RecordTableEnumerator.b("", key);
		}
		return spec;
	}

	/// <summary>
	/// An explicit ShapeIndex (anything but −1) is returned as is and raises pageCounter above it.
	/// Otherwise the counter is returned and then incremented. For example, counter 3 and
	/// ShapeIndex 7 return 7 and leave the counter at 8, so the next automatic index is 8.
	/// </summary>
	private int GetPageIndex(RecordBase record)
	{
		if (record.Properties != null && record.Properties.ShapeIndex != -1)
		{
			if (pageCounter <= record.Properties.ShapeIndex)
			{
				pageCounter = record.Properties.ShapeIndex + 1;
			}
			return record.Properties.ShapeIndex;
		}
		return pageCounter++;
	}
}
