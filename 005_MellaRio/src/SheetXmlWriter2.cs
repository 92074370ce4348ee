/*
 * Serializes the sheet model held by a ContentTypes object into one standalone XML document
 * through an XmlTextWriter. The constructor caches three context objects, and every writer method
 * reads them. WriteXml rebuilds the id table, opens the root element, writes optional raw leading
 * and trailing fragments around a value section and run properties, then closes the document,
 * flushes the writer and clears a flag on the context. The helper methods nest elements, so each
 * one is called while its parent element is still open.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;

internal partial class SheetXmlWriter2
{
	private WorkbookContext2 workbookContext;

	private WorkbookContext3 styleSheet;

	private ContentTypes optionSet;

	/// <summary>
	/// Null when the context has no source for ids; otherwise it maps each matched record index to
	/// a sequential id, and each child key (child index plus the record count) to an id counted on
	/// from the record count.
	/// </summary>
	private System.Collections.Hashtable idTable;

	/// <summary>
	/// The context objects are read once here, so later changes to these ContentTypes members are
	/// not seen by this writer.
	/// </summary>
	internal SheetXmlWriter2(ContentTypes contentTypes)
	{
		optionSet = contentTypes;
		workbookContext = contentTypes.ahpq;
		styleSheet = contentTypes.ahpw.abtr;
	}

	/// <summary>
	/// For each style in collection order, this scans every record and picks those whose aujl() is
	/// that style and whose auky() equals the style's akux(). Each match gets the next id, both in
	/// the table and on the record itself, so ids follow style order, not record order. A repeated
	/// key makes Hashtable.Add throw.
	/// </summary>
	private void BuildIdTable()
	{
		if (workbookContext.rpe().abcu() == null)
		{
			idTable = null;
			return;
		}
		idTable = new System.Collections.Hashtable();
		int nextId = 0;
		// Child ids start where record indices end, keeping them apart from the record ids.
		int nextChildId = workbookContext.rpz().Count;
		StyleCollection styles = workbookContext.rpy();
		for (int styleIndex = 0; styleIndex < styles.Count; styleIndex++)
		{
			CellData cellData = styles.ItemAt(styleIndex);
			for (int recordIndex = 0; recordIndex < workbookContext.rpz().Count; recordIndex++)
			{
				CellRecord3 record = workbookContext.rpz().aksv(recordIndex);
				if (record.aujl() != cellData)
				{
					continue;
				}
				if (record.auky() != cellData.akux())
				{
					continue;
				}
				idTable.Add(recordIndex, nextId);
				record.aujk(nextId);
				nextId++;
				if (record.auko() == null || record.auko().Count <= 0)
				{
					continue;
				}
				for (int childIndex = 0; childIndex < record.aukn().Count; childIndex++)
				{
					// Example: with 3 records, a child whose auhq() is 1 gets key 4, and the first
					// child id handed out is 3.
					idTable.Add(record.aukn().hcv(childIndex).auhq() + workbookContext.rpz().Count, nextChildId++);
				}
			}
		}
	}

	internal void WriteXml(XmlTextWriter writer)
	{
		int key = 5;
		// Ids are rebuilt on every call, so each write starts from the current records and
		// overwrites the ids stored on them.
		BuildIdTable();
		writer.WriteStartDocument(standalone: true);
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, (object)key), null);
		writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, (object)key), RecordTableEnumerator.b(string.Empty, (object)key), null, RecordTableEnumerator.b(string.Empty, (object)key));
		writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, (object)key), RecordTableEnumerator.b(string.Empty, (object)key), null, RecordTableEnumerator.b(string.Empty, (object)key));
		writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, (object)key), RecordTableEnumerator.b(string.Empty, (object)key), null, RecordTableEnumerator.b(string.Empty, (object)key));
		// The attribute value is picked by rqn(); only the value changes, not the attribute.
		WriteNamedAttribute(writer, RecordTableEnumerator.b(string.Empty, (object)key), workbookContext.rqn() ? RecordTableEnumerator.b(string.Empty, (object)key) : RecordTableEnumerator.b(string.Empty, (object)key));
		WriteLeadingRaw(writer);
		if (workbookContext.rpc() != null)
		{
			WriteTextValue(writer);
		}
		WriteValueElement(writer);
		WriteRunProperties(writer, workbookContext.rqd().rmd());
		if (workbookContext.rqd().rlc() != null)
		{
			WriteCellElement(writer, workbookContext.rqd().rlc(), false, 0, null);
		}
		WriteOptionalAttribute(writer);
		WriteTrailingRaw(writer);
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
		// The flag is cleared only after the flush; if any write throws first, it stays set.
		workbookContext.roz(value: false);
	}

	private void WriteLeadingRaw(XmlTextWriter writer)
	{
		int key = 14;
		// A stored pgf fragment replaces the generated elements entirely. WriteRaw does not
		// escape, so the fragment has to be well-formed XML on its own.
		if (workbookContext.rmr != null && workbookContext.rmr.pgf != null)
		{
			writer.WriteRaw(workbookContext.rmr.pgf);
			return;
		}
		// -1 means there is nothing to write. Otherwise two values are emitted, for example rou()
		// of 2 writes 102 in the first inner element and 2 in the second.
		if (workbookContext.rou() != -1)
		{
			writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, (object)key));
			writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, (object)key), RecordTableEnumerator.b(string.Empty, (object)key));
			writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, (object)key));
			writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, (object)key), RecordTableEnumerator.b(string.Empty, (object)key));
			writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, (object)key), RecordTableEnumerator.b(string.Empty, (object)key));
			WriteNamedAttribute(writer, RecordTableEnumerator.b(string.Empty, (object)key), CodeTranslator.anil(workbookContext.rou() + 100));
			writer.WriteEndElement();
			writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, (object)key));
			WriteNamedAttribute(writer, RecordTableEnumerator.b(string.Empty, (object)key), CodeTranslator.anil(workbookContext.rou()));
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}

	private void WriteTrailingRaw(XmlTextWriter writer)
	{
		// This mirrors WriteLeadingRaw, but nothing is generated when there is no pgg fragment.
		if (workbookContext.rmr != null && workbookContext.rmr.pgg != null)
		{
			writer.WriteRaw(workbookContext.rmr.pgg);
		}
	}

	private void WriteTextValue(XmlTextWriter writer)
	{
		int key = 10;
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, (object)key), null);
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, (object)key), null);
		// The text is a fixed prefix joined to rpc(). WriteString escapes it, unlike the raw
		// fragments.
		writer.WriteString(RecordTableEnumerator.b(string.Empty, (object)key) + workbookContext.rpc());
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteOptionalAttribute(XmlTextWriter writer)
	{
		int key = 6;
		// No element at all is written when ahpv is null; otherwise the attribute value is a
		// constant.
		if (optionSet.ahpv == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, (object)key), null);
		writer.WriteAttributeString(RecordTableEnumerator.b(string.Empty, (object)key), RecordTableEnumerator.b(string.Empty, (object)key));
		writer.WriteEndElement();
	}

	private void WriteValueElement(XmlTextWriter writer)
	{
		int key = 16;
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, (object)key), null);
		// The item is written with its header, so its picked value is emitted as well.
		if (workbookContext.rqb() != null)
		{
			WriteItem(writer, workbookContext.rqb(), true);
		}
		WriteSheetExtras(writer);
		WriteSheetContent(writer);
		WriteWorkbookInfo(writer);
		// Only the value differs between the two branches; the attribute name stays the same.
		if (workbookContext.rpl())
		{
			WriteNamedAttribute(writer, RecordTableEnumerator.b(string.Empty, (object)key), RecordTableEnumerator.b(string.Empty, (object)key));
		}
		else
		{
			WriteNamedAttribute(writer, RecordTableEnumerator.b(string.Empty, (object)key), RecordTableEnumerator.b(string.Empty, (object)key));
		}
		WriteNamedAttribute(writer, RecordTableEnumerator.b(string.Empty, (object)key), CodeTranslator.angw(workbookContext.rpk()));
		writer.WriteEndElement();
	}

	private void WriteSheetExtras(XmlTextWriter writer)
	{
		// The four elements are written only when some style has a qualifying shape kind.
		if (!HasItems())
		{
			return;
		}
		WriteFlags(writer);
		WriteLegacyElement(writer);
		WriteHeaderElement(writer);
		WriteFooterElement(writer);
	}

	private void WriteHeaderElement(XmlTextWriter writer)
	{
		int key = 10;
		FormulaInfo formulaInfo = workbookContext.rrg();
		// A null FormulaInfo writes nothing, not even an empty element; the same holds in the
		// footer and legacy writers.
		if (formulaInfo == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, (object)key), null);
		WriteRichTextBody(writer, formulaInfo.ose());
		writer.WriteEndElement();
	}

	private void WriteFooterElement(XmlTextWriter writer)
	{
		int key = 19;
		FormulaInfo formulaInfo = workbookContext.rre();
		if (formulaInfo == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, (object)key), null);
		WriteRichTextBody(writer, formulaInfo.ose());
		writer.WriteEndElement();
	}

	private void WriteLegacyElement(XmlTextWriter writer)
	{
		int key = 19;
		ColorLayer colorLayer = workbookContext.rqz();
		if (colorLayer == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, (object)key), null);
		WriteRichTextBody(writer, colorLayer.ose());
		writer.WriteEndElement();
	}

	private void WriteFlags(XmlTextWriter writer)
	{
		int key = 18;
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, (object)key), null);
		WriteNamedAttribute(writer, RecordTableEnumerator.b(string.Empty, (object)key), CodeTranslator.anil(workbookContext.rrm()));
		// The rro() value is written only when rrn() is false, so that attribute is absent
		// otherwise.
		if (!workbookContext.rrn())
		{
			WriteNamedAttribute(writer, RecordTableEnumerator.b(string.Empty, (object)key), CodeTranslator.angw(workbookContext.rro()));
		}
		WriteNamedAttribute(writer, RecordTableEnumerator.b(string.Empty, (object)key), CodeTranslator.anil(workbookContext.rrk()));
		WriteNamedAttribute(writer, RecordTableEnumerator.b(string.Empty, (object)key), CodeTranslator.anil(workbookContext.rrr()));
		if (workbookContext.rqr())
		{
			WriteNamedAttribute(writer, RecordTableEnumerator.b(string.Empty, (object)key), RecordTableEnumerator.b(string.Empty, (object)key));
		}
		else
		{
			WriteNamedAttribute(writer, RecordTableEnumerator.b(string.Empty, (object)key), RecordTableEnumerator.b(string.Empty, (object)key));
		}
		WriteNamedAttribute(writer, RecordTableEnumerator.b(string.Empty, (object)key), CodeTranslator.angw(workbookContext.rrp()));
		writer.WriteEndElement();
	}

	/// <summary>
	/// This returns true at the first auto-shape kind other than TextBox. An empty collection, or
	/// one holding only TextBox kinds, returns false.
	/// </summary>
	private bool HasItems()
	{
		StyleCollection styles = workbookContext.rpy();
		for (int index = 0; index < styles.Count; index++)
		{
			CellData cellData = styles.ItemAt(index);
			TokenKind5 kind = cellData.akux();
			if (ShapeCollection2.IsAutoShapeKind(kind) && kind != TokenKind5.TextBox)
			{
				return true;
			}
		}
		return false;
	}

	private void WriteItem(XmlTextWriter writer, CellInfo3 item, bool writeHeader)
	{
		int key = 9;
		// The header is written before the adyi() check, so it appears even for items that write
		// nothing else.
		if (writeHeader)
		{
			WriteCodedElement(writer, RecordTableEnumerator.b(string.Empty, (object)key), RecordTableEnumerator.b(string.Empty, (object)key), item.adyi() ? RecordTableEnumerator.b(string.Empty, (object)key) : RecordTableEnumerator.b(string.Empty, (object)key));
		}
		if (item.adyi())
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b(string.Empty, (object)key), null);
		if (item.adyd() != null)
		{
			WritePictureRecord(writer, item);
		}
		// The flag is set only when both rlh() and rlm() hold.
		bool flag = item.rlh() && item.rlm();
		string text = RecordTableEnumerator.b(string.Empty, (object)key);
		// The default text is replaced only when both rkn() and rkp() are true.
		if (item.rkn() && item.rkp())
		{
			text = RecordTableEnumerator.b(string.Empty, (object)key);
		}
		WritePositionedShape(writer, item, text, true, flag, item.rkh());
		// When adxs is false, no attribute is written here; when it is true, adyn() picks the
		// value.
		if (item.adxs)
		{
			if (item.adyn())
			{
				WriteNamedAttribute(writer, RecordTableEnumerator.b(string.Empty, (object)key), RecordTableEnumerator.b(string.Empty, (object)key));
			}
			else
			{
				WriteNamedAttribute(writer, RecordTableEnumerator.b(string.Empty, (object)key), RecordTableEnumerator.b(string.Empty, (object)key));
			}
		}
		WriteRunProperties(writer, item.rmd());
		// The cell element is written only when rlc() is non-null and either the item has no
		// picture or adym() is also set.
		if ((item.adyd() == null || item.adym() != null) && item.rlc() != null)
		{
			WriteCellElement(writer, item.__n2c624232cdd221771294dfbb(), false, item.adxy(), null);
		}
		writer.WriteEndElement();
	}
}
