/*
 * Writes shape fills and cropped pictures as "blipFill" elements through the shared writer. The
 * two bounds methods return before PrepareElement when there is neither brush content nor a border
 * fill. When native gradients are off, they swap some gradient borders for a resolved reference.
 * The two picture methods map a source rectangle of the image onto a destination rectangle and
 * scale the whole image to match. The parts of the image outside the source become crop amounts
 * that are never negative.
 */
using Spire.Presentation.Converter.Entity;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Xml;

internal sealed partial class ShapeXmlWriter : ShapeWriterBase
{
	public override void WriteShapeBounds(Rectangle bounds, BrushOptions brush, Border border)
	{
		// Both a null brush and a brush without content count as nothing to paint, and likewise a
		// null border or a NoFill border.
		bool hasBrush = brush != null && brush.HasContent();
		bool hasFill = border != null && border.GetFillType() != FillType.NoFill;
		if (!hasBrush && !hasFill)
		{
			return;
		}
		PrepareElement();
		string text = null;
		// The gradient fallback runs only for gradient borders and only when UnitConverter reports
		// that native gradients are off.
		if (border != null && border.GetFillType() == FillType.Gradient && !UnitConverter.UseNativeGradients())
		{
			FillKind kind = border.GetFillKind();
			// Path gradients without a path shape, and the radial, rectangular, circular and shape
			// kinds, are resolved to a string. The border is then nulled so WriteFill gets only
			// the brush. Other gradients keep their border.
			if ((kind == FillKind.Path && border.GetPathShape() == null) || kind == FillKind.Radial || kind == FillKind.Rectangular || kind == FillKind.Circular || kind == FillKind.Shape)
			{
				ResolveGradientReference(border, out text);
				border = null;
			}
		}
		writer.WriteStartElement("blipFill");
		if (text != null)
		{
			writer.WriteAttributeString("rotWithShape", text);
		}
		// Integer bounds are passed to FormatRoundedFloat, so X, Y, Width and Height each go
		// through the same rounding as the float overload.
		writer.WriteAttributeString("dpi", FormatRoundedFloat(bounds.X));
		writer.WriteAttributeString("rotWithShape", FormatRoundedFloat(bounds.Y));
		writer.WriteAttributeString("w", FormatRoundedFloat(bounds.Width));
		writer.WriteAttributeString("h", FormatRoundedFloat(bounds.Height));
		WriteFill(brush, true, border);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Same steps as WriteShapeBounds, with float bounds written without any integer truncation.
	/// </summary>
	public override void WriteShapeBoundsF(RectangleF bounds, BrushOptions brush, Border border)
	{
		bool hasBrush = brush != null && brush.HasContent();
		bool hasFill = border != null && border.GetFillType() != FillType.NoFill;
		if (!hasBrush && !hasFill)
		{
			return;
		}
		PrepareElement();
		string text = null;
		if (border != null && border.GetFillType() == FillType.Gradient && !UnitConverter.UseNativeGradients())
		{
			FillKind kind = border.GetFillKind();
			if ((kind == FillKind.Path && border.GetPathShape() == null) || kind == FillKind.Radial || kind == FillKind.Rectangular || kind == FillKind.Circular || kind == FillKind.Shape)
			{
				ResolveGradientReference(border, out text);
				border = null;
			}
		}
		writer.WriteStartElement("blipFill");
		if (text != null)
		{
			writer.WriteAttributeString("rotWithShape", text);
		}
		writer.WriteAttributeString("dpi", FormatRoundedFloat(bounds.X));
		writer.WriteAttributeString("rotWithShape", FormatRoundedFloat(bounds.Y));
		writer.WriteAttributeString("w", FormatRoundedFloat(bounds.Width));
		writer.WriteAttributeString("h", FormatRoundedFloat(bounds.Height));
		WriteFill(brush, true, border);
		writer.WriteEndElement();
	}

	public override void WritePictureElement(Descriptor picture, RectangleF destination, RectangleF source, ColorMargins margins)
	{
		float imageWidth = picture.GetWidth();
		float imageHeight = picture.GetHeight();
		// For EMF images the size comes from the metafile's pixel bounds, whose origin need not be
		// zero.
		if (picture.GetFormat() == ImageFormat.Emf)
		{
			Image image = picture.GetImage();
			GraphicsUnit pageUnit = GraphicsUnit.Pixel;
			RectangleF bounds = image.GetBounds(ref pageUnit);
			imageWidth = bounds.Width;
			imageHeight = bounds.Height;
			RectangleF originalSource = source;
			// Clipping the source to the image bounds shrinks the destination in proportion.
			// Example: a source X 0 to 100 and bounds X 10 to 110 give an intersection X 10, width
			// 90. A destination X 0, width 200 then becomes X 20, width 180.
			source.Intersect(bounds);
			destination = new RectangleF(destination.X + (source.X - originalSource.X) / originalSource.Width * destination.Width, destination.Y + (source.Y - originalSource.Y) / originalSource.Height * destination.Height, source.Width / originalSource.Width * destination.Width, source.Height / originalSource.Height * destination.Height);
			// The source moves into coordinates relative to the image's own origin.
			source.X -= bounds.X;
			source.Y -= bounds.Y;
		}
		PrepareElement();
		// A zero or negative size, including an empty intersection, writes no element, though
		// PrepareElement has already run. This also keeps the divisions below from dividing by
		// zero.
		if (destination.Width <= 0f || destination.Height <= 0f || source.Width <= 0f || source.Height <= 0f)
		{
			return;
		}
		// The whole image is scaled by destination/source. Example: an image width of 400, a
		// source width of 100 and a destination width of 50 give a width of 200. With source X
		// 100, left is destination X minus 50.
		float width = imageWidth * destination.Width / source.Width;
		float height = imageHeight * destination.Height / source.Height;
		float left = destination.X - source.X / imageWidth * width;
		float top = destination.Y - source.Y / imageHeight * height;
		// Crops are in scaled output units. Where the source reaches past an image edge the value
		// is negative, and it is clamped to zero below.
		float cropLeft = source.Left / imageWidth * width;
		float cropRight = (1f - source.Right / imageWidth) * width;
		float cropTop = source.Top / imageHeight * height;
		float cropBottom = (1f - source.Bottom / imageHeight) * height;
		if (cropLeft < 0f)
		{
			cropLeft = 0f;
		}
		if (cropRight < 0f)
		{
			cropRight = 0f;
		}
		if (cropTop < 0f)
		{
			cropTop = 0f;
		}
		if (cropBottom < 0f)
		{
			cropBottom = 0f;
		}
		// The image is written first, and its returned string is used in the last attribute.
		string imageData = WritePictureElement(picture, width, height);
		writer.WriteStartElement("blipFill");
		writer.WriteAttributeString("dpi", FormatRoundedFloat(left));
		writer.WriteAttributeString("rotWithShape", FormatRoundedFloat(top));
		writer.WriteAttributeString("w", FormatRoundedFloat(width));
		writer.WriteAttributeString("h", FormatRoundedFloat(height));
		// The crop attribute appears only if some crop is positive. Values are truncated to int
		// and ordered top, right, bottom, left.
		if (cropLeft > 0f || cropRight > 0f || cropTop > 0f || cropBottom > 0f)
		{
			writer.WriteAttributeString("a", "a" + XmlConvert.ToString((int)cropTop) + ',' + XmlConvert.ToString((int)cropRight) + ',' + XmlConvert.ToString((int)cropBottom) + ',' + XmlConvert.ToString((int)cropLeft) + ')');
		}
		writer.WriteAttributeString("a", "");
		writer.WriteAttributeString("a", "a" + imageData);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Same mapping as WritePictureElement for a BitmapSource. Here EMF is detected by the format
	/// name and the image goes through WriteBlipElement.
	/// </summary>
	public override void WriteBitmapElement(BitmapSource picture, RectangleF destination, RectangleF source, ColorMargins margins)
	{
		float imageWidth = picture.GetWidth();
		float imageHeight = picture.GetHeight();
		if (picture.GetFormatName() == "emf")
		{
			Image image = picture.GetImage();
			GraphicsUnit pageUnit = GraphicsUnit.Pixel;
			RectangleF bounds = image.GetBounds(ref pageUnit);
			imageWidth = bounds.Width;
			imageHeight = bounds.Height;
			RectangleF originalSource = source;
			source.Intersect(bounds);
			destination = new RectangleF(destination.X + (source.X - originalSource.X) / originalSource.Width * destination.Width, destination.Y + (source.Y - originalSource.Y) / originalSource.Height * destination.Height, source.Width / originalSource.Width * destination.Width, source.Height / originalSource.Height * destination.Height);
			source.X -= bounds.X;
			source.Y -= bounds.Y;
		}
		PrepareElement();
		if (destination.Width <= 0f || destination.Height <= 0f || source.Width <= 0f || source.Height <= 0f)
		{
			return;
		}
		// Same scaling as above, so the source rectangle exactly fills the destination.
		float width = imageWidth * destination.Width / source.Width;
		float height = imageHeight * destination.Height / source.Height;
		float left = destination.X - source.X / imageWidth * width;
		float top = destination.Y - source.Y / imageHeight * height;
		float cropLeft = source.Left / imageWidth * width;
		float cropRight = (1f - source.Right / imageWidth) * width;
		float cropTop = source.Top / imageHeight * height;
		float cropBottom = (1f - source.Bottom / imageHeight) * height;
		if (cropLeft < 0f)
		{
			cropLeft = 0f;
		}
		if (cropRight < 0f)
		{
			cropRight = 0f;
		}
		if (cropTop < 0f)
		{
			cropTop = 0f;
		}
		if (cropBottom < 0f)
		{
			cropBottom = 0f;
		}
		// The image data is produced at the scaled size before the blipFill element is opened.
		string imageData = WriteBlipElement(picture, width, height);
		writer.WriteStartElement("blipFill");
		writer.WriteAttributeString("dpi", FormatRoundedFloat(left));
		writer.WriteAttributeString("rotWithShape", FormatRoundedFloat(top));
		writer.WriteAttributeString("w", FormatRoundedFloat(width));
		writer.WriteAttributeString("h", FormatRoundedFloat(height));
		if (cropLeft > 0f || cropRight > 0f || cropTop > 0f || cropBottom > 0f)
		{
			writer.WriteAttributeString("a", "a" + XmlConvert.ToString((int)cropTop) + ',' + XmlConvert.ToString((int)cropRight) + ',' + XmlConvert.ToString((int)cropBottom) + ',' + XmlConvert.ToString((int)cropLeft) + ')');
		}
		writer.WriteAttributeString("a", "");
		writer.WriteAttributeString("a", "a" + imageData);
		writer.WriteEndElement();
	}
}
