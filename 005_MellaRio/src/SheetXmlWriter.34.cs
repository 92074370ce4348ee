/*
 * Serializes one external link record into an XML part: WriteDocument opens the document and its
 * root element, then picks one of three writers from the link's type. An external book gets sheet
 * names, then defined names, then cached cell data. A DDE link gets service, topic and items, and
 * an OLE link gets its program identifier and items. The link record and the owning PackageWriter
 * are set by the constructor and read by every writer. WriteDocument is the only entry point, and
 * it closes the root, ends the document and flushes the writer.
 */
using System.Collections;

internal partial class SheetXmlWriter
{
	/// <summary>
	/// Link record whose type and contents drive every branch; it is assigned only in the
	/// constructor.
	/// </summary>
	private ExternalLinkRecord link;
	/// <summary>
	/// Used only by WriteDefinedNames, to reach the workbook's formula parser.
	/// </summary>
	private PackageWriter packageWriter;
	internal SheetXmlWriter(PackageWriter owner, ExternalLinkRecord linkRecord)
	{
		packageWriter = owner;
		link = linkRecord;
	}
	/// <summary>
	/// A link type other than the three handled ones throws after the root start element is already
	/// written, so the writer is left holding a partial document.
	/// </summary>
	internal void WriteDocument(System.Xml.XmlTextWriter writer)
	{
		writer.WriteStartDocument(standalone: true);
		writer.WriteStartElement("c");
		writer.WriteAttributeString("c", NumberFormatter.SpreadsheetNamespace);
		if (link.GetLinkType() == CellType.ExternalBook)
		{
			WriteExternalBook(writer);
		}
		else if (link.GetLinkType() != CellType.DdeLink)
		{
			if (link.GetLinkType() != CellType.OleLink)
			{
				throw new FormatException(ErrorCodes.InvalidValue, "c" + link.GetLinkType());
			}
			WriteOleLink(writer);
		}
		else
		{
			WriteDdeLink(writer);
		}
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
	}
	private void WriteExternalBook(System.Xml.XmlTextWriter writer)
	{
		writer.WriteStartElement("c");
		writer.WriteAttributeString("c", "c", null, "c");
		writer.WriteAttributeString("c", "c");
		// Each of the three sections returns without writing anything when it has nothing to
		// write.
		WriteSheetNames(writer);
		WriteDefinedNames(writer);
		WriteSheetDataSet(writer);
		writer.WriteEndElement();
	}
	/// <summary>
	/// The index attribute is the sheet's position in the name array, not a count of cached sheets.
	/// With caches on sheets 0 and 2 only, the indexes written are 0 and 2.
	/// </summary>
	private void WriteSheetDataSet(System.Xml.XmlTextWriter writer)
	{
		string[] array = link.GetSheetNames();
		if (array == null || array.Length == 0)
		{
			return;
		}
		int count = array.Length;
		// This pre-scan keeps the wrapper element from being written when no sheet has a cache.
		bool flag = false;
		for (int i = 0; i < count; i++)
		{
			if (link.GetSheetCache(array[i]) != null)
			{
				flag = true;
				break;
			}
		}
		if (!flag)
		{
			return;
		}
		writer.WriteStartElement("c");
		for (int j = 0; j < count; j++)
		{
			ItemNode node = link.GetSheetCache(array[j]);
			if (node == null)
			{
				continue;
			}
			writer.WriteStartElement("c");
			writer.WriteAttributeString("c", NumberFormatter.FormatInt(j));
			if (node.Properties != null)
			{
				// A refresh error entry, when present, is cast to string and written as an
				// attribute of the sheet element.
				object obj = node.Properties.GetValue(ItemKeys.RefreshError);
				if (obj != null)
				{
					writer.WriteAttributeString("c", (string)obj);
				}
			}
			if (node.HasRows())
			{
				ArrayList rows = node.Rows;
				int rowCount = rows.Count;
				for (int k = 0; k < rowCount; k++)
				{
					GroupRecord row = (GroupRecord)rows[k];
					writer.WriteStartElement("c");
					// Row indexes are held zero-based and written one-based, so stored row 4 is
					// written as 5.
					writer.WriteAttributeString("c", NumberFormatter.FormatInt(row.GetRowIndex() + 1));
					if (row.HasCells())
					{
						ArrayList arrayList = row.GetCells();
						int cellCount = arrayList.Count;
						for (int l = 0; l < cellCount; l++)
						{
							ItemRecord cell = (ItemRecord)arrayList[l];
							writer.WriteStartElement("c");
							writer.WriteAttributeString("c", AttributeFormatter.GetCellReference(row.GetRowIndex(), cell.Column));
							string value = null;
							string value2 = null;
							GetCellTypeAndValue(cell, out value, out value2);
							// The type attribute is skipped when GetCellTypeAndValue returns the
							// same literal compared here.
							if (value != "c")
							{
								writer.WriteAttributeString("c", value);
							}
							writer.WriteElementString("c", value2);
							writer.WriteEndElement();
						}
					}
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
	/// <summary>
	/// Number and DateTime share one branch and are both cast to double, so a DateTime kind must
	/// hold a boxed double or the cast throws. The default branch calls ToString and so needs a
	/// non-null value.
	/// </summary>
	private void GetCellTypeAndValue(ItemRecord cell, out string cellType, out string cellValue)
	{
		object value = cell.Value;
		switch (cell.GetValueKind())
		{
		case ValueKind.Boolean:
			cellType = "c";
			cellValue = (bool)value ? "c" : "c";
			break;
		case ValueKind.Number:
		case ValueKind.DateTime:
			cellType = "c";
			cellValue = NumberFormatter.FormatDouble((double)value);
			break;
		case ValueKind.Error:
			cellType = "c";
			cellValue = TextConverter.ToText((TextValue)value);
			break;
		case ValueKind.String:
			cellType = "c";
			cellValue = (string)value;
			break;
		default:
			cellType = "c";
			cellValue = value.ToString();
			break;
		}
	}
	/// <summary>
	/// Writes one child element per name, in array order; a null or empty array writes nothing.
	/// </summary>
	private void WriteSheetNames(System.Xml.XmlTextWriter writer)
	{
		string[] array = link.GetSheetNames();
		if (array == null || array.Length == 0)
		{
			return;
		}
		writer.WriteStartElement("c");
		for (int i = 0; i < array.Length; i++)
		{
			string text = array[i];
			writer.WriteStartElement("c");
			writer.WriteAttributeString("c", text);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
	/// <summary>
	/// GetNames must return a non-null list, since Count is read directly.
	/// </summary>
	private void WriteDefinedNames(System.Xml.XmlTextWriter writer)
	{
		ArrayList arrayList = link.GetNames();
		if (arrayList.Count == 0)
		{
			return;
		}
		writer.WriteStartElement("c");
		for (int i = 0; i < arrayList.Count; i++)
		{
			ValueRecord record = (ValueRecord)arrayList[i];
			writer.WriteStartElement("c");
			writer.WriteAttributeString("c", record.GetName());
			// Only stored indexes 1 to 65534 are written, each shifted to zero-based, so 3 becomes
			// 2; 0 and 65535 leave the attribute out.
			if (record.GetSheetIndex() < 65535 && record.GetSheetIndex() > 0)
			{
				writer.WriteAttributeString("c", NumberFormatter.FormatInt(record.GetSheetIndex() - 1));
			}
			string value = record.GetFormula(packageWriter.workbook.GetFormulaParser());
			// A null or empty formula leaves the attribute out.
			if (value != null && !(value == ""))
			{
				writer.WriteAttributeString("c", value);
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
	private void WriteDdeLink(System.Xml.XmlTextWriter writer)
	{
		string service = null;
		string topic = null;
		// Both outputs of GetLinkInfo are written as attributes before the items.
		link.GetLinkInfo(out service, out topic);
		writer.WriteStartElement("c");
		writer.WriteAttributeString("c", "c", null, "c");
		writer.WriteAttributeString("c", service);
		writer.WriteAttributeString("c", topic);
		WriteDdeItems(writer);
		writer.WriteEndElement();
	}
	private void WriteDdeItems(System.Xml.XmlTextWriter writer)
	{
		ArrayList arrayList = link.GetNames();
		if (arrayList.Count == 0)
		{
			return;
		}
		writer.WriteStartElement("c");
		for (int i = 0; i < arrayList.Count; i++)
		{
			ValueRecord record = (ValueRecord)arrayList[i];
			writer.WriteStartElement("c");
			writer.WriteAttributeString("c", record.GetName());
			// The OLE and advise attributes appear only when their flags are true, so false values
			// are never written.
			if (record.IsOle())
			{
				writer.WriteAttributeString("c", "c");
			}
			if (record.IsAdvise())
			{
				writer.WriteAttributeString("c", "c");
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
	private void WriteOleLink(System.Xml.XmlTextWriter writer)
	{
		string progId = null;
		string topic = null;
		// Only the first output of GetLinkInfo is written here.
		link.GetLinkInfo(out progId, out topic);
		writer.WriteStartElement("c");
		writer.WriteAttributeString("c", "c", null, "c");
		writer.WriteAttributeString("c", "c");
		writer.WriteAttributeString("c", progId);
		WriteOleItems(writer);
		writer.WriteEndElement();
	}
	private void WriteOleItems(System.Xml.XmlTextWriter writer)
	{
		ArrayList arrayList = link.GetNames();
		if (arrayList.Count == 0)
		{
			return;
		}
		writer.WriteStartElement("c");
		for (int i = 0; i < arrayList.Count; i++)
		{
			ValueRecord record = (ValueRecord)arrayList[i];
			writer.WriteStartElement("c");
			writer.WriteAttributeString("c", record.GetName());
			// The advise and prefer-picture attributes are written only when set.
			if (record.IsAdvise())
			{
				writer.WriteAttributeString("c", "c");
			}
			if (record.IsPreferPicture())
			{
				writer.WriteAttributeString("c", "c");
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
}
