/*
 * Parses drawing shapes from XML. ParseShapeType reads the element's numeric id and copies the
 * whole element into a memory stream. That stream is stored in the worksheet's preserved VML shape
 * streams under the id, and the sheet is flagged as holding unknown VML shapes. ParseShapeType
 * then returns a new empty shape. ParseShape clones a shape and buffers the element's XML onto the
 * clone. It then scans that buffer for the first blip element and copies its embedded image
 * relation.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using drawing = MellaRio.Core.Spreadsheet.Shapes.Drawings.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes.Drawings;
using MellaRio.Core.Spreadsheet;
using System.Text;

internal class SpreadsheetShapeParser : ShapeParser
{
	public override XlsShape ParseShapeType(XmlReader reader, ShapeCollectionBase shapes)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (shapes == null)
			throw new ArgumentNullException("shapes");

		// A missing id attribute throws XmlException; a non-numeric id makes int.Parse throw
		// FormatException.
		if (reader.MoveToAttribute(drawing.Attributes.Id_Attribute, drawing.Consts.Namespace))
		{
			int id = int.Parse(reader.Value);
			// Moving back to the element makes WriteNode in LoadOriginalShape copy the whole
			// element, not just the attribute.
			reader.MoveToElement();

			LoadOriginalShape(id, reader, shapes);

			XlsShape shape = new XlsShape(shapes.AppImplementation, shapes);

			return shape;
		}
		else
			throw new XmlException();
	}

	public override bool ParseShape(XmlReader reader, XlsShape shape, RelationsCollection rels, string currentPart)
	{
		XlsShape newShape = (XlsShape)shape.Clone(shape.Parent);

		MemoryStream memoryStream = new MemoryStream();
		XmlWriter writer = memoryStream.CreateXmlWriter(Encoding.UTF8);
		// WriteNode copies the current node and its subtree and moves the original reader past it.
		writer.WriteNode(reader, false);
		writer.Flush();

		newShape.XmlDataStream = memoryStream;
		memoryStream.Position = 0;

		reader = memoryStream.CreateReader();
		reader.Read();

		// Stops at the first blip element or at the end of the buffer, so only the first image
		// reference is used.
		while (reader.NodeType != XmlNodeType.None && !(reader.NodeType == XmlNodeType.Element && reader.LocalName == drawing.Consts.Blip))
			reader.Read();

		if (reader.NodeType != XmlNodeType.None && reader.MoveToAttribute(drawing.Attributes.Embed_Attribute, drawing.Consts.RelationshipNamespace))
		{
			string id = reader.Value;
			newShape.ImageRelation = (Relation)rels[id].Clone();
			newShape.ImageRelationId = id;
		}

		// Rewinds the stored stream so later readers of XmlDataStream start at the beginning.
		memoryStream.Position = 0;

		// Always true; the shape is accepted whether or not an image was found.
		return true;
	}

	private void LoadOriginalShape(int id, XmlReader reader, ShapeCollectionBase shapes)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (shapes == null)
			throw new ArgumentNullException("shapes");

		MemoryStream memoryStream = new MemoryStream();
		XmlWriter writer = memoryStream.CreateXmlWriter(Encoding.UTF8);
		writer.WriteNode(reader, false);
		writer.Flush();

		XlsWorksheetBase sheet = shapes.WorksheetBase;
		sheet.DataHolder.GetPreservedData().GetVmlRecords().GetShapeStreams()[id] = new DefaultShapeSerializer(memoryStream);
		sheet.UnknownVmlShapes = true;
	}
}
