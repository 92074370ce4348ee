/*
 * Imports an XML string into a sheet as an XML map table. LoadDocument parses the document, then
 * ParseElement walks it recursively. Along the way it stores attribute and text values as
 * ElementEntry lists in the shared static tables, keyed by a colon-joined element path.
 * IndexByPath records the order in which each path was first registered. CountRows then sizes the
 * data block and ApplyRepeatCounts marks single values that must be repeated. Finally LoadDocument
 * writes each path's entries into consecutive columns, creates a Chunk per entry through
 * AppendRecord, fills header row 0 with chunk names and sets the table's bounds and kinds.
 */
using System;
using System.Collections;
using System.Xml;

internal partial class XmlMapImporter
{
	/// <summary>
	/// Deepest nesting level seen by FillEntry, QueueEntry and QueueSecondaryEntry; CountRows picks
	/// its counting rule from this value.
	/// </summary>
	internal static int MaxLevel = 0;

	internal static int RecordCount = 0;

	/// <summary>
	/// Counter handed out when a path is first registered, so LoadDocument can lay out paths in
	/// discovery order.
	/// </summary>
	internal static int NextIndex = 0;

	/// <summary>
	/// Parent path of the group CountRows is currently accumulating; being static, it keeps its
	/// value between calls.
	/// </summary>
	internal static string CurrentPath = "";

	/// <summary>
	/// Path to ArrayList of ElementEntry; an entry's Values grows by one for each repeated
	/// occurrence of the same attribute or text.
	/// </summary>
	internal static Hashtable EntriesByPath = new Hashtable();

	/// <summary>
	/// Same keys as EntriesByPath, each mapped to a unique NextIndex value; ParseElement always
	/// adds to both together.
	/// </summary>
	internal static Hashtable IndexByPath = new Hashtable();

	internal static ArrayList Entries = new ArrayList();

	internal static ArrayList SecondaryEntries = new ArrayList();

	/// <summary>
	/// Adds a Chunk to the table's chunk list. A non-empty name gives Info.Name "path:name". An
	/// empty name takes the last colon segment as the chunk name, e.g. path ":root:item" gives
	/// "item" with Info.Name ":root:item".
	/// </summary>
	internal static void AppendRecord(Workbook4 workbook, MapTable table, string path, int index, string name)
	{
		Chunk chunk = new Chunk(table.GetChunks(), name, index);
		chunk.SetUniqueName(name);
		chunk.Info = new ChunkInfo();
		chunk.Info.Index = workbook.CurrentMapIndex;
		if (name.Length > 0)
		{
			chunk.Info.Name = path + ":" + name;
		}
		else
		{
			chunk.SetName(path.Substring(path.LastIndexOf(":") + 1));
			chunk.Info.Name = path;
		}
		chunk.Info.Text = "_";
		table.GetChunks().Add(chunk);
	}

	/// <summary>
	/// Copies the fields into an existing entry, appends one value and raises MaxLevel if this
	/// level is deeper.
	/// </summary>
	internal static void FillEntry(string name, object value, int level, string path, ElementEntry entry)
	{
		entry.Name = name;
		entry.Values.Add(value);
		entry.Level = level;
		entry.Path = path;
		int separator = path.LastIndexOf('/');
		entry.ParentPath = path.Substring(0, separator);
		if (level > MaxLevel)
		{
			MaxLevel = level;
		}
	}

	/// <summary>
	/// Records a chunk for the value, then builds an entry like FillEntry but without ParentPath,
	/// and queues it in Entries.
	/// </summary>
	internal static void QueueEntry(Workbook4 workbook, MapTable table, int index, string path, int level, string name, object value)
	{
		AppendRecord(workbook, table, path, index, name);
		ElementEntry entry = new ElementEntry();
		entry.Name = name;
		entry.Values.Add(value);
		entry.Level = level;
		entry.Path = path;
		if (level > MaxLevel)
		{
			MaxLevel = level;
		}
		Entries.Add(entry);
	}

	/// <summary>
	/// Identical to QueueEntry except the entry goes to SecondaryEntries.
	/// </summary>
	internal static void QueueSecondaryEntry(Workbook4 workbook, MapTable table, int index, string path, int level, string name, object value)
	{
		AppendRecord(workbook, table, path, index, name);
		ElementEntry entry = new ElementEntry();
		entry.Name = name;
		entry.Values.Add(value);
		entry.Level = level;
		entry.Path = path;
		if (level > MaxLevel)
		{
			MaxLevel = level;
		}
		SecondaryEntries.Add(entry);
	}

