/// <summary>
/// Records a page into an EMF metafile on the output stream, then rewrites its header so the bounds
/// match the configured DPI. WriteMetafile takes an HDC from a 1x1 bitmap as the reference device
/// and creates a metafile. It then gives that metafile's Graphics (kept in tji) to the base through
/// wj and calls the context's ᜁ. When ᜆ is false and the setting's ᜇ is set, the recording goes to
/// memory and is redrawn into a DPI-scaled metafile on the output stream. Both paths end with
/// ScaleHeader and a rewind of the output stream.
/// </summary>
internal class EmfPageExporter : sprᮌ
{
	internal EmfPageExporter(int width, int height, MellaRio.Core.Converter.Exporting.EMF.ConverterSetting setting, System.IO.Stream stream, sprổ context)
	{
		ᜄ = stream;
		vwu = width;
		vwv = height;
		// A null setting becomes a new ConverterSetting, so vww is never null afterwards.
		if (setting != null)
		{
			vww = setting;
		}
		else
		{
			vww = new MellaRio.Core.Converter.Exporting.EMF.ConverterSetting();
		}
		ᜅ = context;
	}

	public override void WriteMetafile()
	{
		if (ᜄ == null)
		{
			return;
		}
		System.IO.MemoryStream memoryStream = null;
		System.Drawing.Bitmap bitmap = null;
		System.Drawing.Graphics graphics = null;
		nint hdc = System.IntPtr.Zero;
		System.Drawing.Imaging.Metafile metafile = null;
		System.Drawing.Graphics graphics2 = null;
		try
		{
			// The bitmap only supplies a device context that sets the metafile's reference
			// resolution.
			bitmap = new System.Drawing.Bitmap(1, 1);
			graphics = System.Drawing.Graphics.FromImage(bitmap);
			hdc = graphics.GetHdc();
			// Two-pass case: the first recording goes to memory so it can be reloaded and redrawn
			// at a scaled size.
			if (!ᜆ && vww.ᜇ)
			{
				memoryStream = new System.IO.MemoryStream();
				metafile = new System.Drawing.Imaging.Metafile(memoryStream, hdc, new System.Drawing.RectangleF(0f, 0f, vwu, vwv), System.Drawing.Imaging.MetafileFrameUnit.Pixel, vwt);
			}
			else if (ᜅ is spr៍ && (ᜅ as spr៍).ᜠ() == hd.ᜁ && (ᜅ as spr៍).ᜮ().ᜀ().A != 255 && (ᜅ as spr៍).ᜮ().ᜀ().A != 0)
			{
				// A partly transparent color from an spr៍ context leads here; this metafile is
				// created without vwt, so the default EmfType applies.
				metafile = new System.Drawing.Imaging.Metafile(ᜄ, hdc, new System.Drawing.RectangleF(0f, 0f, vwu, vwv), System.Drawing.Imaging.MetafileFrameUnit.Pixel);
			}
			else
			{
				metafile = new System.Drawing.Imaging.Metafile(ᜄ, hdc, new System.Drawing.RectangleF(0f, 0f, vwu, vwv), System.Drawing.Imaging.MetafileFrameUnit.Pixel, vwt);
			}
			tji = System.Drawing.Graphics.FromImage(metafile);
			base.ᜀ(new wj(tji));
			// Color.Empty is all-zero ARGB, so this fill covers the whole page fully transparent.
			tji.FillRectangle(new System.Drawing.SolidBrush(System.Drawing.Color.Empty), 0, 0, vwu, vwv);
			ᜅ.ᜁ();
		}
		finally
		{
			// Disposing the metafile finishes its recording, which the header patch and rewind
			// below rely on.
			if (metafile != null)
			{
				metafile.Dispose();
			}
			if (hdc != System.IntPtr.Zero)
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
			if (!ᜆ && vww.ᜇ)
			{
				memoryStream.Seek(0L, System.IO.SeekOrigin.Begin);
			}
			else
			{
				ScaleHeader(ᜄ);
				ᜄ.Seek(0L, System.IO.SeekOrigin.Begin);
			}
			Close();
		}
		// Only the two-pass case continues past here.
		if (ᜆ || !vww.ᜇ || memoryStream == null)
		{
			return;
		}
		graphics2 = null;
		try
		{
			bitmap = new System.Drawing.Bitmap(1, 1);
			graphics = System.Drawing.Graphics.FromImage(bitmap);
			hdc = graphics.GetHdc();
			System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream);
			// Rounds the DPI-scaled size: width 800, XDpi 192 and resolution 96 give
			// 800*192/96+0.5 = 1600.5, so 1600.
			int scaledWidth = (int)((float)image.Width * vww.XDpi / bitmap.HorizontalResolution + 0.5f);
			int scaledHeight = (int)((float)image.Height * vww.YDpi / bitmap.VerticalResolution + 0.5f);
			metafile = new System.Drawing.Imaging.Metafile(ᜄ, hdc, new System.Drawing.RectangleF(0f, 0f, scaledWidth, scaledHeight), System.Drawing.Imaging.MetafileFrameUnit.Pixel, vwt);
			graphics2 = System.Drawing.Graphics.FromImage(metafile);
			graphics2.DrawImage(image, 0, 0, scaledWidth, scaledHeight);
		}
		finally
		{
			if (metafile != null)
			{
				metafile.Dispose();
			}
			if (hdc != System.IntPtr.Zero)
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
			ScaleHeader(ᜄ);
			ᜄ.Seek(0L, System.IO.SeekOrigin.Begin);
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
	/// Patches the EMF header in ᜄ in place. rclBounds at offset 8, rclFrame at 24 and szlDevice at
	/// 72 are scaled by the ratio of header DPI to configured DPI, with szlDevice divided instead
	/// of multiplied. szlMillimeters at 80 is kept. The stream must be readable, writable and
	/// seekable.
	/// </summary>
	private void ScaleHeader(System.IO.Stream stream)
	{
		ᜄ.Seek(8L, System.IO.SeekOrigin.Begin);
		byte[] bounds = new byte[16];
		ᜄ.Read(bounds, 0, 16);
		int boundsLeft = System.BitConverter.ToInt32(bounds, 0);
		int boundsTop = System.BitConverter.ToInt32(bounds, 4);
		int boundsRight = System.BitConverter.ToInt32(bounds, 8);
		int boundsBottom = System.BitConverter.ToInt32(bounds, 12);
		ᜄ.Seek(24L, System.IO.SeekOrigin.Begin);
		byte[] frame = new byte[16];
		ᜄ.Read(frame, 0, 16);
		int frameLeft = System.BitConverter.ToInt32(frame, 0);
		int frameTop = System.BitConverter.ToInt32(frame, 4);
		int frameRight = System.BitConverter.ToInt32(frame, 8);
		int frameBottom = System.BitConverter.ToInt32(frame, 12);
		ᜄ.Seek(72L, System.IO.SeekOrigin.Begin);
		byte[] device = new byte[8];
		ᜄ.Read(device, 0, 8);
		int deviceWidth = System.BitConverter.ToInt32(device, 0);
		int deviceHeight = System.BitConverter.ToInt32(device, 4);
		byte[] millimeters = new byte[8];
		ᜄ.Read(millimeters, 0, 8);
		int millimetersWidth = System.BitConverter.ToInt32(millimeters, 0);
		int millimetersHeight = System.BitConverter.ToInt32(millimeters, 4);
		// Example: 1920 pixels over 508 mm is 96 dpi; with XDpi 192, scaleX is 0.5, bounds right
		// 800 becomes 400 and device width becomes 3840, which over the same 508 mm reads as 192
		// dpi.
		float dpiX = (float)deviceWidth / ((float)millimetersWidth / 25.4f);
		float dpiY = (float)deviceHeight / ((float)millimetersHeight / 25.4f);
		float scaleX = dpiX / vww.XDpi;
		float scaleY = dpiY / vww.YDpi;
		// Bounds and frame are adjacent, so eight sequential writes cover bytes 8 to 39.
		ᜄ.Seek(8L, System.IO.SeekOrigin.Begin);
		ᜄ.Write(System.BitConverter.GetBytes((int)((float)boundsLeft * scaleX)), 0, 4);
		ᜄ.Write(System.BitConverter.GetBytes((int)((float)boundsTop * scaleY)), 0, 4);
		ᜄ.Write(System.BitConverter.GetBytes((int)((float)boundsRight * scaleX)), 0, 4);
		ᜄ.Write(System.BitConverter.GetBytes((int)((float)boundsBottom * scaleY)), 0, 4);
		ᜄ.Write(System.BitConverter.GetBytes((int)((float)frameLeft * scaleX)), 0, 4);
		ᜄ.Write(System.BitConverter.GetBytes((int)((float)frameTop * scaleY)), 0, 4);
		ᜄ.Write(System.BitConverter.GetBytes((int)((float)frameRight * scaleX)), 0, 4);
		ᜄ.Write(System.BitConverter.GetBytes((int)((float)frameBottom * scaleY)), 0, 4);
		ᜄ.Seek(72L, System.IO.SeekOrigin.Begin);
		ᜄ.Write(System.BitConverter.GetBytes((int)((float)deviceWidth / scaleX)), 0, 4);
		ᜄ.Write(System.BitConverter.GetBytes((int)((float)deviceHeight / scaleY)), 0, 4);
	}

	public override System.Drawing.Bitmap CreateThumbnail()
	{
		throw new System.InvalidOperationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
	}

	public override void DisposeGraphics()
	{
		if (tji != null)
		{
			tji.Dispose();
			tji = null;
		}
	}

	public override void Close()
	{
		// Only releases the metafile Graphics; the stream stays open.
		DisposeGraphics();
	}

	static EmfPageExporter()
	{
		// EmfOnly applies to every metafile here except the partly transparent single-pass one.
		vwt = System.Drawing.Imaging.EmfType.EmfOnly;
	}
}
