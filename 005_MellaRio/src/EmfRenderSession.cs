/*
 * Renders an export source into an EMF stream, or into a PNG when metafiles cannot be created or a
 * shape needs a bitmap. The constructor stores the target stream, size, settings and source. Write
 * or WriteMetafile then builds a GDI+ surface, installs a GdiRenderer over it and calls
 * source.Render. With DPI scaling on, the first drawing goes to a memory buffer and a second pass
 * redraws it at the configured DPI. Each pass ends by rescaling the EMF header and rewinding the
 * output stream.
 */
using System;
using System.Text;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;
using System.Drawing.Imaging;
using System.Drawing;

internal partial class EmfRenderSession : GraphicsExporterBase
{
	public override void Finish()
	{
		FinishRendering();
	}

	/// <summary>
	/// emfType is static, so this value and every later assignment in WriteMetafile are shared by
	/// all sessions.
	/// </summary>
	static EmfRenderSession()
	{
		emfType = EmfType.EmfOnly;
	}

	/// <summary>
	/// A null converterSetting is replaced by a default instance, so later code can read setting
	/// without checking for null.
	/// </summary>
	internal EmfRenderSession(int printWidth, int printHeight, ConverterSetting converterSetting, Stream stream, ExportContext exportContext)
	{
		this.outputStream = stream;
		this.width = printWidth;
		this.height = printHeight;
		if (converterSetting != null)
		{
			setting = converterSetting;
		}
		else
		{
			setting = new ConverterSetting();
		}
		source = exportContext;
	}

	public override void Write()
	{
		WriteMetafile(false);
	}

