/*
 * Reads an XML file into a sheet by walking its element tree, collecting attribute and text values
 * into DataItem groups keyed by element path, and then writing each group's values into worksheet
 * cells column by column. ReadElementTree fills the static EntriesByKey, IndexByKey, NextIndex and
 * MaxLevel. CountRows and ExpandSingleValues then derive how many rows each single value must
 * repeat. LoadSheet runs these steps in order, writes the cells and fills header row 0 from the
 * ExportNode records that AppendRecord adds. The fields are static, so their contents persist
 * between calls.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XmlMapImporter
{
	/// <summary>
	/// Deepest nesting level recorded by InitItem, QueueItem or QueueSecondaryItem; CountRows
	/// compares item levels against it.
	/// </summary>
	internal static int MaxLevel = 0;

	internal static int ReservedCounter = 0;

	/// <summary>
	/// Order number handed to a path when its group first enters EntriesByKey; LoadSheet sorts by
	/// these numbers to write groups in discovery order.
	/// </summary>
	internal static int NextIndex = 0;

	/// <summary>
	/// Parent path last counted by CountRows, used to tell whether an item starts a new branch.
	/// </summary>
	internal static string CurrentPrefix = "";

	/// <summary>
	/// Maps an element path such as "/root/row" to an ArrayList of DataItem, one per attribute or
	/// text name, each holding every value seen at that path.
	/// </summary>
	internal static Hashtable EntriesByKey = new Hashtable();

	internal static Hashtable IndexByKey = new Hashtable();

	internal static ArrayList Items = new ArrayList();

	internal static ArrayList DeferredItems = new ArrayList();

	/// <summary>
	/// Adds one column record to the sheet's ExportNode collection. With a non-empty name, the
	/// mapping path gets "/name" appended, so "/a/b" and "c" give "/a/b/c". With an empty name, the
	/// node takes the part of the path after the last occurrence of the string from
	/// RecordTableEnumerator.b, and the path is kept as is.
	/// </summary>
	internal static void AppendRecord(ExportContext context, sprẆ sheet, string path, int index, string name)
	{
		ExportNode obj = new ExportNode(sheet.ᜩ(), name, index);
		obj.ᜁ(name);
		obj.mms = new sprṫ();
		obj.mms.ᜀ = context.ᜂ;
		obj.mms.ᜂ = "/";
		if (name.Length > 0)
		{
			obj.mms.ᜁ = path + "/" + name;
		}
		else
		{
			obj.ᜀ(path.Substring(path.LastIndexOf(RecordTableEnumerator.b("", 8)) + 1));
			obj.mms.ᜁ = path;
		}
		sheet.ᜩ().ᜀ(obj);
	}

	internal static void InitItem(string name, object value, int level, string path, DataItem item)
	{
		item.ᜂ = name;
		item.ᜃ.Add(value);
		item.ᜄ = level;
		item.ᜀ = path;
		// The parent path is everything before the last '/', so "/root/row" gives "/root" and
		// "/root" gives "". A path with no '/' makes Substring throw.
		int separatorIndex = path.LastIndexOf('/');
		item.ᜁ = path.Substring(0, separatorIndex);
		if (level > MaxLevel)
		{
			MaxLevel = level;
		}
	}

	/// <summary>
	/// Matches InitItem's field setup except that ᜁ is left unset, and the item goes into Items.
	/// </summary>
	internal static void QueueItem(ExportContext context, sprẆ sheet, int index, string path, int level, string name, object value)
	{
		AppendRecord(context, sheet, path, index, name);
		DataItem obj = new DataItem();
		obj.ᜂ = name;
		obj.ᜃ.Add(value);
		obj.ᜄ = level;
		obj.ᜀ = path;
		if (level > MaxLevel)
		{
			MaxLevel = level;
		}
		Items.Add(obj);
	}

	internal static void QueueSecondaryItem(ExportContext context, sprẆ sheet, int index, string path, int level, string name, object value)
	{
		AppendRecord(context, sheet, path, index, name);
		DataItem obj = new DataItem();
		obj.ᜂ = name;
		obj.ᜃ.Add(value);
		obj.ᜄ = level;
		obj.ᜀ = path;
		if (level > MaxLevel)
		{
			MaxLevel = level;
		}
		DeferredItems.Add(obj);
	}

	/// <summary>
	/// Linear scan that returns the position of the first item matching both name and level, or -1.
	/// </summary>
	internal static int FindItemIndex(ArrayList items, string name, int level)
	{
		for (int i = 0; i < items.Count; i++)
		{
			DataItem item = (DataItem)items[i];
			if (item.ᜂ == name && item.ᜄ == level)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns true only for exactly one attribute whose name starts with the string from
	/// RecordTableEnumerator.b, so such an element is not read as carrying attribute data.
	/// </summary>
	internal static bool IsSingleXmlnsAttribute(XmlAttributeCollection attributes)
	{
		if (attributes.Count != 1)
		{
			return false;
		}
		return attributes[0].Name.StartsWith(RecordTableEnumerator.b("<~y\"vp", 4));
	}

	/// <summary>
	/// Recursive depth-first walk. The path grows by each local name, for example "" to "/root" to
	/// "/root/row". When a path is met again, each value is appended to the existing item of the
	/// same name, so repeated elements collect their values in one item and later fill one column.
	/// </summary>
	internal static void ReadElementTree(ExportContext context, sprẆ sheet, XmlElement element, int index, string path, Workbook4 workbook, int row, int column, int level)
	{
		ArrayList arrayList = new ArrayList();
		bool flag = false;
		path = path + "/" + element.LocalName;
		XmlAttributeCollection attributes = element.Attributes;
		XmlNodeList childNodes = element.ChildNodes;
		if (attributes.Count > 0 && !IsSingleXmlnsAttribute(attributes))
		{
			row = 0;
			for (int i = 0; i < attributes.Count; i++)
			{
				XmlAttribute attribute = attributes[i];
				// A path not yet registered collects its attributes in the local list, which is
				// registered after the loop.
				if (!EntriesByKey.Contains(path))
				{
					DataItem item = new DataItem();
					InitItem(attribute.Name, attribute.Value, level, path, item);
					arrayList.Add(item);
					continue;
				}
				ArrayList entries = (ArrayList)EntriesByKey[path];
				for (int j = 0; j < entries.Count; j++)
				{
					DataItem existing = (DataItem)entries[j];
					if (existing.ᜂ == attribute.Name)
					{
						existing.ᜃ.Add(attribute.Value);
						flag = true;
						break;
					}
				}
				if (flag)
				{
					continue;
				}
				string value = attribute.Value;
				// New names found at an already registered path are added only when the value is
				// non-empty and lacks the string from RecordTableEnumerator.b.
				if (value.Length > 0 && value.IndexOf(RecordTableEnumerator.b("", 12)) == -1)
				{
					DataItem newItem = new DataItem();
					InitItem(attribute.Name, value, level, path, newItem);
					entries.Add(newItem);
				}
			}
			if (arrayList.Count > 0)
			{
				// The local list only gains items when the path was absent, so this Add does not
				// hit a duplicate key.
				EntriesByKey.Add(path, arrayList);
				IndexByKey.Add(path, NextIndex);
				NextIndex++;
			}
		}
		else if (childNodes != null && childNodes.Count == 1 && childNodes[0] is XmlText)
		{
			DataItem textItem = new DataItem();
			InitItem(element.Name, element.InnerText, level, path, textItem);
			arrayList.Add(textItem);
		}
		// Child elements recurse one level deeper and comments are skipped. Any other node type
		// registers the local list on first sight of the path; a text-only element's item from the
		// previous branch is registered here through its text child.
		for (int i = 0; i < childNodes.Count; i++)
		{
			XmlNode node = childNodes[i];
			if (node is XmlElement || node is XmlComment)
			{
				if (node is XmlElement)
				{
					ReadElementTree(context, sheet, (XmlElement)node, index, path, workbook, row, column, level + 1);
				}
				continue;
			}
			if (!EntriesByKey.Contains(path))
			{
				if (arrayList.Count > 0)
				{
					EntriesByKey.Add(path, arrayList);
					IndexByKey.Add(path, NextIndex);
					NextIndex++;
				}
				continue;
			}
			XmlText textNode = node as XmlText;
			if (textNode == null)
			{
				continue;
			}
			// The text's parent is this element, so the text joins the item named after the
			// element.
			string parentName = textNode.ParentNode.Name;
			ArrayList entries = (ArrayList)EntriesByKey[path];
			for (int j = 0; j < entries.Count; j++)
			{
				DataItem existing = (DataItem)entries[j];
				if (existing.ᜂ == parentName)
				{
					existing.ᜃ.Add(textNode.Value);
					flag = true;
					break;
				}
			}
			if (flag)
			{
				continue;
			}
			string text = textNode.Value;
			if (text.Length > 0 && text.IndexOf(RecordTableEnumerator.b("", 12)) == -1)
			{
				DataItem newItem = new DataItem();
				InitItem(parentName, text, level, path, newItem);
				entries.Add(newItem);
			}
		}
	}

	/// <summary>
	/// For each path whose first item holds more than one value, adds that count to ᜆ of every
	/// single-valued item in ancestor paths (matched by substring) or sibling paths with the same
	/// parent. LoadSheet then repeats those values beside the repeating ones. For example, 3 values
	/// under parent "/r" give ᜆ += 3 to single values at "/r".
	/// </summary>
	private static void ExpandSingleValues(Hashtable entries)
	{
		ArrayList keys = new ArrayList(EntriesByKey.Keys);
		keys.Sort();
		for (int i = 0; i < keys.Count; i++)
		{
			string key = (string)keys[i];
			ArrayList items = (ArrayList)EntriesByKey[key];
			// Registered lists always hold at least one item, so index 0 exists.
			DataItem first = (DataItem)items[0];
			int count = first.ᜃ.Count;
			if (count <= 1)
			{
				continue;
			}
			string parent = first.ᜁ;
			for (int j = 0; j < keys.Count; j++)
			{
				string otherKey = (string)keys[j];
				string otherParent = otherKey.Substring(0, otherKey.LastIndexOf('/'));
				if (parent.IndexOf(otherKey) == -1 && otherParent != parent)
				{
					continue;
				}
				ArrayList otherItems = (ArrayList)EntriesByKey[otherKey];
				for (int k = 0; k < otherItems.Count; k++)
				{
					DataItem item = (DataItem)otherItems[k];
					if (item.ᜃ.Count == 1)
					{
						item.ᜆ += count;
					}
				}
			}
		}
	}

	/// <summary>
	/// Computes the default repeat count for single values without ᜆ. If MaxLevel is 2, it sums the
	/// value counts at level 2, so two items with 3 values each give 6. Otherwise it takes the
	/// largest count at MaxLevel or deeper, plus counts from shallower branches.
	/// </summary>
	private static int CountRows(Hashtable entries)
	{
		int nestedRows = 0;
		int levelRows = 0;
		ArrayList keys = new ArrayList(EntriesByKey.Keys);
		keys.Sort();
		for (int i = 0; i < keys.Count; i++)
		{
			string key = (string)keys[i];
			ArrayList items = (ArrayList)EntriesByKey[key];
			for (int j = 0; j < items.Count; j++)
			{
				DataItem item = (DataItem)items[j];
				int count = item.ᜃ.Count;
				if (MaxLevel == 2)
				{
					if (item.ᜄ == MaxLevel)
					{
						levelRows += count;
					}
				}
				else if (item.ᜄ >= MaxLevel)
				{
					if (levelRows < count)
					{
						levelRows = count;
					}
				}
				else if (item.ᜁ != CurrentPrefix && item.ᜁ.IndexOf(CurrentPrefix) == -1)
				{
					nestedRows += count;
					CurrentPrefix = item.ᜁ;
				}
				else if (nestedRows < count && count > 1)
				{
					nestedRows = count;
					CurrentPrefix = item.ᜁ;
				}
			}
		}
		return levelRows + nestedRows;
	}

	/// <summary>
	/// Builds a CellBounds from the sheet and converts it with ValueConverter2.ᜁ into the string
	/// that LoadSheet passes to sheet.iwe().ᜀ. When ivr() equals ivq(), ᜁ is raised by one so the
	/// two bounds differ.
	/// </summary>
	private static string BuildRangeAddress(sprẆ sheet)
	{
		CellBounds bounds = default(CellBounds);
		bounds.nxq = sheet.ivq();
		bounds.ᜂ = sheet.ᜭ();
		bounds.ᜁ = sheet.ivr();
		if (sheet.ivr() - sheet.ivq() == 0)
		{
			bounds.ᜁ = bounds.ᜁ + 1;
		}
		bounds.ᜃ = sheet.ᜇ();
		return ValueConverter2.ᜁ(bounds);
	}

	internal static void LoadSheet(ExportContext context, string fileName, Workbook4 workbook, sprẆ sheet, int row, int column)
	{
		try
		{
			int level = 0;
			string previousKey = "";
			string previousParent = "";
			int span = 0;
			int nextRow = row + 1;
			XmlDocument document = sprṐ.ᜁ(fileName);
			XmlElement root = document.DocumentElement;
			if (root == null)
			{
				return;
			}
			context.ᜆ = root.LocalName;
			context.ᜃ = root.LocalName + RecordTableEnumerator.b("", 0);
			int index = 0;
			int currentRow = row + 1;
			int currentColumn = column;
			ReadElementTree(context, sheet, root, index, "", workbook, currentRow, currentColumn, level);
			int rowCount = CountRows(EntriesByKey);
			ExpandSingleValues(EntriesByKey);
			// Rebuilds the path order by sorting the index numbers and scanning IndexByKey for
			// each one. Numbers are unique, so each key appears once.
			ArrayList indexes = new ArrayList(IndexByKey.Values);
			ArrayList keys = new ArrayList();
			indexes.Sort();
			foreach (int value in indexes)
			{
				IDictionaryEnumerator enumerator = IndexByKey.GetEnumerator();
				while (enumerator.MoveNext())
				{
					if (value == (int)enumerator.Value)
					{
						keys.Add(enumerator.Key);
					}
				}
			}
			for (int k = 0; k < keys.Count; k++)
			{
				string key = (string)keys[k];
				if (k > 0)
				{
					previousKey = (string)keys[k - 1];
					previousParent = previousKey.Substring(0, previousKey.LastIndexOf('/'));
				}
				ArrayList entries = (ArrayList)EntriesByKey[key];
				DataItem first = (DataItem)entries[0];
				// A group with several values, under a parent unrelated to the previous key's
				// parent, starts below the previous group's span. For example, row 0 and a span of
				// 3 start at row 4. Otherwise it starts right under the header at row+1, which is
				// always the case for the first group.
				if (previousParent != first.ᜁ && first.ᜁ.IndexOf(previousParent) == -1 && first.ᜃ.Count > 1)
				{
					nextRow += span;
				}
				else
				{
					nextRow = row + 1;
				}
				currentRow = nextRow;
				for (int m = 0; m < entries.Count; m++)
				{
					DataItem item = (DataItem)entries[m];
					// A repeated column name gets a numeric suffix: if mmt was 0, the counter
					// becomes 1 and the name becomes "id2".
					ExportNode node = sheet.ᜩ().ᜀ(item.ᜂ);
					if (node != null)
					{
						node.mmt++;
						AppendRecord(context, sheet, key, index, item.ᜂ + (node.mmt + 1));
					}
					else
					{
						AppendRecord(context, sheet, key, index, item.ᜂ);
					}
					ArrayList values = item.ᜃ;
					// Several values fill one row each. A single value repeats ᜆ times when ᜆ is
					// set, otherwise rowCount times.
					if (values.Count > 1)
					{
						for (int n = 0; n < values.Count; n++)
						{
							workbook.gxf().ᜌ(currentRow, currentColumn).ᜃ(values[n]);
							currentRow++;
						}
					}
					else if (item.ᜆ > 0)
					{
						for (int n = 0; n < item.ᜆ; n++)
						{
							workbook.gxf().ᜌ(currentRow, currentColumn).ᜃ(values[0]);
							currentRow++;
						}
					}
					else
					{
						for (int n = 0; n < rowCount; n++)
						{
							workbook.gxf().ᜌ(currentRow, currentColumn).ᜃ(values[0]);
							currentRow++;
						}
					}
					index++;
					currentColumn++;
					currentRow = nextRow;
					// Remembers this item's height so the next unrelated multi-value group can
					// start below it.
					if (item.ᜆ != 0)
					{
						span = item.ᜆ;
					}
					else if (item.ᜃ.Count > 0)
					{
						span = item.ᜃ.Count;
					}
				}
			}
			// Header cells always go in row 0, one per record, with the text from each node's ᜌ().
			for (int t = 0; t < sheet.ᜩ().Count; t++)
			{
				workbook.gxf().ᜌ(0, t).ᜂ(sheet.ᜩ().ᜀ(t).ᜌ());
			}
			workbook.ᜦ();
			sheet.ᜀ(row);
			sheet.ᜉ(column);
			sheet.ᜊ(rowCount);
			// Set to the index of the last record, which is one less than the record count.
			sheet.ᜇ(sheet.ᜩ().Count - 1);
			workbook.ᜯ().jvm++;
			sheet.ᜋ(1);
			sheet.iwe().ᜀ(BuildRangeAddress(sheet));
			sheet.ᜀ(ValueKind.XmlMap);
			sheet.ᜂ(workbook.gxl().Count);
			sheet.ᜀ(FormatFlags.ᜁ);
		}
		catch (Exception)
		{
		}
	}
}