	/// <summary>
	/// Linear search returning the position of the first entry matching both name and level, or -1
	/// when none does.
	/// </summary>
	internal static int FindEntryIndex(ArrayList entries, string name, int level)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			ElementEntry entry = (ElementEntry)entries[i];
			if (entry.Name == name && entry.Level == level)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// True only when the sole attribute is a namespace declaration, so &lt;a xmlns="..."&gt; is
	/// handled as an element without attributes, while a two-attribute element returns false.
	/// </summary>
	internal static bool HasSingleNamespaceAttribute(XmlAttributeCollection attributes)
	{
		if (attributes.Count == 1)
		{
			XmlAttribute xmlAttribute = attributes[0];
			if (xmlAttribute.Name.StartsWith("xmlns"))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Extends path with ":" and the local name, so paths begin with ":" when the root is given "".
	/// On a path's first visit, its attributes or single text child become new entries that are
	/// registered under the path. On later visits with the same path, values are appended to the
	/// entry with the matching name.
	/// </summary>
	internal static void ParseElement(Workbook4 workbook, MapTable table, XmlElement element, int index, string path, SheetContext3 context, int row, int column, int level)
	{
		ArrayList entries = new ArrayList();
		bool found = false;
		path = path + ":" + element.LocalName;
		XmlAttributeCollection attributes = element.Attributes;
		XmlNodeList childNodes = element.ChildNodes;
		if (attributes.Count > 0 && !HasSingleNamespaceAttribute(attributes))
		{
			// A row value of 0 is what the recursive calls below receive for elements that carry
			// real attributes.
			row = 0;
			for (int i = 0; i < attributes.Count; i++)
			{
				XmlAttribute attribute = attributes[i];
				if (EntriesByPath.Contains(path))
				{
					ArrayList known = (ArrayList)EntriesByPath[path];
					for (int j = 0; j < known.Count; j++)
					{
						ElementEntry entry = (ElementEntry)known[j];
						if (entry.Name == attribute.Name)
						{
							entry.Values.Add(attribute.Value);
							found = true;
							break;
						}
					}
					if (found)
					{
						continue;
					}
					string value = attribute.Value;
					// A new attribute on an already known path is kept only when non-empty and
					// free of ':'.
					if (value.Length > 0 && value.IndexOf(":") == -1)
					{
						ElementEntry added = new ElementEntry();
						FillEntry(attribute.Name, value, level, path, added);
						known.Add(added);
					}
				}
				else
				{
					ElementEntry entry = new ElementEntry();
					FillEntry(attribute.Name, attribute.Value, level, path, entry);
					entries.Add(entry);
				}
			}
			if (entries.Count > 0)
			{
				// Registers the attribute entries under this path with the next discovery index.
				EntriesByPath.Add(path, entries);
				IndexByPath.Add(path, NextIndex++);
			}
		}
		else if (childNodes != null && childNodes.Count == 1 && childNodes[0] is XmlText)
		{
			// An element whose only child is text becomes one entry named by its qualified name,
			// registered by the child loop below.
			ElementEntry entry = new ElementEntry();
			FillEntry(element.Name, element.InnerText, level, path, entry);
			entries.Add(entry);
		}
		for (int n = 0; n < childNodes.Count; n++)
		{
			object node = childNodes[n];
			if (node is XmlElement || node is XmlComment)
			{
				if (node is XmlElement)
				{
					// Child elements recurse one level deeper with the extended path; comments are
					// skipped.
					ParseElement(workbook, table, (XmlElement)node, index, path, context, row, column, level + 1);
				}
				continue;
			}
			if (EntriesByPath.Contains(path))
			{
				if (!(node is XmlText))
				{
					continue;
				}
				XmlText text = (XmlText)node;
				// Text values are matched to entries by the name of the text node's parent
				// element.
				string parentName = text.ParentNode.Name;
				ArrayList known = (ArrayList)EntriesByPath[path];
				for (int k = 0; k < known.Count; k++)
				{
					ElementEntry entry = (ElementEntry)known[k];
					if (entry.Name == parentName)
					{
						entry.Values.Add(text.Value);
						found = true;
						break;
					}
				}
				if (found)
				{
					continue;
				}
				string value = text.Value;
				if (value.Length > 0 && value.IndexOf(":") == -1)
				{
					ElementEntry added = new ElementEntry();
					FillEntry(parentName, value, level, path, added);
					known.Add(added);
				}
			}
			else if (entries.Count > 0)
			{
				// Registers the text entry created above when this path was not yet known.
				EntriesByPath.Add(path, entries);
				IndexByPath.Add(path, NextIndex++);
			}
		}
	}

	/// <summary>
	/// For each path whose first entry holds more than one value, adds that count to the
	/// RepeatCount of every single-valued entry in related paths. For example, a first entry with 3
	/// values gives each such entry RepeatCount 3.
	/// </summary>
	private static void ApplyRepeatCounts(Hashtable entriesByPath)
	{
		ArrayList keys = new ArrayList(EntriesByPath.Keys);
		keys.Sort();
		for (int i = 0; i < keys.Count; i++)
		{
			string key = (string)keys[i];
			ArrayList list = (ArrayList)EntriesByPath[key];
			ElementEntry first = (ElementEntry)list[0];
			int count = first.Values.Count;
			if (count <= 1)
			{
				continue;
			}
			string parentPath = first.ParentPath;
			for (int j = 0; j < keys.Count; j++)
			{
				string other = (string)keys[j];
				string otherParent = other.Substring(0, other.LastIndexOf('/'));
				if (parentPath.IndexOf(other) != -1 || otherParent == parentPath)
				{
					ArrayList children = (ArrayList)EntriesByPath[other];
					for (int k = 0; k < children.Count; k++)
					{
						ElementEntry child = (ElementEntry)children[k];
						if (child.Values.Count == 1)
						{
							child.RepeatCount += count;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// With MaxLevel 2, sums the value counts of level-2 entries, e.g. 3 and 2 give 5. Otherwise
	/// the deepest entries contribute their largest count. Shallower entries under CurrentPath
	/// raise nestedCount to their largest count above 1, while entries under another parent add to
	/// it and switch CurrentPath.
	/// </summary>
	private static int CountRows(Hashtable entriesByPath)
	{
		int nestedCount = 0;
		int total = 0;
		ArrayList keys = new ArrayList(EntriesByPath.Keys);
		keys.Sort();
		for (int i = 0; i < keys.Count; i++)
		{
			string key = (string)keys[i];
			ArrayList list = (ArrayList)EntriesByPath[key];
			for (int j = 0; j < list.Count; j++)
			{
				ElementEntry entry = (ElementEntry)list[j];
				int count = entry.Values.Count;
				if (MaxLevel == 2)
				{
					if (entry.Level == MaxLevel)
					{
						total += count;
					}
				}
				else if (entry.Level >= MaxLevel)
				{
					if (total < count)
					{
						total = count;
					}
				}
				else if (entry.ParentPath == CurrentPath || entry.ParentPath.IndexOf(CurrentPath) != -1)
				{
					if (nestedCount < count && count > 1)
					{
						nestedCount = count;
						CurrentPath = entry.ParentPath;
					}
				}
				else
				{
					nestedCount += count;
					CurrentPath = entry.ParentPath;
				}
			}
		}
		return total + nestedCount;
	}

	private static string GetRangeAddress(MapTable table)
	{
		CellRange range = default(CellRange);
		range.FirstRow = table.GetFirstRow();
		range.FirstColumn = table.GetFirstColumn();
		range.LastRow = table.GetLastRow();
		// A single-row span is widened by one, e.g. rows 0 to 0 become 0 to 1.
		if (table.GetLastRow() - table.GetFirstRow() == 0)
		{
			range.LastRow++;
		}
		range.LastColumn = table.GetLastColumn();
		return ValueConverter2.ToAddress(range);
	}

	internal static void LoadDocument(Workbook4 workbook, string xml, SheetContext3 context, MapTable table, int firstRow, int firstColumn)
	{
		try
		{
			int level = 0;
			string previousPath = "";
			string previousParent = "";
			int step = 0;
			// Data rows start just below firstRow, which holds the header.
			int nextRow = firstRow + 1;
			XmlDocument xmlDocument = XmlLoader.LoadXml(xml);
			XmlElement documentElement = xmlDocument.DocumentElement;
			if (documentElement != null)
			{
				workbook.RootName = documentElement.LocalName;
				workbook.RootPrefix = documentElement.LocalName + ":";
				int recordIndex = 0;
				int row = firstRow + 1;
				int column = firstColumn;
				ParseElement(workbook, table, documentElement, recordIndex, "", context, row, column, level);
				int rowCount = CountRows(EntriesByPath);
				ApplyRepeatCounts(EntriesByPath);
				// Sorting the unique index values and scanning IndexByPath for each one yields the
				// paths in registration order.
				ArrayList indexes = new ArrayList(IndexByPath.Values);
				ArrayList paths = new ArrayList();
				indexes.Sort();
				IEnumerator enumerator = indexes.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						int index = (int)enumerator.Current;
						IDictionaryEnumerator entryEnumerator = IndexByPath.GetEnumerator();
						while (entryEnumerator.MoveNext())
						{
							if (index == (int)entryEnumerator.Value)
							{
								paths.Add(entryEnumerator.Key);
							}
						}
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				for (int p = 0; p < paths.Count; p++)
				{
					string path = (string)paths[p];
					path.Substring(0, path.LastIndexOf('/'));
					if (p > 0)
					{
						previousPath = (string)paths[p - 1];
						previousParent = previousPath.Substring(0, previousPath.LastIndexOf('/'));
					}
					ArrayList entries = (ArrayList)EntriesByPath[path];
					ElementEntry first = (ElementEntry)entries[0];
					// For the first path, previousParent is "" and IndexOf("") returns 0, so the
					// block starts at firstRow+1. Later paths restart there when related to the
					// previous parent or single-valued, and otherwise move down by step rows.
					if (previousParent == first.ParentPath || first.ParentPath.IndexOf(previousParent) != -1 || first.Values.Count <= 1)
					{
						nextRow = firstRow + 1;
					}
					else
					{
						nextRow += step;
					}
					row = nextRow;
					for (int k = 0; k < entries.Count; k++)
					{
						ElementEntry entry = (ElementEntry)entries[k];
						// A repeated name gets a numeric suffix: the first duplicate of "id"
						// raises DuplicateCount to 1 and is named "id2".
						Chunk chunk = table.GetChunks().Find(entry.Name);
						if (chunk != null)
						{
							chunk.DuplicateCount++;
							AppendRecord(workbook, table, path, recordIndex, entry.Name + (chunk.DuplicateCount + 1));
						}
						else
						{
							AppendRecord(workbook, table, path, recordIndex, entry.Name);
						}
						ArrayList values = entry.Values;
						// Multi-valued entries fill one row per value; a single value is repeated
						// RepeatCount times, or rowCount times when no repeat count was set.
						if (values.Count > 1)
						{
							for (int v = 0; v < values.Count; v++)
							{
								context.GetCells().GetCell(row, column).SetValue(values[v]);
								row++;
							}
						}
						else if (entry.RepeatCount > 0)
						{
							for (int v = 0; v < entry.RepeatCount; v++)
							{
								context.GetCells().GetCell(row, column).SetValue(values[0]);
								row++;
							}
						}
						else
						{
							for (int v = 0; v < rowCount; v++)
							{
								context.GetCells().GetCell(row, column).SetValue(values[0]);
								row++;
							}
						}
						// Each entry takes its own column, and row returns to the block start for
						// the next column.
						recordIndex++;
						column++;
						row = nextRow;
						// step remembers how many rows the last entry used, for offsetting the
						// next unrelated path.
						if (entry.RepeatCount != 0)
						{
							step = entry.RepeatCount;
						}
						else if (entry.Values.Count > 0)
						{
							step = entry.Values.Count;
						}
					}
				}
				for (int t = 0; t < table.GetChunks().Count; t++)
				{
					// Header names go to row 0 starting at column 0, whatever firstRow and
					// firstColumn are.
					context.GetCells().GetCell(0, t).SetText(table.GetChunks().GetAt(t).GetName());
				}
				context.UpdateRange();
				table.SetFirstRow(firstRow);
				table.SetFirstColumn(firstColumn);
				// LastRow is set to the computed row count, and LastColumn to the last chunk
				// position.
				table.SetLastRow(rowCount);
				table.SetLastColumn(table.GetChunks().Count - 1);
				context.GetStatistics().XmlMapCount++;
				table.SetState(1);
				table.GetRangeInfo().SetAddress(GetRangeAddress(table));
				table.SetRecordKind(RecordKind.XmlMap);
				// The table's index is the number of tables the context holds at this point.
				table.SetTableIndex(context.GetTables().Count);
				table.SetPartKind(PartKind.XmlMap);
			}
		}
		catch (Exception)
		{
		}
	}
}
