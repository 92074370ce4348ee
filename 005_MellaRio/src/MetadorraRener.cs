/*
 * Renders a drawing context into an EMF metafile, or into a PNG when no metafile can be made, and
 * writes it to the supplied stream. WriteMetafile first probes metafile support. It then picks the
 * canvas and the EMF flavour from the output format and the element, and draws through the
 * inherited apsz graphics. Finally it rescales the EMF header so the bounds and frame match the
 * configured DPI. When settings.ju is set and directWrite is false, drawing first goes to an
 * in-memory metafile, which is then replayed into the stream at a DPI-scaled size.
 */
using System;
using System.Text;

internal class MetadorraRener : ExporterBase
{
	/// <summary>
	/// Static, so each WriteMetafile call overwrites it for all instances, and CanCreateMetafile
	/// probes with whatever value it holds at that moment.
	/// </summary>
	private static System.Drawing.Imaging.EmfType emfType;

	/// <summary>
	/// Target size in pixels; WriteMetafile may replace both width and height through
	/// FormatKeys.ajtl before it creates the canvas.
	/// </summary>
	private int width;

	private int height;

	private MellaRio.Core.Converter.Exporting.EMF.ConverterSetting settings;

	private System.IO.Stream stream;

	private ConverterContext context;

	/// <summary>
	/// When true, drawing goes straight to the stream and skips the in-memory DPI-scaling pass that
	/// settings.ju would otherwise enable.
	/// </summary>
	internal bool directWrite;

	internal MetadorraRener(int A_0, int A_1, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting A_2, System.IO.Stream A_3, ConverterContext A_4)
	{
		stream = A_3;
		width = A_0;
		height = A_1;
		// A null setting is replaced by a default one, so later code reads settings without null
		// checks.
		settings = ((A_2 != null) ? A_2 : new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting());
		context = A_4;
	}

	public override void Export()
	{
		// Export never runs the StyleWriter.aarq step, which only happens when WriteMetafile gets
		// true.
		WriteMetafile(false);
	}

