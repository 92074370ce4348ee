/*
 * Turns one worksheet's package data into a single XML document written through an XmlTextWriter.
 * The constructor takes the package writer, its context and workbook object, the serializer and
 * the save options. WriteDocument then opens the root element and calls a fixed sequence of
 * section writers. After those it writes optional one-attribute elements and finally hands the
 * same writer, and this instance, to a SheetXmlWriter8 before closing the root and flushing.
 * WriteListDefinitions, WriteImageEntries, WriteCellNames, WriteFileEntries and WriteTextEntries
 * write nothing, not even a wrapper element, when their source is null or empty.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Drawing;
using MellaRio.Core.Spreadsheet.Related;
using MellaRio.Core.Spreadsheet;
using System.Xml;

internal partial class SheetXmlWriter5
{
	private WorkbookContext3 context;

	private Worksheet2 worksheet;

	private PackageWriter2 package;

	private SheetSerializer serializer;

	/// <summary>
	/// Pre-sized in the constructor from worksheet.loi().agqw(0) when that value is positive.
	/// </summary>
	private Hashtable indexTable;

	private bool optionFlag;

	private ArrayList pendingItems;

	private WrappedSaveOptions saveOptions;

	internal ChildWriter ExtensionWriter;

	private string pendingText = "";

	private int counter;

	internal SheetXmlWriter5(PackageWriter2 package, SheetSerializer serializer, WrappedSaveOptions options)
	{
		this.package = package;
		this.context = package.ahnd;
		this.worksheet = package.Workbook;
		this.serializer = serializer;
		// A value of zero or less falls back to the default constructor, since Hashtable(int)
		// rejects a negative capacity.
		this.indexTable = ((this.worksheet.loi().agqw(0) <= 0) ? new Hashtable() : new Hashtable(this.worksheet.loi().agqw(0)));
		this.saveOptions = options;
		// Read once at construction, so later changes to the options object are not seen through
		// this field.
		this.optionFlag = options.nca();
		this.pendingItems = new ArrayList();
	}

	/// <summary>
	/// Child elements appear in the output in exactly the order of these calls, so reordering the
	/// calls reorders the XML.
	/// </summary>
	internal void WriteDocument(XmlTextWriter writer)
	{
		// Passing true writes an XML declaration with standalone="yes".
		writer.WriteStartDocument(true);
		writer.WriteStartElement(RecordTableEnumerator.b("", 3));
		// Must stay first after WriteStartElement, because attributes can only be written before
		// any child content of the root.
		this.WriteRootAttributes(writer);
		this.WriteSheetInfo(writer);
		this.WriteCellReference(writer);
		this.WriteWorksheetExtras(writer);
		this.WriteSheetFormat(writer);
		this.WriteRows(writer);
		this.WriteSheetData2(writer);
		this.WriteSheetProperties(writer);
		this.WriteEntryCollection(writer);
		// The parts section is written only when lqa() reports at least one item.
		if (this.worksheet.lqa() > 0)
		{
			this.WriteParts(writer, this.worksheet.lod());
		}
		this.WriteRawExtension(writer);
		this.WriteListItems(writer);
		this.WriteTopLevelRows(writer);
		this.WriteRowGroups(writer);
		this.WriteSheetData(writer);
		this.WriteHyperlinks(writer);
		this.WriteSheet(writer);
		this.WriteListDefinitions(writer);
		this.WriteImageEntries(writer);
		// Each of these four blocks emits an element with a single attribute, and only when its
		// source value is non-null. The null namespace argument selects the overload that takes a
		// namespace URI.
		if (this.package.CustomXml.ahpa != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 3));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), null, this.package.CustomXml.ahpa);
			writer.WriteEndElement();
		}
		if (this.package.ExternalRelationships.kqu != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 3));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), null, this.package.ExternalRelationships.kqu);
			writer.WriteEndElement();
		}
		if (this.package.LocalRelationships.kqu != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 3));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), null, this.package.LocalRelationships.kqu);
			writer.WriteEndElement();
		}
		if (this.package.ImagePath != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 3));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 3), null, this.package.ImagePath);
			writer.WriteEndElement();
		}
		this.WriteFileEntries(writer);
		this.WriteTextEntries(writer);
		this.WriteTableItems(writer);
		this.WriteCellNames(writer);
		// Runs last inside the root and receives this instance, so the child writer can use this
		// writer's state.
		this.WriteWorksheetPart(writer, this);
		writer.WriteEndElement();
		writer.WriteEndDocument();
		// The writer is flushed but not closed, so the caller keeps ownership of it and of the
		// underlying stream.
		writer.Flush();
	}

	/// <summary>
	/// Works in two passes. The first pass only checks whether any list has a non-empty bbcg, so
	/// that no empty wrapper element is written. The second pass writes one child per such list.
	/// </summary>
	private void WriteListDefinitions(XmlTextWriter writer)
	{
		spr4521 lists = this.worksheet.lni;
		if (lists == null || lists.Count == 0)
		{
			return;
		}
		bool hasItems = false;
		for (int i = 0; i < lists.Count; i++)
		{
			ListData list = lists.ttm(i);
			if (list.bbcg != null && list.bbcg.Count != 0)
			{
				hasItems = true;
				break;
			}
		}
		if (!hasItems)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 0));
		for (int j = 0; j < lists.Count; j++)
		{
			ListData list = lists.ttm(j);
			if (list.bbcg == null || list.bbcg.Count == 0)
			{
				continue;
			}
			writer.WriteStartElement(RecordTableEnumerator.b("", 0));
			// The attribute value joins every segment of bbcg, from index 0 to Count.
			writer.WriteAttributeString(RecordTableEnumerator.b("", 0), CodeTranslator.JoinSegmentsReversed(list.bbcg, 0, list.bbcg.Count));
			// Each of the eight flags is tested on its own and adds its attribute only when the
			// flag is not set. For example, a list with only Flag4 set gets the other seven
			// attributes.
			if (!list.bbci(spr9922.Flag4))
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
			}
			if (!list.bbci(spr9922.Flag2))
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
			}
			if (!list.bbci(spr9922.Flag128))
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
			}
			if (!list.bbci(spr9922.Flag1))
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
			}
			if (!list.bbci(spr9922.Flag32))
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
			}
			if (!list.bbci(spr9922.Flag16))
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
			}
			if (!list.bbci(spr9922.Flag8))
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
			}
			if (!list.bbci(spr9922.Flag64))
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteRootAttributes(XmlTextWriter writer)
	{
		// The value of the first root attribute is chosen between angr and angs by
		// CodeTranslator.angp.
		if (CodeTranslator.angp)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 7), CodeTranslator.angr);
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 7), CodeTranslator.angs);
		}
		// Four-argument overload: prefix, local name, a null namespace and then the value.
		writer.WriteAttributeString(RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7), null, RecordTableEnumerator.b("", 7));
		if (this.worksheet.lnd == null || this.worksheet.lnd.aype.Count <= 0)
		{
			return;
		}
		// Copies each stored key and value pair onto the root element as an attribute, in list
		// order.
		foreach (StringPair pair in this.worksheet.lnd.aype)
		{
			writer.WriteAttributeString(pair.key, pair.phg);
		}
	}

	private void WriteWorksheetPart(XmlTextWriter writer, SheetXmlWriter5 sheetWriter)
	{
		SheetXmlWriter8 childWriter = new SheetXmlWriter8(this.package);
		childWriter.WriteWorksheet(writer, sheetWriter);
	}

	private void WriteRawExtension(XmlTextWriter writer)
	{
		if (this.worksheet.lnd != null && this.worksheet.lnd.aypc != null)
		{
			// WriteRaw emits the text unescaped and unchecked, so the stored string must already
			// be well-formed XML for the document to stay valid.
			writer.WriteRaw(this.worksheet.lnd.aypc);
		}
	}

	private void WriteImageEntries(XmlTextWriter writer)
	{
		int count = this.package.ImageEntries.Count;
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 4));
		for (int i = 0; i < count; i++)
		{
			// Each entry is cast to ImageInfo, so an entry of any other type throws
			// InvalidCastException.
			ImageInfo image = (ImageInfo)this.package.ImageEntries[i];
			writer.WriteStartElement(RecordTableEnumerator.b("", 4));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 4), image.name);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 4), null, image.mimeType);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteCellNames(XmlTextWriter writer)
	{
		if (this.package.CellNames.Count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 18));
		// Only the dictionary values are written, one element per value. The keys are not used.
		foreach (string name in this.package.CellNames.Values)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 18));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), null, name);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteFileEntries(XmlTextWriter writer)
	{
		ArrayList entries = this.package.FileEntries;
		int count = entries.Count;
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 4));
		for (int i = 0; i < count; i++)
		{
			// Entries must be DocumentProperties2 instances, or the cast throws.
			DocumentProperties2 entry = (DocumentProperties2)entries[i];
			this.WriteFileEntry(writer, entry);
		}
		writer.WriteEndElement();
	}

	private void WriteFileEntry(XmlTextWriter writer, DocumentProperties2 entry)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 16));
		if (entry.ahou.akbl() != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), entry.ahou.akbl());
		}
		// akax and akbp add a fixed attribute value, while the other attributes take their values
		// from the entry.
		if (entry.ahou.akax())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
		}
		// The attribute from akat is written only when akaw is true, and akbp is consulted only
		// inside that branch.
		if (entry.ahou.akaw())
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), entry.ahou.akat());
			if (entry.ahou.akbp())
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
			}
		}
		if (entry.ahov != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), entry.ahov);
		}
		if (entry.ahow != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), null, entry.ahow);
		}
		writer.WriteEndElement();
	}

	private void WriteTextEntries(XmlTextWriter writer)
	{
		if (this.worksheet.lnd == null || this.worksheet.lnd.ayph.Count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 16));
		ArrayList arrayList = this.worksheet.lnd.ayph;
		for (int i = 0; i < arrayList.Count; i++)
		{
			// Each holder yields one element with three attributes, in the fixed order TextOne,
			// aypy, TextTwo.
			TextHolder holder = (TextHolder)arrayList[i];
			writer.WriteStartElement(RecordTableEnumerator.b("", 16));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), holder.TextOne);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), null, holder.aypy);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 16), holder.TextTwo);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
}
