/*
 * Reads parts of worksheet drawing XML with a forward-only XmlReader, filling shape objects, name
 * lists and string lists. Each method checks its arguments and then confirms the reader sits on
 * the element it expects before reading. ReadShapeElement hands child elements to
 * ReadShapeAttributes, SkipShapeElement and ReadShapeRelations, and ReadShapeAttributes can pass
 * nested elements on to the latter two. Relation ids found along the way are resolved against the
 * RelationsCollection and added to the caller's relationIds list.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records;

internal partial class WorksheetXmlParser
{
	/// <summary>
	/// Reads a bitmap shape, passing each child whose name matches the colour element to
	/// ReadBitmapColors; the loop stops on the first end tag and leaves it for the caller.
	/// </summary>
	private void ReadBitmapShape(XmlReader reader, XlsBitmapShape shape)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 17));
		}
		if (shape == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 17));
		}
		if (reader.LocalName != FilePassRecord.b("", 17))
		{
			throw new XmlException(FilePassRecord.b("", 17));
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == FilePassRecord.b("", 17))
				{
					// Passing true routes the parsed colour into ColorFrom; no call in this method
					// passes false.
					ReadBitmapColors(reader, shape, true);
				}
			}
			reader.Read();
		}
	}

	private void ReadBitmapColors(XmlReader reader, XlsBitmapShape shape, bool isColorFrom)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("骨騷", 10));
		}
		if (shape == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("骢騬", 10));
		}
		if (reader.LocalName != FilePassRecord.b("骦騲", 10))
		{
			throw new XmlException(FilePassRecord.b("骦騲", 10));
		}
		// Without the attribute the colour stays default(Color), and that empty colour still
		// overwrites the target property.
		Color color = default(Color);
		if (reader.MoveToAttribute(FilePassRecord.b("骲騵", 10)))
		{
			// A fixed prefix is joined to the attribute text before ColorTranslator.FromHtml
			// parses it; text it cannot parse throws.
			color = ColorTranslator.FromHtml(FilePassRecord.b("骁騲", 10) + reader.Value);
		}
		if (isColorFrom)
		{
			shape.ColorFrom = color;
		}
		else
		{
			shape.ColorTo = color;
		}
		// Returns from the attribute to the element node so IsEmptyElement and NodeType describe
		// the element again.
		reader.MoveToElement();
		// A self-closing element has no children or end tag, so the method returns with the reader
		// still on it.
		if (reader.IsEmptyElement)
		{
			return;
		}
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == FilePassRecord.b("骬騵", 10) && reader.MoveToAttribute(FilePassRecord.b("骯騻", 10)))
				{
					// FromArgb(alpha, baseColor) keeps the RGB of ColorTo and replaces its alpha:
					// "128" on opaque red gives red at alpha 128. int.Parse throws on non-numeric
					// text and FromArgb throws outside 0 to 255.
					shape.ColorTo = Color.FromArgb(int.Parse(reader.Value), shape.ColorTo);
				}
			}
			reader.Read();
		}
		// Consumes the end tag.
		reader.Read();
	}

	/// <summary>
	/// Walks the children of a shape container; each handler consumes its own child element, which
	/// is what moves the loop forward.
	/// </summary>
	private void ReadShapeElement(XmlReader reader, XlsShape shape, RelationsCollection relations, string path, ChartDataCache cache, List<string> relationIds, Dictionary<string, object> data)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 12));
		}
		if (shape == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 12));
		}
		if (relations == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 12));
		}
		if (path == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 12));
		}
		if (cache == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 12));
		}
		if (relationIds == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 12));
		}
		if (reader.LocalName != FilePassRecord.b("", 12))
		{
			throw new XmlException(FilePassRecord.b("", 12));
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Whitespace, comments and other non-element nodes are skipped.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			switch (reader.LocalName)
			{
			case "hlinkClick":
				ReadShapeAttributes(reader, shape, relations, path, cache, relationIds, data);
				break;
			case "image":
				SkipShapeElement(reader, shape);
				break;
			case "shape":
				ReadShapeRelations(reader, shape, relations, path, cache, relationIds, data);
				break;
			// Any child name other than the three cases fails the whole parse.
			default:
				throw new XmlException(FilePassRecord.b("", 12));
			}
		}
		// Consumes the container's end tag.
		reader.Read();
	}

	private static void SkipShapeElement(XmlReader reader, XlsShape shape)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 15));
		}
		if (shape == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 15));
		}
		if (reader.LocalName != FilePassRecord.b("", 15))
		{
			throw new XmlException(FilePassRecord.b("", 15));
		}
		// Skip moves past the element and its subtree, so its content is ignored.
		reader.Skip();
	}

	internal static void ReadShapeAttributes(XmlReader reader, XlsShape shape, RelationsCollection relations, string path, ChartDataCache cache, List<string> relationIds, Dictionary<string, object> data)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 13));
		}
		if (shape == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 13));
		}
		if (reader.LocalName != FilePassRecord.b("", 13))
		{
			throw new XmlException(FilePassRecord.b("", 13));
		}
		// Visible starts as true and only the attribute read below can turn it off.
		shape.Visible = true;
		if (reader.MoveToAttribute(FilePassRecord.b("", 13)))
		{
			// XmlConvert.ToInt32 throws FormatException on text that is not an integer.
			shape.ShapeId = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(FilePassRecord.b("", 13)))
		{
			shape.Name = reader.Value;
		}
		if (reader.MoveToAttribute(FilePassRecord.b("", 13)))
		{
			shape.AlternativeText = reader.Value;
		}
		if (reader.MoveToAttribute(FilePassRecord.b("", 13)))
		{
			// The attribute is inverted: "true" or "1" hides the shape, while "false" or "0"
			// leaves it visible.
			shape.Visible = !XmlConvert.ToBoolean(reader.Value);
		}
		reader.MoveToElement();
		// With no relations or no child content, Skip moves past the element and nested elements
		// are not examined.
		if (relations == null || reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string a = reader.LocalName;
			if (a == FilePassRecord.b("", 13))
			{
				ReadShapeRelations(reader, shape, relations, path, cache, relationIds, data);
			}
			else if (a == FilePassRecord.b("", 13))
			{
				SkipShapeElement(reader, shape);
			}
			else
			{
				throw new XmlException(FilePassRecord.b("", 13));
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Resolves a namespaced relation id attribute to a RelationEntry and attaches it to the shape.
	/// </summary>
	private static void ReadShapeRelations(XmlReader reader, XlsShape shape, RelationsCollection relations, string path, ChartDataCache cache, List<string> relationIds, Dictionary<string, object> data)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 14));
		}
		if (shape == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 14));
		}
		if (relations == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 14));
		}
		if (path == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 14));
		}
		if (cache == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 14));
		}
		if (relationIds == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 14));
		}
		// This overload matches the attribute by local name and namespace URI.
		if (reader.MoveToAttribute(FilePassRecord.b("", 14), FilePassRecord.b("", 14)))
		{
			string id = reader.Value;
			RelationEntry relation = relations[id];
			// The id is recorded before the lookup is checked, so an unresolved id is still in
			// relationIds when the exception below is thrown.
			relationIds.Add(id);
			if (relation == null)
			{
				throw new XmlException(FilePassRecord.b("", 14));
			}
			shape.ImageRelation = relation;
			shape.IsHyperlink = true;
		}
		// Moves past the element whether or not the attribute was found.
		reader.Skip();
	}

	private void ReadWorksheetNames(XmlReader reader, List<string> names, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 11));
		}
		if (names == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 11));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 11));
		}
		if (reader.LocalName != FilePassRecord.b("", 11))
		{
			throw new XmlException(FilePassRecord.b("", 11));
		}
		reader.Read();
		// The closing end tag is not consumed here, so the caller's reader is left on it.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == FilePassRecord.b("", 11))
			{
				// ReadWorksheetName must advance the reader; continue bypasses the Skip below so
				// the next node is tested fresh.
				this.ReadWorksheetName(reader, (IList<string>)names, sheet);
				continue;
			}
			reader.Skip();
		}
	}

	private List<string> ReadStringList2(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(FilePassRecord.b("", 15));
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != FilePassRecord.b("", 15))
		{
			throw new XmlException();
		}
		List<string> list = new List<string>();
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == FilePassRecord.b("", 15))
			{
				// ReadElementContentAsString returns the text and moves past the element's end
				// tag, so this branch needs no extra Read.
				list.Add(reader.ReadElementContentAsString());
			}
			else
			{
				reader.Read();
			}
		}
		// Consumes the list element's end tag.
		reader.Read();
		return list;
	}
}
