/*
 * Writes a cropped picture as an XML element. Both methods turn a source rectangle inside the
 * image and a destination rectangle into three things: a full-image scale, an offset for the image
 * origin and four crop insets. They emit these after the fill that WritePictureFill or
 * WriteTextureFill writes. The two methods share the same arithmetic and differ only in how they
 * get the image size and which fill writer they call. When the image's own pixel bounds are used,
 * the source is first clipped to them and the destination is shrunk in proportion.
 */
using System.Drawing;
using System.Xml;

internal sealed partial class ShapeXmlWriter : ShapeWriterBase
{
	#region Public Methods

	public override void WriteImageCrop(PictureBase picture, RectangleF destRect, RectangleF srcRect, ImageAttributes imageTransform)
	{
		float srcWidth = picture.Width();
		float srcHeight = picture.Height();
		if (picture.Format() == System.Drawing.Imaging.ImageFormat.Emf)
		{
			Image thumbnail = picture.Thumbnail();
			GraphicsUnit pixel = GraphicsUnit.Pixel;
			// For EMF pictures the size comes from the thumbnail's pixel bounds, which may not
			// start at the origin, so the source rectangle is clipped and rebased against them.
			RectangleF imageBounds = thumbnail.GetBounds(ref pixel);
			srcWidth = imageBounds.Width;
			srcHeight = imageBounds.Height;
			RectangleF original = srcRect;
			srcRect.Intersect(imageBounds);
			// Shrinks destRect by the same fractions that clipping removed from srcRect; for
			// example bounds (0,0,100,100), srcRect (-10,0,50,50) and destRect (0,0,100,100) give
			// srcRect (0,0,40,50) and destRect (20,0,80,100).
			destRect = new RectangleF(
				destRect.X + (srcRect.X - original.X) / original.Width * destRect.Width,
				destRect.Y + (srcRect.Y - original.Y) / original.Height * destRect.Height,
				srcRect.Width / original.Width * destRect.Width,
				srcRect.Height / original.Height * destRect.Height);
			// Rebases the clipped source so it is relative to the bounds' top-left corner,
			// matching srcWidth and srcHeight.
			srcRect.X -= imageBounds.X;
			srcRect.Y -= imageBounds.Y;
		}
		WriteElementStart();
		// An empty clip or a degenerate rectangle leaves nothing to draw, and this check also
		// keeps the divisions below from dividing by zero.
		if (srcRect.Width <= 0f || srcRect.Height <= 0f || destRect.Width <= 0f || destRect.Height <= 0f)
		{
			return;
		}
		// The scale is the size the whole image takes when srcRect is stretched over destRect, and
		// left/top place the image origin; a 100x100 image with srcRect (10,20,50,40) and destRect
		// (0,0,200,100) gives scale 400x250, left -40 and top -50.
		float scaleX = srcWidth * destRect.Width / srcRect.Width;
		float scaleY = srcHeight * destRect.Height / srcRect.Height;
		float left = destRect.X - srcRect.X / srcWidth * scaleX;
		float top = destRect.Y - srcRect.Y / srcHeight * scaleY;
		// Crop insets are in destination units; the same example gives left 40, right 160, top 50
		// and bottom 100.
		float cropLeft = srcRect.Left / srcWidth * scaleX;
		float cropRight = (1f - srcRect.Right / srcWidth) * scaleX;
		float cropTop = srcRect.Top / srcHeight * scaleY;
		float cropBottom = (1f - srcRect.Bottom / srcHeight) * scaleY;
		// A source rectangle reaching past the image edge yields a negative inset, which is
		// clamped to zero.
		if (cropLeft < 0f)
		{
			cropLeft = 0f;
		}
		if (cropTop < 0f)
		{
			cropTop = 0f;
		}
		if (cropRight < 0f)
		{
			cropRight = 0f;
		}
		if (cropBottom < 0f)
		{
			cropBottom = 0f;
		}
		string transformString = WritePictureFill(picture, scaleX, scaleY);
		Writer.WriteStartElement("a");
		Writer.WriteAttributeString("v", FormatRounded(left));
		Writer.WriteAttributeString("v", FormatRounded(top));
		Writer.WriteAttributeString("v", FormatRounded(scaleX));
		Writer.WriteAttributeString("v", FormatRounded(scaleY));
		// The crop attribute is written only when some inset is positive, with values truncated to
		// integers in top, right, bottom, left order.
		if (cropLeft > 0f || cropRight > 0f || cropTop > 0f || cropBottom > 0f)
		{
			Writer.WriteAttributeString("", string.Concat(new string[]
			{
				"",
				XmlConvert.ToString((int)cropTop), ",",
				XmlConvert.ToString((int)cropRight), ",",
				XmlConvert.ToString((int)cropBottom), ",",
				XmlConvert.ToString((int)cropLeft), ")"
			}));
		}
		Writer.WriteAttributeString("v", "v");
		Writer.WriteAttributeString("a", string.Concat("", transformString));
		Writer.WriteEndElement();
	}

