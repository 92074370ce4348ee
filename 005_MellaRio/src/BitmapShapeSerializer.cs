/*
 * Writes bitmap picture shapes as XML elements for a worksheet part and stores each picture as an
 * image part linked by a relation. WriteShape is the entry point: it writes the shape's name, id
 * reference and option values, then calls WriteShapeAttributes, which writes any image adjustment
 * and crop values and calls SaveImage to add the picture to the package and get back a relation
 * id. WriteType writes a fixed type definition whose repeated child elements come from the static
 * s_values table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class BitmapShapeSerializer : ShapeSerializer
{
	/// <summary>
	/// Twelve strings set once by the static constructor, each becoming the single attribute of one
	/// child element in WriteType.
	/// </summary>
	private static readonly string[] s_values;

	public override void WriteShape(XmlWriter writer, XlsShape shape, WorksheetPartSerializer serializer, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("");
		}
		// The id reference is '#' plus the shape id from the shape's inner record, formatted by
		// the format string.
		string name = '#' + string.Format("", shape.InnerSpRecord.GetShapeId());
		writer.WriteStartElement("", "");
		writer.WriteAttributeString("", shape.Name);
		writer.WriteAttributeString("", name);
		// The cast throws InvalidCastException for any shape that is not an XlsBitmapShape, so
		// only bitmap shapes may be routed here.
		XlsBitmapShape xlsBitmapShape = (XlsBitmapShape)shape;
		_ = xlsBitmapShape.Picture;
		_ = xlsBitmapShape.Worksheet.PageSetupBase;
		List<string> list = new List<string>();
		// Option values are collected into a list first, then written as a group before the
		// attribute element.
		ShapeOptionHelper.FillOptionValues(list, shape);
		OptionsSerializer.Serialize(writer, list);
		// Passes no ImageID, so no image-id attribute is written; passes true, so the picture
		// keeps its own raw format. Relations come from serializer.ShapeRelations, not from the
		// relations argument.
		WriteShapeAttributes(writer, shape, serializer, null, true, serializer.ShapeRelations);
		writer.WriteEndElement();
	}

	public override void WriteType(XmlWriter writer, Type shape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}
		writer.WriteStartElement("", "");
		string value = string.Format("", 75);
		writer.WriteAttributeString("", value);
		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("", "", 75.ToString());
		writer.WriteAttributeString("", "", "");
		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("", "");
		writer.WriteStartElement("", "");
		writer.WriteAttributeString("", "");
		writer.WriteEndElement();
		writer.WriteStartElement("", "");
		// Writes one child element per entry of s_values, in array order, all inside the element
		// opened just above.
		int num = 0;
		int num2 = s_values.Length;
		while (num < num2)
		{
			writer.WriteStartElement("", "");
			writer.WriteAttributeString("", s_values[num]);
			writer.WriteEndElement();
			num++;
		}
		writer.WriteEndElement();
		writer.WriteStartElement("", "");
		writer.WriteAttributeString("", "", "");
		writer.WriteAttributeString("", "");
		writer.WriteAttributeString("", "", "");
		writer.WriteEndElement();
		writer.WriteStartElement("", "");
		writer.WriteAttributeString("", "", "");
		writer.WriteAttributeString("", "");
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	internal void WriteShapeAttributes(XmlWriter writer, XlsShape shape, WorksheetPartSerializer serializer, string ImageID, bool useNewImageId, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}
		if (shape == null)
		{
			throw new ArgumentNullException("");
		}
		writer.WriteStartElement("", "");
		XlsBitmapShape xlsBitmapShape = shape as XlsBitmapShape;
		if (xlsBitmapShape != null)
		{
			if (xlsBitmapShape.Gain != null)
			{
				writer.WriteAttributeString("", xlsBitmapShape.Gain);
			}
			if (xlsBitmapShape.Blacklevel != null)
			{
				writer.WriteAttributeString("", xlsBitmapShape.Blacklevel);
			}
			// Offsets are scaled by 2/3 with integer division, which truncates: 30 becomes 20, and
			// 1 becomes 0. Any result of zero or less leaves the attribute out.
			int num = xlsBitmapShape.CropTopOffset * 2 / 3;
			if (num > 0)
			{
				writer.WriteAttributeString("", num.ToString((IFormatProvider)CultureInfo.InvariantCulture) + "");
			}
			int num3 = xlsBitmapShape.CropBottomOffset * 2 / 3;
			if (num3 > 0)
			{
				writer.WriteAttributeString("", num3.ToString((IFormatProvider)CultureInfo.InvariantCulture) + "");
			}
			int num5 = xlsBitmapShape.CropLeftOffset * 2 / 3;
			if (num5 > 0)
			{
				writer.WriteAttributeString("", num5.ToString((IFormatProvider)CultureInfo.InvariantCulture) + "");
			}
			int num2 = xlsBitmapShape.CropRightOffset * 2 / 3;
			if (num2 > 0)
			{
				writer.WriteAttributeString("", num2.ToString((IFormatProvider)CultureInfo.InvariantCulture) + "");
			}
		}
		// The image must be saved before its relation id can be written as an attribute.
		string value = SaveImage(shape, serializer, useNewImageId, relations);
		writer.WriteAttributeString("", "", value);
		if (ImageID != null)
		{
			writer.WriteAttributeString("", "", ImageID);
		}
		writer.WriteEndElement();
	}

	protected virtual string SaveImage(XlsShape shape, WorksheetPartSerializer serializer, bool useNewImageId, RelationsCollection relations)
	{
		if (shape == null)
		{
			throw new ArgumentNullException("");
		}
		XlsBitmapShape xlsBitmapShape = shape as XlsBitmapShape;
		Image picture = xlsBitmapShape.Picture;
		ImageFormat imageFormat;
		// True keeps the picture's original encoding; false re-encodes it as PNG.
		if (useNewImageId)
		{
			imageFormat = picture.RawFormat;
		}
		else
		{
			imageFormat = ImageFormat.Png;
		}
		ChartContext package = serializer.Package;
		serializer.Package.SetImageFormat(imageFormat);
		// The returned string becomes the relation target once '/' is prefixed; the new relation
		// id is what the caller writes into the XML.
		string extension = package.AddImage(picture, imageFormat, null);
		string result = relations.GenerateRelationId();
		relations[result] = new ParsedRelation('/' + extension, "");
		return result;
	}

	static BitmapShapeSerializer()
	{
		s_values = new string[12]
		{
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			"",
			""
		};
	}
}
