/*
 * Parses worksheet VML shape elements from an XmlReader. ParseShapeType reads the shape id and
 * derives a numeric key from the relationship id when present, or from the shape id otherwise. It
 * stores a UTF-8 copy of the whole element under that key as a FallbackShapeWriter and flags the
 * worksheet as holding unknown VML shapes. ParseShape copies the current node into a memory stream
 * kept on a cloned shape, then scans that copy for the first image-data element to pick up its
 * image relation.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Spire.Odf;
using Spire.Ooxml.Ole;
using LanvoDex.Graphics;
using LanvoDex.Native;
using MellaRio;
using MellaRio.Base;
using MellaRio.Base.Collections;
using MellaRio.Base.Drawing;
using MellaRio.Base.Model;
using MellaRio.Core;
using MellaRio.Core.IO;
using MellaRio.Core.Parsing;
using MellaRio.Core.Parsing.Excel.Binary;
using MellaRio.Core.SchemaFactory;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Excel.Binary;
using MellaRio.Core.Spreadsheet.Interface;
using MellaRio.Core.Spreadsheet.OleObjects;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Sparkline;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.XmlSerialization;
using MellaRio.Core.XmlSerialization.DataBinding;
using MellaRio.Core.XmlSerialization.Serialization;
using MellaRio.Core.XmlSerialization.Serialization.ECMA;
using MellaRio.Core.XmlSerialization.Serialization.OpenXml;
using MellaRio.Core.XmlSerialization.Validation;
using MellaRio.Implemention;
using MellaRio.RTF;

internal class WorksheetShapeParser : ShapeParser
{
	#region ShapeParser Members

	public override XlsShape ParseShapeType(XmlReader reader, ShapeCollectionBase parent)
	{
		string id = null, strShapeScale = null;
		int shapeScale = -1;
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (parent == null)
			throw new ArgumentNullException("parent");

		if (reader.MoveToAttribute(CommonString.ShapeID))
		{
			id = reader.Value;
		}

		// A shape without the id attribute is rejected, even if it has a relationship id.
		if (id == null)
			throw new XmlException();

		if (reader.MoveToAttribute(CommonString.ID, CommonString.OpenXmlNamespace))
		{
			strShapeScale = reader.Value;
		}

		// TryParse writes 0 on failure, so the -1 start value never survives. A relationship id of
		// "7" gives key 7, and a shape id of "abc" with no relationship id gives key 0.
		if (strShapeScale != null)
			Int32.TryParse(strShapeScale, out shapeScale);
		else
			Int32.TryParse(id, out shapeScale);

		// Moves back from the attribute to the element so the copy in ParseShapeProperty starts at
		// the element itself.
		reader.MoveToElement();

		ParseShapeProperty(shapeScale, reader, (ShapeCollectionBase)parent);

		// The returned shape is new and tied to the parent's application; none of the parsed
		// values are set on it.
		XlsShape shape = new XlsShape((IWorkbookApplication)parent.AppImplementation, parent);
		return shape;
	}

	public override bool ParseShape(XmlReader reader, XlsShape shape, RelationsCollection relations, string path)
	{
		XlsShape newShape = (XlsShape)shape.Clone(shape.Parent);
		MemoryStream xmlStream = new MemoryStream();
		XmlWriter stream = UtilityMethods.bur(xmlStream, Encoding.UTF8);
		stream.WriteNode(reader, false);
		stream.Flush();
		newShape.XmlDataStream = xmlStream;
		// Writing left the stream at its end; without this rewind the reader would see no nodes.
		xmlStream.Position = 0;
		reader = UtilityMethods.bur(xmlStream);

		reader.Read();
		while (reader.NodeType != XmlNodeType.None)
		{
			// Only the first image-data element counts, and the loop stops there whether or not it
			// has a relationship id.
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == CommonString.ImageData)
			{
				if (reader.MoveToAttribute(CommonString.ID, CommonString.OpenXmlNamespace))
				{
					string shapeXml = reader.Value;
					newShape.ImageRelation = (RelationEntry)relations[shapeXml].Clone();
					newShape.ImageRelationId = shapeXml;
				}
				break;
			}
			reader.Read();
		}

		// Rewound again because the scan advanced the stream, so later readers of XmlDataStream
		// start from the beginning.
		xmlStream.Position = 0;
		return true;
	}

	#endregion

	private void ParseShapeProperty(int shapeId, XmlReader reader, ShapeCollectionBase parent)
	{
		if (reader == null)
			throw new ArgumentNullException("reader");
		if (parent == null)
			throw new ArgumentNullException("parent");
		MemoryStream ole = new MemoryStream();
		XmlWriter writer = UtilityMethods.bur(ole, Encoding.UTF8);
		// WriteNode moves the caller's reader past the copied element.
		writer.WriteNode(reader, false);
		writer.Flush();
		XlsWorksheetBase worksheet = parent.WorksheetBase;
		FallbackShapeWriter shapeWriter = new FallbackShapeWriter(ole);
		worksheet.DataHolder.uxu().alnc().ajes()[shapeId] = shapeWriter;
		worksheet.UnknownVmlShapes = true;
	}
}
