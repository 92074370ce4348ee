/*
 * Renders an export data source into an EMF written to the output stream, or into a PNG when the
 * shape needs a raster canvas. Export gets a reference device context from a throwaway 1x1 bitmap,
 * picks the metafile type and the canvas, and lets DrawContent paint through a GraphicsTarget. It
 * then disposes the metafile so its bytes reach the stream, and ScaleHeader rewrites the header
 * sizes for the configured DPI. With an alpha channel, the first pass goes to a memory stream, and
 * a second pass redraws that image into the output metafile at a DPI-scaled size.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using MellaRio.Core;
using System.Drawing.Imaging;
using MellaRio.Core.Parser;
using System.Drawing.Drawing2D;
using MellaRio.Core.Collections;
using MellaRio.Core.Converter.Exporting.EMF;

namespace MellaRio
{
	#region MetafileExporter
	internal partial class MetafileExporter : ExporterBase
	{
		internal MetafileExporter(int width, int height, ConverterSetting setting, Stream stream, ExportDataSource dataSource)
		{
			outputStream = stream;
			canvasWidth = width;
			canvasHeight = height;
			// A null setting falls back to a default ConverterSetting, so later reads of settings
			// need no null check.
			if (setting != null)
			{
				settings = setting;
			}
			else
			{
				settings = new ConverterSetting();
			}
			source = dataSource;
		}

		public override void Export()
		{
			// With no output stream, nothing is rendered and EndExport is not called.
			if (outputStream == null)
			{
				return;
			}

			MemoryStream memoryStream = null;
			Bitmap bitmap = null;
			Graphics hdcGraphics = null;
			IntPtr hdc = IntPtr.Zero;
			Metafile metafile = null;
			bool savedAsPng = false;

			try
			{
				// The 1x1 bitmap exists only to supply a device context that the Metafile
				// constructors need as a reference.
				bitmap = new Bitmap(1, 1);
				hdcGraphics = Graphics.FromImage(bitmap);
				hdc = hdcGraphics.GetHdc();
				SourceRecord mf = source as SourceRecord;

				// emfType is static and so shared by every instance; it is set again on each
				// export, to EmfPlusOnly only for EMF output from EMF+ or bitmap sources.
				if (settings.SaveFormat == SaveFormat.Emf && (source is EmfPlusSource || source is BitmapSource))
				{
					emfType = EmfType.EmfPlusOnly;
				}
				else
				{
					emfType = EmfType.EmfOnly;
				}

				// For rotated shapes, the canvas size is recomputed before any canvas is created;
				// lines and straight connectors keep their original size.
				if (mf != null && mf.GetRotation() != 0)
				{
					int ii = mf.GetRotation();
					if (mf.GetPictureKind() != PictureKind.Line && mf.GetPictureKind() != PictureKind.StraightConnector)
					{
						MetafileHelper.RotateSize(ii, canvasWidth, canvasHeight, out canvasWidth, out canvasHeight);
					}
				}

				// The alpha path records into a memory stream first; the result is copied to the
				// output in the second pass below.
				if (!isAborted && settings.HasAlphaChannel)
				{
					#region Using alpha channel
					memoryStream = new MemoryStream();
					metafile = new Metafile(memoryStream, hdc, new RectangleF(0, 0, canvasWidth, canvasHeight),
						MetafileFrameUnit.Pixel, emfType);
					#endregion
				}
				else if (mf == null)
				{
					metafile = new Metafile(outputStream, hdc, new RectangleF(0, 0, canvasWidth, canvasHeight),
						MetafileFrameUnit.Pixel, emfType);
				}
				else if ((mf.GetPictureKind() == PictureKind.Rectangle || mf.GetPictureKind() == PictureKind.Ellipse)
					&& mf.GetFill().GetColor().A != 0xFF && mf.GetFill().GetColor().A != 0)
				{
					metafile = new Metafile(outputStream, hdc, new RectangleF(0, 0, canvasWidth, canvasHeight),
						MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);
				}
				else if (MetafileHelper.RequiresBitmap(mf))
				{
					// With this branch metafile stays null, which later makes the finally block
					// save the bitmap as PNG.
					bitmap = new Bitmap(canvasWidth, canvasHeight);
				}
				else
				{
					metafile = new Metafile(outputStream, hdc, new RectangleF(0, 0, canvasWidth, canvasHeight),
						MetafileFrameUnit.Pixel, emfType);
				}

				if (metafile != null)
				{
					graphics = Graphics.FromImage(metafile);
				}
				else
				{
					// The raster canvas gets high-quality smoothing and starts fully transparent,
					// so the PNG keeps a transparent background.
					graphics = Graphics.FromImage(bitmap);
					graphics.SmoothingMode = SmoothingMode.HighQuality;
					graphics.FillRectangle(new SolidBrush(Color.Transparent), new Rectangle(0, 0, canvasWidth, canvasHeight));
				}

				DrawContent(new GraphicsTarget(graphics));
				// Color.Empty has alpha 0, so this fill adds nothing visible over the drawn
				// content.
				graphics.FillRectangle(new SolidBrush(Color.Empty), 0, 0, canvasWidth, canvasHeight);

				source.Release();
			}
			finally
			{
				// Disposing the metafile is what completes its bytes in the stream, so it must
				// happen before the header is patched or the stream is rewound.
				if (metafile != null)
				{
					metafile.Dispose();
				}
				else
				{
					savedAsPng = true;
					// savedAsPng keeps ScaleHeader from treating PNG bytes as an EMF header.
					bitmap.Save(outputStream, ImageFormat.Png);
				}
				// The device context is handed back before its Graphics is disposed.
				if (hdc != IntPtr.Zero)
				{
					hdcGraphics.ReleaseHdc(hdc);
				}
				if (hdcGraphics != null)
				{
					hdcGraphics.Dispose();
				}
				if (bitmap != null)
				{
					bitmap.Dispose();
				}
				if (!isAborted && settings.HasAlphaChannel)
				{
					// Image.FromStream in the second pass reads from the current position, so the
					// memory stream is rewound first.
					memoryStream.Seek(0, SeekOrigin.Begin);
				}
				else
				{
					if (!savedAsPng)
					{
						ScaleHeader(outputStream);
					}
					outputStream.Seek(0, SeekOrigin.Begin);
				}
				// EndExport runs in the finally block, so it runs even when drawing throws.
				EndExport();
			}

			// The second pass runs only on the alpha path, and only when the memory stream was
			// created.
			if (isAborted || !settings.HasAlphaChannel || memoryStream == null)
			{
				return;
			}

			Graphics g = null;
			try
			{
				bitmap = new Bitmap(1, 1);
				hdcGraphics = Graphics.FromImage(bitmap);
				hdc = hdcGraphics.GetHdc();
				Image image = Image.FromStream(memoryStream);
				// The recorded size is converted from the reference resolution to the configured
				// DPI, rounded to nearest: a width of 200 at 96 dpi with XDpi 192 gives 200*192/96
				// + 0.5 = 400.5, truncated to 400.
				int emfWidth = (int)(image.Width * settings.XDpi / bitmap.HorizontalResolution + 0.5f);
				int emfHeight = (int)(image.Height * settings.YDpi / bitmap.VerticalResolution + 0.5f);
				metafile = new Metafile(outputStream, hdc, new RectangleF(0, 0, emfWidth, emfHeight), MetafileFrameUnit.Pixel, emfType);
				g = Graphics.FromImage(metafile);
				g.DrawImage(image, 0, 0, emfWidth, emfHeight);
			}
			finally
			{
				if (metafile != null)
				{
					metafile.Dispose();
				}
				if (hdc != IntPtr.Zero)
				{
					hdcGraphics.ReleaseHdc(hdc);
				}
				if (hdcGraphics != null)
				{
					hdcGraphics.Dispose();
				}
				if (bitmap != null)
				{
					bitmap.Dispose();
				}
				// The header is scaled only after the metafile is disposed, and the stream is then
				// left at position 0 for the caller.
				ScaleHeader(outputStream);
				outputStream.Seek(0, SeekOrigin.Begin);
				if (g != null)
				{
					g.Dispose();
					g = null;
				}
				if (memoryStream != null)
				{
					memoryStream.Close();
					memoryStream = null;
				}
			}
		}

		/// <summary>
		///  Rescales the frame, the bounds and the device size in the EMF header of the output stream
		///  to the configured resolution.
		/// </summary>
		/// <param name="mainStream"></param>
		private void ScaleHeader(Stream mainStream)
		{
			// The header is read from and written back into the output stream in place; the stream
			// must be seekable, readable and writable.
			Stream metaStream = outputStream;
			#region Frame
			metaStream.Seek(8, SeekOrigin.Begin);
			byte[] bytes = new byte[16];
			metaStream.Read(bytes, 0, 16);
			int frameLeft = BitConverter.ToInt32(bytes, 0), frameTop = BitConverter.ToInt32(bytes, 4);
			int frameRight = BitConverter.ToInt32(bytes, 8), frameBottom = BitConverter.ToInt32(bytes, 12);
			#endregion
			#region Bounds
			metaStream.Seek(24, SeekOrigin.Begin);
			byte[] bytesBounds = new byte[16];
			metaStream.Read(bytesBounds, 0, 16);
			int boundsLeft = BitConverter.ToInt32(bytesBounds, 0), boundsTop = BitConverter.ToInt32(bytesBounds, 4);
			int boundsRight = BitConverter.ToInt32(bytesBounds, 8), boundsBottom = BitConverter.ToInt32(bytesBounds, 12);
			#endregion
			#region Device used to create the metafile
			metaStream.Seek(72, SeekOrigin.Begin);
			byte[] bytesDevice_H_V = new byte[8];
			metaStream.Read(bytesDevice_H_V, 0, 8);
			int horizontalSize = BitConverter.ToInt32(bytesDevice_H_V, 0), verticalSize = BitConverter.ToInt32(bytesDevice_H_V, 4);

			byte[] bytesDevice_HM_VM = new byte[8];
			metaStream.Read(bytesDevice_HM_VM, 0, 8);
			int horizontalSize_MM = BitConverter.ToInt32(bytesDevice_HM_VM, 0), verticalSize_MM = BitConverter.ToInt32(bytesDevice_HM_VM, 4);
			#endregion

			// Pixels divided by inches (millimetres / 25.4) gives the device resolution: 1920 px
			// over 508 mm is 20 in, or 96 dpi, and with XDpi 192 the scale is 0.5.
			float pixelHorzRes = horizontalSize / (horizontalSize_MM / 25.4f), pixelVertRes = verticalSize / (verticalSize_MM / 25.4f);
			float horzScale = pixelHorzRes / settings.XDpi, vertScale = pixelVertRes / settings.YDpi;
			// Writing starts at offset 8 and runs through 16 ints, so both rectangles (offsets 8
			// and 24) are rewritten, each value truncated toward zero.
			metaStream.Seek(8, SeekOrigin.Begin);
			metaStream.Write(BitConverter.GetBytes((int)(frameLeft * horzScale)), 0, 4);
			metaStream.Write(BitConverter.GetBytes((int)(frameTop * vertScale)), 0, 4);
			metaStream.Write(BitConverter.GetBytes((int)(frameRight * horzScale)), 0, 4);
			metaStream.Write(BitConverter.GetBytes((int)(frameBottom * vertScale)), 0, 4);

			metaStream.Write(BitConverter.GetBytes((int)(boundsLeft * horzScale)), 0, 4);
			metaStream.Write(BitConverter.GetBytes((int)(boundsTop * vertScale)), 0, 4);
			metaStream.Write(BitConverter.GetBytes((int)(boundsRight * horzScale)), 0, 4);
			metaStream.Write(BitConverter.GetBytes((int)(boundsBottom * vertScale)), 0, 4);

			// Only the pixel size at offset 72 is rewritten and the millimetre size at 80 is kept:
			// 1920 / 0.5 = 3840 px over 20 in makes the header report 192 dpi.
			metaStream.Seek(72, SeekOrigin.Begin);
			metaStream.Write(BitConverter.GetBytes((int)(horizontalSize / horzScale)), 0, 4);
			metaStream.Write(BitConverter.GetBytes((int)(verticalSize / vertScale)), 0, 4);
		}

		/// <exception cref="InvalidOperationException"/>
		public override Bitmap GetPreview()
		{
			// This exporter produces no preview bitmap, so asking for one always throws.
			throw new InvalidOperationException(Resources.GraphicsNoBackDataSuch["EMF"]);
		}

		public override void DisposeGraphics()
		{
			// The field is cleared after disposal, so calling this again does nothing.
			if (graphics != null)
			{
				graphics.Dispose();
				graphics = null;
			}
		}

		public override void Finish()
		{
			FinishCore();
		}

		/// <summary>
		///     Initializes static members of the <see cref="MetafileExporter"/> class.
		/// </summary>
		static MetafileExporter()
		{
			// Gives the shared emfType its plain-EMF default before any export chooses one.
			emfType = EmfType.EmfOnly;
		}
	}
	#endregion
}
