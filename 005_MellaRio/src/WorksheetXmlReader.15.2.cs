/*
 * Reads worksheet XML fragments from an XmlReader: a shape's hyperlink relationship, a comment
 * list checked against the sheet's comments, the imageData strings inside a pict element, and VML
 * shape elements. The two VML readers find the target shape in a dictionary by id and choose a
 * ShapeParser from the shared arfd map by shape type. They copy the element into a memory buffer
 * so that, if the first parser returns false, a LegacyShapeParser can parse the same XML again.
 * ReadVmlShapes also seeds an empty dictionary from the element's type attribute. Each method
 * expects the reader to be on the element it handles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
	private static void ReadShapeHyperlink(XmlReader reader, XlsShape shape, RelationsCollection relations, string parentPath, ChartSeriesCollection chartSeries, List<string> relationIds, Dictionary<string, object> objects)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(nameof(reader));
		}
		if (shape == null)
		{
			throw new ArgumentNullException(nameof(shape));
		}
		if (relations == null)
		{
			throw new ArgumentNullException(nameof(relations));
		}
		if (parentPath == null)
		{
			throw new ArgumentNullException(nameof(parentPath));
		}
		if (chartSeries == null)
		{
			throw new ArgumentNullException(nameof(chartSeries));
		}
		if (relationIds == null)
		{
			throw new ArgumentNullException(nameof(relationIds));
		}
		// The id attribute must be in the relationships namespace. Without it, the shape is left
		// unchanged and the element is skipped.
		if (reader.MoveToAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
		{
			string relationId = reader.Value;
			RelationEntry relation = relations[relationId];
			relationIds.Add(relationId);
			if (relation == null)
			{
				throw new XmlException("Cannot find the relation of the hyperlink.");
			}
			shape.ImageRelation = relation;
			shape.IsHyperlink = true;
		}
		reader.Skip();
	}

	private void ReadComments(XmlReader reader, List<string> relationIds, XlsWorksheet sheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(nameof(reader));
		}
		if (relationIds == null)
		{
			throw new ArgumentNullException(nameof(relationIds));
		}
		if (sheet == null)
		{
			throw new ArgumentNullException(nameof(sheet));
		}
		if (reader.LocalName != "commentList")
		{
			throw new XmlException("Unexpected xml tag.");
		}
		// After the commentList start tag, the loop hands each comment element to ReadComment and
		// skips other nodes until the end tag. ReadComment must leave the reader past its element,
		// or the loop does not advance.
		reader.Read();
		List<XlsComment> parsedComments = new List<XlsComment>();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "comment")
			{
				XlsComment comment = ReadComment(reader, relationIds, sheet);
				if (comment != null)
				{
					parsedComments.Add(comment);
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// Existing comments are matched to parsed ones by Row and Column only. For example, an
		// existing comment at row 3, column 2 counts as found if any parsed comment has those
		// coordinates, whatever its text.
		List<XlsComment> unmatchedComments = new List<XlsComment>();
		for (int i = 0; i < sheet.Comments.Count; i++)
		{
			XlsComment existing = (XlsComment)sheet.Comments[i];
			bool found = false;
			for (int j = 0; j < parsedComments.Count; j++)
			{
				XlsComment parsed = parsedComments[j];
				if (parsed.Row == existing.Row && parsed.Column == existing.Column)
				{
					found = true;
				}
			}
			if (!found)
			{
				unmatchedComments.Add(existing);
			}
		}
		// sj is called only after the scan over sheet.Comments has finished.
		for (int k = 0; k < unmatchedComments.Count; k++)
		{
			((XlsCommentsCollection)sheet.Comments).sj((ICommentShape)unmatchedComments[k]);
		}
	}

	private List<string> ReadStringList(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(nameof(reader));
		}
		// The node must be a pict element. Any other node throws before anything is read.
		if (reader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException();
		}
		if (reader.LocalName != "pict")
		{
			throw new XmlException();
		}
		List<string> values = new List<string>();
		// A self-closing pict has no children, so Skip consumes it and an empty list is returned.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return values;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "imageData")
			{
				// ReadElementContentAsString returns the imageData text and moves past its end
				// tag, so no separate Read is needed here.
				values.Add(reader.ReadElementContentAsString());
			}
			else
			{
				reader.Read();
			}
		}
		// Consumes the pict end tag so the caller resumes at the next node.
		reader.Read();
		return values;
	}

	private void ReadVmlShape(XmlReader reader, Dictionary<string, XlsShape> shapes, RelationsCollection relations, string parentPath)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(nameof(reader));
		}
		if (shapes == null)
		{
			throw new ArgumentNullException(nameof(shapes));
		}
		if (parentPath == null || parentPath.Length == 0)
		{
			throw new ArgumentOutOfRangeException("id");
		}
		if (!reader.MoveToAttribute("id"))
		{
			throw new XmlException();
		}
		// The id passes through bva before the lookup, so dictionary keys must have the form bva
		// returns.
		string shapeId = UtilityMethods.bva(reader.Value);
		XlsShape shape;
		// An element whose id has no entry in shapes is skipped without being parsed.
		if (!shapes.TryGetValue(shapeId, out shape))
		{
			reader.Skip();
			return;
		}
		int shapeType;
		// An explicit o:spt attribute overrides the type from the shape's record. A type with no
		// registered parser throws.
		if (reader.MoveToAttribute("o:spt"))
		{
			shapeType = int.Parse(reader.Value);
		}
		else
		{
			shapeType = shape.InnerSpRecord.fcx();
		}
		ShapeParser parser;
		if (!arfd.TryGetValue(shapeType, out parser))
		{
			throw new XmlException();
		}
		// MoveToElement steps back from the attribute so that WriteNode copies the whole element.
		// WriteNode also moves the caller's reader past that element.
		reader.MoveToElement();
		MemoryStream buffer = new MemoryStream();
		XmlWriter writer = UtilityMethods.bva(buffer, Encoding.UTF8);
		writer.WriteNode(reader, false);
		writer.Flush();
		buffer.Position = 0L;
		reader = UtilityMethods.bva(buffer);
		if (parser.ParseShape(reader, shape, relations, parentPath))
		{
			return;
		}
		// Reparses the rewound buffer with a LegacyShapeParser into a new XlsShape. The new shape
		// keeps the old one's Instance, XmlTypeStream and Parent.
		parser = new LegacyShapeParser();
		buffer.Position = 0L;
		reader = UtilityMethods.bva(buffer);
		int instance = shape.Instance;
		Stream xmlTypeStream = shape.XmlTypeStream;
		shape = new XlsShape((AppContext)shape.AppImplementation, shape.Parent);
		shape.VmlShape = true;
		shape.XmlTypeStream = xmlTypeStream;
		shape.ebj(instance);
		parser.ParseShape(reader, shape, relations, parentPath);
	}

	private void ReadVmlShapes(XmlReader reader, Dictionary<string, XlsShape> shapes, RelationsCollection relations, string parentPath, ShapeCollectionBase shapeCollection, Stream layoutStream)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(nameof(reader));
		}
		if (shapes == null)
		{
			throw new ArgumentNullException(nameof(shapes));
		}
		if (parentPath == null || parentPath.Length == 0)
		{
			throw new ArgumentOutOfRangeException("id");
		}
		string shapeId;
		if (reader.MoveToAttribute("id"))
		{
			shapeId = UtilityMethods.bva(reader.Value);
		}
		else
		{
			// Without an id attribute, the element is looked up under this fixed default id.
			shapeId = "_x0000_s1025";
		}
		// A type shape is created only when shapes is empty, and it is keyed by the type name.
		if (shapes.Count == 0)
		{
			string typeName;
			if (reader.MoveToAttribute("type"))
			{
				// Drops the first character of the type value. For example, "#_x0000_t202" becomes
				// "_x0000_t202".
				typeName = reader.Value.Substring(1, reader.Value.Length - 1);
			}
			else
			{
				typeName = shapeId;
			}
			if (typeName == null)
			{
				throw new XmlException();
			}
			// The text after the first 't' becomes the type instance: "_x0000_t202" gives "202",
			// which parses to 202.
			string typeNumber = typeName.Substring(typeName.IndexOf('t') + 1);
			int typeInstance = int.Parse(typeNumber);
			reader.MoveToElement();
			ShapeParser typeParser;
			// An unknown type instance gets a LegacyShapeParser stored in the shared arfd, so
			// later lookups of that type find it.
			if (!arfd.TryGetValue(typeInstance, out typeParser))
			{
				typeParser = new LegacyShapeParser();
				arfd[typeInstance] = typeParser;
			}
			if (layoutStream != null)
			{
				shapeCollection.ShapeLayoutStream = layoutStream;
			}
			XlsShape typeShape = new ExcelPicture((AppHost)shapeCollection.AppImplementation, shapeCollection);
			typeShape.ebj(typeInstance);
			typeShape.VmlShape = true;
			if (!shapes.ContainsKey(typeName))
			{
				// Type 202 gets an XlsComment in place of the ExcelPicture built above.
				if (typeInstance == 202)
				{
					typeShape = new XlsComment((AppContext)shapeCollection.AppImplementation, shapeCollection);
					typeShape.ebj(typeInstance);
					typeShape.VmlShape = true;
				}
				shapes.Add(typeName, typeShape);
			}
		}
		XlsShape shape;
		// The seeded shape is keyed by typeName, so this lookup finds it only when shapeId equals
		// that key.
		if (!shapes.TryGetValue(shapeId, out shape))
		{
			reader.Skip();
			return;
		}
		int shapeType;
		if (reader.MoveToAttribute("o:spt"))
		{
			shapeType = int.Parse(reader.Value);
		}
		else
		{
			shapeType = shape.InnerSpRecord.fcx();
		}
		ShapeParser parser;
		if (!arfd.TryGetValue(shapeType, out parser))
		{
			throw new XmlException();
		}
		reader.MoveToElement();
		// From here the steps match ReadVmlShape. The element is buffered, parsed by the type's
		// parser, and reparsed by a LegacyShapeParser into a new XlsShape when that parser returns
		// false.
		MemoryStream buffer = new MemoryStream();
		XmlWriter writer = UtilityMethods.bva(buffer, Encoding.UTF8);
		writer.WriteNode(reader, false);
		writer.Flush();
		buffer.Position = 0L;
		reader = UtilityMethods.bva(buffer);
		if (parser.ParseShape(reader, shape, relations, parentPath))
		{
			return;
		}
		parser = new LegacyShapeParser();
		buffer.Position = 0L;
		reader = UtilityMethods.bva(buffer);
		int instance = shape.Instance;
		Stream xmlTypeStream = shape.XmlTypeStream;
		shape = new XlsShape((AppContext)shape.AppImplementation, shape.Parent);
		shape.VmlShape = true;
		shape.XmlTypeStream = xmlTypeStream;
		shape.ebj(instance);
		parser.ParseShape(reader, shape, relations, parentPath);
	}
}
