/*
 * Reads a worksheet's page-break XML into a small in-memory tree, then walks that tree to build
 * vertical and horizontal page breaks and add them to the sheet's collections. Each break is made
 * from an id, an optional minimum and an optional maximum, all shifted by one, and breaks with no
 * positive id are skipped.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader3 : XlsObject
{
	private void ReadPageBreaks(XmlReader reader, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("this._reader");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("this._reader");
		}
		// If the reader sits on an attribute, this moves it back to the owning element so the
		// empty-element check tests the element itself.
		reader.MoveToElement();
		if (reader.IsEmptyElement)
		{
			return;
		}
		// The subtree reader stops at this element's end, and closing it at the end hands the
		// outer reader back at that end tag.
		reader = reader.ReadSubtree();
		// Each pair holds a name (or trimmed text) and its children; the stack top is the element
		// now open, and root gathers the subtree's outer element.
		Stack<KeyValuePair<string, List<object>>> stack = new Stack<KeyValuePair<string, List<object>>>();
		KeyValuePair<string, List<object>> root = new KeyValuePair<string, List<object>>(string.Empty, new List<object>());
		stack.Push(root);
		while (reader.Read())
		{
			// Namespaced elements are neither pushed nor popped, so the stack stays balanced and
			// their children attach to the nearest unnamespaced ancestor.
			if (reader.NodeType == XmlNodeType.Element && reader.NamespaceURI == "")
			{
				KeyValuePair<string, List<object>> node = new KeyValuePair<string, List<object>>(reader.Name, new List<object>());
				stack.Peek().Value.Add(node);
				stack.Push(node);
			}
			else if (reader.NodeType == XmlNodeType.Text)
			{
				// A text entry carries a null child list, which marks it apart from elements.
				KeyValuePair<string, List<object>> text = new KeyValuePair<string, List<object>>(reader.Value.Trim(), null);
				stack.Peek().Value.Add(text);
			}
			else if (reader.NodeType == XmlNodeType.EndElement && reader.NamespaceURI == "")
			{
				stack.Pop();
			}
		}
		// Root holds the outer element, so the groups are its children.
		foreach (KeyValuePair<string, List<object>> element in root.Value)
		{
			foreach (KeyValuePair<string, List<object>> group in element.Value)
			{
				if (group.Key == "" && sheet.VPageBreaks is XlsVPageBreaksCollection)
				{
					foreach (KeyValuePair<string, List<object>> pageBreak in group.Value)
					{
						if (pageBreak.Key != "")
						{
							continue;
						}
						int? id = null;
						int? min = null;
						int? max = null;
						foreach (KeyValuePair<string, List<object>> field in pageBreak.Value)
						{
							string name = field.Key;
							if (name == null)
							{
								continue;
							}
							if (name == "")
							{
								foreach (KeyValuePair<string, List<object>> value in field.Value)
								{
									// If a field has several text entries, the last one wins, and
									// int.Parse throws on text that is not an integer.
									id = new int?(int.Parse(value.Key));
								}
							}
							else if (name == "")
							{
								foreach (KeyValuePair<string, List<object>> value in field.Value)
								{
									min = new int?(int.Parse(value.Key));
								}
							}
							else if (name == "")
							{
								foreach (KeyValuePair<string, List<object>> value in field.Value)
								{
									max = new int?(int.Parse(value.Key));
								}
							}
						}
						// A missing id or an id of zero or less yields no break.
						if (!id.HasValue || id.Value <= 0)
						{
							continue;
						}
						// Values are shifted by one; for example, id 4, min 0 and no max give
						// position 5, start 1 and end 65536.
						int position = id.Value + 1;
						int start = min.HasValue ? min.Value + 1 : 1;
						int end = max.HasValue ? max.Value + 1 : 65536;
						XlsVPageBreaksCollection xlsVPageBreaksCollection = sheet.VPageBreaks as XlsVPageBreaksCollection;
						// The new break is bound to the collection's reserved handle and to the
						// collection itself before it is filled in and added.
						XlsVPageBreak item = new XlsVPageBreak((CollectionOwner)(ExcelObjectFactory)xlsVPageBreaksCollection.ReservedHandle, xlsVPageBreaksCollection);
						item.Init(position, start, end);
						xlsVPageBreaksCollection.AddVPageBreak(item);
					}
				}
				else if (group.Key == "" && sheet.HPageBreaks is XlsHPageBreaksCollection)
				{
					foreach (KeyValuePair<string, List<object>> pageBreak in group.Value)
					{
						if (pageBreak.Key != "")
						{
							continue;
						}
						int? id = null;
						int? min = null;
						int? max = null;
						foreach (KeyValuePair<string, List<object>> field in pageBreak.Value)
						{
							string name = field.Key;
							if (name == null)
							{
								continue;
							}
							if (name == "")
							{
								foreach (KeyValuePair<string, List<object>> value in field.Value)
								{
									id = new int?(int.Parse(value.Key));
								}
							}
							else if (name == "")
							{
								foreach (KeyValuePair<string, List<object>> value in field.Value)
								{
									min = new int?(int.Parse(value.Key));
								}
							}
							else if (name == "")
							{
								foreach (KeyValuePair<string, List<object>> value in field.Value)
								{
									max = new int?(int.Parse(value.Key));
								}
							}
						}
						if (!id.HasValue || id.Value <= 0)
						{
							continue;
						}
						int position = id.Value + 1;
						int start = min.HasValue ? min.Value + 1 : 1;
						// With no max, a horizontal break runs to 256, while a vertical one runs
						// to 65536.
						int end = max.HasValue ? max.Value + 1 : 256;
						XlsHPageBreaksCollection xlsHPageBreaksCollection = sheet.HPageBreaks as XlsHPageBreaksCollection;
						HPageBreak item2 = new HPageBreak((ExcelObjectFactory)xlsHPageBreaksCollection.ReservedHandle, xlsHPageBreaksCollection);
						item2.SetValue(position, start, end);
						xlsHPageBreaksCollection.AddHPageBreak(item2);
					}
				}
			}
		}
		reader.Close();
	}
}
