/*
 * Writes a worksheet's OLE objects as XML. WriteOleObject emits an embeddedControls element with
 * one control per object and gives embedded objects a relation id when they lack one.
 * WriteOleObjects wraps the control elements from WriteEachOleObject in a controls element, and
 * each control holds an oleObject element followed by a shape reference. Both top-level methods
 * write nothing when the worksheet reports no OLE objects or an empty collection.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class WorksheetXmlWriter
{
	private void WriteOleObject(XmlWriter writer, XlsWorksheet worksheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		// Returning before any start element keeps a worksheet without objects from producing an
		// empty embeddedControls wrapper.
		if (!worksheet.HasOleObjects || worksheet.OleObjects.Count == 0)
		{
			return;
		}
		// Declared outside the loop, but set and read only for embedded shapes.
		string value = null;
		ChartDataHolder dataHolder = worksheet.DataHolder;
		writer.WriteStartElement("embeddedControls");
		OleObjectCollection oleObjects = (OleObjectCollection)worksheet.OleObjects;
		for (int i = 0; i < oleObjects.Count; i++)
		{
			DrawingShape shape = (DrawingShape)oleObjects[i];
			if (shape.aidt() == OleLinkType.Embed)
			{
				value = shape.aiee();
				if (value == null)
				{
					// An embedded object without a stored id gets a fresh one from the data
					// holder, and the id is stored back on the shape so later writes reuse it.
					value = dataHolder.umn().GenerateRelationId();
					shape.aidy(value);
				}
				dataHolder.umn()[value] = null;
			}
			writer.WriteStartElement("control");
			writer.WriteAttributeString("r:id", XmlValueConverter.aykx(shape.__n4523540f1504cd17100c4835()));
			// dvAspect is written only for icon display; other aspects omit the attribute.
			if (shape.aiec() == DVAspect.DVASPECT_ICON)
			{
				writer.WriteAttributeString("dvAspect", shape.aiec().ToString());
			}
			if (shape.aidt() == OleLinkType.Link)
			{
				// The link name is one-based: an index of 0 gives "OLE_LINK1".
				int num2 = shape.aiej() + 1;
				string value2 = string.Format("OLE_LINK{0}", num2);
				writer.WriteAttributeString("link", value2);
				string update = shape.aiec() == DVAspect.DVASPECT_ICON ? "" : "";
				writer.WriteAttributeString("", update);
			}
			int num = (shape.aidy() as XlsShape).ShapeId;
			writer.WriteAttributeString("shapeId", num.ToString());
			if (shape.aidt() == OleLinkType.Embed)
			{
				writer.WriteAttributeString("progId", "", value);
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private void WriteOleObjects(XmlWriter writer, XlsWorksheet worksheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		if (!worksheet.HasOleObjects)
		{
			return;
		}
		if (worksheet.OleObjects.Count == 0)
		{
			return;
		}
		// The wrapper is opened only after both emptiness checks pass, and WriteEachOleObject
		// fills it before it is closed.
		writer.WriteStartElement("controls");
		WriteEachOleObject(writer, worksheet);
		writer.WriteEndElement();
	}

	public void WriteEachOleObject(XmlWriter writer, XlsWorksheet worksheet)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		OleObjectCollection oleObjects = (OleObjectCollection)worksheet.OleObjects;
		using (System.Collections.Generic.List<IOleObject>.Enumerator enumerator = oleObjects.GetEnumerator())
		{
			// Objects are visited in collection order, so the control elements appear in that same
			// order.
			while (enumerator.MoveNext())
			{
				DrawingShape shape = (DrawingShape)enumerator.Current;
				writer.WriteStartElement("control", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
				// The order of these two calls sets the child order inside each control: the
				// oleObject element comes first, then the shape reference.
				WriteOleObjectElement(writer, worksheet, shape);
				WriteShapeReference(writer, worksheet, shape);
				writer.WriteEndElement();
			}
		}
	}

	public void WriteOleObjectElement(XmlWriter writer, XlsWorksheet worksheet, DrawingShape shape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		if (worksheet == null)
		{
			throw new ArgumentNullException("worksheet");
		}
		if (shape == null)
		{
			throw new Exception("oleObject");
		}
		writer.WriteStartElement("oleObject", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
		writer.WriteAttributeString("r", "id");
		// The shape's drawing content is written inside the oleObject element, which is closed
		// right after it.
		WriteDrawingShape(writer, worksheet, shape);
		writer.WriteEndElement();
	}
}
