/*
 * Writes one worksheet's settings as a standalone XML document through an XmlTextWriter. The
 * constructor takes the workbook context, the worksheet record and a settings source from the
 * given WorkbookContext3. WriteDocument then writes a root element and its namespace attributes,
 * followed by child elements in a fixed order: properties, options, raw theme XML, margins, page
 * setup, and up to three single-attribute elements. Element and attribute names come from
 * RecordTableEnumerator.b. Many attributes are written only when a value differs from a fixed
 * default, so default values leave no attribute in the output.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
internal partial class SheetPartWriter
{
	private WorkbookContext workbookContext;
	private WorksheetRecord worksheet;
	private WorkbookContext3 context;
	private CapabilitySource settings;
	/// <summary>
	/// Fills the fields that every writer method reads; settings is the rgp() result of the first
	/// entry of GetFormulas().aljj(0).
	/// </summary>
	internal SheetPartWriter(WorkbookContext3 context)
	{
		this.context = context;
		workbookContext = context.aglj;
		worksheet = context.agli;
		settings = worksheet.GetFormulas().aljj(0).rgp();
	}
	internal void WriteDocument(XmlTextWriter writer)
	{
		// Passing standalone: true puts standalone="yes" into the XML declaration.
		writer.WriteStartDocument(standalone: true);
		writer.WriteStartElement(RecordTableEnumerator.b("踛葀栬庄馀령", 10));
		// CodeMapper.amca decides which of two values, PrefixText or amcd, is written for the same
		// root attribute.
		if (CodeMapper.amca)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀栬庄馀령", 10), CodeMapper.PrefixText);
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀栬庄馀령", 10), CodeMapper.amcd);
		}
		// This overload takes prefix, local name, namespace and value; the namespace argument is
		// null here.
		writer.WriteAttributeString(RecordTableEnumerator.b("踛葀栬庄馀령", 10), RecordTableEnumerator.b("踛葀栬庄馀령", 10), null, RecordTableEnumerator.b("踛葀栬庄馀령", 10));
		// The child elements are written in this order, so reordering these calls changes their
		// sequence in the output.
		WritePropertiesElement(writer);
		WriteOptionsElement(writer);
		WriteRawData(writer);
		WriteMarginElement(writer);
		WriteSetupElement(writer);
		// Each of these three elements is written only when its source string is non-null; an
		// empty string still produces the element.
		if (context.aglv.agng != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("踛葀栬庄馀령", 10));
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀栬庄馀령", 10), null, context.aglv.agng);
			writer.WriteEndElement();
		}
		if (context.aglw.khy != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("踛葀", 10));
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀栬庄馀령", 10), null, context.aglw.khy);
			writer.WriteEndElement();
		}
		if (context.agma != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("踛葀栬庄馀령", 10));
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀栬庄馀령", 10), null, context.agma);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		writer.WriteEndDocument();
		// Flushing pushes any buffered output to the underlying stream once the document is
		// closed.
		writer.Flush();
	}
	private void WriteRawData(XmlTextWriter writer)
	{
		if (worksheet.Theme != null && worksheet.Theme.axff != null)
		{
			// WriteRaw inserts axff without escaping, so it must already be XML that is valid at
			// this position.
			writer.WriteRaw(worksheet.Theme.axff);
		}
	}
	private void WriteMarginElement(XmlTextWriter writer)
	{
		CapabilitySource source = settings;
		// This element is always written, with six margin values formatted by
		// CodeMapper.ToInvariantString and no default check.
		writer.WriteStartElement(RecordTableEnumerator.b("踛葀栬庄馀령", 6));
		writer.WriteAttributeString(RecordTableEnumerator.b("踛葀栬庄馀령", 6), CodeMapper.ToInvariantString(source.vlk()));
		writer.WriteAttributeString(RecordTableEnumerator.b("踛葀栬庄馀령", 6), CodeMapper.ToInvariantString(source.vln()));
		writer.WriteAttributeString(RecordTableEnumerator.b("踛葀栬庄馀령", 6), CodeMapper.ToInvariantString(source.vlf()));
		writer.WriteAttributeString(RecordTableEnumerator.b("踛葀栬庄馀령", 6), CodeMapper.ToInvariantString(source.vlq()));
		writer.WriteAttributeString(RecordTableEnumerator.b("踛葀栬庄馀령", 6), CodeMapper.ToInvariantString(source.vlg()));
		writer.WriteAttributeString(RecordTableEnumerator.b("踛葀栬庄馀령", 6), CodeMapper.ToInvariantString(source.vle()));
		writer.WriteEndElement();
	}
	private void WriteSetupElement(XmlTextWriter writer)
	{
		CapabilitySource source = settings;
		// Nothing at all is written for page setup when there is no settings source or vme() is
		// false.
		if (source == null || !source.vme())
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3));
		if (source.vkv())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3), RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3));
		}
		// Each of the following enum or number attributes is skipped when it equals its default:
		// ColorMode3 1, BorderStyle5 2, vls and vlt 1, CodeKind3 1 and vma 100.
		if (source.vlz() != (ColorMode3)1)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3), CodeMapper.ToKeyword(source.vlz()));
		}
		if (source.vla())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3), RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3));
		}
		if (source.vlh() != (BorderStyle5)2)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3), CodeMapper.ToCode(source.vlh()));
		}
		// When vmc() is false, the vlr value is written along with a second attribute that has
		// fixed text.
		if (!source.vmc())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3), CodeMapper.ToInvariantString(source.vlr()));
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3), RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3));
		}
		if (source.vls() != 1)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3), CodeMapper.ToInvariantString(source.vls()));
		}
		if (source.vlt() != 1)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3), CodeMapper.ToInvariantString(source.vlt()));
		}
		// The same vmg value is written into two attributes, and only when it is positive.
		if (source.vmg() > 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3), CodeMapper.ToInvariantString(source.vmg()));
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3), CodeMapper.ToInvariantString(source.vmg()));
		}
		// vly is written every time, formatted by CodeMapper.amch.
		writer.WriteAttributeString(RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3), CodeMapper.amch(source.vly()));
		if ((int)source.vlu() != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3), CodeMapper.amch(source.vlu()));
		}
		if (source.vko() != (CodeKind3)1)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3), CodeMapper.ToInvariantString((int)source.vko()));
		}
		if (source.vma() != 100)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3), CodeMapper.ToInvariantString(source.vma()));
		}
		writer.WriteEndElement();
		// Each text joins parts 0, 1 and 2 in order before trimming. For example, the parts "", "
		// " and "" trim to an empty string, so no element is written for that text.
		string text = source.vkv(0) + source.vkv(1) + source.vkv(2);
		string text2 = source.vkw(0) + source.vkw(1) + source.vkw(2);
		text = text.Trim();
		text2 = text2.Trim();
		// The wrapper element appears only if at least one text is non-empty, and each child
		// appears only for non-empty text. WriteString escapes the text.
		if (text.Length > 0 || text2.Length > 0)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3));
			if (text.Length > 0)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3));
				writer.WriteString(text);
				writer.WriteEndElement();
			}
			if (text2.Length > 0)
			{
				writer.WriteStartElement(RecordTableEnumerator.b("踛葀圾庺뗐逆殎浜橴낆", 3));
				writer.WriteString(text2);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
	private void WriteOptionsElement(XmlTextWriter writer)
	{
		// Two nested elements are opened here; the attributes below go on the inner one, and both
		// are closed at the end.
		writer.WriteStartElement(RecordTableEnumerator.b("踛葀嶜帒庀悢⼤", 6));
		writer.WriteStartElement(RecordTableEnumerator.b("踛葀嶜帒庀悢⼤", 6));
		if (!worksheet.IsShowingHeaders())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀嶜帒庀悢⼤", 6), RecordTableEnumerator.b("踛葀嶜帒庀悢⼤", 6));
		}
		if (!worksheet.IsShowingFormulas())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀嶜帒庀悢⼤", 6), RecordTableEnumerator.b("踛葀嶜帒庀悢⼤", 6));
		}
		// This attribute is also written when the item count equals workbookContext.aemy().ssb(),
		// even if gridline printing is off.
		if (worksheet.IsGridlinePrinted() || worksheet.GetItemCount() == workbookContext.aemy().ssb())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀嶜帒庀悢⼤", 6), RecordTableEnumerator.b("踛葀嶜帒庀悢⼤", 6));
		}
		// This attribute is written unconditionally, with fixed text.
		writer.WriteAttributeString(RecordTableEnumerator.b("踛葀嶜帒庀悢⼤", 6), RecordTableEnumerator.b("踛葀嶜帒庀悢⼤", 6));
		if (worksheet.IsLandscape())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀嶜帒庀悢⼤", 6), RecordTableEnumerator.b("踛葀嶜帒庀悢⼤", 6));
		}
		// The margin value is written only when it differs from 100.
		if (worksheet.GetMarginValue() != 100)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀嶜帒庀悢⼤", 6), CodeMapper.ToInvariantString(worksheet.GetMarginValue()));
		}
		if (worksheet.GetFormulas().aljj(0).reo())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀嶜帒庀悢⼤", 6), RecordTableEnumerator.b("踛葀嶜帒庀悢⼤", 6));
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
	private void WritePropertiesElement(XmlTextWriter writer)
	{
		string text2 = null;
		if (worksheet.Theme != null)
		{
			text2 = worksheet.Theme.axfe;
		}
		string text = worksheet.GetDisplayNameRaw();
		// The whole element is skipped only when there is no theme text and no display name, vkn()
		// is true and Palette.gxn() is true.
		if (text2 == null && settings.vkn() && text == null && worksheet.Palette.gxn())
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("踛葀", 0));
		if (text != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀", 0), text);
		}
		if (text2 != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀", 0), text2);
		}
		if (!settings.vkn())
		{
			writer.WriteStartElement(RecordTableEnumerator.b("踛葀", 0));
			writer.WriteAttributeString(RecordTableEnumerator.b("踛葀", 0), RecordTableEnumerator.b("踛葀", 0));
			writer.WriteEndElement();
		}
		// The palette is serialized by StylesXmlWriter.adzz only when gxn() is false.
		if (!worksheet.Palette.gxn())
		{
			StylesXmlWriter.adzz(writer, worksheet.Palette, RecordTableEnumerator.b("踛葀", 0));
		}
		writer.WriteEndElement();
	}
}
