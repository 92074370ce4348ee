/*
 * Reads a worksheet XML stream and fills the value collection of the table's parent. ReadSheetData
 * first checks the root element through ReadRoot. It then walks the root's child elements, hands
 * matching ones to ReadCell and skips the rest. ReadCell needs a non-empty attribute, may obtain a
 * record from AddReference, and passes each child element in the value namespace to StoreValue.
 * StoreValue converts the text by element name and stores it either on that record or under the
 * attribute value. ReadRoot must run first because the namespace checks compare against the
 * strings it stores.
 */
using System.Xml;
using System.Collections.Generic;
using System;
using System.Globalization;
using MellaRio.Core.Spreadsheet.Collections;

internal class WorksheetReader6
{
	private RecordTable6 table;
	/// <summary>
	/// Set by ReadRoot to the name-table instance of each namespace, so later checks can compare
	/// references rather than contents.
	/// </summary>
	private string rootNamespace;
	private string valueNamespace;
	/// <summary>
	/// Collection taken from the table's parent; it receives every value that has no record.
	/// </summary>
	private ValueCollection2 values;

	internal WorksheetReader6(RecordTable6 table)
	{
		this.table = table;
		values = this.table.Parent.afos().tfc();
	}

	internal void ReadSheetData(System.Xml.XmlTextReader reader)
	{
		ReadRoot(reader);
		// An empty root has no children and no end tag, so reading on would run past it.
		if (reader.IsEmptyElement)
		{
			return;
		}
		// Moves past the root start tag; the loop then stops at the root's end tag.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("扝扑払批扞扌扩扌扦扬扄批批扄扚扈扜扌抁扂扏扐批扒扑扞", 19))
			{
				ReadCell(reader);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	internal void ReadCell(System.Xml.XmlTextReader reader)
	{
		string text = reader.GetAttribute(RecordTableEnumerator.b("扗扉扉扇扑扖扡扗扖", 7));
		// A cell without this attribute, with an empty one, or with no content is skipped whole.
		if (reader.IsEmptyElement || text == null || text.Length == 0)
		{
			reader.Skip();
			return;
		}
		CellRecord6 cell = null;
		string reference = reader.GetAttribute(RecordTableEnumerator.b("扗扉扉扇扑扖扡扗扖", 7));
		// When AddReference runs, its record takes the values instead of named entries.
		if (reference != null)
		{
			cell = values.AddReference(text, reference);
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			// Reference comparison is valid because the reader draws NamespaceURI from the same
			// name table that ReadRoot added to.
			if (!object.ReferenceEquals(reader.NamespaceURI, valueNamespace))
			{
				reader.Skip();
				continue;
			}
			string localName = reader.LocalName;
			// ReadElementString consumes the whole child element, so the loop advances.
			string innerText = CodeTranslator.anhb(reader.ReadElementString());
			StoreValue(cell, text, innerText, localName);
		}
		// Consumes the cell's end tag so the caller's loop resumes at the next sibling.
		reader.ReadEndElement();
	}

	private void StoreValue(CellRecord6 cell, string name, string text, string typeName)
	{
		try
		{
			// An index of -1 falls to the default case, which stores the raw text.
			int typeIndex = -1;
			if (typeName != null)
			{
				// The map is built on first use and then shared through a static field.
				if (LookupTables.bcfw == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
					dictionary.Add(RecordTableEnumerator.b("扗扉扉扇扑扖扡扗扖", 19), 0);
					dictionary.Add(RecordTableEnumerator.b("托扊扇扑扉扣扁托扊扥扳扵", 19), 1);
					dictionary.Add(RecordTableEnumerator.b("扊扑扑扇扡扗扌扉扢扗", 19), 2);
					dictionary.Add(RecordTableEnumerator.b("扌扐扐扇扫扛扊扗扉扇扡托扊扉扗", 19), 3);
					dictionary.Add(RecordTableEnumerator.b("扃扌扥扑扉扢扗扌扉", 19), 4);
					dictionary.Add(RecordTableEnumerator.b("扞扙払扎扏扚扛扏扛扑扗扊扉扗", 19), 5);
					dictionary.Add(RecordTableEnumerator.b("扜扝払托扎扚扚扊扛扑扗扊扉扗", 19), 6);
					dictionary.Add(RecordTableEnumerator.b("扈托扛扑扝扔扜扗扉扛扑扗扊扉扗", 19), 7);
					LookupTables.bcfw = dictionary;
				}
				if (!LookupTables.bcfw.TryGetValue(typeName, out typeIndex))
				{
					typeIndex = -1;
				}
			}
			switch (typeIndex)
			{
			case 0:
			{
				// Conversion errors throw here and are caught below.
				DateTime value2 = DateTime.ParseExact(text, RecordTableEnumerator.b("扅手扉扨扼找扨扶扩扊扇扆扙扞扯扺扳扲扲扨扦扱扼扯扺扖扣托扜扟扒扙扰扴扉扑扏扏扤扲扲扰抴拓扅扙扐扐扤扲扲抯抻拐扇扅扥扏扑扖扰扼扽执扟扅扙扐扑", 19), CultureInfo.InvariantCulture);
				if (cell != null)
				{
					cell.mga((object)value2);
				}
				else
				{
					values.Add7(name, value2);
				}
				break;
			}
			case 1:
			case 2:
			case 3:
			{
				// Three element names share this integer conversion.
				int number = CodeTranslator.anin(text);
				if (cell != null)
				{
					cell.mga((object)number);
				}
				else
				{
					values.Add4(name, number);
				}
				break;
			}
			case 4:
			case 5:
			{
				double num = CodeTranslator.anim(text);
				if (cell != null)
				{
					cell.mga((object)num);
				}
				else
				{
					values.Add5(name, num);
				}
				break;
			}
			case 6:
			{
				bool flag2 = text.ToLower().Equals(RecordTableEnumerator.b("扅手扉扨扼找扨扶扩扊扇扆扙扞扯扺扳扲扲扨扦扱扼扯扺扖扣托扜扟扒扙扰扴扉扑扏扏扤扲扲扰抴拓扅扙扐扐扤扲扲抯抻拐扇扅扥扏扑扖扰扼扽执扟扅扙扐扑", 19));
				if (cell != null)
				{
					cell.mga((object)flag2);
				}
				else
				{
					values.Add6(name, flag2);
				}
				break;
			}
			default:
			{
				if (cell != null)
				{
					cell.mga((object)text);
				}
				else
				{
					values.Add2(name, text);
				}
				break;
			}
			}
		}
		catch
		{
			// If any conversion fails, the original text is stored, on the record if one exists or
			// under the name otherwise.
			if (cell == null)
			{
				values.Add2(name, text);
			}
			else
			{
				cell.mga((object)text);
			}
		}
	}

	private void ReadRoot(System.Xml.XmlTextReader reader)
	{
		// Keeps only significant whitespace nodes, so whitespace used for indentation does not
		// appear as content.
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		XmlNameTable nameTable = reader.NameTable;
		// NameTable.Add returns the single stored instance of each string, which the reference
		// checks depend on.
		rootNamespace = nameTable.Add(RecordTableEnumerator.b("扞扑扊扏扗批扈扗払扊扌扉扊扆扈打扟扊扏扒扣抱手打扏扔扏扇扉扏扃手扊扥扑才扊", 4));
		valueNamespace = nameTable.Add(RecordTableEnumerator.b("扞扑扊扏扗扶手托扌扢扉扥扶扅扗払扈扒扆扱扖手扏払扂扨扌扗批扈扗払扊扌扉扊扆扈打扟扊扏扒扣抱手打扏扔扏扇扉扏扃手扊扥扑才扊", 4));
		reader.MoveToContent();
		// The root must be an element with this local name in the root namespace; otherwise
		// reading stops with a FormulaException.
		if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, rootNamespace) || reader.LocalName != RecordTableEnumerator.b("扜才扈扏扗批扈扗払扊扌扉扊扆扈打扟扊扏扒扣抱手打扏扔扏扇扉扏扃手扊扥扑才扊", 4))
		{
			throw new FormulaException(ErrorCode3.bfuv, RecordTableEnumerator.b("扐扑扞扒扔托扙扌扢扰批扄扰扺扪拲抩扉扦扰扦扣扙扰扽扺拹扛扑扞批扆扑扂批扂扡批扥扚扙扄択扞扰扌手扉扣手扑扗扉扆扏手扑扗扉扉手抣才扊扑护手扊手扒扛扏扃払扊手扆才手护才扊扑抻扌扏扠扖扉扃手扊扤扏扉扉手抣扌扏扠扖扉扃手扊扥扑才扊护扡手扂扉抷拺扈托扌扑", 4));
		}
	}
}
