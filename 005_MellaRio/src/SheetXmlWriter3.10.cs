/*
 * Serializes one worksheet to an XML document through an XmlTextWriter. The constructor captures
 * the host, sheet, shared string table and options from the workbook context, and WriteDocument
 * then opens the root element, writes its attributes and a fixed sequence of child sections, and
 * closes and flushes the document. Most sections shown here read from Sheet or Context and return
 * without writing anything, not even a wrapper element, when their source is null or empty.
 * Element and attribute names come from RecordTableEnumerator.GetText lookups, and the call order
 * in WriteDocument fixes the order of child elements in the output.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter3
{
	private EvaluationContext Host;
	private WorkbookContext Sheet;
	private WorkbookContext4 Context;
	private SharedStringTable SharedStrings;
	private Hashtable ColumnNameCache;
	private bool UseInlineValues;
	private ArrayList SharedFormulaList;
	private string textValue = "";
	private SheetOptions options;

	internal RecordWriter5 Recorder;

	private int depth;

	internal SheetXmlWriter3(WorkbookContext4 context, SharedStringTable sharedStrings, SheetOptions sheetOptions)
	{
		Context = context;
		Host = context.Host;
		Sheet = context.Sheet;
		SharedStrings = sharedStrings;
		// The capacity is pre-sized to the count the cell table reports for index 0 when it is
		// positive; otherwise the default constructor is used, because Hashtable(int) throws
		// ArgumentOutOfRangeException for a negative capacity.
		ColumnNameCache = ((Sheet.GetCellTable().GetCount((short)0) <= 0) ? new Hashtable() : new Hashtable(Sheet.GetCellTable().GetCount((short)0)));
		options = sheetOptions;
		// The option is read once into a bool, so later changes to the options object do not
		// affect this writer.
		UseInlineValues = sheetOptions.IsEnabled();
		SharedFormulaList = new ArrayList();
	}

	internal void WriteDocument(System.Xml.XmlTextWriter writer)
	{
		writer.WriteStartDocument(standalone: true);
		// The root element opened here stays open until the final WriteEndElement.
		writer.WriteStartElement(RecordTableEnumerator.GetText("", 4));
		// Root attributes must be written first, because the writer cannot add attributes to an
		// element once child content has started.
		WriteExtraAttributes(writer);
		WriteSheetHeader(writer);
		WriteRowAttributes(writer);
		WriteColumnElements(writer);
		WriteSheetFormatProperties(writer);
		WriteRows(writer);
		WriteCell(writer);
		WriteFlagAttributes(writer);
		WriteItemElements(writer);
		// The entry element is written only when the sheet has at least one entry.
		if (Sheet.GetEntryCount() > 0)
		{
			WriteEntry(writer, Sheet.GetEntry());
		}
		WriteRawContent(writer);
		WriteItemList(writer);
		WriteColumnGroups(writer);
		WriteSheetData(writer);
		WriteRecords(writer);
		WriteStyles(writer);
		WritePageSetup(writer);
		WriteRangeAttributes(writer);
		WriteLinkElements(writer);
		// Each of these four single-attribute elements is written only when its id is non-null,
		// and the relative order of the four is fixed.
		if (Context.ThirdPart.RelationId != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.GetText("", 4));
			writer.WriteAttributeString(RecordTableEnumerator.GetText("", 4), null, Context.ThirdPart.RelationId);
			writer.WriteEndElement();
		}
		if (Context.SecondPart.Id != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.GetText("", 4));
			writer.WriteAttributeString(RecordTableEnumerator.GetText("", 4), null, Context.SecondPart.Id);
			writer.WriteEndElement();
		}
		if (Context.FirstPart.Id != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.GetText("", 4));
			writer.WriteAttributeString(RecordTableEnumerator.GetText("", 4), null, Context.FirstPart.Id);
			writer.WriteEndElement();
		}
		if (Context.PartId != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.GetText("", 4));
			writer.WriteAttributeString(RecordTableEnumerator.GetText("", 4), null, Context.PartId);
			writer.WriteEndElement();
		}
		WriteItems(writer);
		WriteProperties(writer);
		WriteRecordTable(writer);
		WriteNameList(writer);
		// Passes this instance so that the nested writer can use this writer's state.
		WriteNestedSheet(writer, this);
		writer.WriteEndElement();
		writer.WriteEndDocument();
		// Flush pushes any buffered output to the underlying stream before returning.
		writer.Flush();
	}

	private void WriteRangeAttributes(System.Xml.XmlTextWriter writer)
	{
		CellRange10 ranges = Sheet.Ranges;
		if (ranges == null || ranges.Count == 0)
		{
			return;
		}
		// This pre-scan keeps the wrapper element from being written when every range is empty.
		// For example, ranges with cell counts 0 and 0 return here, while counts 0 and 3 produce a
		// wrapper holding one child.
		bool flag = false;
		for (int i = 0; i < ranges.Count; i++)
		{
			CellInfo info = ranges.GetItem(i);
			if (info.Cells != null && info.Cells.Count != 0)
			{
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.GetText("", 14));
		for (int j = 0; j < ranges.Count; j++)
		{
			CellInfo info = ranges.GetItem(j);
			if (info.Cells == null || info.Cells.Count == 0)
			{
				continue;
			}
			writer.WriteStartElement(RecordTableEnumerator.GetText("", 14));
			// All cells of the range are formatted together, from index 0 through Count.
			writer.WriteAttributeString(RecordTableEnumerator.GetText("", 14), ValueFormatter.FormatRange(info.Cells, 0, info.Cells.Count));
			// Each of the following attributes is written only when its flag is absent, so a range
			// with all eight flags set gets only the range attribute.
			if (!info.HasFlag(CellFlags4.Flag4))
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetText("", 14), RecordTableEnumerator.GetText("", 14));
			}
			if (!info.HasFlag(CellFlags4.Flag2))
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetText("", 14), RecordTableEnumerator.GetText("", 14));
			}
			if (!info.HasFlag(CellFlags4.Flag128))
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetText("", 14), RecordTableEnumerator.GetText("", 14));
			}
			if (!info.HasFlag(CellFlags4.Flag1))
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetText("", 14), RecordTableEnumerator.GetText("", 14));
			}
			if (!info.HasFlag(CellFlags4.Flag32))
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetText("", 14), RecordTableEnumerator.GetText("", 14));
			}
			if (!info.HasFlag(CellFlags4.Flag16))
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetText("", 14), RecordTableEnumerator.GetText("", 14));
			}
			if (!info.HasFlag(CellFlags4.Flag8))
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetText("", 14), RecordTableEnumerator.GetText("", 14));
			}
			if (!info.HasFlag(CellFlags4.Flag64))
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetText("", 14), RecordTableEnumerator.GetText("", 14));
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteExtraAttributes(System.Xml.XmlTextWriter writer)
	{
		// A static switch on ValueFormatter chooses which of two values the first root attribute
		// receives.
		if (ValueFormatter.UseAlternate)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetText("", 1), ValueFormatter.AlternateValue);
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetText("", 1), ValueFormatter.DefaultValue);
		}
		writer.WriteAttributeString(RecordTableEnumerator.GetText("", 1), RecordTableEnumerator.GetText("", 1), null, RecordTableEnumerator.GetText("", 1));
		// Namespace pairs from the sheet's extra data are copied verbatim as root attributes, in
		// list order.
		if (Sheet.ExtraData == null || Sheet.ExtraData.Namespaces.Count <= 0)
		{
			return;
		}
		foreach (NamePair item in Sheet.ExtraData.Namespaces)
		{
			writer.WriteAttributeString(item.Source, item.Target);
		}
	}

	private void WriteNestedSheet(System.Xml.XmlTextWriter writer, SheetXmlWriter3 sheetWriter)
	{
		// A new SheetWriter3 is created on every call.
		new SheetWriter3(Context).WriteWorksheet(writer, sheetWriter);
	}

	private void WriteRawContent(System.Xml.XmlTextWriter writer)
	{
		if (Sheet.ExtraData != null && Sheet.ExtraData.RawXml != null)
		{
			// WriteRaw does not escape its input, so RawXml must already be well-formed markup
			// that fits at this position in the document.
			writer.WriteRaw(Sheet.ExtraData.RawXml);
		}
	}

	private void WriteLinkElements(System.Xml.XmlTextWriter writer)
	{
		int count = Context.ExportEntries.Count;
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.GetText("", 12));
		for (int i = 0; i < count; i++)
		{
			// Entries are cast to ExportEntry, and each one becomes a child element carrying its
			// key and its prefix.
			ExportEntry entry = (ExportEntry)Context.ExportEntries[i];
			writer.WriteStartElement(RecordTableEnumerator.GetText("", 12));
			writer.WriteAttributeString(RecordTableEnumerator.GetText("", 12), entry.key);
			writer.WriteAttributeString(RecordTableEnumerator.GetText("", 12), null, entry.prefix);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteNameList(System.Xml.XmlTextWriter writer)
	{
		if (Context.Names.Count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.GetText("", 1));
		// Only the values of Names are written, one child element per value; the keys are not
		// written.
		foreach (string value in Context.Names.Values)
		{
			writer.WriteStartElement(RecordTableEnumerator.GetText("", 1));
			writer.WriteAttributeString(RecordTableEnumerator.GetText("", 1), null, value);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteItems(System.Xml.XmlTextWriter writer)
	{
		ArrayList attachments = Context.Attachments;
		int count = attachments.Count;
		if (count == 0)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.GetText("", 0));
		for (int i = 0; i < count; i++)
		{
			AttachmentPart part = (AttachmentPart)attachments[i];
			WriteItemElement(writer, part);
		}
		writer.WriteEndElement();
	}

	private void WriteItemElement(System.Xml.XmlTextWriter writer, AttachmentPart part)
	{
		writer.WriteStartElement(RecordTableEnumerator.GetText("", 12));
		if (part.Info.GetName() != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetText("", 12), part.Info.GetName());
		}
		// This attribute's value is a fixed looked-up string, so it acts as a marker for the
		// option.
		if (part.Info.IsFirstOption())
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12));
		}
		if (part.Info.HasValue())
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetText("", 12), part.Info.GetValue());
			// The second option is checked only when a value exists, so it never appears without
			// the value attribute.
			if (part.Info.IsSecondOption())
			{
				writer.WriteAttributeString(RecordTableEnumerator.GetText("", 12), RecordTableEnumerator.GetText("", 12));
			}
		}
		// Reference and RelationId are optional, and each one is written only when it is non-null.
		if (part.Reference != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetText("", 12), part.Reference);
		}
		if (part.RelationId != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.GetText("", 12), null, part.RelationId);
		}
		writer.WriteEndElement();
	}

	private void WriteProperties(System.Xml.XmlTextWriter writer)
	{
		// The section is skipped entirely when the extra data is missing or has no entries.
		if (Sheet.ExtraData != null && Sheet.ExtraData.Entries.Count != 0)
		{
			ArrayList entries = Sheet.ExtraData.Entries;
			writer.WriteStartElement(RecordTableEnumerator.GetText("", 13));
			for (int i = 0; i < entries.Count; i++)
			{
				NodeEntry2 entry = (NodeEntry2)entries[i];
				writer.WriteStartElement(RecordTableEnumerator.GetText("", 13));
				// Every entry writes exactly three attributes, name, id and value, and the id is
				// written with a null namespace argument.
				writer.WriteAttributeString(RecordTableEnumerator.GetText("", 13), entry.Name);
				writer.WriteAttributeString(RecordTableEnumerator.GetText("", 13), null, entry.Id);
				writer.WriteAttributeString(RecordTableEnumerator.GetText("", 13), entry.Value);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