	/// <summary>
	/// Returns false if creating a 1x1 metafile against a bitmap HDC throws for any reason; the
	/// finally block releases whatever was created.
	/// </summary>
	internal bool CanCreateMetafile()
	{
		bool result = true;
		System.Drawing.Bitmap bitmap = null;
		System.Drawing.Graphics graphics = null;
		System.IntPtr intPtr = System.IntPtr.Zero;
		System.IO.MemoryStream memoryStream = null;
		System.Drawing.Imaging.Metafile metafile = null;
		try
		{
			bitmap = new System.Drawing.Bitmap(1, 1);
			graphics = System.Drawing.Graphics.FromImage(bitmap);
			intPtr = graphics.GetHdc();
			memoryStream = new System.IO.MemoryStream();
			metafile = new System.Drawing.Imaging.Metafile(memoryStream, intPtr, new System.Drawing.RectangleF(0f, 0f, 1f, 1f), System.Drawing.Imaging.MetafileFrameUnit.Pixel, emfType);
		}
		catch
		{
			result = false;
		}
		finally
		{
			if (metafile != null)
			{
				metafile.Dispose();
			}
			// The HDC is released while graphics is still alive, before graphics is disposed.
			if (intPtr != System.IntPtr.Zero)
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
		return result;
	}

	public void WriteMetafile(bool A_0)
	{
		// Without a stream nothing is drawn and apsz is left unchanged.
		if (stream == null)
		{
			return;
		}
		System.IO.MemoryStream memoryStream = null;
		System.Drawing.Bitmap bitmap = null;
		System.Drawing.Graphics graphics = null;
		IntPtr hdc = IntPtr.Zero;
		System.Drawing.Imaging.Metafile metafile = null;
		bool savedAsPng = false;
		try
		{
			bitmap = new System.Drawing.Bitmap(1, 1);
			graphics = System.Drawing.Graphics.FromImage(bitmap);
			// The probe runs before emfType is set below, so it tests the type chosen by the
			// previous call, or EmfOnly on the first call.
			bool canCreate = CanCreateMetafile();
			if (canCreate)
			{
				// The 1x1 bitmap's HDC serves only as the reference device for the metafiles
				// created below.
				hdc = graphics.GetHdc();
			}
			DrawingElement element = context as DrawingElement;
			// EMF+ only is chosen for PDF output from CellRegionStyles or BoundsSource contexts;
			// everything else uses plain EMF.
			if (settings.SaveFormat == OutputFormat.Pdf && (context is CellRegionStyles || context is BoundsSource))
			{
				emfType = System.Drawing.Imaging.EmfType.EmfPlusOnly;
			}
			else
			{
				emfType = System.Drawing.Imaging.EmfType.EmfOnly;
			}
			// Lines and straight connectors keep their size; any other element with a non-zero
			// aqga gets width and height recomputed by FormatKeys.ajtl.
			if (element != null && element.aqga() != 0)
			{
				int n = element.aqga();
				if (element.aqft() != ElementKind3.Line && element.aqft() != ElementKind3.StraightConnector)
				{
					FormatKeys.ajtl(n, width, height, out width, out height);
				}
			}
			// The first matching case wins: a bitmap when metafiles fail; an in-memory metafile
			// for the scaling pass; a direct metafile for non-elements; EMF+ only for rectangles
			// or ellipses whose colour alpha is 1 to 254; a bitmap when FormatKeys.ajtl(element)
			// is true; otherwise a direct metafile.
			if (!canCreate)
			{
				bitmap = new System.Drawing.Bitmap(width, height);
			}
			else if (!directWrite && settings.ju)
			{
				memoryStream = new System.IO.MemoryStream();
				metafile = new System.Drawing.Imaging.Metafile(memoryStream, hdc, new System.Drawing.RectangleF(0f, 0f, width, height), System.Drawing.Imaging.MetafileFrameUnit.Pixel, emfType);
			}
			else if (element == null)
			{
				metafile = new System.Drawing.Imaging.Metafile(stream, hdc, new System.Drawing.RectangleF(0f, 0f, width, height), System.Drawing.Imaging.MetafileFrameUnit.Pixel, emfType);
			}
			else if ((element.aqft() == ElementKind3.Rectangle || element.aqft() == ElementKind3.Ellipse) && element.aqgc().adga().A != 255 && element.aqgc().adga().A != 0)
			{
				// This branch ignores emfType and always uses EMF+ only.
				metafile = new System.Drawing.Imaging.Metafile(stream, hdc, new System.Drawing.RectangleF(0f, 0f, width, height), System.Drawing.Imaging.MetafileFrameUnit.Pixel, System.Drawing.Imaging.EmfType.EmfPlusOnly);
			}
			else if (FormatKeys.ajtl(element))
			{
				bitmap = new System.Drawing.Bitmap(width, height);
			}
			else
			{
				metafile = new System.Drawing.Imaging.Metafile(stream, hdc, new System.Drawing.RectangleF(0f, 0f, width, height), System.Drawing.Imaging.MetafileFrameUnit.Pixel, emfType);
			}
			if (metafile != null)
			{
				apsz = System.Drawing.Graphics.FromImage(metafile);
			}
			else
			{
				apsz = System.Drawing.Graphics.FromImage(bitmap);
				// Only bitmap canvases get HighQuality smoothing; metafile canvases keep the
				// default.
				apsz.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
				apsz.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.Transparent), new System.Drawing.Rectangle(0, 0, width, height));
			}
			__n5feceb66ffc86f38d952786c(new GraphicsWrapper(apsz));
			apsz.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.Empty), 0, 0, width, height);
			context.__n6b86b273ff34fce19d6b804e();
			if (A_0)
			{
				StyleWriter.aarq(apsz);
			}
		}
		finally
		{
			// Disposing the metafile completes its data in its backing stream; with no metafile,
			// the bitmap is encoded as PNG into the stream instead.
			if (metafile != null)
			{
				metafile.Dispose();
			}
			else
			{
				savedAsPng = true;
				bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
			}
			if (hdc != IntPtr.Zero)
			{
				graphics.ReleaseHdc(hdc);
			}
			if (graphics != null)
			{
				graphics.Dispose();
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
			// In the intermediate mode only the memory stream is rewound, ready for reloading;
			// otherwise the output's EMF header is rescaled, except for PNG output, and the stream
			// is rewound for the caller.
			if (!directWrite && settings.ju)
			{
				if (memoryStream != null)
				{
					memoryStream.Seek(0L, System.IO.SeekOrigin.Begin);
				}
			}
			else
			{
				if (!savedAsPng)
				{
					ScaleMetafileHeader(stream);
				}
				stream.Seek(0L, System.IO.SeekOrigin.Begin);
			}
			__ne629fa6598d732768f7c726b();
		}
		// The second pass runs only when an in-memory metafile was produced.
		if (directWrite || !settings.ju || memoryStream == null)
		{
			return;
		}
		System.Drawing.Bitmap referenceBitmap = null;
		System.Drawing.Graphics referenceGraphics = null;
		IntPtr referenceHdc = IntPtr.Zero;
		System.Drawing.Imaging.Metafile scaledMetafile = null;
		System.Drawing.Graphics metafileGraphics = null;
		try
		{
			referenceBitmap = new System.Drawing.Bitmap(1, 1);
			referenceGraphics = System.Drawing.Graphics.FromImage(referenceBitmap);
			referenceHdc = referenceGraphics.GetHdc();
			System.Drawing.Image source = System.Drawing.Image.FromStream(memoryStream);
			// Converts reference-DC pixels to the target DPI with rounding; for example, width
			// 200, XDpi 192 and resolution 96 give 200*192/96+0.5 = 400.5, which truncates to 400.
			int scaledWidth = (int)(source.Width * settings.XDpi / referenceBitmap.HorizontalResolution + 0.5f);
			int scaledHeight = (int)(source.Height * settings.YDpi / referenceBitmap.VerticalResolution + 0.5f);
			// The scaled metafile uses the current emfType, never the EMF+ override for
			// transparent shapes.
			scaledMetafile = new System.Drawing.Imaging.Metafile(stream, referenceHdc, new System.Drawing.RectangleF(0f, 0f, scaledWidth, scaledHeight), System.Drawing.Imaging.MetafileFrameUnit.Pixel, emfType);
			metafileGraphics = System.Drawing.Graphics.FromImage(scaledMetafile);
			metafileGraphics.DrawImage(source, 0, 0, scaledWidth, scaledHeight);
		}
		finally
		{
			if (scaledMetafile != null)
			{
				scaledMetafile.Dispose();
			}
			if (referenceHdc != IntPtr.Zero)
			{
				referenceGraphics.ReleaseHdc(referenceHdc);
			}
			if (referenceGraphics != null)
			{
				referenceGraphics.Dispose();
			}
			if (referenceBitmap != null)
			{
				referenceBitmap.Dispose();
			}
			// Runs after scaledMetafile is disposed, so the header being patched is complete.
			ScaleMetafileHeader(stream);
			stream.Seek(0L, System.IO.SeekOrigin.Begin);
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
	/// Reads the stream as an EMF header: rclBounds at 8 and rclFrame at 24, four ints each;
	/// szlDevice at 72 and szlMillimeters at 80, two ints each. The stream must be seekable,
	/// readable and writable.
	/// </summary>
	private void ScaleMetafileHeader(System.IO.Stream A_0)
	{
		A_0.Seek(8L, System.IO.SeekOrigin.Begin);
		byte[] array = new byte[16];
		A_0.Read(array, 0, 16);
		int num = System.BitConverter.ToInt32(array, 0);
		int num2 = System.BitConverter.ToInt32(array, 4);
		int num3 = System.BitConverter.ToInt32(array, 8);
		int num4 = System.BitConverter.ToInt32(array, 12);
		A_0.Seek(24L, System.IO.SeekOrigin.Begin);
		byte[] array2 = new byte[16];
		A_0.Read(array2, 0, 16);
		int num5 = System.BitConverter.ToInt32(array2, 0);
		int num6 = System.BitConverter.ToInt32(array2, 4);
		int num7 = System.BitConverter.ToInt32(array2, 8);
		int num8 = System.BitConverter.ToInt32(array2, 12);
		A_0.Seek(72L, System.IO.SeekOrigin.Begin);
		byte[] array3 = new byte[8];
		A_0.Read(array3, 0, 8);
		int num9 = System.BitConverter.ToInt32(array3, 0);
		int num10 = System.BitConverter.ToInt32(array3, 4);
		byte[] array4 = new byte[8];
		A_0.Read(array4, 0, 8);
		int num11 = System.BitConverter.ToInt32(array4, 0);
		int num12 = System.BitConverter.ToInt32(array4, 4);
		// Reference DPI is device pixels divided by (millimetres / 25.4); for example, 1920 px
		// over 508 mm gives 96.
		float num13 = (float)num9 / ((float)num11 / 25.4f);
		float num14 = (float)num10 / ((float)num12 / 25.4f);
		// The factor is reference DPI divided by target DPI, so 96 with XDpi 192 gives 0.5; XDpi
		// and YDpi must be non-zero.
		float num15 = num13 / (float)settings.XDpi;
		float num16 = num14 / (float)settings.YDpi;
		A_0.Seek(8L, System.IO.SeekOrigin.Begin);
		// Bounds and frame are multiplied by the factor, so 400 becomes 200, and each result is
		// truncated toward zero.
		A_0.Write(System.BitConverter.GetBytes((int)((float)num * num15)), 0, 4);
		A_0.Write(System.BitConverter.GetBytes((int)((float)num2 * num16)), 0, 4);
		A_0.Write(System.BitConverter.GetBytes((int)((float)num3 * num15)), 0, 4);
		A_0.Write(System.BitConverter.GetBytes((int)((float)num4 * num16)), 0, 4);
		A_0.Write(System.BitConverter.GetBytes((int)((float)num5 * num15)), 0, 4);
		A_0.Write(System.BitConverter.GetBytes((int)((float)num6 * num16)), 0, 4);
		A_0.Write(System.BitConverter.GetBytes((int)((float)num7 * num15)), 0, 4);
		A_0.Write(System.BitConverter.GetBytes((int)((float)num8 * num16)), 0, 4);
		A_0.Seek(72L, System.IO.SeekOrigin.Begin);
		// Device size is divided by the same factor, so 1920 becomes 3840 and the implied DPI
		// matches the target.
		A_0.Write(System.BitConverter.GetBytes((int)((float)num9 / num15)), 0, 4);
		A_0.Write(System.BitConverter.GetBytes((int)((float)num10 / num16)), 0, 4);
	}

	/// <summary>
	/// Always throws; this exporter writes to its stream and provides no bitmap.
	/// </summary>
	public override System.Drawing.Bitmap __n4e07408562bedb8b60ce05c1()
	{
		throw new System.InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
	}

	public override void ReleaseGraphics()
	{
		// Nulls apsz after disposal so repeated calls do nothing.
		if (apsz != null)
		{
			apsz.Dispose();
			apsz = null;
		}
	}

	public override void Flush()
	{
		__n8527a891e224136950ff32ca();
	}

	/// <summary>
	/// Sets emfType before any instance runs; the first CanCreateMetafile probe uses this value.
	/// </summary>
	static MetadorraRener()
	{
		emfType = System.Drawing.Imaging.EmfType.EmfOnly;
	}
}
