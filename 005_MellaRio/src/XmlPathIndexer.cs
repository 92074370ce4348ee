/*
 * Flattens an XML document into worksheet columns. A recursive walk collects attribute and text
 * values into per-path lists of XmlEntry held in static tables. Row counts and repeat counts are
 * then derived from those lists, and each path's entries are written out as columns. No method
 * here clears the static tables, so repeated LoadDocument calls accumulate into the same state.
 * LoadDocument fixes the order: WalkElement first, then CountRows and ComputeRepeatCounts, then
 * output in path-registration order.
 */
using System;
using System.Collections;
using System.Xml;

internal class XmlPathIndexer
{
	/// <summary>
	/// Deepest level recorded by FillEntry or the Register methods; CountRows treats entries at
	/// this level as leaves.
	/// </summary>
	internal static int maxLevel;
	/// <summary>
	/// Running counter given to each path the first time it is added to indexByPath, so the values
	/// record discovery order.
	/// </summary>
	internal static int nextIndex;
	/// <summary>
	/// Parent path last accepted by CountRows; kept between entries so related parents are not
	/// counted twice.
	/// </summary>
	internal static string currentParentPath;
	/// <summary>
	/// Maps a path to an ArrayList of XmlEntry; Hashtable.Add throws on a duplicate key, so each
	/// path is registered once.
	/// </summary>
	internal static Hashtable entriesByPath;
	internal static Hashtable indexByPath;
	/// <summary>
	/// Filled only by RegisterRootEntry; RegisterDeferredEntry fills deferredEntries the same way.
	/// </summary>
	internal static ArrayList rootEntries;
	internal static ArrayList deferredEntries;

	static XmlPathIndexer()
	{
		maxLevel = 0;
		nextIndex = 0;
		currentParentPath = "";
		entriesByPath = new Hashtable();
		indexByPath = new Hashtable();
		rootEntries = new ArrayList();
		deferredEntries = new ArrayList();
	}

	/// <summary>
	/// Builds an XmlMappedCell for the given name and index and hands it to record.qso().atul. When
	/// name is empty the cell takes its name from the tail of path and the link keeps path;
	/// otherwise name is appended to path.
	/// </summary>
	internal static void AddLinkEntry(CellFormat6 format, AttributeRecord2 record, string path, int index, string name)
	{
		XmlMappedCell cell = new XmlMappedCell(record.qso(), name, index);
		cell.aajy(name);
		cell.aaix = new LinkInfo2();
		cell.aaix.tlu = format.oab;
		cell.aaix.tlw = "";
		if (name.Length <= 0)
		{
			cell.aaka(path.Substring(path.LastIndexOf("") + 1));
			cell.aaix.tlv = path;
		}
		else
		{
			cell.aaix.tlv = path + "" + name;
		}
		record.qso().atul(cell);
	}

	/// <summary>
	/// zoq is the part of path before its last '/', so "/a/b" gives "/a". A path with no '/' makes
	/// Substring(0, -1) throw ArgumentOutOfRangeException.
	/// </summary>
	internal static void FillEntry(string name, object value, int level, string path, XmlEntry entry)
	{
		entry.zor = name;
		entry.zos.Add(value);
		entry.zot = level;
		entry.zop = path;
		int slash = path.LastIndexOf('/');
		entry.zoq = path.Substring(0, slash);
		if (level > maxLevel)
		{
			maxLevel = level;
		}
	}

	/// <summary>
	/// Does the work of FillEntry except zoq, and also creates the mapped cell first.
	/// </summary>
	internal static void RegisterRootEntry(CellFormat6 format, AttributeRecord2 record, int index, string path, int level, string name, object value)
	{
		AddLinkEntry(format, record, path, index, name);
		XmlEntry entry = new XmlEntry();
		entry.zor = name;
		entry.zos.Add(value);
		entry.zot = level;
		entry.zop = path;
		if (level > maxLevel)
		{
			maxLevel = level;
		}
		rootEntries.Add(entry);
	}

	internal static void RegisterDeferredEntry(CellFormat6 format, AttributeRecord2 record, int index, string path, int level, string name, object value)
	{
		AddLinkEntry(format, record, path, index, name);
		XmlEntry entry = new XmlEntry();
		entry.zor = name;
		entry.zos.Add(value);
		entry.zot = level;
		entry.zop = path;
		if (level > maxLevel)
		{
			maxLevel = level;
		}
		deferredEntries.Add(entry);
	}

