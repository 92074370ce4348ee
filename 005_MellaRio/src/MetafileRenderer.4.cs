/*
 * Renders a drawing source into an EMF on the output stream, then rewrites the EMF header so it
 * reports the configured DPI. A 1x1 bitmap only lends its device context as the reference each
 * Metafile needs. When settings.ᜇ is set and rendering isn't aborted, the first pass records into
 * a memory stream, and a second pass redraws that image into the output at a DPI-scaled size. The
 * header is patched only after the metafile holding the stream is disposed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal class MetafileRenderer : RenderBase {
	/// <summary>
	/// The static constructor sets this to EmfOnly, and it is passed to every Metafile built with
	/// an explicit type.
	/// </summary>
	private static EmfType emfType;

	private Stream outputStream;

	private int pixelWidth;

	private int pixelHeight;

	private ConverterSetting settings;

	private sprỗ source;

	/// <summary>
	/// Checked both before and after the first pass; when true, the second, rescaling pass never
	/// runs.
	/// </summary>
	internal bool isAborted;

	internal MetafileRenderer(int width, int height, ConverterSetting setting, Stream stream, sprỗ renderSource)
	{
		outputStream = stream;
		pixelWidth = width;
		pixelHeight = height;
		// A null setting falls back to a default ConverterSetting, so later reads of ᜇ, XDpi and
		// YDpi never hit null.
		if (setting != null)
		{
			settings = setting;
		}
		else
		{
			settings = new ConverterSetting();
		}
		source = renderSource;
	}

	public override void WriteMetafile() {
		MemoryStream memoryStream = default(MemoryStream);
		Bitmap bitmap = default(Bitmap);
		Graphics graphics = default(Graphics);
		IntPtr hdc = IntPtr.Zero;
		Metafile metafile = null;
		Graphics graphics2 = null;
		if (outputStream == null)
		{
			return;
		}
		try
		{
			bitmap = new Bitmap(1, 1);
			graphics = Graphics.FromImage(bitmap);
			hdc = graphics.GetHdc();
			if (!isAborted && settings.ᜇ)
			{
				memoryStream = new MemoryStream();
				metafile = new Metafile(memoryStream, hdc, new RectangleF(0f, 0f, pixelWidth, pixelHeight), MetafileFrameUnit.Pixel, emfType);
			}
			else if (source is spr៑ && (source as spr៑).ᜠ() == ColorTypes.ᜁ && (source as spr៑).ᜮ()
				.ᜀ().A != byte.MaxValue && (source as spr៑).ᜮ().ᜀ()
				.A != 0)
			{
				// A source whose colour has alpha strictly between 0 and 255 uses the overload
				// without an EmfType, so GDI+ picks its default type instead of EmfOnly.
				metafile = new Metafile(outputStream, hdc, new RectangleF(0f, 0f, pixelWidth, pixelHeight), MetafileFrameUnit.Pixel);
			}
			else
			{
				metafile = new Metafile(outputStream, hdc, new RectangleF(0f, 0f, pixelWidth, pixelHeight), MetafileFrameUnit.Pixel, emfType);
			}
			thm = Graphics.FromImage(metafile);
			base.ᜀ(new GraphicsSink(thm));
			thm.FillRectangle(new SolidBrush(Color.Empty), 0, 0, pixelWidth, pixelHeight);
			// This is called only after the sink wrapping thm has been handed to the base.
			source.ᜁ();
		}
		finally
		{
			// GDI+ finishes writing the EMF, header included, when the metafile is disposed, so
			// this must come before the header patch below.
			if (metafile != null)
			{
				metafile.Dispose();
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
			if (!isAborted && settings.ᜇ)
			{
				memoryStream.Seek(0L, SeekOrigin.Begin);
			}
			else
			{
				SetMetadataDpi(outputStream);
				outputStream.Seek(0L, SeekOrigin.Begin);
			}
			// Close only releases thm; the output stream stays open, rewound to 0, for the caller.
			Close();
		}
		// memoryStream is set only on the ᜇ branch, so this also guards against a null stream in
		// the second pass.
		if (isAborted || !settings.ᜇ || memoryStream == null)
		{
			return;
		}
		graphics2 = null;
		try
		{
			bitmap = new Bitmap(1, 1);
			graphics = Graphics.FromImage(bitmap);
			hdc = graphics.GetHdc();
			Image image = Image.FromStream(memoryStream);
			// Converts from the reference bitmap's resolution to the target DPI, rounding by
			// adding 0.5: a 960-pixel image at 96 dpi with XDpi 192 gives 1920.
			int width = (int)((float)image.Width * settings.XDpi / (float)bitmap.HorizontalResolution + 0.5f);
			int height = (int)((float)image.Height * settings.YDpi / (float)bitmap.VerticalResolution + 0.5f);
			metafile = new Metafile(outputStream, hdc, new RectangleF(0f, 0f, width, height), MetafileFrameUnit.Pixel, emfType);
			graphics2 = Graphics.FromImage(metafile);
			graphics2.DrawImage(image, 0, 0, width, height);
		}
		finally
		{
			if (metafile != null)
			{
				metafile.Dispose();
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
			SetMetadataDpi(outputStream);
			outputStream.Seek(0L, SeekOrigin.Begin);
			if (graphics2 != null)
			{
				graphics2.Dispose();
				graphics2 = null;
			}
			if (memoryStream != null)
			{
				memoryStream.Close();
				memoryStream = null;
			}
		}
	}

	/// <summary>
	/// Rewrites the EMF header in place: it reads bounds at offset 8, frame at 24, device pixels at
	/// 72 and device millimetres at 80, then scales bounds and frame by device DPI over target DPI
	/// and divides the pixel size by that ratio. Example: 1920 pixels over 508 mm is 96 dpi; with
	/// XDpi 192 the ratio is 0.5, so the pixel width becomes 3840 and, with millimetres unchanged,
	/// reads as 192 dpi.
	/// </summary>
	private void SetMetadataDpi(Stream stream)
	{
		byte[] boundsBytes = new byte[16];
		stream.Seek(8L, SeekOrigin.Begin);
		stream.Read(boundsBytes, 0, 16);
		int boundsLeft = BitConverter.ToInt32(boundsBytes, 0);
		int boundsTop = BitConverter.ToInt32(boundsBytes, 4);
		int boundsRight = BitConverter.ToInt32(boundsBytes, 8);
		int boundsBottom = BitConverter.ToInt32(boundsBytes, 12);
		stream.Seek(24L, SeekOrigin.Begin);
		byte[] frameBytes = new byte[16];
		stream.Read(frameBytes, 0, 16);
		int frameLeft = BitConverter.ToInt32(frameBytes, 0);
		int frameTop = BitConverter.ToInt32(frameBytes, 4);
		int frameRight = BitConverter.ToInt32(frameBytes, 8);
		int frameBottom = BitConverter.ToInt32(frameBytes, 12);
		stream.Seek(72L, SeekOrigin.Begin);
		byte[] devicePixelBytes = new byte[8];
		stream.Read(devicePixelBytes, 0, 8);
		int devicePixelWidth = BitConverter.ToInt32(devicePixelBytes, 0);
		int devicePixelHeight = BitConverter.ToInt32(devicePixelBytes, 4);
		byte[] deviceMillimeterBytes = new byte[8];
		stream.Read(deviceMillimeterBytes, 0, 8);
		int deviceMillimeterWidth = BitConverter.ToInt32(deviceMillimeterBytes, 0);
		int deviceMillimeterHeight = BitConverter.ToInt32(deviceMillimeterBytes, 4);
		float deviceDpiX = (float)devicePixelWidth / ((float)deviceMillimeterWidth / 25.4f);
		float deviceDpiY = (float)devicePixelHeight / ((float)deviceMillimeterHeight / 25.4f);
		float scaleX = deviceDpiX / settings.XDpi;
		float scaleY = deviceDpiY / settings.YDpi;
		stream.Seek(8L, SeekOrigin.Begin);
		stream.Write(BitConverter.GetBytes((int)((float)boundsLeft * scaleX)), 0, 4);
		stream.Write(BitConverter.GetBytes((int)((float)boundsTop * scaleY)), 0, 4);
		stream.Write(BitConverter.GetBytes((int)((float)boundsRight * scaleX)), 0, 4);
		stream.Write(BitConverter.GetBytes((int)((float)boundsBottom * scaleY)), 0, 4);
		stream.Write(BitConverter.GetBytes((int)((float)frameLeft * scaleX)), 0, 4);
		stream.Write(BitConverter.GetBytes((int)((float)frameTop * scaleY)), 0, 4);
		stream.Write(BitConverter.GetBytes((int)((float)frameRight * scaleX)), 0, 4);
		stream.Write(BitConverter.GetBytes((int)((float)frameBottom * scaleY)), 0, 4);
		stream.Seek(72L, SeekOrigin.Begin);
		stream.Write(BitConverter.GetBytes((int)((float)devicePixelWidth / scaleX)), 0, 4);
		stream.Write(BitConverter.GetBytes((int)((float)devicePixelHeight / scaleY)), 0, 4);
	}

	public override Bitmap GetImage()
	{
		// This renderer writes only to its stream, so asking for a bitmap always throws.
		throw new InvalidOperationException("E_ExcelFileInvalid");
	}

	public override void ReleaseGraphics()
	{
		// Nulling thm makes repeated calls, such as from Close, do nothing.
		if (thm != null)
		{
			thm.Dispose();
			thm = null;
		}
	}

	public override void Close()
	{
		ReleaseGraphics();
	}

	static MetafileRenderer()
	{
		emfType = EmfType.EmfOnly;
	}
}
