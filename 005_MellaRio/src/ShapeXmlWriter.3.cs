/*
 * Writes a bitmap shape as an XML shape element. Serialize opens the element, writes the id and
 * type attributes and a style list built from the shape's position, size and visibility, then
 * delegates image data and client data to base helpers. The overrides add bitmap-specific client
 * data elements and save the picture by registering its format with the workbook serializer and
 * recording a package relationship, whose new id SaveImage returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class ShapeXmlWriter : ShapeWriterBase
{
	public override void Serialize(XmlWriter writer, XlsShape shape, ChartDataHolder dataHolder, RelationsCollection relations)
	{
		int key = 11;
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		// The type value gets a leading '#' and the id is formatted from ShapeId; both are written
		// as attributes before the style list.
		string value = '#' + string.Format(RecordTableEnumerator.b("", key), shape.InnerSpRecord.GetShapeType());
		string value2 = string.Format(RecordTableEnumerator.b("", key), shape.ShapeId);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), value2);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), value);
		List<string> list = new List<string>();
		AddStyleProperties(list, shape);
		StringListWriter.Write(writer, list);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		// These two attributes are written only for bordered shapes; without a border they are
		// left out entirely.
		if (shape.HasBorder)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		}
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		writer.WriteStartElement(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null);
		writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		writer.WriteEndElement();
		WriteImageData(writer, shape, dataHolder, string.Empty, true, relations);
		WriteClientData(writer, shape, RecordTableEnumerator.b("", key));
		writer.WriteEndElement();
	}

	protected override void WriteClientDataContent(XmlWriter writer, XlsShape shape)
	{
		int key = 13;
		// Base content is written first, so the bitmap-specific elements always follow it.
		base.WriteClientDataContent(writer, shape);
		writer.WriteElementString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
		writer.WriteElementString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), string.Empty);
		XlsBitmapShape bitmapShape = shape as XlsBitmapShape;
		// Flag elements have null content, so only their presence carries the flag.
		if (bitmapShape.IsDDE)
		{
			writer.WriteElementString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null);
		}
		if (bitmapShape.IsCamera)
		{
			writer.WriteElementString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), null);
		}
		// A null or empty range writes no element.
		if (!string.IsNullOrEmpty(bitmapShape.RefRange))
		{
			writer.WriteElementString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key), bitmapShape.RefRange);
		}
	}

	public static void AddStyleProperties(List<string> properties, XlsShape shape)
	{
		int key = 1;
		// A fixed first entry comes before the four measurements in left, top, width, height
		// order, and one more entry is appended only for hidden shapes.
		properties.Add(RecordTableEnumerator.b("", key));
		AddMeasurement(properties, RecordTableEnumerator.b("", key), shape.Left);
		AddMeasurement(properties, RecordTableEnumerator.b("", key), shape.Top);
		AddMeasurement(properties, RecordTableEnumerator.b("", key), shape.Width);
		AddMeasurement(properties, RecordTableEnumerator.b("", key), shape.Height);
		if (!shape.Visible)
		{
			properties.Add(RecordTableEnumerator.b("", key));
		}
	}

	private static void AddMeasurement(List<string> properties, string name, int value)
	{
		int key = 19;
		// Pixels become points rounded to two decimals, so a converted 10.4967 becomes 10.5.
		// Formatting with a named culture instead of the thread's culture keeps the decimal
		// separator fixed.
		double points = Math.Round(UnitConverter.ConvertFromPixels(value, MeasureUnits.Point), 2);
		properties.Add(string.Format(RecordTableEnumerator.b("", key), name, points.ToString(new CultureInfo(RecordTableEnumerator.b("", key)))));
	}

	protected override string SaveImage(XlsShape shape, ChartDataHolder dataHolder, bool keepRawFormat, RelationsCollection relations)
	{
		int key = 4;
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", key));
		}
		XlsBitmapShape xlsBitmapShape = shape as XlsBitmapShape;
		Image image = xlsBitmapShape.Picture;
		int blipId = (int)xlsBitmapShape.BlipId;
		ImageFormat imageFormat;
		// With keepRawFormat the picture keeps its own format; otherwise it is saved as PNG.
		if (keepRawFormat)
		{
			imageFormat = image.RawFormat;
		}
		else
		{
			imageFormat = ImageFormat.Png;
		}
		WorkbookSerializer serializer = dataHolder.GetSerializer();
		dataHolder.GetSerializer().RegisterImageFormat(imageFormat);
		// BlipId counts from one and the lookup subtracts one, so BlipId 3 reads shared string 2.
		string text = serializer.GetSharedString(blipId - 1);
		// Each call creates a new relation id, which is returned so the caller can reference the
		// image.
		string relationId = relations.GenerateRelationId();
		// A path with this prefix is rewritten and stored without an added slash; any other path
		// gets a leading '/'.
		if (text.StartsWith(RecordTableEnumerator.b("", key)))
		{
			text = text.Replace(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
			relations[relationId] = new PackageRelationship(text, RecordTableEnumerator.b("", key));
		}
		else
		{
			relations[relationId] = new PackageRelationship('/' + text, RecordTableEnumerator.b("", key));
		}
		return relationId;
	}
}