	/// <summary>
	/// Linear search that returns the position of the first entry matching both name and level, or
	/// -1.
	/// </summary>
	internal static int FindEntryIndex(ArrayList entries, string name, int level)
	{
		for (int i = 0; i < entries.Count; i++)
		{
			XmlEntry entry = (XmlEntry)entries[i];
			if (entry.zor == name && entry.zot == level)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// True only for exactly one attribute whose name starts with the prefix, so that element is
	/// treated as having no data attributes.
	/// </summary>
	internal static bool HasOnlyNamespaceAttribute(XmlAttributeCollection attributes)
	{
		if (attributes.Count != 1)
		{
			return false;
		}
		XmlAttribute attribute = attributes[0];
		return attribute.Name.StartsWith("");
	}

	internal static void WalkElement(CellFormat6 format, AttributeRecord2 record, XmlElement element, int index, string path, Worksheet2 sheet, int startRow, int startColumn, int level)
	{
		ArrayList entries = new ArrayList();
		bool matched = false;
		path = path + "" + element.LocalName;
		XmlAttributeCollection attributes = element.Attributes;
		XmlNodeList children = element.ChildNodes;
		// When the path is already registered, an attribute value is appended to the entry of the
		// same name. Otherwise a new entry is kept only if it passes the length and substring
		// check.
		if (attributes.Count > 0 && !HasOnlyNamespaceAttribute(attributes))
		{
			startRow = 0;
			for (int i = 0; i < attributes.Count; i++)
			{
				XmlAttribute attribute = attributes[i];
				if (entriesByPath.Contains(path))
				{
					ArrayList existing = (ArrayList)entriesByPath[path];
					for (int n = 0; n < existing.Count; n++)
					{
						XmlEntry entry = (XmlEntry)existing[n];
						if (entry.zor == attribute.Name)
						{
							entry.zos.Add(attribute.Value);
							matched = true;
							break;
						}
					}
					if (!matched)
					{
						string value = attribute.Value;
						if (value.Length > 0 && value.IndexOf("") == -1)
						{
							XmlEntry added = new XmlEntry();
							FillEntry(attribute.Name, value, level, path, added);
							existing.Add(added);
						}
					}
				}
				else
				{
					XmlEntry entry = new XmlEntry();
					FillEntry(attribute.Name, attribute.Value, level, path, entry);
					entries.Add(entry);
				}
			}
			// Registers the path once and takes the next column index.
			if (entries.Count > 0)
			{
				entriesByPath.Add(path, entries);
				indexByPath.Add(path, nextIndex);
				nextIndex++;
			}
		}
		else if (children != null && children.Count == 1 && children[0] is XmlText)
		{
			XmlEntry entry = new XmlEntry();
			FillEntry(element.Name, element.InnerText, level, path, entry);
			entries.Add(entry);
		}
		if (children.Count > 0)
		{
			for (int x = 0; x < children.Count; x++)
			{
				XmlNode child = children[x];
				// Comments are skipped; child elements recurse one level deeper with the extended
				// path.
				if (child is XmlElement || child is XmlComment)
				{
					if (child is XmlElement)
					{
						XmlElement childElement = (XmlElement)child;
						WalkElement(format, record, childElement, index, path, sheet, startRow, startColumn, level + 1);
					}
				}
				else if (entriesByPath.Contains(path))
				{
					// A repeated element, such as the second i in <r><i>1</i><i>2</i></r>, appends
					// its text to the existing entry, giving that entry several values.
					if (child is XmlText)
					{
						string parentName = ((XmlText)child).ParentNode.Name;
						ArrayList existing = (ArrayList)entriesByPath[path];
						for (int n = 0; n < existing.Count; n++)
						{
							XmlEntry entry = (XmlEntry)existing[n];
							if (entry.zor == parentName)
							{
								entry.zos.Add(((XmlText)child).Value);
								matched = true;
								break;
							}
						}
						if (!matched)
						{
							string text = ((XmlText)child).Value;
							if (text.Length > 0 && text.IndexOf("") == -1)
							{
								XmlEntry added = new XmlEntry();
								FillEntry(parentName, text, level, path, added);
								existing.Add(added);
							}
						}
					}
				}
				else if (entries.Count > 0)
				{
					entriesByPath.Add(path, entries);
					indexByPath.Add(path, nextIndex);
					nextIndex++;
				}
			}
		}
	}

	/// <summary>
	/// For each path whose first entry holds count &gt; 1 values, every single-valued entry on an
	/// ancestor or sibling path gets count added to zov. That entry then repeats count times beside
	/// the list. Two repeating lists of 3 and 2 give a shared sibling zov 5.
	/// </summary>
	private static void ComputeRepeatCounts(Hashtable table)
	{
		ArrayList keys = new ArrayList(entriesByPath.Keys);
		keys.Sort();
		for (int b = 0; b < keys.Count; b++)
		{
			ArrayList entries = (ArrayList)entriesByPath[(string)keys[b]];
			XmlEntry first = (XmlEntry)entries[0];
			int count = first.zos.Count;
			if (count <= 1)
			{
				continue;
			}
			string parentPath = first.zoq;
			for (int l = 0; l < keys.Count; l++)
			{
				string key = (string)keys[l];
				string keyParent = key.Substring(0, key.LastIndexOf('/'));
				if (parentPath.IndexOf(key) == -1 && keyParent != parentPath)
				{
					continue;
				}
				ArrayList related = (ArrayList)entriesByPath[key];
				for (int s = 0; s < related.Count; s++)
				{
					XmlEntry entry = (XmlEntry)related[s];
					if (entry.zos.Count == 1)
					{
						entry.zov += count;
					}
				}
			}
		}
	}

	/// <summary>
	/// Leaf rows are summed when maxLevel is 2. At other depths leaf rows take the largest deepest
	/// count, so counts of 2 and 4 give 4. Shallower entries add their count when their parent
	/// changes to an unrelated path, and otherwise raise nestedRows to any larger repeating count.
	/// </summary>
	private static int CountRows(Hashtable table)
	{
		int nestedRows = 0;
		int leafRows = 0;
		ArrayList keys = new ArrayList(entriesByPath.Keys);
		keys.Sort();
		for (int k = 0; k < keys.Count; k++)
		{
			ArrayList entries = (ArrayList)entriesByPath[(string)keys[k]];
			for (int i = 0; i < entries.Count; i++)
			{
				XmlEntry entry = (XmlEntry)entries[i];
				int count = entry.zos.Count;
				if (maxLevel == 2)
				{
					if (entry.zot == maxLevel)
					{
						leafRows += count;
					}
				}
				else if (entry.zot >= maxLevel)
				{
					if (leafRows < count)
					{
						leafRows = count;
					}
				}
				else if (entry.zoq != currentParentPath && entry.zoq.IndexOf(currentParentPath) == -1)
				{
					nestedRows += count;
					currentParentPath = entry.zoq;
				}
				else if (nestedRows < count && count > 1)
				{
					nestedRows = count;
					currentParentPath = entry.zoq;
				}
			}
		}
		return leafRows + nestedRows;
	}

	/// <summary>
	/// Copies the record bounds and widens aeer by one when qsj equals qsi. The result is passed to
	/// CodeTranslator.angx.
	/// </summary>
	private static string GetRangeAddress(AttributeRecord2 record)
	{
		CellBounds bounds = default(CellBounds);
		bounds.Left = record.qsi();
		bounds.aees = record.qsk();
		bounds.aeer = record.qsj();
		if (record.qsj() - record.qsi() == 0)
		{
			bounds.aeer = bounds.aeer + 1;
		}
		bounds.Bottom = record.qsm();
		return CodeTranslator.angx(bounds);
	}

	internal static void LoadDocument(CellFormat6 format, string xml, Worksheet2 sheet, AttributeRecord2 record, int firstRow, int firstColumn)
	{
		try
		{
			int row = 0;
			int column = 0;
			string previousPath = "";
			string previousParent = "";
			int repeat = 0;
			// Data rows start one below firstRow; header names are written to row 0 at the end.
			int nextRow = firstRow + 1;
			XmlDocument document = XmlHelper2.bayy(xml);
			XmlElement root = document.DocumentElement;
			if (root == null)
			{
				return;
			}
			format.oaf = root.LocalName;
			format.oac = root.LocalName + "";
			int index = 0;
			row = firstRow + 1;
			column = firstColumn;
			// The walk starts from an empty path at level 0 and fills entriesByPath and
			// indexByPath.
			WalkElement(format, record, root, index, "", sheet, row, column, 0);
			int rowCount = CountRows(entriesByPath);
			ComputeRepeatCounts(entriesByPath);
			// Each path has a unique index, so sorting the indexes and looking each one up lists
			// the paths in registration order.
			ArrayList indexes = new ArrayList(indexByPath.Values);
			ArrayList orderedPaths = new ArrayList();
			indexes.Sort();
			foreach (int position in indexes)
			{
				IDictionaryEnumerator pathEnumerator = indexByPath.GetEnumerator();
				while (pathEnumerator.MoveNext())
				{
					if (position == (int)pathEnumerator.Value)
					{
						orderedPaths.Add(pathEnumerator.Key);
					}
				}
			}
			for (int p = 0; p < orderedPaths.Count; p++)
			{
				string currentPath = (string)orderedPaths[p];
				if (p > 0)
				{
					previousPath = (string)orderedPaths[p - 1];
					previousParent = previousPath.Substring(0, previousPath.LastIndexOf('/'));
				}
				ArrayList pathEntries = (ArrayList)entriesByPath[currentPath];
				XmlEntry first = (XmlEntry)pathEntries[0];
				// A multi-valued path whose parent is unrelated to the previous path's parent
				// continues below the previous block. With firstRow 0 and repeat 3 it starts at
				// row 4; any other path restarts at firstRow + 1.
				if (previousParent != first.zoq && first.zoq.IndexOf(previousParent) == -1 && first.zos.Count > 1)
				{
					nextRow += repeat;
				}
				else
				{
					nextRow = firstRow + 1;
				}
				row = nextRow;
				for (int k = 0; k < pathEntries.Count; k++)
				{
					XmlEntry entry = (XmlEntry)pathEntries[k];
					// If a cell with this name already exists, its aaiy is incremented and the new
					// name gets a suffix. For example aaiy 0 becomes 1, so "price" becomes
					// "price2".
					XmlMappedCell cell = record.qso().atum(entry.zor);
					if (cell != null)
					{
						cell.aaiy++;
						AddLinkEntry(format, record, currentPath, index, string.Concat(entry.zor, cell.aaiy + 1));
					}
					else
					{
						AddLinkEntry(format, record, currentPath, index, entry.zor);
					}
					ArrayList values = entry.zos;
					// Several values take one row each. A single value is repeated zov times, or
					// rowCount times when zov is 0.
					if (values.Count > 1)
					{
						for (int v = 0; v < values.Count; v++)
						{
							sheet.loi().agqy(row, column).uba(values[v]);
							row++;
						}
					}
					else if (entry.zov > 0)
					{
						for (int v = 0; v < entry.zov; v++)
						{
							sheet.loi().agqy(row, column).uba(values[0]);
							row++;
						}
					}
					else
					{
						for (int v = 0; v < rowCount; v++)
						{
							sheet.loi().agqy(row, column).uba(values[0]);
							row++;
						}
					}
					// Each entry takes its own column and resets to this block's first row.
					index++;
					column++;
					row = nextRow;
					// repeat carries this column's height to the next path's start-row calculation
					// at the check above.
					if (entry.zov == 0)
					{
						if (entry.zos.Count > 0)
						{
							repeat = entry.zos.Count;
						}
					}
					else
					{
						repeat = entry.zov;
					}
				}
			}
			// Writes each mapped cell's name as a header in row 0, one column per cell in list
			// order.
			for (int c = 0; c < record.qso().Count; c++)
			{
				sheet.loi().agqy(0, c).uaw(record.qso().atul(c).aaka());
			}
			sheet.lpw();
			// The bounds are set before GetRangeAddress runs, because that method reads them from
			// the record.
			record.qsj(firstRow);
			record.qsl(firstColumn);
			record.qsh(rowCount);
			record.qsn(record.qso().Count - 1);
			sheet.loe().tce++;
			record.qtm(1);
			record.qtv().agso(GetRangeAddress(record));
			record.qsh(ObjectKind2.XmlMap);
			record.qsy(sheet.lpk().Count);
			record.qsh(AlignKind2.Center);
		}
		catch (Exception)
		{
		}
	}
}
