/*
 * Writes pieces of a spreadsheet XML document through an XmlTextWriter, taking values from
 * records, cell formats, worksheet options and shape targets. Element and attribute names come
 * from RecordTableEnumerator.b lookups. Each method closes every element it opens, so callers can
 * nest them freely. WriteStyledElement is the shared formatting step: WriteSheet, WriteCellValue
 * and WriteGuidElement call it, and it passes any non-empty wgw collection on to
 * SpreadsheetXmlWriter.WriteStyleSet. Instance methods also read the class's styles, workbook and
 * formatTable members.
 */
using System;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Style;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{

	/// <summary>
	/// Writes one prefixed element holding a type attribute from awru and awrv, plus one styled
	/// child built from awrw and the awrz style sheet. It then flushes the writer, so the buffered
	/// element reaches the underlying output before the method returns.
	/// </summary>
	internal static void WriteSheet(System.Xml.XmlTextWriter writer, RecordFactory2 record)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("行", 7), RecordTableEnumerator.b("閺", 7), null);
		WriteTypeAttribute(writer, record.awru, record.awrv);
		WriteStyledElement(writer, record.awrw, RecordTableEnumerator.b("戨", 7), record.awrz);
		writer.WriteEndElement();
		writer.Flush();
	}

	private void WriteCellElement(System.Xml.XmlTextWriter writer, AttributeSet attributes)
	{
		// Writes nothing at all when both acmq and acmr are null, so no empty wrapper element is
		// produced.
		if (attributes.acmq() == null && attributes.acmr() == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("戗", 10), null);
		// By the guard above, acmr being null here means acmq is non-null. That case writes a
		// shape transform and rich text built by RecordFactory2.awsc from the attributes and
		// styles.
		if (attributes.acmr() == null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("戗", 10), null);
			WriteShapeTransform(writer, attributes.acmi(), false, attributes.acml());
			writer.WriteElementString(RecordTableEnumerator.b("忇", 10), null);
			RecordFactory2 richText = RecordFactory2.awsc(attributes, styles);
			WriteRichText(writer, richText);
			writer.WriteEndElement();
		}
		else
		{
			string reference = attributes.acmq();
			string[] values;
			// The single acmq reference is wrapped in a one-element array for WriteStringList, and
			// a null reference is passed on as a null array.
			if (reference == null)
			{
				values = null;
			}
			else
			{
				values = new string[1];
				values[0] = reference;
			}
			WriteStringList(writer, attributes.acmr(), values);
		}
		writer.WriteEndElement();
	}

	private void WriteCellValue(System.Xml.XmlTextWriter writer, CellFormat6 format, bool rotated, int rotation, AttributeSet attributes)
	{
		// A null format writes nothing. A null attributes set still writes the element, using a
		// Center anchor and no alignment or direction attributes.
		if (format == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("戨", 16), null);
		AlignmentKind anchor = AlignmentKind.Center;
		if (attributes != null)
		{
			anchor = attributes.acmi();
		}
		WriteShapeTransform(writer, anchor, rotated, rotation);
		writer.WriteElementString(RecordTableEnumerator.b("忊", 16), null);
		// Three elements are open from here, and the three WriteEndElement calls at the end close
		// them in reverse order.
		writer.WriteStartElement(RecordTableEnumerator.b("戨", 16), null);
		writer.WriteStartElement(RecordTableEnumerator.b("戨", 16), null);
		if (attributes != null)
		{
			// Left alignment gets no attribute, so only other alignments are written out.
			if (attributes.acmf() != AlignmentKind.Left)
			{
				string alignment = XmlHelper.alnw(attributes.acmf());
				writer.WriteAttributeString(RecordTableEnumerator.b("æﾣ", 16), alignment);
			}
			if (attributes.acms() == DataTypeKind.RightToLeft)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("戣", 16), RecordTableEnumerator.b("戺", 16));
			}
		}
		WriteStyledElement(writer, format, RecordTableEnumerator.b("鋌", 16), styles);
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private static void WriteGuidElement(System.Xml.XmlTextWriter writer, CellFormat6 format, string text, StyleSheet styleSheet, bool withId)
	{
		if (withId)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("忼", 11), RecordTableEnumerator.b("忼", 11), null);
			// Guid.ToString with a null format uses the default hyphenated form under the
			// invariant culture, so every call writes a new, culture-independent id between two
			// fixed pieces.
			writer.WriteAttributeString(RecordTableEnumerator.b("忒", 11), RecordTableEnumerator.b("忛", 11) + Guid.NewGuid().ToString(null, CultureInfo.InvariantCulture) + RecordTableEnumerator.b("忕", 11));
			writer.WriteAttributeString(RecordTableEnumerator.b("志", 11), RecordTableEnumerator.b("忖", 11));
		}
		else
		{
			writer.WriteStartElement(RecordTableEnumerator.b("忼", 11), RecordTableEnumerator.b("忚", 11), null);
		}
		WriteStyledElement(writer, format, RecordTableEnumerator.b("忩", 11), styleSheet);
		writer.WriteStartElement(RecordTableEnumerator.b("忼", 11), RecordTableEnumerator.b("忼", 11), null);
		// The text goes through XmlHelper.alnx before it is written as element content.
		writer.WriteString(XmlHelper.alnx(text));
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Always writes the element with its first attribute. Every attribute that depends on the
	/// format is skipped when the format is null, which leaves an element with a single attribute.
	/// </summary>
	private static void WriteStyledElement(System.Xml.XmlTextWriter writer, CellFormat6 format, string elementName, StyleSheet styleSheet)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("忎", 3), elementName, null);
		writer.WriteAttributeString(RecordTableEnumerator.b("忱", 3), RecordTableEnumerator.b("忢", 3));
		if (format != null)
		{
			if (format.whl(ColorFlag.Spacing))
			{
				// The stored spacing is scaled by 5 before formatting; for example, a wig() of 2
				// is written through alpk as 10.
				writer.WriteAttributeString(RecordTableEnumerator.b("忧", 3), XmlHelper.alpk(format.wig() * 5));
			}
			if (format.whl(ColorFlag.Italic))
			{
				string s;
				// For the Italic and Bold flags, whr() and whq() pick between two values, so a set
				// flag always writes an attribute, even when the style is off.
				if (format.whr())
				{
					s = RecordTableEnumerator.b("忮", 3);
				}
				else
				{
					s = RecordTableEnumerator.b("忽", 3);
				}
				writer.WriteAttributeString(RecordTableEnumerator.b("忁", 3), s);
			}
			if (format.whl(ColorFlag.Bold))
			{
				string s;
				if (format.whq())
				{
					s = RecordTableEnumerator.b("忻", 3);
				}
				else
				{
					s = RecordTableEnumerator.b("忽", 3);
				}
				writer.WriteAttributeString(RecordTableEnumerator.b("忂", 3), s);
			}
			writer.WriteAttributeString(RecordTableEnumerator.b("忥", 3), XmlHelper.alnv(format.wib()));
			if (format.whu())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("忻", 3), RecordTableEnumerator.b("忺", 3));
			}
			// The offset comes from GetOffset and is 30000, -25000 or 0.
			writer.WriteAttributeString(RecordTableEnumerator.b("忡", 3), XmlHelper.alpk(GetOffset(format)));
			// The nested style-set element is written only when wgw reports non-empty through
			// gpz(). It is passed index -1.
			if (!format.wgw.gpz())
			{
				writer.WriteStartElement(RecordTableEnumerator.b("忪", 3), RecordTableEnumerator.b("忪", 3), null);
				SpreadsheetXmlWriter.WriteStyleSet(writer, format.wgw, -1, styleSheet);
				writer.WriteEndElement();
			}
			if (format.whl(ColorFlag.FontName))
			{
				// With the FontName flag set, the same wic() name is written under three prefix
				// and name pairs.
				WriteNamedAttribute(writer, RecordTableEnumerator.b("忰", 3), RecordTableEnumerator.b("忯", 3), RecordTableEnumerator.b("忲", 3), format.wic());
				WriteNamedAttribute(writer, RecordTableEnumerator.b("強", 3), RecordTableEnumerator.b("忴", 3), RecordTableEnumerator.b("忳", 3), format.wic());
				WriteNamedAttribute(writer, RecordTableEnumerator.b("忷", 3), RecordTableEnumerator.b("忶", 3), RecordTableEnumerator.b("忹", 3), format.wic());
			}
		}
		writer.WriteEndElement();
	}

	private void WriteWorksheetOptions(System.Xml.XmlTextWriter writer, WorksheetOptions options)
	{
		// The two wrapper elements are written even when every option is null. Each non-null
		// option then becomes one simple element, in the fixed order below.
		writer.WriteStartElement(RecordTableEnumerator.b("", 4), null);
		writer.WriteStartElement(RecordTableEnumerator.b("", 4), null);
		if (options.afud != null)
		{
			WriteSimpleAttribute(writer, RecordTableEnumerator.b("黨", 4), options.afud);
		}
		if (options.afue != null)
		{
			WriteSimpleAttribute(writer, RecordTableEnumerator.b("黠", 4), options.afue);
		}
		if (options.afuf != null)
		{
			WriteSimpleAttribute(writer, RecordTableEnumerator.b("黆", 4), options.afuf);
		}
		if (options.afug != null)
		{
			WriteSimpleAttribute(writer, RecordTableEnumerator.b("燃", 4), options.afug);
		}
		if (options.afuh != null)
		{
			WriteSimpleAttribute(writer, RecordTableEnumerator.b("黇", 4), options.afuh);
		}
		if (options.afui != null)
		{
			WriteSimpleAttribute(writer, RecordTableEnumerator.b("黁", 4), options.afui);
		}
		if (options.afuj != null)
		{
			WriteSimpleAttribute(writer, RecordTableEnumerator.b("發", 4), options.afuj);
		}
		if (options.afuk != null)
		{
			WriteSimpleAttribute(writer, RecordTableEnumerator.b("東", 4), options.afuk);
		}
		if (options.aful != null)
		{
			WriteSimpleAttribute(writer, RecordTableEnumerator.b("黫", 4), options.aful);
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteShapeAnchor(System.Xml.XmlTextWriter writer, CellTarget target, string mode, bool skipSize, bool automatic, bool usePoint)
	{
		PointModel point = target as PointModel;
		bool isPoint = point != null;
		// A non-null qmm takes precedence over every other input: only the encoded text is
		// written.
		if (target.qmm != null)
		{
			WriteEncodedText(writer, target.qmm);
			return;
		}
		// When the anchor is automatic, or when the workbook's qsj flw or fmb is zero or negative,
		// a single empty element is written in place of coordinates.
		if (automatic || workbook.qsj().flw() <= 0.0 || workbook.qsj().fmb() <= 0.0)
		{
			writer.WriteElementString(RecordTableEnumerator.b("黵", 18), null);
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("黵", 18), null);
		writer.WriteStartElement(RecordTableEnumerator.b("黷", 18), null);
		if (usePoint)
		{
			WriteSimpleAttribute(writer, RecordTableEnumerator.b("縴", 18), RecordTableEnumerator.b("縷", 18));
		}
		WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 18), mode);
		WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 18), mode);
		// Values are divided by 4000.0 before formatting; for example, a qpd() of 8000 is written
		// as 2. With usePoint set but a target that is not a PointModel, the target's own getters
		// are used.
		if (usePoint && isPoint)
		{
			WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 18), XmlHelper.alnv(point.__nd4735e3a265e16eee03f5971() / 4000.0));
			WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 18), XmlHelper.alnv(point.zrv() / 4000.0));
		}
		else
		{
			WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 18), XmlHelper.alnv(target.qpd() / 4000.0));
			WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 18), XmlHelper.alnv(target.qpf() / 4000.0));
		}
		// When skipSize is true, only the position elements are written.
		if (!skipSize)
		{
			double width = target.qph() / 4000.0;
			double height = target.__n6b51d431df5d7f141cbececc() / 4000.0;
			if (usePoint && isPoint)
			{
				WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 18), XmlHelper.alnv(point.zrx() / 4000.0));
				WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 18), XmlHelper.alnv(point.__n4e07408562bedb8b60ce05c1() / 4000.0));
			}
			else
			{
				WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 18), XmlHelper.alnv(width));
				WriteSimpleAttribute(writer, RecordTableEnumerator.b("", 18), XmlHelper.alnv(height));
			}
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private bool WriteExtension(System.Xml.XmlTextWriter writer, ExtensionItem extension)
	{
		// Returns the result of SpreadsheetXmlWriter.TryWriteSheet, which is given the formatTable
		// member.
		return SpreadsheetXmlWriter.TryWriteSheet(writer, formatTable, extension);
	}

	/// <summary>
	/// Writes an empty element whose name is a fixed prefix followed by name, with value as its
	/// only attribute.
	/// </summary>
	private static void WriteSimpleAttribute(System.Xml.XmlTextWriter writer, string name, string value)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("黓", 1) + name, null);
		writer.WriteAttributeString(RecordTableEnumerator.b("黖", 1), value);
		writer.WriteEndElement();
	}

	private static void WriteWrappedAttribute(System.Xml.XmlTextWriter writer, string prefix, string name, string value)
	{
		// The element name is the caller's prefix, a fixed separator and name.
		writer.WriteStartElement(prefix + RecordTableEnumerator.b("黙", 7) + name, null);
		writer.WriteAttributeString(RecordTableEnumerator.b("默", 7), value);
		writer.WriteEndElement();
	}

	private static void WriteNamedAttribute(System.Xml.XmlTextWriter writer, string prefix, string name, string attributeName, string value)
	{
		writer.WriteStartElement(prefix + RecordTableEnumerator.b("黩", 11) + name, null);
		// Unlike the two helpers above, the caller chooses the attribute name here.
		writer.WriteAttributeString(attributeName, value);
		writer.WriteEndElement();
	}

	private string FormatValueText(TextBlockWriter block)
	{
		// A zero number with no ajaf text gives a fixed lookup string. A non-zero number without
		// text is formatted by alpj, so 3.5 gives alpj(3.5). Any ajaf text is returned as is,
		// whatever the number.
		if (block.ajah() == 0.0 && block.ajaf() == null)
		{
			return RecordTableEnumerator.b("", 0);
		}
		if (block.ajaf() == null)
		{
			return XmlHelper.alpj(block.ajah());
		}
		return block.ajaf();
	}

	private string FormatFormula(AttributeSet attributes)
	{
		// When acna() is true, a fixed string is returned and acno and acne are not read.
		if (attributes.acna())
		{
			return RecordTableEnumerator.b("椸", 6);
		}
		if (attributes.acno() == null)
		{
			return XmlHelper.alpj(attributes.acne());
		}
		return attributes.acno();
	}

	private static int GetOffset(CellFormat6 format)
	{
		// why() is tested first, so a format where both why() and whx() are true gets 30000.
		if (format.why())
		{
			return 30000;
		}
		if (format.whx())
		{
			return -25000;
		}
		return 0;
	}
}
