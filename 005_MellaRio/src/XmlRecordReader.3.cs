/*
 * Parses an XML document whose root element must be in one fixed namespace and have one fixed
 * name, and turns each matching child element into an ExtensionItem. The items come back either as
 * a list in document order or as a Hashtable keyed by Id. ReadRootElement stores the namespace
 * string from the reader's name table in a static field, so it must run before any child is
 * compared. The remaining methods scan those collections for items by Name or Id, and one of them
 * sorts its matches with the shared comparer.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XmlRecordReader
{
	/// <summary>
	/// Set by ReadRootElement from the reader's name table, so the child loops can compare
	/// namespaces by reference instead of by content.
	/// </summary>
	private static string namespaceUri;

	/// <summary>
	/// Set once in the static constructor and used only by CollectRecords to order its result.
	/// </summary>
	private static IComparer comparer;

	/// <summary>
	/// Returns null when the root is an empty element, and an empty list when the root has no
	/// matching children.
	/// </summary>
	internal static ArrayList ReadRecordList(XmlTextReader reader)
	{
		ArrayList arrayList;
		ReadRootElement(reader);
		if (reader.IsEmptyElement)
		{
			return null;
		}
		arrayList = new ArrayList();
		reader.Read();
		// Each pass either reads an item or skips the current node, so the reader always moves
		// forward until it reaches the root's end tag.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName != RecordTableEnumerator.b("", 17))
			{
				reader.Skip();
				continue;
			}
			// Reference equality is valid here only because the name table atomizes both strings
			// to the same instance.
			if (object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				ExtensionItem item = ReadItem(reader);
				arrayList.Add(item);
				continue;
			}
			reader.Skip();
		}
		return arrayList;
	}

	/// <summary>
	/// Collects the same kind of children as ReadRecordList, but keyed by Id; a repeated Id makes
	/// Hashtable.Add throw.
	/// </summary>
	internal static Hashtable ReadRecordMap(XmlTextReader reader)
	{
		ReadRootElement(reader);
		if (reader.IsEmptyElement)
		{
			return null;
		}
		Hashtable hashtable = new Hashtable();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName != RecordTableEnumerator.b("", 7))
			{
				reader.Skip();
				continue;
			}
			if (object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
			{
				ExtensionItem item = ReadItem(reader);
				hashtable.Add(item.Id, item);
				continue;
			}
			reader.Skip();
		}
		return hashtable;
	}

	/// <summary>
	/// Expects the reader to be on the item's start tag and leaves it past the whole element, which
	/// the caller's loop relies on.
	/// </summary>
	private static ExtensionItem ReadItem(XmlTextReader reader)
	{
		if (!reader.HasAttributes)
		{
			throw new SpreadsheetException(ErrorCode.Error, RecordTableEnumerator.b("", 15));
		}
		ExtensionItem item = new ExtensionItem();
		while (reader.MoveToNextAttribute())
		{
			// Only attributes without a namespace fill the item.
			if (reader.NamespaceURI != "")
			{
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				item.Id = reader.Value;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				item.Name = reader.Value;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				item.Value = reader.Value;
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 15))
			{
				item.Description = reader.Value;
			}
		}
		// Skip must start from the element, not from its last attribute.
		reader.MoveToElement();
		reader.Skip();
		return item;
	}

	private static void ReadRootElement(XmlTextReader reader)
	{
		// Sets whitespace handling on the reader and atomizes the namespace in its name table
		// before any node is read, so both take effect for the whole parse.
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		XmlNameTable nameTable = reader.NameTable;
		namespaceUri = nameTable.Add(RecordTableEnumerator.b("", 16));
		reader.MoveToContent();
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new SpreadsheetException(ErrorCode.Error, RecordTableEnumerator.b("", 16));
		}
		if (!object.ReferenceEquals(reader.NamespaceURI, namespaceUri))
		{
			throw new SpreadsheetException(ErrorCode.Error, RecordTableEnumerator.b("", 16));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 16))
		{
			throw new SpreadsheetException(ErrorCode.Error, RecordTableEnumerator.b("", 16));
		}
	}

	internal static string LookupValue(Hashtable table, string name)
	{
		if (table == null)
		{
			return null;
		}
		if (table.Count == 0)
		{
			return null;
		}
		// The scan ignores the table's Id keys and returns the first match in the Hashtable's
		// enumeration order, which is unspecified when several items share a Name.
		IEnumerator enumerator = table.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ExtensionItem item = (ExtensionItem)enumerator.Current;
			if (item.Name.Equals(name))
			{
				return item.Value;
			}
		}
		return null;
	}

	internal static ExtensionItem FindRecordByName(Hashtable table, string name)
	{
		if (table == null)
		{
			return null;
		}
		if (table.Count == 0)
		{
			return null;
		}
		IEnumerator enumerator = table.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ExtensionItem item = (ExtensionItem)enumerator.Current;
			if (item.Name.Equals(name))
			{
				return item;
			}
		}
		return null;
	}

	internal static ExtensionItem FindRecordByKey(Hashtable table, string key)
	{
		if (table == null)
		{
			return null;
		}
		if (table.Count == 0)
		{
			return null;
		}
		IEnumerator enumerator = table.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ExtensionItem item = (ExtensionItem)enumerator.Current;
			// Uses string == here, so two strings with the same characters match even when they
			// are different instances.
			if (item.Id == key)
			{
				return item;
			}
		}
		return null;
	}

	internal static ExtensionItem FindRecordInList(ArrayList list, string key)
	{
		if (list == null)
		{
			return null;
		}
		if (list.Count == 0)
		{
			return null;
		}
		IEnumerator enumerator = list.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ExtensionItem item = (ExtensionItem)enumerator.Current;
			if (item.Id == key)
			{
				return item;
			}
		}
		return null;
	}

	internal static ArrayList CollectRecords(Hashtable table, string name)
	{
		ArrayList arrayList = new ArrayList();
		if (table == null)
		{
			return arrayList;
		}
		if (table.Count == 0)
		{
			return arrayList;
		}
		IEnumerator enumerator = table.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ExtensionItem item = (ExtensionItem)enumerator.Current;
			// Unlike the other name scans, this one skips items whose Name is null.
			if (item.Name != null && item.Name.Equals(name))
			{
				arrayList.Add(item);
			}
		}
		// Sorts the matches after collecting them, because the Hashtable gives them in no fixed
		// order.
		arrayList.Sort(comparer);
		return arrayList;
	}

	/// <summary>
	/// Adds matches to the caller's list without clearing or sorting it, and does nothing when
	/// either collection is missing or the table is empty.
	/// </summary>
	internal static void AppendRecords(Hashtable table, ArrayList list, string name)
	{
		if (table == null)
		{
			return;
		}
		if (table.Count == 0)
		{
			return;
		}
		if (list == null)
		{
			return;
		}
		IEnumerator enumerator = table.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			ExtensionItem item = (ExtensionItem)enumerator.Current;
			if (item.Name.Equals(name))
			{
				list.Add(item);
			}
		}
	}

	static XmlRecordReader()
	{
		comparer = new RecordComparer3();
	}
}
