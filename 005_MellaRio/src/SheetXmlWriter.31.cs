/*
 * Writes the workbook's style data as one standalone XML document whose root is a styleSheet
 * element. WriteDocument must be called first: it builds a StyleTable from the workbook into a
 * field that WriteAnnotations and WriteCellStyle read. It then runs the section writers in a fixed
 * order, which fixes the order of the root's children. Data comes from collections reached through
 * workbook.aday(), from workbook.adaa and from the ExtendedData lists passed to the constructor.
 * The internal static helpers for colors and font data, and the internal WriteStyleElement, can
 * also be called from other code to write single fragments.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml;

internal partial class SheetXmlWriter
{
	private Workbook2 workbook;
	/// <summary>
	/// Assigned in WriteDocument and null before that, so the methods that read it only work once
	/// WriteDocument has started.
	/// </summary>
	private StyleTable styleTable;
	private ExtendedData extendedData;

	/// <summary>
	/// Only stores references; no style data is read until WriteDocument runs.
	/// </summary>
	internal SheetXmlWriter(Workbook2 workbook, ExtendedData extendedData)
	{
		this.workbook = workbook;
		this.extendedData = extendedData;
	}

	/// <summary>
	/// The call order below is the order of the root's child elements, so moving a call reorders
	/// the output. The method flushes the writer but does not close it, so the caller still owns
	/// the stream.
	/// </summary>
	internal void WriteDocument(XmlTextWriter writer)
	{
		// Reassigned on each call, so every document is built from a fresh StyleTable.
		styleTable = StyleTable.sus(workbook);
		writer.WriteStartDocument(true);
		writer.WriteStartElement("styleSheet");
		WriteNamespaces(writer);
		WriteNumberFormats(writer);
		WriteAnnotations(writer);
		WriteConditionalFormats(writer, extendedData);
		WriteBorderSets(writer, extendedData);
		WriteCellStyles(writer, extendedData);
		WriteCellFormats(writer, extendedData);
		WriteRelationItems(writer, extendedData);
		WriteStyleElements(writer);
		WriteTableStyles(writer);
		WriteColors(writer);
		WriteExtensionData(writer);
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}

	/// <summary>
	/// Writes attributes onto the root element that has just been opened. XmlTextWriter throws if
	/// an attribute is written after child content, so this call must stay before every section
	/// writer.
	/// </summary>
	private void WriteNamespaces(XmlTextWriter writer)
	{
		// The ValueConverter flag decides which of two attribute name/value pairs is written
		// first.
		if (ValueConverter.akph)
		{
			writer.WriteAttributeString("mc:", ValueConverter.akpj);
		}
		else
		{
			writer.WriteAttributeString("xmlns:", ValueConverter.akpk);
		}
		// Extra namespace attributes kept on workbook.adaa are replayed as name/value pairs.
		// Nothing is added when adaa is null or the lookup returns null.
		if (workbook.adaa != null)
		{
			ArrayList attributes = (ArrayList)workbook.adaa.glq.avtc(ElementId.Namespaces);
			if (attributes != null)
			{
				foreach (NameValuePair attribute in attributes)
				{
					writer.WriteAttributeString(attribute.nmk, attribute.nml);
				}
			}
		}
	}

	/// <summary>
	/// The stored text goes out through WriteRaw, so the writer neither escapes nor checks it. The
	/// string must already be well-formed XML at this spot, just before the root closes.
	/// </summary>
	private void WriteExtensionData(XmlTextWriter writer)
	{
		string rawXml = null;
		if (workbook.adaa != null)
		{
			rawXml = (string)workbook.adaa.glq.avtc(ElementId.ExtensionList);
		}
		if (rawXml != null)
		{
			writer.WriteRaw(rawXml);
		}
	}

	/// <summary>
	/// The container is written only when the collection exists. Its count is read once before the
	/// loop, and each index is passed to WriteTableStyle.
	/// </summary>
	private void WriteTableStyles(XmlTextWriter writer)
	{
		ItemCollection tableStyles = workbook.aday().rir();
		if (tableStyles != null)
		{
			int count = tableStyles.Count;
			writer.WriteStartElement("numFmts");
			writer.WriteAttributeString("count", ValueConverter.akrd(count));
			string defaultStyle = tableStyles.aqye();
			// Both optional attributes are written only when their value is non-null.
			if (defaultStyle != null)
			{
				writer.WriteAttributeString("", tableStyles.aqye());
			}
			if (tableStyles.aqyf() != null)
			{
				writer.WriteAttributeString("", tableStyles.aqyf());
			}
			for (int index = 0; index < count; index++)
			{
				StringCellSource tableStyle = tableStyles.aqye(index);
				WriteTableStyle(tableStyle, writer);
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes one entry and, when present, one child element for each item in its nested list.
	/// </summary>
	private void WriteTableStyle(StringCellSource tableStyle, XmlTextWriter writer)
	{
		writer.WriteStartElement("numFmt");
		writer.WriteAttributeString("numFmtId", tableStyle.ahsv());
		if (!tableStyle.ahsu())
		{
			writer.WriteAttributeString("formatAction", "");
		}
		if (!tableStyle.ahsx())
		{
			writer.WriteAttributeString("formatCode", "");
		}
		ItemCollection2 elements = tableStyle.ahsw();
		// A null or empty nested list leaves the entry with only its own attributes.
		if (elements != null && elements.Count != 0)
		{
			int count = elements.Count;
			writer.WriteAttributeString("", ValueConverter.akrd(count));
			for (int index = 0; index < count; index++)
			{
				ColumnInfo element = elements.auep(index);
				FunctionKind kind = element.yad();
				// When ahsu() is true or ahsx() is false, PivotRowHeader is written as RowHeader
				// and PivotColumnHeader as ColumnHeader. Every other kind is written unchanged.
				if (tableStyle.ahsu() || !tableStyle.ahsx())
				{
					if (kind == FunctionKind.PivotRowHeader)
					{
						kind = FunctionKind.RowHeader;
					}
					else if (kind == FunctionKind.PivotColumnHeader)
					{
						kind = FunctionKind.ColumnHeader;
					}
				}
				writer.WriteStartElement("");
				writer.WriteAttributeString("customOrder", ValueConverter.akpo(kind));
				// A yac() of 1 and a yaa of -1 are left out. For example, an item with yac()=1 and
				// yaa=-1 produces a child that has only its customOrder attribute.
				if (element.yac() != 1)
				{
					writer.WriteAttributeString("", ValueConverter.akrd(element.yac()));
				}
				if (element.yaa != -1)
				{
					writer.WriteAttributeString("", ValueConverter.akrd(element.yaa));
				}
				writer.WriteEndElement();
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes a single fills/fill wrapper that holds 64 bgColor children, one for each palette
	/// index from 0 through 63.
	/// </summary>
	private void WriteColors(XmlTextWriter writer)
	{
		writer.WriteStartElement("fills");
		writer.WriteStartElement("fill");
		WriteIndexedColors(writer, 0, 64);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// The end index is exclusive. Each color is read from the workbook palette by its index.
	/// </summary>
	private void WriteIndexedColors(XmlTextWriter writer, int start, int end)
	{
		for (int index = start; index < end; index++)
		{
			Color color = workbook.aday().rga().phc(index);
			int argb = color.ToArgb();
			// The first two characters of the formatted ARGB value are dropped, and the rest is
			// prefixed with rgb.
			string value = "rgb" + SpreadsheetValueFormatter.FormatIntegerPattern8(argb).Substring(2);
			writer.WriteStartElement("bgColor");
			writer.WriteAttributeString("rgb", value);
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes nothing when the list is empty. Otherwise each NamedItem becomes a border element
	/// with xfId and name attributes. An entry of any other type makes the foreach cast throw.
	/// </summary>
	private void WriteNumberFormats(XmlTextWriter writer)
	{
		ArrayList formats = workbook.aday().rho();
		int count = formats.Count;
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement("borders");
		writer.WriteAttributeString("count", ValueConverter.akrd(count));
		foreach (NamedItem format in formats)
		{
			writer.WriteStartElement("border");
			writer.WriteAttributeString("xfId", ValueConverter.akrd(format.aymx()));
			writer.WriteAttributeString("name", format.aymy());
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes children into whatever element the caller has open and never opens or closes a
	/// wrapper of its own. The color and sz children are written every time; each other child
	/// depends on its own test.
	/// </summary>
	internal static void WriteAnnotationValue(Annotation annotation, XmlTextWriter writer, string elementName)
	{
		if (annotation.viz())
		{
			writer.WriteElementString("", null);
		}
		if (annotation.vix())
		{
			writer.WriteElementString("", null);
		}
		if (annotation.vjj() != 0)
		{
			writer.WriteStartElement("family");
			writer.WriteAttributeString("val", ValueConverter.akpp(annotation.vjj()));
			writer.WriteEndElement();
		}
		if (annotation.vjd())
		{
			writer.WriteElementString("", null);
		}
		// If both vjh() and vja() are true, the value is "theme", because that assignment comes
		// second.
		if (annotation.vjh() || annotation.vja())
		{
			string alignment = null;
			if (annotation.vjh())
			{
				alignment = "indexed";
			}
			if (annotation.vja())
			{
				alignment = "theme";
			}
			writer.WriteStartElement("name");
			writer.WriteAttributeString("val", alignment);
			writer.WriteEndElement();
		}
		writer.WriteStartElement("color");
		writer.WriteAttributeString("rgb", ValueConverter.akpo(annotation.vjm()));
		writer.WriteEndElement();
		// The charset color element is written only when fpy() reports the color as set.
		if (!annotation.vie.fpy())
		{
			WriteColorElement(writer, annotation.vie, "charset");
		}
		// The element name comes from the caller; WriteAnnotations passes "xf".
		if (annotation.viy() != null)
		{
			writer.WriteStartElement(elementName);
			writer.WriteAttributeString("val", ValueConverter.akpq(annotation.viy()));
			writer.WriteEndElement();
		}
		writer.WriteStartElement("sz");
		writer.WriteAttributeString("val", ValueConverter.akpo(annotation.vjk()));
		writer.WriteEndElement();
		if (annotation.viq() != null)
		{
			writer.WriteStartElement("condense");
			writer.WriteAttributeString("val", annotation.viq());
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Each RelationItem in data.wkw becomes an xf element with order and identity attributes. The
	/// count attribute is the list's size.
	/// </summary>
	private void WriteRelationItems(XmlTextWriter writer, ExtendedData data)
	{
		ArrayList items = data.wkw;
		writer.WriteStartElement("fonts");
		writer.WriteAttributeString("count", ValueConverter.akrd(items.Count));
		foreach (RelationItem item in items)
		{
			writer.WriteStartElement("xf");
			writer.WriteAttributeString("order", item.iyk);
			writer.WriteAttributeString("identity", ValueConverter.akrd(item.iyl));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Reads styleTable.suq, so it relies on the StyleTable built at the start of WriteDocument.
	/// Each Annotation is wrapped in its own xf element.
	/// </summary>
	private void WriteAnnotations(XmlTextWriter writer)
	{
		ArrayList annotations = styleTable.suq;
		writer.WriteStartElement("cellStyleXfs");
		writer.WriteAttributeString("count", ValueConverter.akrd(annotations.Count));
		foreach (Annotation annotation in annotations)
		{
			writer.WriteStartElement("xf");
			WriteAnnotationValue(annotation, writer, "xf");
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Each entry in data.wks is passed to the writer-first overload of WriteConditionalFormat. The
	/// count attribute matches the list size.
	/// </summary>
	private void WriteConditionalFormats(XmlTextWriter writer, ExtendedData data)
	{
		ArrayList formats = data.wks;
		writer.WriteStartElement("cellStyles");
		writer.WriteAttributeString("count", ValueConverter.akrd(formats.Count));
		foreach (ConditionalFormat format in formats)
		{
			WriteConditionalFormat(writer, format);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// When wle is set, the border-style form is written, and it nests its own cellStyle element
	/// inside this one. Otherwise the fill data in wld is written.
	/// </summary>
	private void WriteConditionalFormat(XmlTextWriter writer, ConditionalFormat format)
	{
		writer.WriteStartElement("cellStyle");
		if (format.wle != null)
		{
			WriteBorderStyle(writer, format);
		}
		else
		{
			writer.WriteStartElement("");
			string pattern = format.wld.aclt;
			if (pattern != "")
			{
				if (pattern == "")
				{
					writer.WriteAttributeString("name", "");
					WriteColorElement(writer, format.wld.aclu, "name");
					writer.WriteStartElement("name");
					writer.WriteAttributeString("val", "name");
					writer.WriteEndElement();
				}
				else
				{
					// The pattern is written as the name attribute. Each of the two colors is
					// added only when fpy() is false.
					writer.WriteAttributeString("name", format.wld.aclt);
					if (!format.wld.aclu.fpy())
					{
						WriteColorElement(writer, format.wld.aclu, "name");
					}
					if (!format.wld.aclv.fpy())
					{
						WriteColorElement(writer, format.wld.aclv, "builtinId");
					}
				}
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Numeric attributes equal to zero and string attributes that are null are left out.
	/// </summary>
	private void WriteBorderStyle(XmlTextWriter writer, ConditionalFormat format)
	{
		BorderStyle4 style = format.wle;
		writer.WriteStartElement("cellStyle");
		if (style.amxp != 0)
		{
			writer.WriteAttributeString("scheme", ValueConverter.akrd(style.amxp));
		}
		if (style.amxo != null)
		{
			writer.WriteAttributeString("numFmtId", style.amxo);
		}
		if (style.amxk != 0d)
		{
			writer.WriteAttributeString("sz", ValueConverter.akpo(style.amxk));
		}
		if (style.amxl != 0d)
		{
			writer.WriteAttributeString("color", ValueConverter.akpo(style.amxl));
		}
		if (style.amxm != 0d)
		{
			writer.WriteAttributeString("i", ValueConverter.akpo(style.amxm));
		}
		if (style.amxn != 0d)
		{
			writer.WriteAttributeString("b", ValueConverter.akpo(style.amxn));
		}
		// amxq and amxr are used as parallel arrays, so amxr must be at least as long as amxq or
		// the loop throws. For example, an amxq of length 2 gives two u elements, each with a val
		// attribute and a cpr color child.
		if (style.amxq != null)
		{
			int count = style.amxq.Length;
			for (int index = 0; index < count; index++)
			{
				writer.WriteStartElement("u");
				writer.WriteAttributeString("val", ValueConverter.akpo(style.amxq[index]));
				WriteColorElement(writer, style.amxr[index], "cpr");
				writer.WriteEndElement();
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Each BorderSet2 gets one element: two optional flag attributes, then its sides in the order
	/// left, right, top, bottom, diagonal. Sides that are null are skipped inside WriteBorderLine.
	/// </summary>
	private void WriteBorderSets(XmlTextWriter writer, ExtendedData data)
	{
		ArrayList borderSets = data.wkt;
		writer.WriteStartElement("");
		writer.WriteAttributeString("", ValueConverter.akrd(borderSets.Count));
		foreach (BorderSet2 borderSet in borderSets)
		{
			writer.WriteStartElement("");
			if (borderSet.Inside)
			{
				writer.WriteAttributeString("", "");
			}
			if (borderSet.Outline)
			{
				writer.WriteAttributeString("", "");
			}
			WriteBorderLine(writer, borderSet.LeftBorder, "");
			WriteBorderLine(writer, borderSet.RightBorder, "");
			WriteBorderLine(writer, borderSet.TopBorder, "");
			WriteBorderLine(writer, borderSet.BottomBorder, "");
			WriteBorderLine(writer, borderSet.DiagonalBorder, "");
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes data.wku through WriteCellStyle; WriteCellFormats does the same for data.wkv, so both
	/// sections have the same shape.
	/// </summary>
	private void WriteCellStyles(XmlTextWriter writer, ExtendedData data)
	{
		ArrayList styles = data.wku;
		writer.WriteStartElement("");
		writer.WriteAttributeString("", ValueConverter.akrd(styles.Count));
		foreach (CellStyle3 style in styles)
		{
			WriteCellStyle(writer, style);
		}
		writer.WriteEndElement();
	}

	private void WriteCellFormats(XmlTextWriter writer, ExtendedData data)
	{
		ArrayList formats = data.wkv;
		writer.WriteStartElement("");
		writer.WriteAttributeString("", ValueConverter.akrd(formats.Count));
		foreach (CellStyle3 format in formats)
		{
			WriteCellStyle(writer, format);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Calls the full overload with writeEmpty false, so a color that is not set produces no
	/// element.
	/// </summary>
	internal static void WriteColorElement(XmlTextWriter writer, BorderLineFormat color, string elementName)
	{
		WriteColorElement(writer, color, elementName, false);
	}

	/// <summary>
	/// A color that fpy() reports as unset is skipped, unless its kind is Indexed; in that case it
	/// is still written. With writeEmpty true, a placeholder element is written in its place.
	/// </summary>
	private static void WriteColorElement(XmlTextWriter writer, BorderLineFormat color, string elementName, bool writeEmpty)
	{
		if (color.fpy() && color.fpz() != BorderLineProperty.Indexed)
		{
			if (writeEmpty)
			{
				writer.WriteStartElement(elementName);
				writer.WriteAttributeString("", "");
				writer.WriteEndElement();
			}
			return;
		}
		string attributeName = null;
		string attributeValue = null;
		switch (color.fpz())
		{
			// Indexed, SystemIndexed and Theme colors write fqb() as an integer. An Rgb color
			// first turns fqb() into a Color with FromArgb and then formats it.
			case BorderLineProperty.Indexed:
			case BorderLineProperty.SystemIndexed:
				attributeName = "";
				attributeValue = ValueConverter.akrd(color.fqb());
				break;
			case BorderLineProperty.Rgb:
				attributeName = "";
				attributeValue = "" + ValueConverter.akpo(Color.FromArgb(color.fqb()));
				break;
			case BorderLineProperty.Theme:
				attributeName = "";
				attributeValue = ValueConverter.akrd(color.fqb());
				break;
		}
		writer.WriteStartElement(elementName);
		writer.WriteAttributeString(attributeName, attributeValue);
		// The fqc() attribute is added only when it is nonzero.
		if (color.fqc() != 0d)
		{
			writer.WriteAttributeString("", ValueConverter.akpo(color.fqc()));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// A null line produces nothing. Its style string is written only when it is non-empty, and its
	/// color child only when the color is set.
	/// </summary>
	private void WriteBorderLine(XmlTextWriter writer, BorderLine line, string elementName)
	{
		if (line == null)
		{
			return;
		}
		writer.WriteStartElement(elementName);
		if (line.amxt != null && line.amxt != "")
		{
			writer.WriteAttributeString("", line.amxt);
		}
		if (!line.amxu.fpy())
		{
			WriteColorElement(writer, line.amxu, "");
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// A gkl of -1 is written as a placeholder instead of the number.
	/// </summary>
	private void WriteCellStyle(XmlTextWriter writer, CellStyle3 style)
	{
		writer.WriteStartElement("");
		string fontId = ValueConverter.akrd(style.gkl);
		if (style.gkl == -1)
		{
			fontId = "";
		}
		writer.WriteAttributeString("", fontId);
		// The fill id is looked up in styleTable.sur using gkm as the key. When the key is
		// missing, the attribute is left out.
		if (styleTable.sur.ContainsKey(style.gkm))
		{
			int fillId = (int)styleTable.sur[style.gkm];
			writer.WriteAttributeString("", ValueConverter.akrd(fillId));
		}
		if (style.gkn != -1)
		{
			writer.WriteAttributeString("", ValueConverter.akrd(style.gkn));
		}
		if (style.gko != -1)
		{
			writer.WriteAttributeString("", ValueConverter.akrd(style.gko));
		}
		// gki sets the polarity. When it is true, gkp is written along with an attribute for each
		// of the six flags that is set. When it is false, an attribute is written for each of
		// those six flags that is clear.
		if (style.gki)
		{
			writer.WriteAttributeString("", ValueConverter.akrd(style.gkp));
			PropertyBag2 flags = style.gky;
			if (flags.amja())
			{
				writer.WriteAttributeString("", "");
			}
			if (flags.amjb())
			{
				writer.WriteAttributeString("", "");
			}
			if (flags.amiw())
			{
				writer.WriteAttributeString("", "");
			}
			if (flags.amje())
			{
				writer.WriteAttributeString("", "");
			}
			if (flags.amjc())
			{
				writer.WriteAttributeString("", "");
			}
			if (flags.amjf())
			{
				writer.WriteAttributeString("", "");
			}
		}
		else
		{
			PropertyBag2 flags = style.gky;
			if (!flags.amja())
			{
				writer.WriteAttributeString("", "");
			}
			if (!flags.amjb())
			{
				writer.WriteAttributeString("", "");
			}
			if (!flags.amiw())
			{
				writer.WriteAttributeString("", "");
			}
			if (!flags.amje())
			{
				writer.WriteAttributeString("", "");
			}
			if (!flags.amjc())
			{
				writer.WriteAttributeString("", "");
			}
			if (!flags.amjf())
			{
				writer.WriteAttributeString("", "");
			}
		}
		if (style.gky.amjx())
		{
			writer.WriteAttributeString("", "");
		}
		// gkw and gkx control the alignment (gkj) and protection (gkk) blocks. Both are written
		// with writeDefaults false, so only values that differ from their defaults appear.
		if (style.gkw)
		{
			WriteFormatSettings(writer, style.gkj, false);
		}
		if (style.gkx)
		{
			WriteFormatSettings(writer, style.gkk, false);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Each attribute is written only when amik() marks its role as set in the property bag. The
	/// two alignment strings must also be non-null.
	/// </summary>
	private void WriteAlignment(XmlTextWriter writer, AlignmentInfo alignment, PropertyBag2 properties)
	{
		writer.WriteStartElement("");
		if (alignment.amxx != null && properties.amik(ColorRole.HorizontalAlignment))
		{
			writer.WriteAttributeString("", alignment.amxx);
		}
		if (alignment.amxy != null && properties.amik(ColorRole.VerticalAlignment))
		{
			writer.WriteAttributeString("", alignment.amxy);
		}
		if (properties.amik(ColorRole.TextRotation))
		{
			writer.WriteAttributeString("", ValueConverter.akrd(alignment.amxz));
		}
		if (properties.amik(ColorRole.WrapText))
		{
			writer.WriteAttributeString("", "");
		}
		if (properties.amik(ColorRole.Indent))
		{
			writer.WriteAttributeString("", ValueConverter.akrd(alignment.amyb));
		}
		if (properties.amik(ColorRole.ShrinkToFit))
		{
			writer.WriteAttributeString("", "");
		}
		if (properties.amik(ColorRole.ReadingOrder))
		{
			writer.WriteAttributeString("", ValueConverter.akpp(alignment.amyd));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// With writeDefaults true, every attribute is written except null strings. With it false,
	/// empty strings, values of zero or less, false flags and an amyd of zero are left out. For
	/// example, amxz=0 with amyb=3 omits range and writes type="3".
	/// </summary>
	private void WriteFormatSettings(XmlTextWriter writer, AlignmentInfo alignment, bool writeDefaults)
	{
		writer.WriteStartElement("bottom");
		if (alignment.amxx != null && (writeDefaults || alignment.amxx != ""))
		{
			writer.WriteAttributeString("land", alignment.amxx);
		}
		if (alignment.amxy != null && (writeDefaults || alignment.amxy != ""))
		{
			writer.WriteAttributeString("style", alignment.amxy);
		}
		if (writeDefaults || alignment.amxz > 0)
		{
			writer.WriteAttributeString("range", ValueConverter.akrd(alignment.amxz));
		}
		if (writeDefaults || alignment.amya)
		{
			writer.WriteAttributeString("", "");
		}
		if (writeDefaults || alignment.amyb > 0)
		{
			writer.WriteAttributeString("type", ValueConverter.akrd(alignment.amyb));
		}
		if (writeDefaults || alignment.amyc)
		{
			writer.WriteAttributeString("value", "1");
		}
		if (writeDefaults || alignment.amyd != 0)
		{
			writer.WriteAttributeString("shade", ValueConverter.akpp(alignment.amyd));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// A null protection writes nothing. Unlike zkb, zka produces an attribute when it is false.
	/// </summary>
	private void WriteFormatSettings(XmlTextWriter writer, ProtectionInfo protection, bool writeDefaults)
	{
		if (protection == null)
		{
			return;
		}
		writer.WriteStartElement("band");
		if (writeDefaults || protection.zkb)
		{
			writer.WriteAttributeString("action", "");
		}
		if (writeDefaults || !protection.zka)
		{
			writer.WriteAttributeString("val", "");
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes nothing when the list is empty. Otherwise each property bag is written through
	/// WriteStyleElement with no prefix.
	/// </summary>
	private void WriteStyleElements(XmlTextWriter writer)
	{
		SectionList elements = workbook.aday().rhp();
		int count = elements.Count;
		if (count != 0)
		{
			writer.WriteStartElement("cellXfs");
			writer.WriteAttributeString("count", ValueConverter.akrd(count));
			for (int index = 0; index < elements.Count; index++)
			{
				PropertyBag2 properties = elements.adrr(index);
				WriteStyleElement(writer, properties, null);
			}
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Only font roles that amik() marks as set are written. For bold, italic and strike, a value
	/// that is on gives an empty element, and a value that is off gives the element with a val
	/// attribute.
	/// </summary>
	internal static void WriteAnnotationProperty(PropertyBag2 properties, Annotation annotation, XmlTextWriter writer, string elementName)
	{
		if (properties.amik(ColorRole.FontBold))
		{
			if (annotation.viz())
			{
				writer.WriteElementString("bold", null);
			}
			else
			{
				WriteValueElement(writer, "bold", "");
			}
		}
		if (properties.amik(ColorRole.FontItalic))
		{
			if (annotation.vix())
			{
				writer.WriteElementString("italic", null);
			}
			else
			{
				WriteValueElement(writer, "italic", "");
			}
		}
		if (properties.amik(ColorRole.FontUnderline))
		{
			WriteValueElement(writer, "name", ValueConverter.akpp(annotation.vjj()));
		}
		if (properties.amik(ColorRole.FontStrikeout))
		{
			if (annotation.vjd())
			{
				writer.WriteElementString("strike", null);
			}
			else
			{
				WriteValueElement(writer, "strike", "");
			}
		}
		// Writing the vertical alignment needs both the FontScript role and one of the two flags.
		// If both flags are set, the later assignment wins.
		if (properties.amik(ColorRole.FontScript) && (annotation.vjh() || annotation.vja()))
		{
			string alignment = null;
			if (annotation.vjh())
			{
				alignment = "";
			}
			if (annotation.vja())
			{
				alignment = "";
			}
			writer.WriteStartElement("vertalign");
			writer.WriteAttributeString("", alignment);
			writer.WriteEndElement();
		}
		if (properties.amik(ColorRole.FontCharset))
		{
			WriteValueElement(writer, "variant", ValueConverter.akrd(annotation.vjn()));
		}
		if (properties.amik(ColorRole.FontName) && annotation.viy() != null)
		{
			WriteValueElement(writer, elementName, ValueConverter.akpq(annotation.viy()));
		}
		if (properties.amik(ColorRole.FontSize))
		{
			WriteValueElement(writer, "sz", ValueConverter.akpo(annotation.vjk()));
		}
		if (properties.amik(ColorRole.FontColor))
		{
			// Passes writeEmpty true, so whenever FontColor is set an element is always written,
			// even for an unset color.
			WriteColorElement(writer, annotation.vie, "", true);
		}
	}

	private static void WriteValueElement(XmlTextWriter writer, string elementName, string value)
	{
		writer.WriteStartElement(elementName);
		writer.WriteAttributeString("val", value);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Wraps the fill in a dxf element. Unlike the other overload, each fill part here depends on
	/// its role in the property bag, not on whether the color is set.
	/// </summary>
	private void WriteConditionalFormat(PropertyBag2 properties, XmlTextWriter writer, ConditionalFormat format)
	{
		writer.WriteStartElement("dxf");
		if (format.wle != null)
		{
			WriteBorderStyle(writer, format);
		}
		else
		{
			writer.WriteStartElement("");
			if (properties.amik(ColorRole.FillPattern))
			{
				writer.WriteAttributeString("", format.wld.aclt);
			}
			if (properties.amik(ColorRole.FillBackground))
			{
				WriteColorElement(writer, format.wld.aclu, "numFmt");
			}
			if (properties.amik(ColorRole.FillForeground))
			{
				WriteColorElement(writer, format.wld.aclv, "font");
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// When a prefix is given, it is put in front of the wrapper element's name. Sections come in a
	/// fixed order: font, number format, fill, alignment, borders, protection.
	/// </summary>
	internal void WriteStyleElement(XmlTextWriter writer, PropertyBag2 properties, string prefix)
	{
		if (prefix != null)
		{
			writer.WriteStartElement(prefix + "");
		}
		else
		{
			writer.WriteStartElement("");
		}
		if (properties.amjj() != null && properties.amik(ColorRole.Font))
		{
			writer.WriteStartElement("");
			WriteAnnotationProperty(properties, properties.amjk(), writer, "");
			writer.WriteEndElement();
		}
		if (properties.amik(ColorRole.NumberFormat))
		{
			int formatId = properties.amjg();
			// A format id of -1 or 0 produces no element at all.
			if (formatId != -1 && formatId != 0)
			{
				writer.WriteStartElement("");
				writer.WriteAttributeString("", ValueConverter.akrd(formatId));
				string formatCode = properties.amjs();
				// When no code is stored, ids of 59 and above get a placeholder, and lower ids are
				// looked up through ValueConverter.akrc. For example, id 14 with no stored code
				// writes akrc(14).
				if (formatCode == null || formatCode.Length == 0)
				{
					if (formatId >= 59)
					{
						formatCode = "";
					}
					else
					{
						formatCode = ValueConverter.akrc(formatId);
					}
				}
				writer.WriteAttributeString("", formatCode);
				writer.WriteEndElement();
			}
		}
		// The fill block is written when any fill role is set or amjd() is true.
		if (properties.amik(ColorRole.FillPattern) || properties.amik(ColorRole.FillBackground) || properties.amik(ColorRole.FillForeground) || properties.amjd())
		{
			ConditionalFormat fill = ConditionalFormat.wlf(properties);
			WriteConditionalFormat(properties, writer, fill);
		}
		if (properties.amik(ColorRole.Alignment))
		{
			AlignmentInfo alignment = AlignmentInfo.amyg(properties);
			if (alignment != null)
			{
				WriteAlignment(writer, alignment, properties);
			}
		}
		// The border block depends on amih() being non-null. The four sides and the diagonal also
		// need the Border role, but the vertical and horizontal lines are written whether or not
		// Border is set.
		if (properties.amih() != null)
		{
			BorderSet2 borders = BorderSet2.ReadBorders(properties);
			writer.WriteStartElement("");
			if (properties.amik(ColorRole.Border))
			{
				// Each diagonal attribute is written when BorderDiagonal is set and the role for
				// its own direction is clear.
				if (properties.amik(ColorRole.BorderDiagonal) && !properties.amik(ColorRole.DiagonalUp))
				{
					writer.WriteAttributeString("", "");
				}
				if (properties.amik(ColorRole.BorderDiagonal) && !properties.amik(ColorRole.DiagonalDown))
				{
					writer.WriteAttributeString("", "");
				}
				if (properties.amik(ColorRole.BorderLeft))
				{
					WriteBorderLine(writer, borders.LeftBorder, "");
				}
				if (properties.amik(ColorRole.BorderRight))
				{
					WriteBorderLine(writer, borders.RightBorder, "");
				}
				if (properties.amik(ColorRole.BorderTop))
				{
					WriteBorderLine(writer, borders.TopBorder, "");
				}
				if (properties.amik(ColorRole.BorderBottom))
				{
					WriteBorderLine(writer, borders.BottomBorder, "");
				}
				if (properties.amik(ColorRole.BorderDiagonal) || properties.amik(ColorRole.DiagonalDown) || properties.amik(ColorRole.DiagonalUp))
				{
					WriteBorderLine(writer, borders.DiagonalBorder, "");
				}
			}
			if (borders.VerticalBorder != null)
			{
				WriteBorderLine(writer, borders.VerticalBorder, "");
			}
			if (borders.HorizontalBorder != null)
			{
				WriteBorderLine(writer, borders.HorizontalBorder, "");
			}
			writer.WriteEndElement();
		}
		// Protection is written with writeDefaults true, so both of its attributes always appear.
		if (properties.amik(ColorRole.Protection))
		{
			ProtectionInfo protection = ProtectionInfo.zkc(properties);
			WriteFormatSettings(writer, protection, true);
		}
		writer.WriteEndElement();
	}
}
