/*
 * Writes spreadsheet sheet content through an XmlTextWriter: one element per cell record, whose
 * nested attribute set may add offset, cell, value, formula and row children, plus helpers for
 * cell formulas, plain and list text, shape rotation and rich-text runs. Each helper opens and
 * closes its own elements, so callers can nest them freely. The one exception is WriteCellFormula,
 * which also closes an element its caller opened. The shared fields workbook, indexMap and styles
 * are read during writing.
 */
using System.Xml;

internal partial class SheetXmlWriter
{
	private void WriteSheetData(XmlTextWriter writer, RowCollection3 records)
	{
		CellRecord record;
		// Each record becomes one outer element, and a non-null attribute set adds one nested
		// element. Both are closed at the end of the loop body or before the continue.
		for (int i = 0; i < records.Count; i++)
		{
			record = records.gsl(i);
			writer.WriteStartElement("", null);
			if (!record.asjf())
			{
				writer.WriteElementString("", record.asjh());
			}
			WriteRows(writer, record.asjt());
			string kind = XmlHelper.alnv(record.asjg());
			WriteWrappedAttribute(writer, "", "", kind);
			// Grouped records get one extra attribute from asji and Index records get one from
			// asjj, and the two kinds never both apply.
			if (record.asjg() == CellRecordKind.Grouped)
			{
				WriteWrappedAttribute(writer, "", "", XmlHelper.alpk(record.asji()));
			}
			if (record.asjg() == CellRecordKind.Index)
			{
				WriteWrappedAttribute(writer, "", "", XmlHelper.alpk(record.asjj()));
			}
			// Numeric values equal to 0d count as unset and are left out, so an explicit zero is
			// never written. Index records skip this whole block.
			if (record.asjg() != CellRecordKind.Index)
			{
				if (record.asje() != 0d)
				{
					WriteWrappedAttribute(writer, "", "", XmlHelper.alnv(record.asje()));
				}
				if (record.asjm() != 0d)
				{
					WriteWrappedAttribute(writer, "", "", XmlHelper.alnv(record.asjm()));
				}
				// Category and Text records never emit the asjo value, even when it is non-zero.
				if (record.asjg() != CellRecordKind.Category && record.asjg() != CellRecordKind.Text && record.asjo() != 0d)
				{
					WriteWrappedAttribute(writer, "", "", XmlHelper.alnv(record.asjo()));
				}
				if (record.asjd())
				{
					WriteWrappedAttribute(writer, "", "", "");
				}
				if (record.asjn())
				{
					WriteWrappedAttribute(writer, "", "", "");
				}
			}
			AttributeSet attributes = record.asjl();
			if (attributes == null)
			{
				writer.WriteEndElement();
				continue;
			}
			writer.WriteStartElement("", null);
			// A non-empty acmq takes priority. Only without it is a value written, and only when
			// acmu is set or acml is non-zero.
			if (!attributes.qou() || attributes.qpq())
			{
				WriteOffsetElement(writer, attributes, 2);
			}
			if (attributes.acmq() != null && attributes.acmq().Length > 0)
			{
				WriteCellElement(writer, attributes);
			}
			else if (attributes.acmu() != null || attributes.acml() != 0)
			{
				CellFormat6 format = attributes.qoo();
				// When qoo has no format but acml is non-zero, a fallback format from the
				// attribute set is used instead.
				if (format == null && attributes.acml() != 0)
				{
					format = attributes.__n2c624232cdd221771294dfbb();
				}
				WriteCellValue(writer, format, false, attributes.acml(), attributes);
			}
			if (attributes.acmc())
			{
				writer.WriteStartElement("", null);
				string formula = FormatFormula(attributes);
				writer.WriteAttributeString("", formula);
				if (attributes.acna())
				{
					writer.WriteAttributeString("", "");
				}
				writer.WriteEndElement();
			}
			bool written = WriteRows(writer, attributes.qpp());
			// When WriteRows reports that it wrote nothing and acml is non-zero, an empty child
			// element is still written.
			if (!written && attributes.acml() != 0)
			{
				writer.WriteElementString("", null);
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}

	private void WriteRow(XmlTextWriter writer, Canvas canvas)
	{
		// Nothing is written when ztb is null or the zsz list is empty.
		if (canvas.ztb() == null)
		{
			return;
		}
		int count = canvas.zsz().Count;
		if (count == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			CellEntry2 entry = canvas.zsz().qlb(i);
			workbook.qtk().ajar(i);
			bool sameFormat = IsSameFormat(canvas.qoo(), entry.swp());
			// Entries whose format matches the canvas format are skipped unless swm is set, so
			// only differing or flagged entries are written.
			if (!entry.swm() && sameFormat)
			{
				continue;
			}
			writer.WriteStartElement("", null);
			int index = entry.sws();
			// A non-null indexMap value replaces the entry index. For example, if index 3 maps to
			// 7, the written attribute is 7.
			if (indexMap != null)
			{
				object mapped = indexMap[index];
				if (mapped != null)
				{
					index = (int)mapped;
				}
			}
			WriteSimpleAttribute(writer, "", XmlHelper.alpk(index));
			if (entry.swm())
			{
				WriteSimpleAttribute(writer, "", "");
			}
			else
			{
				WriteCellValue(writer, entry.swp(), false, 0, null);
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// When there is text, the final WriteEndElement closes an element opened before the call. Null
	/// or empty text writes and closes nothing.
	/// </summary>
	private void WriteCellFormula(XmlTextWriter writer, CellContainer container)
	{
		if (container.aslz() == null || container.aslz().Length == 0)
		{
			return;
		}
		// A leading '=' marks a formula, and it is stripped before writing. For example,
		// "=SUM(A1)" is written as "SUM(A1)". Any askm value then goes into an extra nested block.
		if (container.aslz()[0] == '=')
		{
			writer.WriteStartElement("", null);
			writer.WriteStartElement("", null);
			writer.WriteString(container.aslz().Substring(1));
			writer.WriteEndElement();
			if (container.askm != null)
			{
				writer.WriteStartElement("", null);
				writer.WriteStartElement("", null);
				writer.WriteAttributeString("", "");
				writer.WriteEndElement();
				writer.WriteStartElement("", null);
				writer.WriteAttributeString("", "");
				writer.WriteStartElement("", null);
				writer.WriteString(container.askm);
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		else
		{
			writer.WriteStartElement("", null);
			writer.WriteString(XmlHelper.alnx(container.aslz()));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteEncodedText(XmlTextWriter writer, string text)
	{
		text = XmlHelper.alpr(text);
		writer.WriteStartElement("", null);
		writer.WriteStartElement("", null);
		writer.WriteString(text);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteStringList(XmlTextWriter writer, string text, string[] items)
	{
		text = XmlHelper.alpr(text);
		writer.WriteStartElement("", null);
		writer.WriteStartElement("", null);
		writer.WriteString(text);
		writer.WriteEndElement();
		// The list block appears only for non-empty items. It has a count attribute and then one
		// entry per item, each carrying its zero-based position.
		if (items != null && items.Length != 0)
		{
			writer.WriteStartElement("", null);
			writer.WriteStartElement("", null);
			writer.WriteAttributeString("", XmlHelper.alpk(items.Length));
			writer.WriteEndElement();
			for (int i = 0; i < items.Length; i++)
			{
				writer.WriteStartElement("", null);
				writer.WriteAttributeString("", XmlHelper.alpk(i));
				writer.WriteElementString("", items[i]);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteShapeTransform(XmlTextWriter writer, AlignmentKind alignment, bool isDefault, int rotation)
	{
		writer.WriteStartElement("", null);
		// When isDefault is true, no rotation attribute is written at all. A rotation of 255
		// writes a fixed attribute instead of a computed one.
		if (!isDefault)
		{
			if (rotation != 255)
			{
				// Rotation is scaled by -60000, so 45 becomes -2700000.
				writer.WriteAttributeString("", XmlHelper.alpk(rotation * -60000));
			}
			else
			{
				writer.WriteAttributeString("", "");
			}
		}
		if (alignment != AlignmentKind.None)
		{
			string value = XmlHelper.alou(alignment);
			writer.WriteAttributeString("", value);
		}
		writer.WriteEndElement();
	}

	private static void WriteTypeAttribute(XmlTextWriter writer, AlignmentKind alignment, DataTypeKind dataType)
	{
		writer.WriteStartElement("", null);
		if (alignment != AlignmentKind.General)
		{
			string value = XmlHelper.alnw(alignment);
			writer.WriteAttributeString("", value);
		}
		if (dataType == DataTypeKind.Text)
		{
			writer.WriteAttributeString("", "");
		}
		writer.WriteElementString("", null);
		writer.WriteEndElement();
	}

	private void WriteCell(XmlTextWriter writer, CellContent content)
	{
		string text = content.acjg();
		if (text == null && content.acix() == null)
		{
			return;
		}
		writer.WriteStartElement("", null);
		// Plain text from acjg takes priority. Rich text built from acix-side content and the
		// styles field is used only when acjg is null.
		if (text != null)
		{
			WriteEncodedText(writer, text);
		}
		else
		{
			writer.WriteStartElement("", null);
			WriteShapeTransform(writer, content.aciq(), false, content.acis());
			writer.WriteElementString("", null);
			RecordFactory2 richText = RecordFactory2.awsc(content, styles);
			WriteRichText(writer, richText);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	internal static void WriteRichText(XmlTextWriter writer, RecordFactory2 richText)
	{
		writer.WriteStartElement("", "", null);
		WriteTypeAttribute(writer, richText.awru, richText.awrv);
		CellFormat6 baseFormat = richText.awrw;
		// Runs split awrx into pieces. The text before the first run and the text after the last
		// run use baseFormat. Take "Hello world" with one run at 6 of length 5: "Hello " uses the
		// base format, "world" uses the run's format, and no tail follows because 11 is not less
		// than 11.
		if (richText.awry != null && richText.awry.Count != 0)
		{
			int count = richText.awry.Count;
			for (int i = 0; i < count; i++)
			{
				ParsedToken run = (ParsedToken)richText.awry[i];
				if (i == 0 && run.aksr() != 0)
				{
					WriteGuidElement(writer, baseFormat, richText.awrx.Substring(0, run.aksr()), richText.awrz, richText.awsa);
				}
				CellFormat6 runFormat = run.aksu();
				// A run without its own format falls back to the base format.
				if (runFormat == null)
				{
					runFormat = baseFormat;
				}
				string text = richText.awrx.Substring(run.aksr(), run.akss());
				WriteGuidElement(writer, runFormat, text, richText.awrz, richText.awsa);
				if (i == count - 1 && run.aksr() + run.akss() < richText.awrx.Length)
				{
					WriteGuidElement(writer, baseFormat, richText.awrx.Substring(run.aksr() + run.akss()), richText.awrz, richText.awsa);
				}
			}
		}
		else
		{
			WriteGuidElement(writer, baseFormat, richText.awrx, richText.awrz, richText.awsa);
		}
		if (richText.awsb != null)
		{
			// Stored raw XML is appended verbatim with WriteRaw, which bypasses the writer's
			// escaping.
			object raw = richText.awsb.awqy(AttributeKey.RawXml);
			if (raw != null)
			{
				writer.WriteRaw((string)raw);
			}
		}
		writer.WriteEndElement();
		writer.Flush();
	}
}
