/*
 * Writes a record source's cell records into an XML document through XmlTextWriter, most element
 * and attribute names coming from RecordTableEnumerator.b calls. WriteSheetData drives the output:
 * it opens one wrapper element, writes an "extends" element for each child record that the root
 * record does not include, then a block for the root record (or a single fallback element), then
 * optional content. WriteRecordBody writes the trailing flag elements for both child and root
 * records, and WriteOffsets writes size elements. WriteOffsets also changes the record's position,
 * so the order of these calls affects later reads of Left and Top.
 */
using System;
using System.Xml;
using System.Diagnostics;

partial class SheetXmlWriter {
	/// <summary>
	/// Writes a nested "type"/"class" pair holding the record's width and height, each divided by
	/// 4000. When the record has offsets, it first moves Left and Top back by those offsets, so
	/// calling it twice on the same record shifts it twice.
	/// </summary>
	private void WriteOffsets(System.Xml.XmlTextWriter writer, CellRecord2 record, int count) {
		writer.WriteStartElement("type", null);
		writer.WriteStartElement("class", null);
		if (record.HasOffsets())
		{
			if (!record.IsFixed())
			{
				// Only records that are not fixed have their renderer flags cleared before the
				// position shift.
				record.GetRenderer().ApplyFlags(false, false);
			}
			record.Left(record.Left() - record.GetOffsetX());
			record.SetTop(record.Top() - record.GetOffsetY());
		}
		// The 4000d literal makes the division floating point, so a width of 6000 gives 1.5 rather
		// than the integer 1.
		WriteNamedElement(writer, "derivation", NumberFormatter3.Format(record.GetWidth() / 4000d));
		WriteNamedElement(writer, "method", NumberFormatter3.Format(record.GetHeight() / 4000d));

		// Close the elements
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes nothing at all, not even the wrapper element, when HasTextRuns is false; otherwise
	/// the wrapper "process" element is always closed at the end.
	/// </summary>
	private void WriteSheetData(System.Xml.XmlTextWriter writer, RecordSource source) {
		if (!this.HasTextRuns(source))
		{
			return;
		}
		// The format code is read once and used for the type names of both child and root records.
		FormatCode formatCode = source.GetSettings().GetFormatCode();
		CellRecord2 root = source.GetRootRecord();
		writer.WriteStartElement("process", null);

		if (source.GetChildSource() != null)
		{
			ElementList children = source.GetChildren();
			for (int index = 0; index < children.GetCount(); index++)
			{
				CellElement element = children.GetItem(index);
				if (element.GetRecord() == null) continue;
				// Elements with no record, and records the root includes, are skipped here, so
				// they get no "extends" element in this loop.
				if (root != null && root.Includes(element.GetRecord())) continue;
				CellRecord2 record = element.GetRecord();
				writer.WriteStartElement("extends", null);
				WriteElementWithValue(writer, "type", MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), NumberFormatter3.FormatKind(element.Kind));
				// A hidden or invisible record gets only its kind element and one marker element.
				// Its "extends" element is closed before the continue so that starts and ends stay
				// balanced.
				if (record.IsHidden() || !record.IsVisible())
				{
					writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
					writer.WriteEndElement();
					continue;
				}
				// Runs for records that are not drawn or that have offsets; for the latter,
				// WriteOffsets also moves the record's Left and Top.
				if (!record.IsDrawn() || record.HasOffsets())
				{
					this.WriteOffsets(writer, record, 1);
				}
				// Records with non-empty text are written as a cell. Otherwise a drawing element
				// is written when there is no root, the owner canvas differs from the root's, the
				// level is non-zero, or the record has a format and a CellElement source.
				if (record.GetText() != null && record.GetText().Length > 0)
				{
					this.WriteCell(writer, record);
				}
				else if (root == null || !NullSafeEquals(root.GetOwnerCanvas(), record.GetOwnerCanvas()) || record.GetLevel() != 0 || (record.HasFormat() && record.GetSource() is CellElement))
				{
					Canvas canvas = record.GetCanvas();
					// The default canvas is used only when the record's own canvas is null and its
					// level is non-zero; a level-0 record can pass a null canvas on.
					if (canvas == null && record.GetLevel() != 0)
					{
						canvas = record.GetDefaultCanvas();
					}
					this.WriteDrawingElement(writer, canvas, false, record.GetLevel(), record);
				}
				if (record.HasFormat())
				{
					writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), null);
					string value = this.FormatCellValue(record);
					writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), value);
					// The locked attribute is added only for locked records; the value attribute
					// is always written.
					if (record.IsLocked())
					{
						writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
					}
					writer.WriteEndElement();
				}
				bool hasCells = this.WriteCells(writer, record.GetCells());
				// A non-zero-level record that produced no cells still gets an empty placeholder
				// element.
				if (!hasCells && record.GetLevel() != 0)
				{
					writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), null);
				}
				bool hasType = false;
				// The type element is skipped for empty records, for the Object data type, and
				// when the formatter returns null. hasType records whether it was written so
				// WriteRecordBody can add the type-dependent elements.
				if (!record.IsEmpty && record.GetDataType() != DataType.Object)
				{
					string typeName = NumberFormatter3.Format(record.GetDataType(), formatCode);
					if (typeName != null)
					{
						hasType = true;
						WriteElementWithValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), typeName);
					}
				}
				this.WriteRecordBody(writer, record, true, hasType);
				writer.WriteEndElement();
			}
		}

		// The root is written after all children, with isNested false in WriteRecordBody.
		if (root != null)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), null);
			string value = this.FormatCellValue(root);
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), value);
			// Shared and unshared roots get the same attribute, each with its own value.
			if (root.IsShared())
			{
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
			}
			else
			{
				writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
			}
			writer.WriteEndElement();
			// Unlike the child loop, the result of WriteCells is ignored here and no placeholder
			// is written.
			this.WriteCells(writer, root.GetCells());
			if (!NullSafeEquals(this.Records.Selection.GetCanvas(), root.GetOwnerCanvas()) || root.GetLevel() != 0)
			{
				Canvas canvas = root.GetCanvas();
				// For a non-zero level the default canvas always replaces the root's canvas, even
				// when that canvas is not null, which is unlike the child path.
				if (root.GetLevel() != 0)
				{
					canvas = root.GetDefaultCanvas();
				}
				this.WriteDrawingElement(writer, canvas, false, root.GetLevel(), root);
			}
			// Unlike children, the Object data type is not excluded for the root.
			if (!root.IsEmpty)
			{
				string typeName = NumberFormatter3.Format(root.GetDataType(), formatCode);
				if (typeName != null)
				{
					WriteElementWithValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), typeName);
				}
			}
			this.WriteRecordBody(writer, root, false, false);
			// Roots without a default get one extra fixed element.
			if (!root.HasDefault())
			{
				WriteElementWithValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
			}
		}
		else
		{
			// When there is no root record, a single fixed element stands in for the whole root
			// block.
			WriteElementWithValue(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
		}

		// The check is on the content source, but the node written is GetContent.
		if (source.GetSettings().GetContentSource() != null)
		{
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2), null);
			this.WriteNode(writer, source.GetSettings().GetContent());
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Returns true as soon as any element has a non-null record and false for an empty list;
	/// visibility flags are not consulted.
	/// </summary>
	private bool HasVisibleChild(ElementList elements)
	{
		for (int index = 0; index < elements.GetCount(); index++)
		{
			CellElement element = elements.GetItem(index);
			if (element.GetRecord() == null) continue;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Writes the flag elements for a record in a fixed order: the five property elements, then the
	/// flag-group elements, then the number format text last.
	/// </summary>
	private void WriteRecordBody(System.Xml.XmlTextWriter writer, CellRecord2 record, bool isNested, bool hasType)
	{
		string formatText = null;
		// A number format of 0 counts as none. For nested records, a non-zero format also forces
		// hasType true; for example, a child passed hasType false with format 14 still gets the
		// type-dependent elements below.
		if (record.HasNumberFormat() && record.GetNumberFormat() != 0)
		{
			formatText = NumberFormatter3.Format(record.GetNumberFormat());
			if (isNested)
			{
				hasType = true;
			}
		}

		// Header records and records with offsets get all five elements, each with one of two
		// values. Otherwise, when hasType is set, only the flags that are true produce an element.
		if (record.IsHeader || record.HasOffsets())
		{
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), record.IsBold() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), record.HasSource() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), record.IsWrapped() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), record.HasName() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), record.HasReference() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		else if (hasType)
		{
			if (record.HasSource())
			{
				WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			}
			if (record.IsWrapped())
			{
				WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			}
			if (record.HasName())
			{
				WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			}
			if (record.HasReference())
			{
				WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			}
		}

		// When any of the three FlagChecker tests holds on the flags, the source and array
		// elements are considered; otherwise a single element is written for headers or typed
		// records.
		if (FlagChecker.IsSet(record.GetFlags()) || FlagChecker.IsMultiple(record.GetFlags()) || FlagChecker.IsOptional(record.GetFlags()))
		{
			if (record.HasSourceData())
			{
				// This relies on GetSource returning a RecordSource whenever HasSourceData is
				// true; any other type makes the cast throw InvalidCastException.
				WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), ((RecordSource)record.GetSource()).IsInline() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			}
			if (record.IsHeader)
			{
				// Headers always get the array element, with one of two values; typed non-header
				// records get it only when they are arrays.
				WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), record.IsArray() ? MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) : MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			}
			else if (hasType && record.IsArray())
			{
				WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
			}
		}
		else if (record.IsHeader)
		{
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		else if (hasType)
		{
			WriteNamedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}

		if (formatText != null)
		{
			// The number format text, computed at the top, is written after every flag element.
			writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), formatText);
		}
	}
}
