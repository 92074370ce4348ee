/*
 * Turns spreadsheet drawing shapes into elements of a shared drawing context, with the `syncRoot`
 * lock serializing that work. Charts, pictures and OLE objects go to `DrawPicture`; every other
 * shape is saved as an image and wrapped in a translated, scaled and optionally clipped group.
 * Picture bytes come from the workbook's drawing group. They are decoded, optionally colour-keyed,
 * adjusted for brightness, contrast and grayscale, re-encoded and cached per image index in
 * `imageCache`. Positions use `scale[0]` for x and `scale[1]` for y, and convert 96-per-inch
 * pixels to 72-per-inch points.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

namespace MellaRio.Core.Converter.Spreadsheet
{
	internal partial class ShapeImageWriter : DrawingContainer
	{
		/// <summary>
		/// Draws the outline first, then the fill only when the shape reports one and it is
		/// non-null, and finally clears `ClipRegion` so the next shape does not start with this
		/// one's clip.
		/// </summary>
		private void RenderShape(DrawingShape shape)
		{
			context.ExportSettings = exportSettings;
			this.PrepareShape(shape);
			context.CurrentShape = shape;
			context.Initialize();
			context.Render();
			if (shape.HasFill() && shape.GetFill() != null)
			{
				context.Fill = shape.GetFill();
				context.CurrentShape = shape;
				context.RenderFill();
			}
			context.ClipRegion = null;
		}

		/// <summary>
		/// Any exception from either path is replaced by a `ConverterException` carrying only an
		/// error code, so the original exception and its message are not kept.
		/// </summary>
		private void DrawShape(ShapeItem item, bool ignoreClip)
		{
			lock (syncRoot)
			{
				DrawingObjectType objectType = item.GetObjectType();
				if (objectType == DrawingObjectType.Chart || objectType == DrawingObjectType.Picture || objectType == DrawingObjectType.OleObject)
				{
					try
					{
						this.DrawPicture(item, ignoreClip);
					}
					catch (Exception)
					{
						throw new ConverterException(ConverterErrorCode.PictureRenderFailed, "");
					}
				}
				else
				{
					try
					{
						DrawShapeAsMetafile(item, ignoreClip);
					}
					catch (Exception)
					{
						throw new ConverterException(ConverterErrorCode.ShapeRenderFailed, "");
					}
				}
			}
		}

		private void DrawShapeAsMetafile(ShapeItem item, bool ignoreClip)
		{
			ShapeObject shape = item.GetShape();
			RectangleF bounds = shape.GetBounds();
			// Example: a left edge of 96 pixels at scale 1.5 gives 144 pixels, times 72/96, so 108
			// points.
			context.ShapeLeft = (float)(bounds.Left * scale[0]) * 72f / 96f;
			context.ShapeTop = (float)(bounds.Top * scale[1]) * 72f / 96f;
			// The size is raised to at least one scaled pixel before conversion, so a zero-width
			// shape still gets 0.75 points.
			context.ShapeWidth = Math.Max((float)(bounds.Width * scale[0]), 1f) * 72f / 96f;
			context.ShapeHeight = Math.Max((float)(bounds.Height * scale[1]), 1f) * 72f / 96f;
			ConverterSetting setting = new ConverterSetting();
			setting.ImageFormat = exportSettings.ImageFormat;
			// These are captured here and written back at the end, so the shape leaves this method
			// with the width and height it came in with.
			int width = shape.GetWidth();
			int height = shape.GetHeight();
			if (context.ShapeHeight * context.ShapeWidth != 0f)
			{
				MemoryStream stream = new MemoryStream();
				// OLE objects always go through EMF here, whatever image format the export
				// settings ask for.
				if (item.GetObjectType() == DrawingObjectType.OleObject)
				{
					setting.ImageFormat = ImageFormat.Emf;
				}
				shape.SaveToImage(stream, setting);
				stream.Seek(0L, SeekOrigin.Begin);
				// Bounds are read again after `SaveToImage`, and a shape whose area is not
				// positive adds nothing to the context.
				bounds = shape.GetBounds();
				if (bounds.Height * bounds.Width > 0f)
				{
					RectangleF area = new RectangleF(
						context.OffsetX + context.ShapeLeft,
						context.OffsetY + context.ShapeTop,
						(float)(bounds.Width * scale[0] * 72d / 96d),
						(float)(bounds.Height * scale[1] * 72d / 96d));
					GroupElement group;
					// A plain line with no arrowhead at either end is built as a vector line
					// element, placed by offset and scale, instead of using the saved image.
					if (shape.GetKind() == ShapeKind.Line
						&& shape.GetLineFormat().GetEndArrowStyle() == ArrowHeadStyle.None
						&& shape.GetLineFormat().GetBeginArrowStyle() == ArrowHeadStyle.None)
					{
						group = new GroupElement();
						GroupElement line = LineElementBuilder.Build(shape);
						((DrawingContainer)group).AddElement(line);
						group.SetTransform(new TransformMatrix());
						group.GetTransform().Translate(context.OffsetX, context.OffsetY);
						group.GetTransform().Scale((float)scale[0], (float)scale[1]);
					}
					else
					{
						group = CreateShapeGroup(item, stream, area);
					}
					if (!ignoreClip)
					{
						// The clip is grown by half a point on each side: an area of 10,10,50,20
						// clips to 9.5,9.5,51,21, which keeps edges lying exactly on the border.
						group.SetClip(new ClipBounds(area.X - 0.5f, area.Y - 0.5f, area.Width + 1f, area.Height + 1f));
					}
					context.AddElement(group);
				}
				stream.Seek(0L, SeekOrigin.Begin);
			}
			shape.SetWidth(width);
			shape.SetHeight(height);
		}

		/// <summary>
		/// A cached stream is rewound and returned as is. An index outside the image list, or a
		/// blip with no data, yields an empty stream that is not cached.
		/// </summary>
		private MemoryStream GetImageStream(ShapeItem item, int imageIndex)
		{
			MemoryStream stream = new MemoryStream();
			if (imageCache[imageIndex] != null)
			{
				stream = (MemoryStream)imageCache[imageIndex];
				stream.Seek(0L, SeekOrigin.Begin);
				return stream;
			}
			if (imageIndex < 0 || imageIndex >= workbook.GetDrawingGroup().GetImages().Count)
			{
				stream.Seek(0L, SeekOrigin.Begin);
				return stream;
			}
			ImageRecord record = workbook.GetDrawingGroup().GetImages().Get(imageIndex);
			BlipData blip = BlipParser.Parse(record);
			if (blip.GetData() == null)
			{
				stream.Seek(0L, SeekOrigin.Begin);
				return stream;
			}
			stream.Write(blip.GetData(), 0, blip.GetData().Length);
			stream.Seek(0L, SeekOrigin.Begin);
			ImageDataFormat dataFormat = ImageHelper.DetectFormat(stream);
			// EMF or WMF data is returned raw, and uncached, when the export itself is EMF. Other
			// data is decoded into a GDI+ image.
			if ((dataFormat == ImageDataFormat.Emf || dataFormat == ImageDataFormat.Wmf) && exportSettings.ImageFormat == ImageFormat.Emf)
			{
				return stream;
			}
			Image image = Image.FromStream(stream);
			stream = new MemoryStream();

			if (item != null && item.GetShape() != null && item.GetShape().GetPictureFormat() != null
				&& item.GetShape().GetPictureFormat().TransparentColor != null)
			{
				CellsColor startColor = item.GetShape().GetPictureFormat().TransparentColor.Start;
				CellsColor endColor = item.GetShape().GetPictureFormat().TransparentColor.End;
				// Keying runs when either end colour is non-empty, but only the start colour sets
				// the key.
				if (startColor != null && endColor != null
					&& (startColor.Color != Color.Empty || endColor.Color != Color.Empty))
				{
					// Each channel of the key gets ±24, clamped to 0..255: a key of (250,10,128)
					// makes pixels from (226,0,104) to (255,34,152) transparent.
					int tolerance = 24;
					ImageAttributes attributes = new ImageAttributes();
					Color keyColor = startColor.Color;
					Color lowColor = Color.FromArgb(0,
						Math.Max(keyColor.R - tolerance, 0),
						Math.Max(keyColor.G - tolerance, 0),
						Math.Max(keyColor.B - tolerance, 0));
					Color highColor = Color.FromArgb(0,
						Math.Min(keyColor.R + tolerance, 255),
						Math.Min(keyColor.G + tolerance, 255),
						Math.Min(keyColor.B + tolerance, 255));
					attributes.SetColorKey(lowColor, highColor);
					Image keyedImage = new Bitmap(image.Width, image.Height);
					Graphics graphics = Graphics.FromImage(keyedImage);
					graphics.DrawImage(image, new Rectangle(0, 0, keyedImage.Width, keyedImage.Height), 0, 0, keyedImage.Width, keyedImage.Height, GraphicsUnit.Pixel, attributes);
					MemoryStream keyedStream = new MemoryStream();
					// The keyed bitmap goes through PNG so the transparency survives when it is
					// read back.
					keyedImage.Save(keyedStream, ImageFormat.Png);
					image = Image.FromStream(keyedStream);
				}
			}

			if (item != null && item.GetShape() != null && item.GetShape().GetPictureFormat() != null)
			{
				PictureFormatInfo pictureFormat = item.GetShape().GetPictureFormat();
				if (pictureFormat.GetBrightness() != 0d)
				{
					image = AdjustBrightness(image, pictureFormat.GetBrightness());
				}
				if (pictureFormat.GetContrast() != 0d)
				{
					image = this.AdjustContrast(image, pictureFormat.GetContrast());
				}
				// Brightness and contrast run before pending format changes are applied, and
				// grayscale runs last.
				if (pictureFormat.HasPendingChanges())
				{
					pictureFormat.ApplyChanges();
				}
				if (pictureFormat.IsGrayscale())
				{
					image = this.ToGrayscale(image);
				}
			}

			// Images under 8 pixels on either side use `SaveSmallImage`. 32bpp RGB images pass the
			// extra value 90. Only these re-encoded streams enter the cache.
			if (image.Width < 8 || image.Height < 8)
			{
				ImageHelper.SaveSmallImage(image, stream);
			}
			else if (image.PixelFormat == PixelFormat.Format32bppRgb)
			{
				ImageHelper.SaveImage(image, stream, 90L);
			}
			else
			{
				ImageHelper.SaveImage(image, stream);
			}
			stream.Seek(0L, SeekOrigin.Begin);
			imageCache[imageIndex] = stream;
			return stream;
		}

		/// <summary>
		/// Brightness is divided by 1000 and rounded to an integer, then times 0.006 is added to
		/// every colour channel through the matrix's translation row. For example, 50000 gives 50,
		/// which adds 0.3, about 77 of 255.
		/// </summary>
		private Image AdjustBrightness(Image image, double brightness)
		{
			int level = Convert.ToInt32(brightness / 1000d);
			float offset = 0.006f * level;
			float[][] matrix = new float[5][];
			matrix[0] = new float[] { 1f, 0f, 0f, 0f, 0f };
			matrix[1] = new float[] { 0f, 1f, 0f, 0f, 0f };
			matrix[2] = new float[] { 0f, 0f, 1f, 0f, 0f };
			matrix[3] = new float[] { 0f, 0f, 0f, 1f, 0f };
			matrix[4] = new float[] { offset, offset, offset, 0f, 1f };
			ColorMatrix colorMatrix = new ColorMatrix(matrix);
			ImageAttributes attributes = new ImageAttributes();
			attributes.SetColorMatrix(colorMatrix);
			// `Graphics.FromImage` cannot draw on indexed pixel formats, so those are first copied
			// into a `Bitmap`.
			if ((image.PixelFormat & PixelFormat.Indexed) != 0)
				image = new Bitmap(image);
			using (Graphics graphics = Graphics.FromImage(image))
			{
				Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);
				graphics.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
			}
			return image;
		}

		private Image AdjustContrast(Image image, double contrast)
		{
			// The factor scales each channel, and the shift keeps mid-gray at 0.5, since 0.5·f +
			// (1−f)/2 = 0.5. With contrast 2000: factor 2 and shift −0.5, so 0.75 becomes 1.0 and
			// 0.25 becomes 0.
			float factor = (float)contrast / 1000f;
			float shift = (1f - factor) / 2f;
			float[][] matrix = new float[5][];
			matrix[0] = new float[] { factor, 0f, 0f, 0f, 0f };
			matrix[1] = new float[] { 0f, factor, 0f, 0f, 0f };
			matrix[2] = new float[] { 0f, 0f, factor, 0f, 0f };
			matrix[3] = new float[] { 0f, 0f, 0f, 1f, 0f };
			matrix[4] = new float[] { shift, shift, shift, 0f, 1f };
			ColorMatrix colorMatrix = new ColorMatrix(matrix);
			ImageAttributes attributes = new ImageAttributes();
			attributes.SetColorMatrix(colorMatrix);
			if ((image.PixelFormat & PixelFormat.Indexed) != 0)
				image = new Bitmap(image);
			using (Graphics graphics = Graphics.FromImage(image))
			{
				Rectangle rect = new Rectangle(0, 0, image.Width, image.Height);
				graphics.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
			}
			return image;
		}

		private Image ToGrayscale(Image image)
		{
			// Each output channel becomes 0.299 R + 0.587 G + 0.114 B. The matrix rows are the
			// input channels, and alpha passes through unchanged. The work is done on a fresh
			// `Bitmap` copy.
			Bitmap bitmap = new Bitmap(image);
			float[][] matrix = new float[5][];
			matrix[0] = new float[] { 0.299f, 0.299f, 0.299f, 0f, 0f };
			matrix[1] = new float[] { 0.587f, 0.587f, 0.587f, 0f, 0f };
			matrix[2] = new float[] { 0.114f, 0.114f, 0.114f, 0f, 0f };
			matrix[3] = new float[] { 0f, 0f, 0f, 1f, 0f };
			matrix[4] = new float[] { 0f, 0f, 0f, 0f, 1f };
			ColorMatrix colorMatrix = new ColorMatrix(matrix);
			ImageAttributes attributes = new ImageAttributes();
			attributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
				graphics.DrawImage(bitmap, rect, 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, attributes);
			}
			return bitmap;
		}

		private MemoryStream GetShapeImageStream(ShapeItem item)
		{
			DrawingObjectType objectType = item.GetShape().GetObjectType();
			if (objectType == DrawingObjectType.Chart)
			{
				ChartImage chart = ((ChartShape)item.GetShape()).GetChart();
				float ratio;
				// The output resolution divided by 100 is used as the ratio only if it lies
				// strictly between `scale[1]` and `scale[0]`; otherwise the two scales are
				// averaged. For example, scales 1.2 and 0.8 at resolution 100 give ratio 1.0, so
				// the chart is drawn 1.2 times wider and 0.8 times as high.
				float resolution = ExportOptions.GetCurrent().GetResolution() / 100f;
				if (resolution > scale[1] && resolution < scale[0])
				{
					ratio = resolution;
				}
				else
				{
					ratio = (float)(scale[0] + scale[1]) / 2f;
				}
				int width = chart.GetChartArea().GetWidth();
				int height = chart.GetChartArea().GetHeight();
				chart.GetChartArea().SetWidth((int)(chart.GetChartArea().GetWidth() * (scale[0] / ratio)));
				chart.GetChartArea().SetHeight((int)(chart.GetChartArea().GetHeight() * (scale[1] / ratio)));
				MemoryStream stream = new MemoryStream();
				chart.SaveToImage(stream, exportSettings.ImageFormat);
				stream.Seek(0L, SeekOrigin.Begin);
				// The chart area size is put back after rendering, so the chart model keeps its
				// stored dimensions.
				chart.GetChartArea().SetWidth(width);
				chart.GetChartArea().SetHeight(height);
				return stream;
			}
			if (objectType == DrawingObjectType.Picture)
			{
				// Image indices on the shape are 1-based; the cache and the image list are
				// 0-based.
				int imageIndex = ((PictureShape)item.GetShape()).GetImageIndex() - 1;
				return this.GetImageStream(item, imageIndex);
			}
			if (objectType == DrawingObjectType.OleObject)
			{
				int imageIndex = ((OleObjectShape)item.GetShape()).GetImageIndex() - 1;
				return this.GetImageStream(item, imageIndex);
			}
			// Any other object type yields null.
			return null;
		}

		private GroupElement CreateMetafileGroup(ShapeItem item, Stream stream, RectangleF area)
		{
			// The metafile is loaded once at the shape's image size just to read its frame. The
			// stream is then rewound and loaded again at that frame size.
			MetafileElement metafile = MetafileElement.FromStream(new PointF(0f, 0f), new SizeF((float)item.GetShape().GetImageWidth(), (float)item.GetShape().GetImageHeight()), stream);
			SizeF size = new SizeF((float)metafile.GetFrame().GetWidth(), (float)metafile.GetFrame().GetHeight());
			stream.Position = 0L;
			metafile = MetafileElement.FromStream(new PointF(0f, 0f), size, stream);
			GroupElement group = new GroupElement();
			((DrawingContainer)group).AddElement(metafile);
			group.SetTransform(new TransformMatrix());
			// The group maps the frame onto the target area: a 200×100 frame drawn into a 100×50
			// area gets scale 0.5, 0.5 after translating to the area's corner.
			float scaleX = (float)(area.Width / metafile.GetFrame().GetWidth());
			float scaleY = (float)(area.Height / metafile.GetFrame().GetHeight());
			group.GetTransform().Translate(area.X, area.Y);
			group.GetTransform().Scale(scaleX, scaleY);
			return group;
		}
	}
}
