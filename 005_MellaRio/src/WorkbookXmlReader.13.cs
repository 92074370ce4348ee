/*
 * Reads parts of workbook XML into the object model: rich-text shared strings, lists of relation
 * ids, worksheet shape lists, and VML shape types and shapes. ParseShapeContainer fills the
 * caller's shapeTypes map and the shared shapeParsers field, both keyed from the type element's
 * attributes. ParseVmlShape relies on both of these. A shape whose type was not registered first
 * is skipped, and one whose number has no parser throws. Shared strings go into the workbook
 * field's InnerSST table.
 */
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

internal partial class WorkbookXmlReader
{
	/// <summary>
	/// Requires the reader to be on a "shapetype" element. Reads its rich text and returns whatever
	/// AddIncrease gives for it in the workbook's shared string table.
	/// </summary>
	internal int AddSharedStringItem(XmlReader xmlReader)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException("xmlReader");
		}
		if (xmlReader.LocalName != "shapetype")
		{
			throw new XmlException("shapetype");
		}
		SSTDictionary sSTDictionary = workbook.InnerSST;
		RichTextItem item = ReadSharedStringItem(xmlReader, "sst");
		return sSTDictionary.AddIncrease(item, false);
	}

	private RichTextItem ReadSharedStringItem(XmlReader xmlReader, String expectedName)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException("xmlReader");
		}
		if (expectedName == null || expectedName.Length == 0)
		{
			throw new ArgumentOutOfRangeException("expectedName");
		}
		RichTextItem item = new RichTextItem();
		// Stops at an element named expectedName or at any end tag. Each branch has to move the
		// reader forward, or the loop would never end.
		while (xmlReader.LocalName != expectedName)
		{
			if (xmlReader.NodeType == XmlNodeType.EndElement)
			{
				break;
			}
			// Each "r" run is added to the same item, so several runs build one rich string.
			if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "r")
			{
				ReadStringItem(xmlReader, item);
			}
			else
			{
				xmlReader.Skip();
			}
		}
		return item;
	}

	/// <summary>
	/// For
	/// &lt;relationids&gt;&lt;relationid&gt;a&lt;/relationid&gt;&lt;relationid&gt;b&lt;/relationid&gt;&lt;/relationids&gt;
	/// this returns ["a","b"]. The reader is left just past the closing tag.
	/// </summary>
	private List<String> ReadStringList(XmlReader xmlReader)
	{
		if (xmlReader == null)
		{
			throw new ArgumentNullException("xmlReader");
		}
		if (xmlReader.NodeType != XmlNodeType.Element)
		{
			throw new XmlException();
		}
		if (xmlReader.LocalName != "relationids")
		{
			throw new XmlException();
		}
		List<String> list = new List<String>();
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "relationid")
			{
				// ReadElementContentAsString also moves past the child's end tag, so no extra Read
				// is needed here.
				list.Add(xmlReader.ReadElementContentAsString());
			}
			else
			{
				xmlReader.Read();
			}
		}
		xmlReader.Read();
		return list;
	}

	private void ParseWorksheetShapes(XmlReader reader, List<string> idRefs, XlsWorksheet worksheet)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (idRefs == null)
		{
			throw new ArgumentNullException("idRefs");
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		if (reader.LocalName != "shapes")
		{
			throw new XmlException("shapes");
		}
		reader.Read();
		// The loop exits on the closing "shapes" tag without reading it, so the caller gets that
		// node next.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "shape")
			{
				ParseWorksheetShape(reader, idRefs, worksheet);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// Read shapes values
	/// </summary>
	/// <param name="reader"></param>
	/// <param name="shape"></param>
	internal static void ParseShapeProperties(XmlReader reader, XlsShape shape)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("shape");
		}
		if (reader.LocalName != "shapeid")
		{
			throw new XmlException("shapeid");
		}
		// Visible is set to true first, so a missing "hidden" attribute leaves the shape shown.
		shape.Visible = true;
		if (reader.MoveToAttribute("id"))
		{
			// XmlConvert.ToInt32 throws FormatException if the id is not an integer.
			shape.ShapeId = XmlConvert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute("name"))
		{
			shape.Name = reader.Value;
		}
		if (reader.MoveToAttribute("insetmode"))
		{
			shape.AlternativeText = reader.Value;
		}
		if (reader.MoveToAttribute("hidden"))
		{
			shape.Visible = !XmlConvert.ToBoolean(reader.Value);
		}
		// Returns from the attribute to the element so that Skip passes over the whole element.
		reader.MoveToElement();
		reader.Skip();
	}

	private void ParseShapeRelations(XmlReader reader, XlsShape shape, RelationsCollection relationsCollection, string defaultDrawingPath, ChartContext chartContext, List<string> idRefs, Dictionary<string, object> shapeAttributes)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("shape");
		}
		if (relationsCollection == null)
		{
			throw new ArgumentNullException("relationsCollection");
		}
		if (defaultDrawingPath == null)
		{
			throw new ArgumentNullException("defaultDrawingPath");
		}
		if (chartContext == null)
		{
			throw new ArgumentNullException("chartContext");
		}
		if (idRefs == null)
		{
			throw new ArgumentNullException("idRefs");
		}
		// The VML "path" attribute holds a relation id.
		if (reader.MoveToAttribute("path", "urn:schemas-microsoft-com:vml"))
		{
			string relationId = reader.Value;
			var relation = relationsCollection[relationId];
			// The id is added to idRefs before the lookup is checked, so it is recorded even when
			// the exception below follows.
			idRefs.Add(relationId);
			if (relation == null)
			{
				throw new XmlException("imagedata");
			}
			shape.ImageRelation = relation;
			shape.IsHyperlink = true;
			reader.Skip();
		}
		reader.Skip();
	}

	private void ParseVmlShape(XmlReader reader, Dictionary<string, XlsShape> shapeTypes, RelationsCollection relationsCollection, string defaultDrawingPath)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (shapeTypes == null)
		{
			throw new ArgumentNullException("shapeTypes");
		}
		if (defaultDrawingPath == null || defaultDrawingPath.Length == 0)
		{
			throw new ArgumentOutOfRangeException("defaultDrawingPath");
		}
		if (!reader.MoveToAttribute("type"))
		{
			throw new XmlException();
		}
		// The type reference is passed through ReplaceXmlAlphaCode before lookup, so it must match
		// the key stored by ParseShapeContainer.
		string typeName = UtilityMethods.ReplaceXmlAlphaCode(reader.Value);
		XlsShape shapeType;
		if (!shapeTypes.TryGetValue(typeName, out shapeType))
		{
			reader.Skip();
			return;
		}
		int num;
		if (reader.MoveToAttribute("id"))
		{
			num = int.Parse(reader.Value);
		}
		else
		{
			// Without an "id" attribute, the parser number comes from the shape type's record
			// instance.
			num = shapeType.InnerSpRecord.GetInstance();
		}
		ShapeParser value;
		if (!shapeParsers.TryGetValue(num, out value))
		{
			throw new XmlException();
		}
		reader.MoveToElement();
		MemoryStream memoryStream = new MemoryStream();
		XmlWriter xmlWriter = UtilityMethods.CreateXmlTextWriter(memoryStream, Encoding.UTF8);
		// WriteNode copies the element with its subtree and moves the original reader past it. The
		// buffer lets the shape be parsed a second time if needed.
		xmlWriter.WriteNode(reader, false);
		xmlWriter.Flush();
		// The stream is rewound because the writer left it at its end. A namespace-stripping
		// reader is then opened over it.
		memoryStream.Position = 0L;
		reader = UtilityMethods.CreateReaderRemoveNamespace(memoryStream);
		if (value.ParseShape(reader, shapeType, relationsCollection, defaultDrawingPath))
		{
			return;
		}
		// If the registered parser declines the shape, it is parsed again from the start of the
		// buffer by a VmlShapeParser. The target is a new XlsShape that keeps the type's instance
		// and XmlTypeStream.
		value = new VmlShapeParser();
		memoryStream.Position = 0L;
		reader = UtilityMethods.CreateReaderRemoveNamespace(memoryStream);
		int instance = shapeType.Instance;
		Stream xmlTypeStream = shapeType.XmlTypeStream;
		shapeType = new XlsShape(shapeType.AppImplementation, shapeType.Parent);
		shapeType.VmlShape = true;
		shapeType.XmlTypeStream = xmlTypeStream;
		shapeType.SetInstance(instance);
		value.ParseShape(reader, shapeType, relationsCollection, defaultDrawingPath);
	}

	private void ParseShapeContainer(XmlReader reader, ShapeCollectionBase shapes, Dictionary<string, XlsShape> shapeTypes, Stream layoutStream)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (shapes == null)
		{
			throw new ArgumentNullException("shapes");
		}
		if (shapeTypes == null)
		{
			throw new ArgumentNullException("shapeTypes");
		}
		string typeName = null;
		string typeNumber = null;
		if (reader.MoveToAttribute("id"))
		{
			typeName = reader.Value;
		}
		if (reader.MoveToAttribute("spt", "urn:schemas-microsoft-com:office:office"))
		{
			typeNumber = reader.Value;
		}
		// Both the "id" and the office-namespace "spt" attributes are required. For example, id
		// "T1" with spt "75" is registered under parser key 75 and type key "T1".
		if (typeName == null || typeNumber == null)
		{
			throw new XmlException();
		}
		int num = int.Parse(typeNumber);
		reader.MoveToElement();
		ShapeParser value;
		// Any number without a parser gets a VmlShapeParser. This lets ParseVmlShape find a parser
		// later for every registered type.
		if (!shapeParsers.TryGetValue(num, out value))
		{
			value = new VmlShapeParser();
			shapeParsers[num] = value;
		}
		if (layoutStream != null)
		{
			shapes.ShapeLayoutStream = layoutStream;
		}
		XlsShape shapeType = value.ParseShapeType(reader, shapes);
		shapeType.SetInstance(num);
		shapeType.VmlShape = true;
		// When the same id appears twice, the first definition stays.
		if (!shapeTypes.ContainsKey(typeName))
		{
			shapeTypes.Add(typeName, shapeType);
		}
	}
}