	/// <summary>
	/// Tests whether a metafile can be created by building a 1x1 one against a bitmap's device
	/// context; any exception during the test returns false.
	/// </summary>
	internal bool CanCreateMetafile()
	{
		bool flag = false;
		Bitmap bitmap = null;
		Graphics graphics = null;
		IntPtr intPtr = IntPtr.Zero;
		MemoryStream memoryStream = null;
		Metafile metafile = null;
		try
		{
			bitmap = new Bitmap(1, 1);
			graphics = Graphics.FromImage(bitmap);
			intPtr = graphics.GetHdc();
			memoryStream = new MemoryStream();
			metafile = new Metafile(memoryStream, intPtr, new RectangleF(0f, 0f, 1f, 1f), MetafileFrameUnit.Pixel, emfType);
			flag = true;
		}
		catch
		{
			flag = false;
		}
		finally
		{
			if (metafile != null)
			{
				metafile.Dispose();
			}
			if (intPtr != IntPtr.Zero)
			{
				graphics.ReleaseHdc(intPtr);
			}
			if (graphics != null)
			{
				graphics.Dispose();
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
			if (memoryStream != null)
			{
				memoryStream.Dispose();
			}
		}
		return flag;
	}

	public void WriteMetafile(bool postProcess)
	{
		if (outputStream == null)
		{
			return;
		}
		MemoryStream memoryStream = null;
		Bitmap bitmap = null;
		Graphics screenGraphics = null;
		IntPtr intPtr = IntPtr.Zero;
		Metafile metafile = null;
		bool savedAsPng = false;
		try
		{
			bitmap = new Bitmap(1, 1);
			screenGraphics = Graphics.FromImage(bitmap);
			// A device context is taken only when the test succeeds; otherwise intPtr stays zero
			// and a bitmap surface is used below.
			bool canCreate = CanCreateMetafile();
			if (canCreate)
			{
				intPtr = screenGraphics.GetHdc();
			}
			ShapeStyle shapeStyle = (object)source as ShapeStyle;
			// EMF+ is used only when it is requested and the source is a PlotArea2 or a
			// ReportItem; every other case resets the shared type to plain EMF.
			if (setting.SaveFormat == TokenType2.EmfPlus && ((object)source is PlotArea2 || (object)source is ReportItem))
			{
				emfType = EmfType.EmfPlusOnly;
			}
			else
			{
				emfType = EmfType.EmfOnly;
			}
			if (shapeStyle != null && shapeStyle.GetRotation() != 0)
			{
				int rotation = shapeStyle.GetRotation();
				// For rotated shapes other than lines and connectors, width and height are
				// overwritten with the rotated size, which then sizes the surface.
				if (shapeStyle.GetShapeType() != AutoShapeType.Line && shapeStyle.GetShapeType() != AutoShapeType.StraightConnector)
				{
					ShapeGeometry.GetRotatedSize(rotation, width, height, out width, out height);
				}
			}
			if (!canCreate)
			{
				bitmap = new Bitmap(width, height);
			}
			else if (!isCancelled && setting.UseDpiScaling)
			{
				memoryStream = new MemoryStream();
				metafile = new Metafile(memoryStream, intPtr, new RectangleF(0f, 0f, width, height), MetafileFrameUnit.Pixel, emfType);
			}
			else if (shapeStyle == null)
			{
				metafile = new Metafile(outputStream, intPtr, new RectangleF(0f, 0f, width, height), MetafileFrameUnit.Pixel, emfType);
			}
			else if ((shapeStyle.GetShapeType() == AutoShapeType.Rectangle || shapeStyle.GetShapeType() == AutoShapeType.Ellipse)
				&& shapeStyle.GetFill().GetColor().A != 255
				&& shapeStyle.GetFill().GetColor().A != 0)
			{
				metafile = new Metafile(outputStream, intPtr, new RectangleF(0f, 0f, width, height), MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);
			}
			else if (ShapeGeometry.RequiresBitmap(shapeStyle))
			{
				bitmap = new Bitmap(width, height);
			}
			else
			{
				metafile = new Metafile(outputStream, intPtr, new RectangleF(0f, 0f, width, height), MetafileFrameUnit.Pixel, emfType);
			}
			if (metafile == null)
			{
				graphics = Graphics.FromImage(bitmap);
				graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
				graphics.FillRectangle(new SolidBrush(Color.Transparent), new Rectangle(0, 0, width, height));
			}
			else
			{
				graphics = Graphics.FromImage(metafile);
			}
			SetRenderer(new GdiRenderer(graphics));
			graphics.FillRectangle(new SolidBrush(Color.Empty), 0, 0, width, height);
			source.Render();
			if (postProcess)
			{
				ItemReader.Process(graphics);
			}
		}
		finally
		{
			// Disposing the metafile completes its stream; when there is no metafile, the bitmap
			// is encoded as PNG into outputStream instead.
			if (metafile != null)
			{
				metafile.Dispose();
			}
			else
			{
				savedAsPng = true;
				bitmap.Save(outputStream, ImageFormat.Png);
			}
			if (intPtr != IntPtr.Zero)
			{
				screenGraphics.ReleaseHdc(intPtr);
			}
			if (screenGraphics != null)
			{
				screenGraphics.Dispose();
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
			if (!isCancelled && setting.UseDpiScaling)
			{
				memoryStream.Seek(0L, SeekOrigin.Begin);
			}
			else
			{
				// The header is rewritten only for EMF output, because PNG bytes have no EMF
				// header at those offsets.
				if (!savedAsPng)
				{
					ScaleEmfHeader(outputStream);
				}
				outputStream.Seek(0L, SeekOrigin.Begin);
			}
			ResetRenderer();
		}
		if (isCancelled)
		{
			return;
		}
		if (!setting.UseDpiScaling)
		{
			return;
		}
		if (memoryStream == null)
		{
			return;
		}
		Graphics metafileGraphics = null;
		try
		{
			bitmap = new Bitmap(1, 1);
			screenGraphics = Graphics.FromImage(bitmap);
			intPtr = screenGraphics.GetHdc();
			System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream);
			// The image size is converted from the screen resolution to the configured DPI and
			// rounded by adding 0.5: 100 px at 96 dpi with XDpi 192 gives 200.5, which becomes
			// 200.
			int num = (int)((float)image.Width * setting.XDpi / bitmap.HorizontalResolution + 0.5f);
			int num2 = (int)((float)image.Height * setting.YDpi / bitmap.VerticalResolution + 0.5f);
			metafile = new Metafile(outputStream, intPtr, new RectangleF(0f, 0f, num, num2), MetafileFrameUnit.Pixel, emfType);
			metafileGraphics = Graphics.FromImage(metafile);
			metafileGraphics.DrawImage(image, 0, 0, num, num2);
		}
		finally
		{
			if (metafile != null)
			{
				metafile.Dispose();
			}
			if (intPtr != IntPtr.Zero)
			{
				screenGraphics.ReleaseHdc(intPtr);
			}
			if (screenGraphics != null)
			{
				screenGraphics.Dispose();
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
			ScaleEmfHeader(outputStream);
			outputStream.Seek(0L, SeekOrigin.Begin);
			if (metafileGraphics != null)
			{
				metafileGraphics.Dispose();
				metafileGraphics = null;
			}
			if (memoryStream != null)
			{
				memoryStream.Close();
				memoryStream = null;
			}
		}
	}

	/// <summary>
	/// Rescales the EMF header of outputStream in place. It reads the bounds at offset 8, the frame
	/// at offset 24, and the device size in pixels and in millimetres at 72 and 80. From these it
	/// derives the device's pixels per inch and divides by XDpi to get a factor. Example: 1920 px
	/// over 508 mm is 96 dpi, so with XDpi 192 the factor is 0.5. A bound of 100 then becomes 50,
	/// and the device width becomes 3840.
	/// </summary>
	private void ScaleEmfHeader(Stream stream)
	{
		outputStream.Seek(8L, SeekOrigin.Begin);
		byte[] array = new byte[16];
		outputStream.Read(array, 0, 16);
		int num = BitConverter.ToInt32(array, 0);
		int num2 = BitConverter.ToInt32(array, 4);
		int num3 = BitConverter.ToInt32(array, 8);
		int num4 = BitConverter.ToInt32(array, 12);
		outputStream.Seek(24L, SeekOrigin.Begin);
		byte[] array2 = new byte[16];
		outputStream.Read(array2, 0, 16);
		int num5 = BitConverter.ToInt32(array2, 0);
		int num6 = BitConverter.ToInt32(array2, 4);
		int num7 = BitConverter.ToInt32(array2, 8);
		int num8 = BitConverter.ToInt32(array2, 12);
		outputStream.Seek(72L, SeekOrigin.Begin);
		byte[] array3 = new byte[8];
		outputStream.Read(array3, 0, 8);
		int num9 = BitConverter.ToInt32(array3, 0);
		int num10 = BitConverter.ToInt32(array3, 4);
		byte[] array4 = new byte[8];
		outputStream.Read(array4, 0, 8);
		int num11 = BitConverter.ToInt32(array4, 0);
		int num12 = BitConverter.ToInt32(array4, 4);
		float num13 = (float)num9 / ((float)num11 / 25.4f);
		float num14 = (float)num10 / ((float)num12 / 25.4f);
		float num15 = num13 / setting.XDpi;
		float num16 = num14 / setting.YDpi;
		outputStream.Seek(8L, SeekOrigin.Begin);
		outputStream.Write(BitConverter.GetBytes((int)((float)num * num15)), 0, 4);
		outputStream.Write(BitConverter.GetBytes((int)((float)num2 * num16)), 0, 4);
		outputStream.Write(BitConverter.GetBytes((int)((float)num3 * num15)), 0, 4);
		outputStream.Write(BitConverter.GetBytes((int)((float)num4 * num16)), 0, 4);
		outputStream.Write(BitConverter.GetBytes((int)((float)num5 * num15)), 0, 4);
		outputStream.Write(BitConverter.GetBytes((int)((float)num6 * num16)), 0, 4);
		outputStream.Write(BitConverter.GetBytes((int)((float)num7 * num15)), 0, 4);
		outputStream.Write(BitConverter.GetBytes((int)((float)num8 * num16)), 0, 4);
		// Only the pixel size is rewritten and the millimetre size stays as it was, so the device
		// resolution in the header becomes XDpi by YDpi.
		outputStream.Seek(72L, SeekOrigin.Begin);
		outputStream.Write(BitConverter.GetBytes((int)((float)num9 / num15)), 0, 4);
		outputStream.Write(BitConverter.GetBytes((int)((float)num10 / num16)), 0, 4);
	}

	public override Bitmap GetBitmap()
	{
		// Always throws InvalidOperationException, so a bitmap can never be obtained from this
		// session.
		throw new InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.DecodeString("˚˙˜˛˴˔˰˭˲˩˧˳ˠ˭˼˵ˮˉˢˏˡˀˍ˳˰˯ˋ˗˫", 19));
	}

	public override void DisposeGraphics()
	{
		// The field is set to null after disposal, so repeated calls do nothing.
		if (graphics != null)
		{
			graphics.Dispose();
			graphics = null;
		}
	}
}
