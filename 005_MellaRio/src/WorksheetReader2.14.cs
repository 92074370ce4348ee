/*
 * These members of the worksheet reader turn shape-related XML into sheet objects. They cover a
 * hyperlink relation attached to a shape, comment shapes matched against the sheet's existing
 * comments, a flat list of strings, and shape elements found by key in a dictionary of shapes. For
 * a shape element, the ShapeParser is taken from asna by an integer type number. The element is
 * copied into a MemoryStream so it can be parsed a second time with a WorksheetShapeParser on a
 * fresh XlsShape when the first parser returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio;

internal partial class WorksheetReader2
{
	/// <summary>
	/// Reads the hyperlink relation of a shape.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="shape">The shape.</param>
	/// <param name="relations">The relations.</param>
	/// <param name="hlinkId">The hlink ID.</param>
	/// <param name="context">The parser context.</param>
	/// <param name="hlinkReferences">The hlink references.</param>
	/// <param name="linkEndReferences">The link end references.</param>
	private static void ReadHyperlinkRelation(XmlReader reader, XlsShape shape, RelationsCollection relations, string hlinkId, ChartContext context, List<string> hlinkReferences, Dictionary<string, object> linkEndReferences)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("shape");
		}
		if (relations == null)
		{
			throw new ArgumentNullException("relations");
		}
		if (hlinkId == null)
		{
			throw new ArgumentNullException("hlinkID");
		}
		if (context == null)
		{
			throw new ArgumentNullException("parser");
		}
		if (hlinkReferences == null)
		{
			throw new ArgumentNullException("hlinkReaferences");
		}
		// When the attribute is present, its value is the relation key. The key is added to
		// hlinkReferences before the lookup result is checked, so a key with no relation is still
		// recorded before the XmlException is thrown.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19)))
		{
			string text = reader.Value;
			RelationEntry internalRelation = relations[text];
			hlinkReferences.Add(text);
			if (internalRelation == null)
			{
				throw new XmlException(RecordTableEnumerator.b("", 19));
			}
			// The resolved relation is stored as the shape's ImageRelation, and the shape is
			// flagged as a hyperlink.
			shape.ImageRelation = internalRelation;
			shape.IsHyperlink = true;
		}
		// Skip runs whether or not the attribute was found, so the caller always continues past
		// this node.
		reader.Skip();
	}

	/// <summary>
	/// Reads the comment shapes and passes on the sheet's comments that have no read counterpart.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="hlinkReferences">The hlink references.</param>
	/// <param name="sheet">The sheet.</param>
	private void ReadCommentShapes(XmlReader reader, List<string> hlinkReferences, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (hlinkReferences == null)
		{
			throw new ArgumentNullException("headComments");
		}
		if (sheet == null)
		{
			throw new ArgumentNullException("sheet");
		}
		// Precondition: the reader is on the container element; any other name throws
		// XmlException.
		if (reader.LocalName != RecordTableEnumerator.b("", 14))
		{
			throw new XmlException(RecordTableEnumerator.b("", 14));
		}
		// The loop does not advance the reader after ReadComment, so it relies on ReadComment to
		// consume each matching element. Results that are null are dropped, and other nodes are
		// skipped whole.
		reader.Read();
		List<XlsComment> list = new List<XlsComment>();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 14))
			{
				XlsComment comment2 = ReadComment(reader, hlinkReferences, sheet);
				if (comment2 != null)
				{
					list.Add(comment2);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// isNeedPutHead is set once and is not cleared between iterations. As a result, remaining
		// gets the sheet's comments only up to the first one whose Row and Column equal a read
		// comment's. For example, if the first match is at index 2, only comments 0 and 1 are
		// collected.
		List<XlsComment> remaining = new List<XlsComment>();
		bool isNeedPutHead = false;
		for (int comment_count = 0; comment_count < sheet.Comments.Count; comment_count++)
		{
			XlsComment comment = (XlsComment)sheet.Comments[comment_count];
			for (int head_index = 0; head_index < list.Count; head_index++)
			{
				XlsComment head = list[head_index];
				if (head.Row == comment.Row && head.Column == comment.Column)
				{
					isNeedPutHead = true;
				}
			}
			if (!isNeedPutHead)
			{
				remaining.Add(comment);
			}
		}
		// Each collected comment is passed to elz on the sheet's comment collection.
		for (int i = 0; i < remaining.Count; i++)
		{
			((XlsCommentsCollection)sheet.Comments).elz(remaining[i]);
		}
	}

	/// <summary>
	/// Reads a list of string items.
	/// </summary>
	/// <param name="reader">The reader.</param>
	private List<string> ReadStringList(XmlReader reader)
	{
		List<string> list = null;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		}
		// The reader must be on an element with the expected name; otherwise an XmlException is
		// thrown with no message.
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException();
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 15))
		{
			throw new XmlException();
		}
		list = new List<string>();
		// An empty element is consumed by Skip, and an empty list is returned, so the result is
		// never null.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return list;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// ReadElementContentAsString moves past the item's end tag, so the loop continues
			// without calling Read. Every other node is stepped over one Read at a time.
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 12))
			{
				list.Add(reader.ReadElementContentAsString());
				continue;
			}
			reader.Read();
		}
		// This Read consumes the list's end tag so the caller resumes after it.
		reader.Read();
		return list;
	}

	/// <summary>
	/// Reads the shape that is looked up by its identifier.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="shapes">The shapes.</param>
	/// <param name="relations">The relations.</param>
	/// <param name="hlinkId">The hlink ID.</param>
	private void ReadShapeById(XmlReader reader, Dictionary<string, XlsShape> shapes, RelationsCollection relations, string hlinkId)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (shapes == null)
		{
			throw new ArgumentNullException("shapes");
		}
		// hlinkId must be non-null and non-empty; both cases throw ArgumentOutOfRangeException.
		if (hlinkId == null)
		{
			throw new ArgumentOutOfRangeException("hlinkID");
		}
		if (hlinkId.Length == 0)
		{
			throw new ArgumentOutOfRangeException("hlinkID");
		}
		string key = null;
		// The attribute is required. Its value, passed through bur, is the dictionary key, and an
		// unknown key skips the element without parsing anything.
		if (!reader.MoveToAttribute(RecordTableEnumerator.b("", 14)))
		{
			throw new XmlException();
		}
		key = UtilityMethods.bur(reader.Value);
		XlsShape shape;
		if (!shapes.TryGetValue(key, out shape))
		{
			reader.Skip();
			return;
		}
		// The type number comes from an attribute when present, or otherwise from
		// InnerSpRecord.fff. A non-numeric attribute makes int.Parse throw, and an unregistered
		// number throws XmlException.
		int num = -1;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 14)))
		{
			num = int.Parse(reader.Value);
		}
		else
		{
			num = shape.InnerSpRecord.fff();
		}
		ShapeParser value;
		if (!asna.TryGetValue(num, out value))
		{
			throw new XmlException();
		}
		// MoveToElement returns from the attribute to the element, so WriteNode copies the whole
		// element. Rewinding the stream lets a new reader from bur parse the copy, and lets it be
		// read again for the fallback.
		reader.MoveToElement();
		MemoryStream memoryStream = new MemoryStream();
		System.Xml.XmlWriter xmlWriter = UtilityMethods.bur(memoryStream, System.Text.Encoding.UTF8);
		xmlWriter.WriteNode(reader, false);
		xmlWriter.Flush();
		memoryStream.Position = 0L;
		reader = UtilityMethods.bur(memoryStream);
		if (value.ParseShape(reader, shape, relations, hlinkId))
		{
			return;
		}
		// When the chosen parser returns false, the copy is reparsed with a WorksheetShapeParser.
		// This uses a new XlsShape that keeps the original's Instance and XmlTypeStream and is
		// marked VmlShape.
		value = new WorksheetShapeParser();
		memoryStream.Position = 0L;
		reader = UtilityMethods.bur(memoryStream);
		int instance = shape.Instance;
		System.IO.Stream xmlTypeStream = shape.XmlTypeStream;
		shape = new XlsShape((IWorkbookApplication)shape.AppImplementation, shape.Parent);
		shape.VmlShape = true;
		shape.XmlTypeStream = xmlTypeStream;
		shape.dvt(instance);
		value.ParseShape(reader, shape, relations, hlinkId);
	}

	/// <summary>
	/// Reads the shape entries, creating the first shape when none exist yet.
	/// </summary>
	/// <param name="reader">The reader.</param>
	/// <param name="shapes">The shapes.</param>
	/// <param name="relations">The relations.</param>
	/// <param name="hlinkId">The hlink ID.</param>
	/// <param name="shapeCollection">The shape collection.</param>
	/// <param name="layoutStream">The shape layout stream.</param>
	private void ReadShapeEntries(XmlReader reader, Dictionary<string, XlsShape> shapes, RelationsCollection relations, string hlinkId, ShapeCollectionBase shapeCollection, System.IO.Stream layoutStream)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (shapes == null)
		{
			throw new ArgumentNullException("shapes");
		}
		if (hlinkId == null)
		{
			throw new ArgumentOutOfRangeException("hlinkID");
		}
		if (hlinkId.Length == 0)
		{
			throw new ArgumentOutOfRangeException("hlinkID");
		}
		string key;
		// The attribute value, passed through bur, is the key; without the attribute a fixed
		// default string is used.
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			key = UtilityMethods.bur(reader.Value);
		}
		else
		{
			key = RecordTableEnumerator.b("", 3);
		}
		XlsShape shape;
		// Only an empty dictionary is seeded here. text is the attribute value with its first
		// character dropped, or key. value is what follows the first 't': for "abt45", IndexOf
		// gives 2 and value is "45". With no 't', IndexOf gives -1 and the whole text is used.
		if (shapes.Count == 0)
		{
			string text = null;
			string value = null;
			if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
			{
				text = reader.Value.Substring(1, reader.Value.Length - 1);
			}
			else
			{
				text = key;
			}
			if (text != null)
			{
				value = text.Substring(text.IndexOf('t') + 1);
			}
			if (text == null || value == null)
			{
				throw new XmlException();
			}
			// When no parser is registered for the number, a WorksheetShapeParser is stored in
			// asna, so the lookup below finds one for it.
			int num = int.Parse(value);
			reader.MoveToElement();
			ShapeParser value2;
			if (!asna.TryGetValue(num, out value2))
			{
				value2 = new WorksheetShapeParser();
				asna[num] = value2;
			}
			if (layoutStream != null)
			{
				shapeCollection.ShapeLayoutStream = layoutStream;
			}
			// The seeded shape is an ExcelPicture, or an XlsComment for number 202. It is added
			// under text only if that entry is absent, and the lookup below uses key, which finds
			// it only when the two strings are equal.
			shape = new ExcelPicture((ExcelObjectFactory)(object)shapeCollection.AppImplementation, shapeCollection);
			shape.dvt(num);
			shape.VmlShape = true;
			if (!shapes.ContainsKey(text))
			{
				if (num == 202)
				{
					shape = new XlsComment((IWorkbookApplication)shapeCollection.AppImplementation, shapeCollection);
					shape.dvt(num);
					shape.VmlShape = true;
				}
				shapes.Add(text, shape);
			}
		}
		if (!shapes.TryGetValue(key, out shape))
		{
			reader.Skip();
			return;
		}
		// The rest follows the same path as ReadShapeById: the type number comes from the
		// attribute or from fff, and a missing parser throws XmlException.
		int idFromXml = -1;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
		{
			idFromXml = int.Parse(reader.Value);
		}
		else
		{
			idFromXml = shape.InnerSpRecord.fff();
		}
		ShapeParser shapeParser;
		if (!asna.TryGetValue(idFromXml, out shapeParser))
		{
			throw new XmlException();
		}
		// The element is copied into memory so it can be parsed twice: first with the registered
		// parser, then, if that returns false, with a WorksheetShapeParser on a new XlsShape that
		// keeps Instance and XmlTypeStream.
		reader.MoveToElement();
		MemoryStream memoryStream = new MemoryStream();
		System.Xml.XmlWriter xmlWriter = UtilityMethods.bur(memoryStream, System.Text.Encoding.UTF8);
		xmlWriter.WriteNode(reader, false);
		xmlWriter.Flush();
		memoryStream.Position = 0L;
		reader = UtilityMethods.bur(memoryStream);
		if (shapeParser.ParseShape(reader, shape, relations, hlinkId))
		{
			return;
		}
		shapeParser = new WorksheetShapeParser();
		memoryStream.Position = 0L;
		reader = UtilityMethods.bur(memoryStream);
		int instance = shape.Instance;
		System.IO.Stream xmlTypeStream = shape.XmlTypeStream;
		shape = new XlsShape((IWorkbookApplication)shape.AppImplementation, shape.Parent);
		shape.VmlShape = true;
		shape.XmlTypeStream = xmlTypeStream;
		shape.dvt(instance);
		shapeParser.ParseShape(reader, shape, relations, hlinkId);
	}
}
