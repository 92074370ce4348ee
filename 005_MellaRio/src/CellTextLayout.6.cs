/*
 * Turns a shape node's picture stream into a DrawingGroup that is placed and scaled into a target
 * rectangle. It also registers a hyperlink when the node has one. BuildRotatedShape optionally
 * bakes the rotation into the bitmap and adjusts the bounds to the rotated footprint before
 * building the image. BuildImageGroup applies flips, rotation and the four crop rates from
 * node.kus().ftt(), and can add a border outline. Both methods end the same way: a null hyperlink
 * returns the group, a key found in ActiveCells fills ImageTable, BrushTable and Writer.ayuc, and
 * any other hyperlink becomes a LabelShape on the image.
 */
using System;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellTextLayout : DrawableBase
{
	/// <summary>
	/// The caller's stream is replaced by a new MemoryStream only when the bitmap itself gets
	/// rotated, and bounds is rewritten only when rotation is non-zero and the style is neither 20
	/// nor 32. With zero rotation, the image goes straight into the unchanged bounds.
	/// </summary>
	private DrawingGroup BuildRotatedShape(ShapeNode node, Stream stream, RectangleF bounds)
	{
		if (node.kus().RoundedRotation() != 0)
		{
			// The rotation is baked into pixels only when kve() is zero. GroupRecordStore.akwy
			// supplies the canvas size mw by mh, the source is centred on it, and it is turned
			// about its own centre by translating to the centre, rotating and translating back.
			// The canvas is first filled opaque white and saved as BMP.
			if (node.kve() == 0)
			{
				Image image = Image.FromStream(stream);
				int mw = 0;
				int mh = 0;
				GroupRecordStore.akwy(node.kus().RoundedRotation(), image.Width, image.Height, out mw, out mh);
				Bitmap bmp = new Bitmap(mw, mh);
				Graphics g = Graphics.FromImage(bmp);
				g.FillRectangle(new SolidBrush(Color.FromArgb(255, 255, 255, 255)), new Rectangle(0, 0, mw, mh));
				int lx = (mw - image.Width) / 2;
				int ty = (mh - image.Height) / 2;
				Rectangle destRect = new Rectangle(lx, ty, image.Width, image.Height);
				Point c = new Point(destRect.X + destRect.Width / 2, destRect.Y + destRect.Height / 2);
				g.TranslateTransform((float)c.X, (float)c.Y);
				g.RotateTransform((float)node.kus().RoundedRotation());
				g.TranslateTransform((float)(-c.X), (float)(-c.Y));
				g.DrawImage(image, destRect);
				stream = new MemoryStream();
				bmp.Save(stream, ImageFormat.Bmp);
			}
			if (node.kus().GetStyle() != (FormatCode)20 && node.kus().GetStyle() != (FormatCode)32)
			{
				float o = 0f;
				float r = 0f;
				float x = bounds.X + bounds.Width / 2f;
				float y = bounds.Y + bounds.Height / 2f;
				PointF[] array = new PointF[4];
				// Each corner of bounds is passed to ampk with the angle and the bounds centre.
				// The ampm and ampk overloads over the array then give x1 and y1, whose difference
				// is used as the width and height of the rotated footprint r2.
				array[0] = CellBorderRenderer.ampk((float)node.kus().RoundedRotation(), new PointF(bounds.X, bounds.Y), new PointF(x, y));
				array[1] = CellBorderRenderer.ampk((float)node.kus().RoundedRotation(), new PointF(bounds.X + bounds.Width, bounds.Y), new PointF(x, y));
				array[2] = CellBorderRenderer.ampk((float)node.kus().RoundedRotation(), new PointF(bounds.X, bounds.Y + bounds.Height), new PointF(x, y));
				array[3] = CellBorderRenderer.ampk((float)node.kus().RoundedRotation(), new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height), new PointF(x, y));
				PointF x1 = CellBorderRenderer.ampm(array);
				PointF y1 = CellBorderRenderer.ampk(array);
				RectangleF r2 = new RectangleF(x1.X, x1.Y, y1.X - x1.X, y1.Y - x1.Y);
				PointF pointF = CellBorderRenderer.ampk((float)node.kus().RoundedRotation(), new PointF(x, y), new PointF(bounds.X, bounds.Y));
				double rad = (double)(float)node.kus().RoundedRotation() * Math.PI / 180.0;
				// This picks one of three placements. Odd multiples of 90, including negative ones
				// such as -90 (-90 / 90 % 2 is -1), keep the original origin with the footprint
				// size. Angles whose sine is at most sin 60 degrees, for example 30 or 180, use
				// r2's origin. Steeper angles shift the origin by the gap between the
				// half-footprint point and the centre.
				if (node.kus().RoundedRotation() % 90 == 0 && node.kus().RoundedRotation() / 90 % 2 != 0)
				{
					bounds = new RectangleF(bounds.X, bounds.Y, y1.X - x1.X, y1.Y - x1.Y);
				}
				else if (!(Math.Abs(Math.Sin(rad)) > Math.Sin(1.0471975511965976)))
				{
					bounds = new RectangleF(r2.X, r2.Y, y1.X - x1.X, y1.Y - x1.Y);
				}
				else
				{
					pointF = new PointF(bounds.X + r2.Width / 2f, bounds.Y + r2.Height / 2f);
					o = pointF.X - x;
					r = pointF.Y - y;
					// Between 70 and 90 degrees exclusive, o and r get extra ratio-based nudges.
					// The divisors are the sine and cosine of the angle, which are non-zero on
					// this range.
					if (node.kus().RoundedRotation() > 70 && node.kus().RoundedRotation() < 90)
					{
						o += bounds.Width / bounds.Height / (float)Math.Abs(Math.Sin(rad));
						r -= bounds.Height / bounds.Width / (float)Math.Abs(Math.Cos(rad));
					}
					bounds = new RectangleF(bounds.X + o, r2.Y + r, y1.X - x1.X, y1.Y - x1.Y);
				}
			}
		}
		// The ImageDocument is built once at the node's inch size only to read two values for
		// destSize. The stream is then rewound and the document is rebuilt at that size.
		ImageDocument imgData = ImageDocument.__n454f63ac30c8322997ef025e(new PointF(0f, 0f), new SizeF((float)node.kus().GetWidthInches(), (float)node.kus().GetHeightInches()), stream);
		SizeF destSize = new SizeF((float)imgData.__n482d9673cfee5de391f97fde().__n9400f1b21cb527d7fa3d3eab(), (float)imgData.__n482d9673cfee5de391f97fde().__n535fa30d7e25dd8a49f15367());
		stream.Position = 0L;
		imgData = ImageDocument.__n454f63ac30c8322997ef025e(new PointF(0f, 0f), destSize, stream);
		imgData.__n454f63ac30c8322997ef025e(true);
		DrawingGroup currentLink = new DrawingGroup();
		// If the product of the two values is below 0.0001, the image is treated as empty and the
		// group is returned with nothing in it.
		if (imgData.__n482d9673cfee5de391f97fde().__n624b60c58c9d8bfb6ff1886c() * imgData.__n482d9673cfee5de391f97fde().__nc2356069e9d1e79ca9243781() < 0.0001)
		{
			return currentLink;
		}
		((Container)currentLink).__n454f63ac30c8322997ef025e((DrawingElement)imgData);
		float l = 0f;
		float t = 0f;
		SizeF size = imgData.__ne5b861a6d8a966dfca7e7341();
		float w = (float)size.Width;
		size = imgData.__ne5b861a6d8a966dfca7e7341();
		float h = (float)size.Height;
		// r1 grows the image rectangle by half a unit on every side, so a 100 by 50 image gives
		// (-0.5, -0.5, 101, 51). It is the area used for the hyperlink label.
		RectangleF r1 = new RectangleF(l - 0.5f, t - 0.5f, w + 1f, h + 1f);
		currentLink.__n454f63ac30c8322997ef025e(new Matrix2());
		float sx = 1f;
		float sy = 1f;
		// The scale maps the image size onto bounds, so a 100-wide image in 250-wide bounds gives
		// sx 2.5. With l and t both zero, the offset passed next reduces to the bounds origin.
		sx = bounds.Width / w;
		sy = bounds.Height / h;
		currentLink.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb(-l * sx + bounds.X, -t * sy + bounds.Y);
		// For hidden, printed nodes with kve() zero, the group's matrix also receives 180 and the
		// centre of bounds before the scale is applied.
		if (node.kus().IsHidden() && node.kve() == 0 && node.kus().IsPrinted())
		{
			currentLink.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb(180f, new PointF(bounds.Width / 2f, bounds.Height / 2f));
		}
		currentLink.__n1253e9373e781b7500266caa().__n19581e27de7ced00ff1ce50b(sx, sy);
		if (node.kus().Hyperlink() == null)
		{
			return currentLink;
		}
		// A hyperlink that is a key in ActiveCells links to a cell. The Cell4 is recorded against
		// the node, and a LabelShape covering bounds, whose name ends with the node's hash code,
		// is stored in BrushTable and added to Writer.ayuc.
		if (ActiveCells != null && ActiveCells.ContainsKey(node.kus().Hyperlink()))
		{
			Cell4 picture = (Cell4)ActiveCells[node.kus().Hyperlink()];
			ImageTable[node] = picture;
			LabelShape pictureLink = new LabelShape(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height), string.Concat(RecordTableEnumerator.b(string.Empty, 13), node.GetHashCode()));
			BrushTable[node] = pictureLink;
			((Container)Writer.ayuc).__n454f63ac30c8322997ef025e((DrawingElement)pictureLink);
		}
		else
		{
			imgData.__n454f63ac30c8322997ef025e(new LabelShape(r1, node.kus().Hyperlink().axbw()));
		}
		return currentLink;
	}

	/// <summary>
	/// The input is copied into memoryStream first, so later steps can reload the original bytes
	/// even after stream has been overwritten with a flipped or rotated picture.
	/// </summary>
	private DrawingGroup BuildImageGroup(ShapeNode node, Stream stream, RectangleF bounds)
	{
		ImageFormat2 imageType = BitmapFactory.tns(stream);
		MemoryStream memoryStream = new MemoryStream();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		byte[] array = new byte[stream.Length];
		stream.Read(array, 0, array.Length);
		memoryStream.Write(array, 0, array.Length);
		memoryStream.Flush();
		stream.Seek(0L, SeekOrigin.Begin);
		// Flips and pixel rotation happen here only for PictureShape nodes. Rotate180FlipX has the
		// same effect as a vertical flip, so aomz mirrors top to bottom. JPEG output is re-encoded
		// as PNG.
		if (node.kus() is PictureShape)
		{
			if (node.kus().Commands().awyf().aone() || node.kus().Commands().awyf().aomz())
			{
				Image image = Image.FromStream(memoryStream);
				if (node.kus().Commands().awyf().aone())
				{
					image.RotateFlip(RotateFlipType.RotateNoneFlipX);
				}
				if (node.kus().Commands().awyf().aomz())
				{
					image.RotateFlip(RotateFlipType.Rotate180FlipX);
				}
				if (BitmapFactory.tns(imageType) == ImageFormat.Jpeg)
				{
					image.Save(stream, ImageFormat.Png);
				}
				else
				{
					image.Save(stream, BitmapFactory.tns(imageType));
				}
			}
			if (node.kus().RoundedRotation() != 0)
			{
				Image image = Image.FromStream(stream);
				int mw = 0;
				int mh = 0;
				GroupRecordStore.akwy(node.kus().RoundedRotation(), image.Width, image.Height, out mw, out mh);
				Bitmap bmp = new Bitmap(mw, mh);
				Graphics g = Graphics.FromImage(bmp);
				// Unlike BuildRotatedShape, the canvas here is filled fully transparent and saved
				// as PNG, so the corners uncovered by rotation stay see-through.
				g.FillRectangle(new SolidBrush(Color.FromArgb(0, 255, 255, 255)), new Rectangle(0, 0, mw, mh));
				int lx = (mw - image.Width) / 2;
				int ty = (mh - image.Height) / 2;
				Rectangle destRect = new Rectangle(lx, ty, image.Width, image.Height);
				Point c = new Point(destRect.X + destRect.Width / 2, destRect.Y + destRect.Height / 2);
				g.TranslateTransform((float)c.X, (float)c.Y);
				g.RotateTransform((float)node.kus().RoundedRotation());
				g.TranslateTransform((float)(-c.X), (float)(-c.Y));
				g.DrawImage(image, destRect);
				stream = new MemoryStream();
				bmp.Save(stream, ImageFormat.Png);
			}
		}
		PenStyle eda = null;
		// When IsLocked2 is set, a border pen is derived from the node's style with both
		// protection flags cleared. eda is then drawn as a rectangle the size of r1 minus eda's
		// width value.
		if (node.kus().IsLocked2())
		{
			ShapeStyle5 imageProps = new ShapeStyle5(GroupRecordStore.akwy(node.kve()));
			GroupRecordStore.akwz(node.kus(), imageProps);
			imageProps.arno().akya((ProtectionFlag)0);
			imageProps.arno().akxy((ProtectionFlag)0);
			Pen pen = LabelLayout3.CreatePen(imageProps.arno());
			eda = new PenStyle(pen.Color, imageProps.arno().akyf());
		}
		ImageDocument imgData;
		DrawingGroup currentLink;
		RectangleF r1;
		// Cropping combined with rotation or flipping is done in pixels, starting from the
		// unmodified copy in memoryStream. Without rotation or flip, cropping is done by clipping
		// and offsetting instead.
		if ((node.kus().RoundedRotation() != 0 || node.kus().Commands().awyf().aone() || node.kus().Commands().awyf().aomz())
			&& (node.kus().ftt().fqt() != 0.0 || node.kus().ftt().fqu() != 0.0 || node.kus().ftt().fqp() != 0.0 || node.kus().ftt().fqr() != 0.0))
		{
			memoryStream.Seek(0L, SeekOrigin.Begin);
			Image source = Image.FromStream(memoryStream);
			FontDefinition transform = node.kus().ftt();
			double left_Rate = transform.fqt();
			double right_Rate = transform.fqu();
			double top_Rate = transform.fqp();
			double bottom_Rate = transform.fqr();
			// The crop rates are fractions of the source size. With width 200, left 0.1 and right
			// 0.2, l is 20 and w is 140, so r1 is 141 wide and the cropped bitmap is 142 wide.
			float l = (float)(source.Size.Width * left_Rate);
			float t = (float)(source.Size.Height * top_Rate);
			float w = (float)(source.Size.Width * (1.0 - left_Rate - right_Rate));
			float h = (float)(source.Size.Height * (1.0 - top_Rate - bottom_Rate));
			r1 = new RectangleF(l - 0.5f, t - 0.5f, w + 1f, h + 1f);
			Bitmap cropped = new Bitmap((int)r1.Width + 1, (int)r1.Height + 1);
			Graphics g = Graphics.FromImage(cropped);
			g.TranslateTransform(-l, -t);
			g.DrawImage(source, r1, new Rectangle((int)l, (int)t, (int)w, (int)h), GraphicsUnit.Pixel);
			g.Dispose();
			GraphicsPath graphicsPath = new GraphicsPath();
			graphicsPath.AddRectangle(new Rectangle(0, 0, cropped.Width, cropped.Height));
			Matrix matrix = new Matrix();
			matrix.Rotate((float)node.kus().RoundedRotation());
			// The bounds of the cropped rectangle under the rotation matrix size the target
			// bitmap. Translating by minus their origin keeps the rotated pixels at non-negative
			// coordinates.
			RectangleF rotatedBounds = graphicsPath.GetBounds(matrix);
			Bitmap rotated = new Bitmap((int)rotatedBounds.Width, (int)rotatedBounds.Height);
			g = Graphics.FromImage(rotated);
			g.TranslateTransform(-rotatedBounds.X, -rotatedBounds.Y);
			g.RotateTransform((float)node.kus().RoundedRotation());
			g.DrawImageUnscaled(cropped, 0, 0);
			MemoryStream ms = new MemoryStream();
			rotated.Save(ms, ImageFormat.Png);
			ms.Seek(0L, SeekOrigin.Begin);
			ms.Position = 0L;
			// Flips are applied after the crop and rotation, and the result is written back into
			// ms.
			if (node.kus().Commands().awyf().aone() || node.kus().Commands().awyf().aomz())
			{
				Image flipped = Image.FromStream(ms);
				if (node.kus().Commands().awyf().aone())
				{
					flipped.RotateFlip(RotateFlipType.RotateNoneFlipX);
				}
				if (node.kus().Commands().awyf().aomz())
				{
					flipped.RotateFlip(RotateFlipType.Rotate180FlipX);
				}
				if (BitmapFactory.tns(imageType) == ImageFormat.Jpeg)
				{
					flipped.Save(ms, ImageFormat.Png);
				}
				else
				{
					flipped.Save(ms, BitmapFactory.tns(imageType));
				}
			}
			imgData = ImageDocument.__n454f63ac30c8322997ef025e(new PointF(0f, 0f), new SizeF(r1.Width, r1.Height), ms);
			currentLink = new DrawingGroup();
			if (imgData.__n482d9673cfee5de391f97fde().__n624b60c58c9d8bfb6ff1886c() * imgData.__n482d9673cfee5de391f97fde().__nc2356069e9d1e79ca9243781() < 0.0001)
			{
				return currentLink;
			}
			((Container)currentLink).__n454f63ac30c8322997ef025e((DrawingElement)imgData);
			if (eda != null)
			{
				BitmapSurface link = BitmapSurface.__n454f63ac30c8322997ef025e(new RectangleF(0f, 0f, r1.Width - eda.__n535fa30d7e25dd8a49f15367(), r1.Height - eda.__n535fa30d7e25dd8a49f15367()), true);
				link.__n454f63ac30c8322997ef025e(eda);
				((Container)currentLink).__n454f63ac30c8322997ef025e((DrawingElement)link);
			}
			// Because the cropped, rotated bitmap already holds only the wanted pixels, the group
			// is simply moved to the bounds origin and scaled to the bounds size.
			float sx = 1f;
			float sy = 1f;
			float width = bounds.Width;
			SizeF size = imgData.__ne5b861a6d8a966dfca7e7341();
			sx = width / size.Width;
			float height = bounds.Height;
			size = imgData.__ne5b861a6d8a966dfca7e7341();
			sy = height / size.Height;
			currentLink.__n454f63ac30c8322997ef025e(new Matrix2());
			currentLink.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb(bounds.X, bounds.Y);
			currentLink.__n1253e9373e781b7500266caa().__n19581e27de7ced00ff1ce50b(sx, sy);
		}
		else
		{
			// Without pixel cropping, a JPEG stream is swapped for a PNG copy before the
			// ImageDocument is built.
			stream.Seek(0L, SeekOrigin.Begin);
			MemoryStream jpgStream = new MemoryStream();
			if (BitmapFactory.tns(imageType) == ImageFormat.Jpeg)
			{
				Image image = Image.FromStream(stream);
				stream.Seek(0L, SeekOrigin.Begin);
				jpgStream = new MemoryStream();
				image.Save(jpgStream, ImageFormat.Png);
				stream = jpgStream;
			}
			imgData = ImageDocument.__n454f63ac30c8322997ef025e(new PointF(0f, 0f), new SizeF((float)node.kus().GetWidthInches(), (float)node.kus().GetHeightInches()), stream);
			SizeF destSize = new SizeF((float)imgData.__n482d9673cfee5de391f97fde().__n9400f1b21cb527d7fa3d3eab(), (float)imgData.__n482d9673cfee5de391f97fde().__n535fa30d7e25dd8a49f15367());
			stream.Position = 0L;
			imgData = ImageDocument.__n454f63ac30c8322997ef025e(new PointF(0f, 0f), destSize, stream);
			currentLink = new DrawingGroup();
			if (imgData.__n482d9673cfee5de391f97fde().__n624b60c58c9d8bfb6ff1886c() * imgData.__n482d9673cfee5de391f97fde().__nc2356069e9d1e79ca9243781() < 0.0001)
			{
				return currentLink;
			}
			((Container)currentLink).__n454f63ac30c8322997ef025e((DrawingElement)imgData);
			FontDefinition trans = node.kus().ftt();
			double left_Rate = trans.fqt();
			double right_Rate = trans.fqu();
			double top_Rate = trans.fqp();
			double bottom_Rate = trans.fqr();
			// Here the crop rates are applied to the ImageDocument size rather than to pixel
			// dimensions.
			SizeF size = imgData.__ne5b861a6d8a966dfca7e7341();
			float l = (float)(size.Width * left_Rate);
			size = imgData.__ne5b861a6d8a966dfca7e7341();
			float t = (float)(size.Height * top_Rate);
			size = imgData.__ne5b861a6d8a966dfca7e7341();
			float w = (float)(size.Width * (1.0 - left_Rate - right_Rate));
			size = imgData.__ne5b861a6d8a966dfca7e7341();
			float h = (float)(size.Height * (1.0 - top_Rate - bottom_Rate));
			r1 = new RectangleF(l - 0.5f, t - 0.5f, w + 1f, h + 1f);
			if (eda != null)
			{
				BitmapSurface link = BitmapSurface.__n454f63ac30c8322997ef025e(new RectangleF(0f, 0f, r1.Width - eda.__n535fa30d7e25dd8a49f15367(), r1.Height - eda.__n535fa30d7e25dd8a49f15367()), true);
				link.__n454f63ac30c8322997ef025e(eda);
				((Container)currentLink).__n454f63ac30c8322997ef025e((DrawingElement)link);
			}
			// r1 is handed to the group through BitmapSurface, and the scale and offset then
			// enlarge the crop window to fill bounds. For example, l 20, w 140 and bounds 280 wide
			// give sx 2 and an x offset of bounds.X - 40, which places the crop's left edge at
			// bounds.X.
			currentLink.__n454f63ac30c8322997ef025e(BitmapSurface.__n1253e9373e781b7500266caa(r1));
			currentLink.__n454f63ac30c8322997ef025e(new Matrix2());
			float sx = 1f;
			float sy = 1f;
			sx = bounds.Width / w;
			sy = bounds.Height / h;
			currentLink.__n1253e9373e781b7500266caa().__n2c624232cdd221771294dfbb(-l * sx + bounds.X, -t * sy + bounds.Y);
			currentLink.__n1253e9373e781b7500266caa().__n19581e27de7ced00ff1ce50b(sx, sy);
		}
		// Hyperlink handling matches BuildRotatedShape. The label attached to the image uses r1,
		// which in the pixel-crop branch covers the whole cropped image.
		if (node.kus().Hyperlink() == null)
		{
			return currentLink;
		}
		if (ActiveCells != null && ActiveCells.ContainsKey(node.kus().Hyperlink()))
		{
			Cell4 picture = (Cell4)ActiveCells[node.kus().Hyperlink()];
			ImageTable[node] = picture;
			LabelShape pictureLink = new LabelShape(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height), string.Concat(RecordTableEnumerator.b(string.Empty, 13), node.GetHashCode()));
			BrushTable[node] = pictureLink;
			((Container)Writer.ayuc).__n454f63ac30c8322997ef025e((DrawingElement)pictureLink);
		}
		else
		{
			imgData.__n454f63ac30c8322997ef025e(new LabelShape(r1, node.kus().Hyperlink().axbw()));
		}
		return currentLink;
	}
}
