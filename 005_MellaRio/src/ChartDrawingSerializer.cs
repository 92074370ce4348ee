/*
 * Writes chart fill and line details as XML: join-style elements, picture fills with their package
 * relation and tile or stretch settings, and gradient stop lists. WriteFillPicture finds the
 * image, either the fill's own picture or a built-in texture rebuilt from resource bytes. It
 * passes that image to WriteImageFillRelation, which saves it through the series data, registers a
 * relation and writes the reference, then calls WritePicTile or WritePicStretch. WriteGradientFill
 * chooses between the current and preserved gradient stops before handing them to
 * GradientStopsWriter. The relations collection is shared state: each picture fill adds one entry
 * under a newly generated id.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.RichText;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Styles;
using MellaRio.Core.Spreadsheet.Theme;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

internal partial class ChartDrawingSerializer
{
	private void CheckTextArea(XmlWriter writer, IChartTextArea textArea)
	{
		throw new Exception(sprᨓ.ᜀ(44295));
	}

	private static void WriteBorderJoin(XmlWriter writer, XLSXBorderJoinType joinType)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(sprᨓ.ᜀ(44295));
		}
		// Stays null for any join type other than the three handled below, and then nothing is
		// written.
		string elementName = null;
		switch (joinType)
		{
		case XLSXBorderJoinType.Round:
			elementName = sprᨓ.ᜀ(44295);
			break;
		case XLSXBorderJoinType.Bevel:
			elementName = sprᨓ.ᜀ(44295);
			break;
		case XLSXBorderJoinType.Mitter:
			elementName = sprᨓ.ᜀ(44295);
			break;
		}
		if (elementName != null)
		{
			writer.WriteElementString(elementName, sprᨓ.ᜀ(44295), string.Empty);
		}
	}

	private static void WriteImageFillRelation(XmlWriter writer, Image image, ChartSeriesData seriesData, RelationsCollection relations, IShapeFill fill)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(sprᨓ.ᜀ(44295));
		}
		if (image == null)
		{
			throw new ArgumentNullException(sprᨓ.ᜀ(44295));
		}
		if (seriesData == null)
		{
			throw new ArgumentNullException(sprᨓ.ᜀ(44295));
		}
		if (relations == null)
		{
			throw new ArgumentNullException(sprᨓ.ᜀ(44295));
		}
		// The saved image's path, prefixed with a slash, becomes the relation target. The
		// generated key is then written as an attribute so the XML refers to that relation.
		string text = seriesData.SaveImage(image, null);
		string key = relations.GenerateRelationId();
		relations[key] = new Relation("/" + text, sprᨓ.ᜀ(44295));
		writer.WriteStartElement(sprᨓ.ᜀ(44295), sprᨓ.ᜀ(44295));
		writer.WriteStartElement(sprᨓ.ᜀ(44295), sprᨓ.ᜀ(44295));
		writer.WriteAttributeString(sprᨓ.ᜀ(44295), sprᨓ.ᜀ(44295), key);
		writer.WriteEndElement();
		// Tiling is chosen only when the Tile flag is set and a PicTile exists. Fills that are not
		// XlsShapeFill, including a null fill, get neither child element.
		XlsShapeFill xlsShapeFill = fill as XlsShapeFill;
		if (xlsShapeFill != null)
		{
			if (xlsShapeFill.Tile && xlsShapeFill.PicTile != null)
			{
				WritePicTile(writer, xlsShapeFill.PicTile);
			}
			else if (xlsShapeFill.PicStretch != null)
			{
				WritePicStretch(writer, xlsShapeFill.PicStretch);
			}
		}
		writer.WriteEndElement();
	}

	private static void WritePicTile(XmlWriter writer, PicTile tile)
	{
		writer.WriteStartElement(sprᨓ.ᜀ(44295), sprᨓ.ᜀ(44295));
		int value;
		// Zero values are omitted. The cast truncates before scaling, so an OffsetX of 2.7 becomes
		// 2 and is written as 25400.
		if (tile.OffsetX != 0.0)
		{
			value = (int)tile.OffsetX * 12700;
			writer.WriteAttributeString(sprᨓ.ᜀ(44295), value.ToString(CultureInfo.InvariantCulture));
		}
		if (tile.OffsetY != 0.0)
		{
			value = (int)tile.OffsetY * 12700;
			writer.WriteAttributeString(sprᨓ.ᜀ(44295), value.ToString(CultureInfo.InvariantCulture));
		}
		// Scale uses the same truncate-then-multiply order with a factor of 1000, so 1.5 is
		// written as 1000.
		if (tile.ScaleX != 0.0)
		{
			value = (int)tile.ScaleX * 1000;
			writer.WriteAttributeString(sprᨓ.ᜀ(44295), value.ToString(CultureInfo.InvariantCulture));
		}
		if (tile.ScaleY != 0.0)
		{
			value = (int)tile.ScaleY * 1000;
			writer.WriteAttributeString(sprᨓ.ᜀ(44295), value.ToString(CultureInfo.InvariantCulture));
		}
		string flip = string.Empty;
		switch (tile.TileFlipMode)
		{
		case TileFlipMode.Horizonal:
			flip = sprᨓ.ᜀ(44295);
			break;
		case TileFlipMode.Vertical:
			flip = sprᨓ.ᜀ(44295);
			break;
		case TileFlipMode.Both:
			flip = sprᨓ.ᜀ(44295);
			break;
		// None and any unlisted value share one branch, so the flip attribute is always written.
		case TileFlipMode.None:
		default:
			flip = sprᨓ.ᜀ(44295);
			break;
		}
		writer.WriteAttributeString(sprᨓ.ᜀ(44295), flip);
		string alignment = string.Empty;
		switch (tile.RectAlignmentType)
		{
		case RectAlignmentType.Bottom:
			alignment = sprᨓ.ᜀ(44295);
			break;
		case RectAlignmentType.BottomLeft:
			alignment = sprᨓ.ᜀ(44295);
			break;
		case RectAlignmentType.BottomRight:
			alignment = sprᨓ.ᜀ(44295);
			break;
		case RectAlignmentType.Center:
			alignment = sprᨓ.ᜀ(44295);
			break;
		case RectAlignmentType.Left:
			alignment = sprᨓ.ᜀ(44295);
			break;
		case RectAlignmentType.Right:
			alignment = sprᨓ.ᜀ(44295);
			break;
		case RectAlignmentType.Top:
			alignment = sprᨓ.ᜀ(44295);
			break;
		case RectAlignmentType.TopLeft:
			alignment = sprᨓ.ᜀ(44295);
			break;
		case RectAlignmentType.TopRight:
			alignment = sprᨓ.ᜀ(44295);
			break;
		// Any alignment value not listed above falls back here, so the attribute is always
		// present.
		default:
			alignment = sprᨓ.ᜀ(44295);
			break;
		}
		writer.WriteAttributeString(sprᨓ.ᜀ(44295), alignment);
		writer.WriteEndElement();
	}

	private static void WritePicStretch(XmlWriter writer, PicStretch stretch)
	{
		writer.WriteStartElement(sprᨓ.ᜀ(44295), sprᨓ.ᜀ(44295));
		// Edge attributes go on the inner element. Each zero edge is omitted, and the others are
		// truncated and then multiplied by 1000, so a Left of 3 gives 3000.
		writer.WriteStartElement(sprᨓ.ᜀ(44295), sprᨓ.ᜀ(44295));
		int value;
		if (stretch.Left != 0.0)
		{
			value = (int)stretch.Left * 1000;
			writer.WriteAttributeString(sprᨓ.ᜀ(44295), value.ToString(CultureInfo.InvariantCulture));
		}
		if (stretch.Top != 0.0)
		{
			value = (int)stretch.Top * 1000;
			writer.WriteAttributeString(sprᨓ.ᜀ(44295), value.ToString(CultureInfo.InvariantCulture));
		}
		if (stretch.Right != 0.0)
		{
			value = (int)stretch.Right * 1000;
			writer.WriteAttributeString(sprᨓ.ᜀ(44295), value.ToString(CultureInfo.InvariantCulture));
		}
		if (stretch.Bottom != 0.0)
		{
			value = (int)stretch.Bottom * 1000;
			writer.WriteAttributeString(sprᨓ.ᜀ(44295), value.ToString(CultureInfo.InvariantCulture));
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private static void WriteFillPicture(XmlWriter writer, IShapeFill fill, ChartSeriesData seriesData, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(sprᨓ.ᜀ(44295));
		}
		if (fill == null)
		{
			throw new ArgumentNullException(sprᨓ.ᜀ(44295));
		}
		if (seriesData == null)
		{
			throw new ArgumentNullException(sprᨓ.ᜀ(44295));
		}
		if (relations == null)
		{
			throw new ArgumentNullException(sprᨓ.ᜀ(44295));
		}
		Image image;
		GradientTextureType gradientTextureType = fill.Texture;
		// User-defined textures use the fill's own picture. Every other texture is rebuilt from an
		// embedded resource whose name ends with the enum's integer value.
		if (gradientTextureType == GradientTextureType.UserDefined)
		{
			image = fill.Picture;
		}
		else
		{
			byte[] resData = XlsShapeFill.GetResData(string.Concat(sprᨓ.ᜀ(44295), ((int)gradientTextureType).ToString()));
			// The image body skips the resource's first 25 bytes. WriteImageHeader is given the
			// full resource to write a header, and the body is appended after it.
			byte[] array = new byte[resData.Length - 25];
			Array.Copy(resData, 25, array, 0, array.Length);
			MemoryStream memoryStream = new MemoryStream();
			XlsShapeFill.WriteImageHeader(memoryStream, resData);
			memoryStream.Write(array, 0, array.Length);
			image = ImageHelper.LoadImage(memoryStream);
		}
		WriteImageFillRelation(writer, image, seriesData, relations, fill);
	}

	private static void WriteGradientFill(XmlWriter writer, IShapeFill fill, IWorkbook workbook)
	{
		// This is a direct cast, so a fill that is not an XlsShapeFill throws InvalidCastException
		// here.
		XlsShapeFill xlsShapeFill = (XlsShapeFill)(object)fill;
		GradientStops gradientStops = xlsShapeFill.GradientStops;
		GradientStops preservedGradient = xlsShapeFill.PreservedGradient;
		GradientStopsWriter stopsWriter = new GradientStopsWriter();
		bool hasOutOfRangeStop = false;
		// Flags the preserved gradient if any stop position is above 10000. A null preserved
		// gradient skips the loop.
		for (int i = 0; preservedGradient != null && i < preservedGradient.Count; i++)
		{
			if (preservedGradient[i].Position > 10000)
			{
				hasOutOfRangeStop = true;
			}
		}
		// Preserved stops replace the current ones in two cases: there are no current stops and
		// the fill reports no gradient support, or any preserved stop is out of range. For
		// example, preserved stops at 0 and 12000 win even when current stops exist.
		if (gradientStops == null && !((fill as ShapeFillImpl).IsGradientSupported))
		{
			gradientStops = preservedGradient;
		}
		else if (preservedGradient != null && hasOutOfRangeStop)
		{
			gradientStops = preservedGradient;
		}
		// gradientStops can still be null here when current stops are missing, gradients are
		// supported and no preserved stop is out of range.
		stopsWriter.WriteGradient(writer, gradientStops, workbook);
	}
}
