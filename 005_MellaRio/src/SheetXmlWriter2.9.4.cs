/*
 * Writes spreadsheet content as nested XML through an XmlTextWriter: record runs with attributes
 * that depend on their type and an optional label block, series points whose format differs from
 * the series, cell text or formulas, value lists, rotation and alignment attributes, and
 * drawing-object text. Every element and attribute name passed to the writer is the result of
 * RecordTableEnumerator.b called with the method's local key. Each method matches each start call
 * it makes with an end call, so the caller must already have the writer inside the intended parent
 * element. The methods share helpers such as WriteShapeOptions, WriteAttributeElement and
 * WriteContentElement, and WriteRow also reads the instance fields workbook and indexMap.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter2
{
	private void WriteRecords(XmlTextWriter writer, RecordCollection4 records)
	{
		int key = 6;
		// Emits one wrapping element per run, in collection order; an empty collection writes
		// nothing.
		for (int index = 0; index < records.Count; index++)
		{
			FieldRun run = records.hbl(index);
			writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
			// The auft text element is written only when aufr is false.
			if (!run.aufr())
			{
				writer.WriteElementString(RecordTableEnumerator.b("", key), run.auft());
			}
			WriteShapeOptions(writer, run.augh());
			string typeText = ValueFormatter.anfl(run.aufs());
			WriteAttributeElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), typeText);
			if (run.aufs() == CellType.Polynomial)
			{
				WriteAttributeElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), ValueFormatter.anha(run.aufu()));
			}
			// The else below belongs only to this MovingAverage test, so a Polynomial run gets its
			// extra attribute and then also the optional attributes in the else block.
			if (run.aufs() == CellType.MovingAverage)
			{
				WriteAttributeElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), ValueFormatter.anha(run.aufv()));
			}
			else
			{
				// Values equal to exactly 0 are left out rather than written as "0".
				if (run.aufq() != 0d)
				{
					WriteAttributeElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), ValueFormatter.anfl(run.aufq()));
				}
				if (run.aufy() != 0d)
				{
					WriteAttributeElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), ValueFormatter.anfl(run.aufy()));
				}
				// Logarithmic and Power runs never get the augc attribute, even when it is
				// nonzero.
				if (run.aufs() != CellType.Logarithmic && run.aufs() != CellType.Power && run.augc() != 0d)
				{
					WriteAttributeElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), ValueFormatter.anfl(run.augc()));
				}
				if (run.aufp())
				{
					WriteAttributeElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
				}
				if (run.aufz())
				{
					WriteAttributeElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
				}
			}
			// A null label means the run element ends without a label block.
			CellHyperlinkSet label = run.aufx();
			if (label != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
				if (label.rjy() || label.rku())
				{
					WriteAnchor(writer, label, 2);
				}
				// A non-empty aeal takes priority; the content element is written only when aeal
				// is null or empty and either aeap is set or aeag is nonzero.
				if (label.aeal() != null && label.aeal().Length > 0)
				{
					WriteValueNode(writer, label);
				}
				else if (label.aeap() != null || label.aeag() != 0)
				{
					CellInfo3 format = label.rjs();
					// With no rjs format but a nonzero aeag, the format falls back to the one
					// returned by the long-named member, so WriteContentElement still gets a
					// format.
					if (format == null && label.aeag() != 0)
					{
						format = label.__n2c624232cdd221771294dfbb();
					}
					WriteContentElement(writer, format, false, label.aeag(), label);
				}
				if (label.adzx())
				{
					writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
					string reference = GetRangeReference(label);
					writer.WriteAttributeString(RecordTableEnumerator.b("", key), reference);
					if (label.aeav())
					{
						writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
					}
					writer.WriteEndElement();
				}
				// WriteShapeOptions reports whether it wrote anything; when it wrote nothing and
				// aeag is nonzero, an empty element is written in its place.
				bool written = WriteShapeOptions(writer, label.rkt());
				if (!written && label.aeag() != 0)
				{
					writer.WriteElementString(RecordTableEnumerator.b("", key), (string)null);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}

	private void WriteRow(XmlTextWriter writer, BinaryWriter2 series)
	{
		int key = 9;
		// A series with a null abbk, or with no points in abbi, produces no output.
		if (series.abbk() == null)
		{
			return;
		}
		int count = series.abbi().Count;
		if (count == 0)
		{
			return;
		}
		for (int index = 0; index < count; index++)
		{
			CellInfo2 point = series.abbi().rgf(index);
			// akrk is called for every point index before the skip test, including points that are
			// skipped.
			workbook.roo().akrk(index);
			bool sameFormat = AreEquivalent(series.rjs(), point.ttd());
			// A point is written only if tta is set or its format differs from the series format.
			if (!point.tta() && sameFormat)
			{
				continue;
			}
			writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
			int pointIndex = point.ttg();
			// When indexMap is set and has an entry for the index, the written index is replaced.
			// For example, a point at index 3 mapped to 1 is written as 1. A null lookup result
			// keeps the original index.
			if (indexMap != null)
			{
				object mapped = indexMap[(object)pointIndex];
				if (mapped != null)
				{
					pointIndex = (int)mapped;
				}
			}
			WriteSimpleElement(writer, RecordTableEnumerator.b("", key), ValueFormatter.anha(pointIndex));
			// tta wins over a format difference, so such a point gets the fixed child element and
			// no content element.
			if (point.tta())
			{
				WriteSimpleElement(writer, RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			}
			else if (!sameFormat)
			{
				WriteContentElement(writer, point.ttd(), false, 0, (CellHyperlinkSet)null);
			}
			writer.WriteEndElement();
		}
	}

	private void WriteCellValue(XmlTextWriter writer, WorksheetCell cell)
	{
		int key = 7;
		// Null or empty text writes nothing, not even the outer element.
		if (cell.TextValue() == null || cell.TextValue().Length == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
		// A leading '=' marks a formula. The '=' is dropped before writing, so "=A1+B1" is written
		// as "A1+B1".
		if (cell.TextValue()[0] == '=')
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
			writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
			writer.WriteString(cell.TextValue().Substring(1));
			writer.WriteEndElement();
			// This tests the textValue field, not the TextValue() result. When the field is set,
			// its text is added in a nested block after the formula.
			if (cell.textValue != null)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
				writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
				writer.WriteEndElement();
				writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
				writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
				writer.WriteString(cell.textValue);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		else
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
			// Non-formula text goes through ValueFormatter.anfn before it is written.
			writer.WriteString(ValueFormatter.anfn(cell.TextValue()));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteTextElement(XmlTextWriter writer, string text)
	{
		int key = 3;
		// The text is passed through ValueFormatter.anhh before it is written inside two nested
		// elements.
		text = ValueFormatter.anhh(text);
		writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
		writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
		writer.WriteString(text);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteValueList(XmlTextWriter writer, string formula, string[] values)
	{
		int key = 13;
		formula = ValueFormatter.anhh(formula);
		writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
		writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
		writer.WriteString(formula);
		writer.WriteEndElement();
		// A null or empty array writes only the formula part.
		if (values != null && values.Length != 0)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
			writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
			// The count attribute is the array length, and each item carries its zero-based
			// position. With three values, the count is "3" and the indices are 0, 1 and 2.
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), ValueFormatter.anha(values.Length));
			writer.WriteEndElement();
			for (int index = 0; index < values.Length; index++)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), ValueFormatter.anha(index));
				writer.WriteElementString(RecordTableEnumerator.b("", key), values[index]);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteRotation(XmlTextWriter writer, FillKind2 anchor, bool skipRotation, int rotation)
	{
		int key = 9;
		writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
		if (!skipRotation)
		{
			// The rotation is scaled by -60000, so 90 is written as -5400000. The value 255 is not
			// scaled and writes a fixed attribute value instead.
			if (rotation != 255)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), ValueFormatter.anha(rotation * -60000));
			}
			else
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			}
		}
		// An anchor of NotSet adds no attribute, so the element may be left empty.
		if (anchor != FillKind2.NotSet)
		{
			string value = ValueFormatter.angk(anchor);
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), value);
		}
		writer.WriteEndElement();
	}

	private static void WriteTypedAttribute(XmlTextWriter writer, FillKind2 alignment, BorderKind direction)
	{
		int key = 13;
		writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
		// General alignment is left out; the empty child element at the end is always written.
		if (alignment != FillKind2.General)
		{
			string value = ValueFormatter.anfm(alignment);
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), value);
		}
		if (direction == BorderKind.RightToLeft)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
		writer.WriteElementString(RecordTableEnumerator.b("", key), (string)null);
		writer.WriteEndElement();
	}

	private void WriteDrawingObject(XmlTextWriter writer, TextElement2 element)
	{
		int key = 11;
		string text = element.adxb();
		// With neither adxb text nor adws set, nothing is written.
		if (text == null && element.adws() == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
		// Plain text from adxb takes priority over the rich-text path below.
		if (text != null)
		{
			WriteTextElement(writer, text);
		}
		else
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", key), (string)null);
			// Rotation is always applied here, because skipRotation is false. After it come an
			// empty element and the rich text from a PartReference built from the element and
			// contextOptions.
			WriteRotation(writer, element.adwl(), false, element.adwn());
			writer.WriteElementString(RecordTableEnumerator.b("", key), (string)null);
			PartReference part = PartReference.aypt(element, contextOptions);
			WriteRichTextPart(writer, part);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
}