	public override void WriteRasterCrop(BitmapImageData image, RectangleF destRect, RectangleF srcRect, ImageAttributes imageTransform)
	{
		float srcWidth = image.GetWidth();
		float srcHeight = image.GetHeight();
		// When the format name matches, the size comes from the decoded image's pixel bounds,
		// clipped and rebased exactly as in WriteImageCrop.
		if (image.GetFormatName() == "")
		{
			Image raster = image.GetImage();
			GraphicsUnit pixel = GraphicsUnit.Pixel;
			RectangleF imageBounds = raster.GetBounds(ref pixel);
			srcWidth = imageBounds.Width;
			srcHeight = imageBounds.Height;
			RectangleF original = srcRect;
			srcRect.Intersect(imageBounds);
			destRect = new RectangleF(
				destRect.X + (srcRect.X - original.X) / original.Width * destRect.Width,
				destRect.Y + (srcRect.Y - original.Y) / original.Height * destRect.Height,
				srcRect.Width / original.Width * destRect.Width,
				srcRect.Height / original.Height * destRect.Height);
			srcRect.X -= imageBounds.X;
			srcRect.Y -= imageBounds.Y;
		}
		WriteElementStart();
		if (srcRect.Width <= 0f || srcRect.Height <= 0f || destRect.Width <= 0f || destRect.Height <= 0f)
		{
			return;
		}
		// Same scale, offset and crop arithmetic as WriteImageCrop, so a change to one method
		// needs the same change in the other.
		float scaleX = srcWidth * destRect.Width / srcRect.Width;
		float scaleY = srcHeight * destRect.Height / srcRect.Height;
		float left = destRect.X - srcRect.X / srcWidth * scaleX;
		float top = destRect.Y - srcRect.Y / srcHeight * scaleY;
		float cropLeft = srcRect.Left / srcWidth * scaleX;
		float cropRight = (1f - srcRect.Right / srcWidth) * scaleX;
		float cropTop = srcRect.Top / srcHeight * scaleY;
		float cropBottom = (1f - srcRect.Bottom / srcHeight) * scaleY;
		if (cropLeft < 0f)
		{
			cropLeft = 0f;
		}
		if (cropTop < 0f)
		{
			cropTop = 0f;
		}
		if (cropRight < 0f)
		{
			cropRight = 0f;
		}
		if (cropBottom < 0f)
		{
			cropBottom = 0f;
		}
		// The texture fill is written before the element opens, and the string it returns goes
		// into the final attribute.
		string transformString = WriteTextureFill(image, scaleX, scaleY);
		Writer.WriteStartElement("a");
		Writer.WriteAttributeString("v", FormatRounded(left));
		Writer.WriteAttributeString("v", FormatRounded(top));
		Writer.WriteAttributeString("v", FormatRounded(scaleX));
		Writer.WriteAttributeString("v", FormatRounded(scaleY));
		if (cropLeft > 0f || cropRight > 0f || cropTop > 0f || cropBottom > 0f)
		{
			Writer.WriteAttributeString("", string.Concat(new string[]
			{
				"",
				XmlConvert.ToString((int)cropTop), ",",
				XmlConvert.ToString((int)cropRight), ",",
				XmlConvert.ToString((int)cropBottom), ",",
				XmlConvert.ToString((int)cropLeft), ")"
			}));
		}
		Writer.WriteAttributeString("v", "v");
		Writer.WriteAttributeString("a", string.Concat("", transformString));
		Writer.WriteEndElement();
	}

	#endregion
}
