/// <summary>
/// Reads workbook XML with an XmlTextReader, first checking through MoveToRootElement that the root
/// is a workbook element, then walking only its direct children. The static ReadSheetEntry reads
/// the bookViews part taken from an ArchiveHeader and turns a workbookView's attributes into a
/// BiffStream value, falling back to None. An instance built on a WorkbookContext3 parses child
/// elements into ParsedEntry objects in a list shared with that context. While parsing, it also
/// stores paths and flags on the context.
/// </summary>
internal class XmlDataParser
{
	private WorkbookContext3 context;

	/// <summary>
	/// This is the same ArrayList the context holds at axir.aeog.hvb, so entries added here show up
	/// in that list.
	/// </summary>
	private System.Collections.ArrayList entries;

	internal XmlDataParser(WorkbookContext3 context)
	{
		this.context = context;
		this.entries = this.context.axir.aeog.hvb;
	}

	/// <summary>
	/// Looks for a workbookView whose activeTab equals "hidden" in any case and which has a state
	/// attribute. It compares state against four encoded strings in order and returns the
	/// BiffStream of the first match. A root with no children, or no match, gives None.
	/// </summary>
	internal static BiffStream ReadSheetEntry(ArchiveHeader header)
	{
		System.Xml.XmlTextReader xmlTextReader = XmlReaderFactory2.axke(header, "bookViews");
		XmlDataParser.MoveToRootElement(xmlTextReader);
		if (xmlTextReader.IsEmptyElement)
		{
			return BiffStream.None;
		}
		// Read moves from the root start tag to its first child, and the loop stops at the root's
		// end tag. Skip jumps over a whole child subtree, so nested elements are never visited.
		xmlTextReader.Read();
		while (xmlTextReader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			xmlTextReader.MoveToContent();
			if (xmlTextReader.NodeType == System.Xml.XmlNodeType.Element && xmlTextReader.LocalName == "workbookView")
			{
				string attribute = xmlTextReader.GetAttribute("activeTab");
				string attribute2 = xmlTextReader.GetAttribute("state");
				if (attribute.ToLower().Equals("hidden") && attribute2 != null)
				{
					if (attribute2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
					{
						return BiffStream.None;
					}
					if (attribute2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
					{
						return BiffStream.Visible;
					}
					if (attribute2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
					{
						return BiffStream.Hidden;
					}
					if (attribute2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
					{
						return BiffStream.VeryHidden;
					}
				}
			}
			xmlTextReader.Skip();
		}
		xmlTextReader.ReadEndElement();
		xmlTextReader.Close();
		return BiffStream.None;
	}

	/// <summary>
	/// Walks the root's children and hands each hideTab element to ProcessReference. For one other
	/// element kind, it stores an entry with a lowercased attribute as the name, unless the value
	/// equals either of two encoded strings.
	/// </summary>
	internal void ParseSheetElement(System.Xml.XmlTextReader xmlReader)
	{
		XmlDataParser.MoveToRootElement(xmlReader);
		if (xmlReader.IsEmptyElement)
		{
			return;
		}
		xmlReader.Read();
		while (xmlReader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			if (xmlReader.NodeType != System.Xml.XmlNodeType.Element)
			{
				xmlReader.Skip();
			}
			else if (xmlReader.LocalName == "hideTab")
			{
				string name = xmlReader.GetAttribute("name");
				string id = xmlReader.GetAttribute("id");
				// Attributes are read before Skip, because Skip moves the reader off the element
				// and its attributes.
				xmlReader.Skip();
				this.ProcessReference(name, id);
			}
			else if (xmlReader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
			{
				string text = xmlReader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)).ToLower();
				string value = xmlReader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
				xmlReader.Skip();
				if (value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12) && value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
				{
					this.AddEntry(true, null, value, text);
				}
			}
			else
			{
				xmlReader.Skip();
			}
		}
	}

	/// <summary>
	/// Throws ExpectedElement "bookView" when either argument is null or empty. A known type is
	/// stored as a non-external entry. context.axiy is set only once, from the first target whose
	/// type matches one of four strings and which does not end with that type's suffix
	/// (case-sensitive). For example, "/xl/a.xml" becomes "xl/a.xml" once its leading slash is
	/// dropped.
	/// </summary>
	private void ProcessReference(string target, string type)
	{
		if (target == null || type == null || target.Length == 0 || type.Length == 0)
		{
			throw new SpreadsheetException2(ErrorCode2.ExpectedElement, "bookView");
		}
		if (this.IsKnownType(type))
		{
			this.AddEntry(false, target, type, null);
		}
		string lowerType = type.ToLower();
		string excludedSuffix = null;
		if (lowerType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
		{
			excludedSuffix = "sheetId";
		}
		else if (lowerType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
		{
			excludedSuffix = "tc";
		}
		else if (lowerType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
		{
			excludedSuffix = "name";
		}
		else if (lowerType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
		{
			excludedSuffix = "table";
		}
		if (excludedSuffix != null && this.context.axiy == null && !target.EndsWith(excludedSuffix))
		{
			this.context.axiy = target;
			if (target[0] == '/')
			{
				this.context.axiy = target.Substring(1);
			}
		}
		// A target of exactly ".tc" (any case) with type "r" or one encoded type marks the
		// workbook with hvc and sets aeon to Hidden. Otherwise, a matching type stores the trimmed
		// target, without its leading slash, in hvd.
		if (target.ToLower().Equals(".tc"))
		{
			if (type.ToLower().Equals("r".ToLower()) || type.ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4).ToLower()))
			{
				this.context.axir.aeog.hvc = true;
				this.context.axir.aeon = BiffStream.Hidden;
			}
		}
		else if (type.ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
		{
			string path = target.Trim();
			if (path[0] == '/')
			{
				path = path.Substring(1);
			}
			this.context.axir.aeog.hvd = path;
		}
		// This check runs whatever the branches above did.
		if (type.ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
		{
			this.context.axir.aeog.hvn = true;
		}
	}

	/// <summary>
	/// Entries are appended in document order to the list shared with the context, with type stored
	/// in kkp and name in kkn.
	/// </summary>
	private void AddEntry(bool isExternal, string target, string type, string name)
	{
		ParsedEntry item = new ParsedEntry
		{
			kkm = isExternal,
			kko = target,
			kkn = name,
			kkp = type
		};
		this.entries.Add(item);
	}

	/// <summary>
	/// Null returns false. The 26-key table is built on the first call and cached in the static
	/// AttributeTables.bavz, so every instance shares it. The lookup uses the default comparer, so
	/// it is case-sensitive, unlike the lowercased checks in ProcessReference. Only whether the key
	/// exists decides the result.
	/// </summary>
	private bool IsKnownType(string type)
	{
		if (type == null)
		{
			return false;
		}
		if (AttributeTables.bavz == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(26);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 0);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 1);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 2);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 3);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 4);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 5);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 6);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 7);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 8);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 9);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 10);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 11);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 12);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 13);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 14);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 15);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 16);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 17);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 18);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 19);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 20);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 21);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 22);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 23);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 24);
			dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), 25);
			AttributeTables.bavz = dictionary;
		}
		int index;
		return AttributeTables.bavz.TryGetValue(type, out index);
	}

	/// <summary>
	/// Significant whitespace handling drops whitespace that carries no meaning. MoveToContent then
	/// passes over the declaration and comments to the first content node. That node must be an
	/// element with local name "workbook", whatever its prefix, or ExpectedElement is thrown. The
	/// reader is left on the root start tag, which callers need before they check IsEmptyElement
	/// and call Read.
	/// </summary>
	private static void MoveToRootElement(System.Xml.XmlTextReader reader)
	{
		reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
		reader.MoveToContent();
		if (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			throw new SpreadsheetException2(ErrorCode2.ExpectedElement, "workbook");
		}
		if (reader.LocalName != "workbook")
		{
			throw new SpreadsheetException2(ErrorCode2.ExpectedElement, "workbook");
		}
	}
}
