/*
 * Draws worksheet render items and shapes into a shared Renderer that builds an EMF drawing.
 * DrawShape holds SyncRoot while it sends charts, pictures and OLE objects to DrawAsPicture and
 * every other shape to SaveImageInEMF. SaveImageInEMF turns shape bounds, scaled by Dpi, into
 * renderer offsets and a draw rectangle, then adds either a vector line group or a metafile group.
 * getbytes decodes stored picture data, applies colour key, brightness, contrast and grayscale
 * effects, re-encodes it and caches the stream per image index in ImageStreams.
 * GetStreamFromExShape chooses the source stream by shape kind, and FromGDIType wraps a metafile
 * stream in a group scaled to a target rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Base
{
	internal partial class RangeImagesConverterEMF : DrawingContainer
	{
		/// <summary>
		/// Draws one item: layout runs before content, and extra content is drawn only when
		/// HasExtraContent is true and GetExtraContent returns non-null. CurrentItem is set again
		/// before DrawExtraContent, and ActiveElement is cleared at the end so the next item starts
		/// without one.
		/// </summary>
		private void Render(RenderItem item)
		{
			Renderer.ImageConverter = Converter;
			this.PrepareRender(item);
			Renderer.CurrentItem = item;
			Renderer.PrepareLayout();
			Renderer.DrawContent();
			if (item.HasExtraContent() && item.GetExtraContent() != null)
			{
				Renderer.ExtraContent = item.GetExtraContent();
				Renderer.CurrentItem = item;
				Renderer.DrawExtraContent();
			}
			Renderer.ActiveElement = null;
		}

		/// <summary>
		/// The lock serialises use of the shared Renderer state. Any exception from either path is
		/// replaced by a ConversionException (PictureToImage or ShapeToImage), and the original
		/// exception is not attached to it.
		/// </summary>
		private void DrawShape(ShapeItem shapeItem, bool ignoreClip)
		{
			lock (SyncRoot)
			{
				ShapeKind kind = shapeItem.GetKind();
				if (kind == ShapeKind.Chart || kind == ShapeKind.Picture || kind == ShapeKind.OleObject)
				{
					try
					{
						this.DrawAsPicture(shapeItem, ignoreClip);
					}
					catch (Exception)
					{
						throw new ConversionException(ConversionError.PictureToImage, RecordTableEnumerator.GetString("", 10));
					}
				}
				else
				{
					try
					{
						SaveImageInEMF(shapeItem, ignoreClip);
					}
					catch (Exception)
					{
						throw new ConversionException(ConversionError.ShapeToImage, RecordTableEnumerator.GetString("", 10));
					}
				}
			}
		}

		/// <summary>
		/// Offsets and size are bounds times Dpi times 72/96, e.g. Left 96 with Dpi[0] 1 gives
		/// Offsethorz 72. Width and height are raised to at least 1 before the 72/96 factor, so
		/// Picwidth and Picheight are at least 0.75.
		/// </summary>
		private void SaveImageInEMF(ShapeItem shapeItem, bool ignoreClip)
		{
			RectangleF leftBounds = shapeItem.GetShape().GetBounds();
			Renderer.Offsethorz = (float)(leftBounds.Left * Dpi[0]) * 72f / 96f;
			RectangleF topBounds = shapeItem.GetShape().GetBounds();
			Renderer.Offsetvert = (float)(topBounds.Top * Dpi[1]) * 72f / 96f;
			RectangleF widthBounds = shapeItem.GetShape().GetBounds();
			Renderer.Picwidth = System.Math.Max((float)(widthBounds.Width * Dpi[0]), 1f) * 72f / 96f;
			RectangleF heightBounds = shapeItem.GetShape().GetBounds();
			Renderer.Picheight = System.Math.Max((float)(heightBounds.Height * Dpi[1]), 1f) * 72f / 96f;
			MellaRio.Core.Converter.Exporting.EMF.ConverterSetting converterSetting = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
			converterSetting.ImageFormat = Converter.ImageFormat;
			// The pixel size is captured here and written back at the end, so on a normal return
			// the shape keeps the pixel size it had on entry.
			int width = shapeItem.GetShape().GetWidthPixels();
			int height = shapeItem.GetShape().GetHeightPixels();
			if (Renderer.Picheight * Renderer.Picwidth != 0f)
			{
				MemoryStream memoryStream = new MemoryStream();
				// OLE objects are always saved as Emf, whatever Converter.ImageFormat is; other
				// shapes use the converter's format.
				if (shapeItem.GetKind() != ShapeKind.OleObject)
				{
					shapeItem.GetShape().SaveToImage(memoryStream, converterSetting);
				}
				else
				{
					converterSetting.ImageFormat = System.Drawing.Imaging.ImageFormat.Emf;
					shapeItem.GetShape().SaveToImage(memoryStream, converterSetting);
				}
				memoryStream.Seek(0L, SeekOrigin.Begin);
				RectangleF bounds = shapeItem.GetShape().GetBounds();
				// Only a positive bounds area adds an element; a zero-width or zero-height shape
				// is rendered to the stream but drawn nowhere.
				if (bounds.Height * shapeItem.GetShape().GetBounds().Width > 0f)
				{
					float x = Renderer.OriginX + Renderer.Offsethorz;
					float y = Renderer.OriginY + Renderer.Offsetvert;
					// This width is recomputed from the bounds without the 1-unit minimum, so for
					// tiny shapes it can be smaller than Picwidth.
					float drawWidth = (float)(shapeItem.GetShape().GetBounds().Width * Dpi[0] * 72d / 96d);
					RectangleF drawRect = new RectangleF(x, y, drawWidth, (float)(shapeItem.GetShape().GetBounds().Height * Dpi[1] * 72d / 96d));
					DrawingGroup group;
					// Plain lines with no arrowheads are built as vector geometry, translated to
					// the renderer origin and scaled by Dpi; the saved image stream is not used on
					// this branch.
					if (shapeItem.GetShape().GetGeometry() == ShapeGeometry.Line && shapeItem.GetShape().GetLineFormat().GetEndArrowHeadStyle() == ArrowHeadStyle.None && shapeItem.GetShape().GetLineFormat().GetBeginArrowHeadStyle() == ArrowHeadStyle.None)
					{
						group = new DrawingGroup();
						DrawingGroup lineDrawing = LineDrawingBuilder.Build(shapeItem.GetShape());
						group.AddChild(lineDrawing);
						group.SetTransform(new TransformMatrix());
						group.GetTransform().Translate(Renderer.OriginX, Renderer.OriginY);
						group.GetTransform().Scale((float)Dpi[0], (float)Dpi[1]);
					}
					else
					{
						group = this.CreateMetafileDrawing(shapeItem, memoryStream, drawRect);
					}
					if (!ignoreClip)
					{
						// The clip is half a unit larger on every side, e.g. drawRect (10, 20,
						// 100, 50) gives the clip (9.5, 19.5, 101, 51).
						group.SetClip(new ClipRectangle(drawRect.X - 0.5f, drawRect.Y - 0.5f, drawRect.Width + 1f, drawRect.Height + 1f));
					}
					Renderer.AddElement(group);
				}
				memoryStream.Seek(0L, SeekOrigin.Begin);
			}
			shapeItem.GetShape().SetWidthPixels(width);
			shapeItem.GetShape().SetHeightPixels(height);
		}

		/// <summary>
		/// Returns the picture stream for a zero-based image index, positioned at 0. An index
		/// outside the blip list, or picture data that is null, gives an empty stream that is not
		/// cached.
		/// </summary>
		private MemoryStream getbytes(ShapeItem shapeItem, int imageIndex)
		{
			MemoryStream memoryStream = new MemoryStream();
			if (ImageStreams[imageIndex] == null)
			{
				if (imageIndex < 0 || imageIndex >= Workbook.GetShapesData().GetBlips().Count)
				{
					memoryStream.Seek(0L, SeekOrigin.Begin);
					return memoryStream;
				}
				BlipRecord blip = Workbook.GetShapesData().GetBlips().GetItem(imageIndex);
				PictureData picture = BlipConverter.ToPicture(blip);
				if (picture.GetData() == null)
				{
					memoryStream.Seek(0L, SeekOrigin.Begin);
					return memoryStream;
				}
				memoryStream.Write(picture.GetData(), 0, picture.GetData().Length);
				memoryStream.Seek(0L, SeekOrigin.Begin);
				ImageFileType imageType = ImageStreamHelper.GetImageType(memoryStream);
				// EMF or WMF data is returned as stored when the output format is Emf, and this
				// path does not store the stream in ImageStreams.
				if ((imageType == ImageFileType.Emf || imageType == ImageFileType.Wmf) && Converter.ImageFormat == System.Drawing.Imaging.ImageFormat.Emf)
				{
					return memoryStream;
				}
				// Any other data is decoded with GDI+, and a fresh stream receives the re-encoded
				// result.
				System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream);
				memoryStream = new MemoryStream();
				// Only ColorFrom sets the key, and each channel gets a margin of 24 clamped to
				// 0..255, e.g. (10, 200, 250) gives a low of (0, 176, 226) and a high of (34, 224,
				// 255). GDI+ draws pixels inside that range as transparent, and the result is
				// re-read as PNG.
				if (shapeItem != null && shapeItem.GetShape() != null && shapeItem.GetShape().GetPictureEffects() != null && shapeItem.GetShape().GetPictureEffects().ColorChange != null)
				{
					CellsColor colorFrom = shapeItem.GetShape().GetPictureEffects().ColorChange.ColorFrom;
					CellsColor colorTo = shapeItem.GetShape().GetPictureEffects().ColorChange.ColorTo;
					if (colorFrom != null && colorTo != null && (colorFrom.Color != System.Drawing.Color.Empty || colorTo.Color != System.Drawing.Color.Empty))
					{
						int percentage = 24;
						ImageAttributes imageAttributes = new ImageAttributes();
						System.Drawing.Color color = colorFrom.Color;
						System.Drawing.Color lowColor = System.Drawing.Color.FromArgb(0, (color.R - percentage >= 0) ? (color.R - percentage) : 0, (color.G - percentage >= 0) ? (color.G - percentage) : 0, (color.B - percentage >= 0) ? (color.B - percentage) : 0);
						System.Drawing.Color highColor = System.Drawing.Color.FromArgb(0, (color.R + percentage <= 255) ? (color.R + percentage) : 255, (color.G + percentage <= 255) ? (color.G + percentage) : 255, (color.B + percentage <= 255) ? (color.B + percentage) : 255);
						imageAttributes.SetColorKey(lowColor, highColor);
						System.Drawing.Image keyedImage = new Bitmap(image.Width, image.Height);
						System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(keyedImage);
						graphics.DrawImage(image, new Rectangle(0, 0, keyedImage.Width, keyedImage.Height), 0, 0, keyedImage.Width, keyedImage.Height, GraphicsUnit.Pixel, imageAttributes);
						MemoryStream pngStream = new MemoryStream();
						keyedImage.Save(pngStream, System.Drawing.Imaging.ImageFormat.Png);
						image = System.Drawing.Image.FromStream(pngStream);
					}
				}
				// Effects run in a fixed order: brightness, contrast, the pending effect, then
				// grayscale. Brightness and contrast are skipped only when exactly 0.
				if (shapeItem != null && shapeItem.GetShape() != null && shapeItem.GetShape().GetPictureEffects() != null)
				{
					PictureEffects effects = shapeItem.GetShape().GetPictureEffects();
					if (effects.GetBrightness() != 0.0)
					{
						image = BrightnessPicture(image, effects.GetBrightness());
					}
					if (effects.GetContrast() != 0.0)
					{
						image = this.TransparencyPicture(image, effects.GetContrast());
					}
					if (effects.HasPendingEffect())
					{
						effects.ApplyPendingEffect();
					}
					if (effects.IsGrayScale())
					{
						image = this.GrayPicture(image);
					}
				}
				// Images narrower or shorter than 8 pixels use WriteSmallImage; 32bpp RGB images
				// are written with the extra 90 argument.
				if (image.Width < 8 || image.Height < 8)
				{
					ImageStreamHelper.WriteSmallImage(image, memoryStream);
				}
				else if (image.PixelFormat == PixelFormat.Format32bppRgb)
				{
					ImageStreamHelper.WriteImage(image, memoryStream, 90L);
				}
				else
				{
					ImageStreamHelper.WriteImage(image, memoryStream);
				}
				memoryStream.Seek(0L, SeekOrigin.Begin);
				// After caching, later calls at the same index get this same stream instance,
				// rewound, so callers share its position.
				ImageStreams[imageIndex] = memoryStream;
				return memoryStream;
			}
			memoryStream = (MemoryStream)ImageStreams[imageIndex];
			memoryStream.Seek(0L, SeekOrigin.Begin);
			return memoryStream;
		}

		/// <summary>
		/// The value is divided by 1000 and rounded to an int, then times 0.006 becomes an offset
		/// added to R, G and B, e.g. 50000 gives 50 and an offset of 0.3 on the 0..1 scale. Values
		/// below 500 round to 0 and leave the image unchanged. Indexed images are first copied to a
		/// new Bitmap because GDI+ cannot create a Graphics on an indexed pixel format; other
		/// images are redrawn onto themselves in place.
		/// </summary>
		private System.Drawing.Image BrightnessPicture(System.Drawing.Image img, double Brightness)
		{
			int brightness = Convert.ToInt32(Brightness / 1000.0);
			float num = 0.006f * (float)brightness;
			float[][] array = new float[5][];
			array[0] = new float[] { 1f, 0f, 0f, 0f, 0f };
			array[1] = new float[] { 0f, 1f, 0f, 0f, 0f };
			array[2] = new float[] { 0f, 0f, 1f, 0f, 0f };
			array[3] = new float[] { 0f, 0f, 0f, 1f, 0f };
			array[4] = new float[] { num, num, num, 0f, 1f };
			float[][] array2 = array;
			ColorMatrix colorMatrix = new ColorMatrix(array2);
			ImageAttributes imageAttributes = new ImageAttributes();
			imageAttributes.SetColorMatrix(colorMatrix);
			if ((img.PixelFormat & PixelFormat.Indexed) != 0)
				img = new Bitmap(img);
			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(img);
			try
			{
				Rectangle rectangle = new Rectangle(0, 0, img.Width, img.Height);
				graphics.DrawImage(img, rectangle, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imageAttributes);
			}
			finally
			{
				((IDisposable)graphics).Dispose();
			}
			return img;
		}

		/// <summary>
		/// R, G and B are multiplied by value/1000 and shifted by (1 - f)/2, which keeps mid-grey
		/// 0.5 fixed. For example, 1500 gives f 1.5 and a shift of -0.25, so a channel of 0.8
		/// becomes 0.95. A value of 1000 changes nothing, and alpha is left untouched.
		/// </summary>
		private System.Drawing.Image TransparencyPicture(System.Drawing.Image img, double Transparency)
		{
			float num = (float)Transparency / 1000f;
			float num2 = num;
			float num3 = (1f - num2) / 2f;
			float[][] array = new float[5][];
			array[0] = new float[] { num2, 0f, 0f, 0f, 0f };
			array[1] = new float[] { 0f, num2, 0f, 0f, 0f };
			array[2] = new float[] { 0f, 0f, num2, 0f, 0f };
			array[3] = new float[] { 0f, 0f, 0f, 1f, 0f };
			array[4] = new float[] { num3, num3, num3, 0f, 1f };
			float[][] array2 = array;
			ColorMatrix colorMatrix = new ColorMatrix(array2);
			ImageAttributes imageAttributes = new ImageAttributes();
			imageAttributes.SetColorMatrix(colorMatrix);
			if ((img.PixelFormat & PixelFormat.Indexed) != 0)
				img = new Bitmap(img);
			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(img);
			try
			{
				Rectangle rectangle = new Rectangle(0, 0, img.Width, img.Height);
				graphics.DrawImage(img, rectangle, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, imageAttributes);
			}
			finally
			{
				((IDisposable)graphics).Dispose();
			}
			return img;
		}

		/// <summary>
		/// Works on a new Bitmap copy, so the input image is not changed. The 0.299/0.587/0.114
		/// weights sum to 1, so pure red becomes 0.299 in every channel while alpha is kept.
		/// </summary>
		private System.Drawing.Image GrayPicture(System.Drawing.Image img)
		{
			Bitmap bitmap = new Bitmap(img);
			float[][] array = new float[5][];
			array[0] = new float[] { 0.299f, 0.299f, 0.299f, 0f, 0f };
			array[1] = new float[] { 0.587f, 0.587f, 0.587f, 0f, 0f };
			array[2] = new float[] { 0.114f, 0.114f, 0.114f, 0f, 0f };
			array[3] = new float[] { 0f, 0f, 0f, 1f, 0f };
			array[4] = new float[] { 0f, 0f, 0f, 0f, 1f };
			float[][] array2 = array;
			ColorMatrix colorMatrix = new ColorMatrix(array2);
			ImageAttributes imageAttributes = new ImageAttributes();
			imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
			try
			{
				Rectangle rectangle = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
				graphics.DrawImage(bitmap, rectangle, 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, imageAttributes);
			}
			finally
			{
				((IDisposable)graphics).Dispose();
			}
			return bitmap;
		}

		private MemoryStream GetStreamFromExShape(ShapeItem shapeItem)
		{
			ShapeKind kind = shapeItem.GetShape().GetKind();
			if (kind == ShapeKind.Chart)
			{
				ChartDrawing chart = ((ChartShape)(object)shapeItem.GetShape()).GetChart();
				// The page zoom is used as the scale only when it lies strictly between Dpi[1] and
				// Dpi[0]; otherwise the scale is the mean of both Dpi values. For example, Dpi (2,
				// 2) with zoom 1.0 gives scale 2 and a factor of 1, leaving the pixel size
				// unchanged.
				float zoom = Worksheet.GetPageSetup().GetZoom() / 100f;
				float scale;
				if (zoom > Dpi[1] && zoom < Dpi[0])
				{
					scale = zoom;
				}
				else
				{
					scale = (float)(Dpi[0] + Dpi[1]) / 2f;
				}
				int width = chart.GetShape().GetWidthPixels();
				int height = chart.GetShape().GetHeightPixels();
				chart.GetShape().SetWidthPixels((int)(chart.GetShape().GetWidthPixels() * (Dpi[0] / scale)));
				chart.GetShape().SetHeightPixels((int)(chart.GetShape().GetHeightPixels() * (Dpi[1] / scale)));
				MemoryStream memoryStream = new MemoryStream();
				chart.SaveImage(memoryStream, Converter.ImageFormat);
				memoryStream.Seek(0L, SeekOrigin.Begin);
				// The chart's pixel size is restored after SaveImage, so the scaling only affects
				// the rendered stream.
				chart.GetShape().SetWidthPixels(width);
				chart.GetShape().SetHeightPixels(height);
				return memoryStream;
			}
			if (kind == ShapeKind.Picture)
			{
				// The shape's image index is 1-based, and subtracting 1 gives the index into
				// ImageStreams and the blip list. A shape index of 0 becomes -1.
				int pictureIndex = ((PictureShape)(object)shapeItem.GetShape()).GetImageIndex() - 1;
				return this.getbytes(shapeItem, pictureIndex);
			}
			if (kind == ShapeKind.OleObject)
			{
				int oleImageIndex = ((OleObjectShape)(object)shapeItem.GetShape()).GetImageIndex() - 1;
				return this.getbytes(shapeItem, oleImageIndex);
			}
			// Shape kinds other than Chart, Picture and OleObject yield null.
			return null;
		}

		private DrawingGroup FromGDIType(ShapeItem shapeItem, Stream stream, RectangleF bounds)
		{
			// The first metafile is created only to read its header frame size. The stream is then
			// rewound so it can be parsed again at that frame size.
			MetafileDrawing metafile = MetafileDrawing.Create(new PointF(0f, 0f), new SizeF((float)shapeItem.GetShape().GetWidth(), (float)shapeItem.GetShape().GetHeight()), stream);
			SizeF frameSize = new SizeF((float)metafile.GetHeader().GetFrameWidth(), (float)metafile.GetHeader().GetFrameHeight());
			stream.Position = 0L;
			metafile = MetafileDrawing.Create(new PointF(0f, 0f), frameSize, stream);
			DrawingGroup group = new DrawingGroup();
			group.AddChild(metafile);
			group.SetTransform(new TransformMatrix());
			// The scale maps the frame onto the target bounds, e.g. bounds width 200 over frame
			// width 400 gives 0.5. The translate is applied before the scale.
			float scaleX = (float)(bounds.Width / metafile.GetHeader().GetFrameWidth());
			float scaleY = (float)(bounds.Height / metafile.GetHeader().GetFrameHeight());
			group.GetTransform().Translate(bounds.X, bounds.Y);
			group.GetTransform().Scale(scaleX, scaleY);
			return group;
		}
	}
}
