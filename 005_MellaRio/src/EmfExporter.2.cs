/*
 * Builds a tree of text layout elements under the current container and, on Save, paints that tree
 * into either an EMF metafile or a raster image written to the output stream. DrawString works out
 * alignment offsets inside the layout box and passes the adjusted origin to DrawText, which adds a
 * TextLayoutBuilder carrying the current transform, font, color and baseline location.
 * GetGraphicsState scales the shared graphics state's transform by 0.75. Save wraps that same
 * state in an EmfCanvas sized in points and picks the EMF or bitmap path from imageFormat.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;


class EmfExporter : BaseImageExporter 
{
      public EmfExporter(int A_0, int A_1, ImageFormat A_2, ConverterSetting A_3, System.IO.Stream A_4, ExportContext A_5) : base(A_0, A_1, A_2, A_3, A_4, A_5)
    {
    }

    public override Bitmap CreateBitmap()
    {
        return null;
    }

    public override void DrawImage(Image A_0, Rectangle A_1, int A_2, int A_3, int A_4, int A_5, GraphicsUnit A_6)
    {
	}


    public override void FillRegion(Brush A_0, Region A_1)
    {
        throw new NotSupportedException();
    }

    protected override void SetClip(Region A_0, CombineMode A_1)
    {
	}

    protected override void DrawString(string A_0, Font A_1, Brush A_2, float A_3, float A_4, float A_5, float A_6, StringFormat A_7)
    {

		if (A_2 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 12));
		}


		if (A_1 == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 12));
		}

		// Offsets are computed only when a format is given whose line alignment is not Near;
		// otherwise the text starts at the given point, so horizontal alignment is also ignored in
		// that case.
		if (A_7 != null && A_7.LineAlignment != StringAlignment.Near)
		{
			SizeF sizeF = MeasureString(A_0, A_1, new SizeF(A_5, A_6));
			float num;
			float num2;
			// An infinite width means an unbounded box, so both box sizes become 0, every offset
			// comes out zero or negative, and no shift is applied.
			if (float.IsPositiveInfinity(A_5))
			{
				num = (num2 = 0f);
			}
			else
			{
				num = A_5;
				num2 = A_6;
			}
			if ((A_7.FormatFlags & StringFormatFlags.DirectionVertical) != 0)
			{
				throw new ArgumentNullException(RecordTableEnumerator.GetString("", 12));
			}
			float num3 = 0f;
			float num4 = 0f;
			if (A_7.LineAlignment == StringAlignment.Center)
			{
				num4 = (num2 - sizeF.Height) / 2f;
			}
			else if (A_7.LineAlignment == StringAlignment.Far)
			{
				num4 = num2 - sizeF.Height;
			}
			// Example: box width 100, measured width 40, Center gives num3 = (100 - 40) / 2 = 30,
			// so x moves right by 30; Far would give 60.
			if (A_7.Alignment == StringAlignment.Center)
			{
				num3 = (num - sizeF.Width) / 2f;
			}
			else if (A_7.Alignment == StringAlignment.Far)
			{
				num3 = num - sizeF.Width;
			}
			// Negative offsets, which occur when the text is larger than the box, are dropped so
			// the text never starts before the given origin.
			if (num3 > 0f)
			{
				A_3 += num3;
			}
			if (num4 > 0f)
			{
				A_4 += num4;
			}
		}
		DrawText(A_0, A_1, A_2, A_3, A_4);
    }

    /// <summary>
    /// Returns the size in points times fontScale; Pixel and Display sizes are converted with the
    /// horizontal DPI, and any other unit throws NotSupportedException.
    /// </summary>
    private float GetFontSize(Font A_0)
	{
		float num;

		if (A_0.Unit == GraphicsUnit.Point)
		{
			num = A_0.Size;
		}
		else if (A_0.Unit == GraphicsUnit.Pixel || A_0.Unit == GraphicsUnit.Display)
		{
			num = (float)UnitConverter.PixelsToPoints(A_0.Size, GetDpiX());
		}
		else
		{
			throw new NotSupportedException();
		}
		return num * fontScale;

    }

    protected override void DrawImage(float A_0, float A_1, float A_2, float A_3, Image A_4)
	{	
	}


    private void DrawText(string A_0, Font A_1, Brush A_2, float A_3, float A_4)
    {
 
		TextLayoutBuilder textLayoutBuilder;
		SolidBrush solidBrush = A_2 as SolidBrush;
			textLayoutBuilder = new TextLayoutBuilder();
			textLayoutBuilder.SetTransform(BaseImageExporter.ToShapeTransform(targetGraphics.GetTransform().Clone()));
			textLayoutBuilder.SetText(A_0);
			textLayoutBuilder.SetFont(((FontCatalog)FontProviderLocator.GetProvider()).FindFont(A_1.Name, GetFontSize(A_1), A_1.Style));
		// Only a SolidBrush supplies a color; any other brush type is drawn in black.
		if (solidBrush == null)
		{
			textLayoutBuilder.SetColor(ColorConverter.ConvertColor(Color.Black));
	    }
		else
		{
			textLayoutBuilder.SetColor(ColorConverter.ConvertColor(solidBrush.Color));
		}
			// The font ascent is added to y so the given top edge becomes the baseline, and both
			// coordinates go through ConvertUnits before being stored.
			textLayoutBuilder.SetLocation(new PointF(ConvertUnits(A_3), ConvertUnits(A_4 + textLayoutBuilder.GetFont().GetAscent())));
			((RenderElement)currentContainer).AddChild(textLayoutBuilder);
		
    }

	/// <summary>
	/// Returns the length unchanged; the second argument is not used.
	/// </summary>
	internal override float TransformLength(float A_0, float A_1)
	{
		return A_0;
    }

	internal override float TransformLength(float A_0)
	{
		return this.ConvertUnits(A_0, GetDpiX());
	}



    private void DrawPath(Pen A_0, Brush A_1, GraphicsPath A_2)
    {
    }
    
    public override GraphicsState GetGraphicsState()
    {
		// The converter's graphics are disposed before the state is handed out.
		if (imageConverter != null)
		{
			imageConverter.DisposeGraphics();
		}
		// With no transform yet, a new 0.75 scale transform is set, for example mapping 100 units
		// to 75; an existing transform is scaled by 0.75 instead.
		if (ShapeTransform.AreEqual(graphicsState.GetTransform(), null))
		{
			graphicsState.SetTransform(new ShapeTransform(0.75f, 0f, 0f, 0.75f, 0f, 0f));
		}
		else
		{
			graphicsState.GetTransform().Scale(0.75f, 0.75f);
		}
		return graphicsState;
    }

    public override void Save()
    {
 
		// The canvas is sized in points from the pixel size, using the horizontal DPI for width
		// and the vertical DPI for height.
		float num = (float)UnitConverter.PixelsToPoints(pixelWidth, GetDpiX());
		float num2 = (float)UnitConverter.PixelsToPoints(pixelHeight, GetDpiY());
		EmfCanvas canvas = new EmfCanvas(new SizeF(num, num2), 0);
		canvas.AddChild(graphicsState);
		GraphicsUnit a_ = GraphicsUnit.Pixel;
		if (imageFormat.Equals(ImageFormat.Emf))
		{
			RenderEmf(canvas, a_);
			return;
		}
		RenderBitmap(canvas, a_);
    }

    private void RenderBitmap(EmfCanvas A_0, GraphicsUnit A_1)
	{

			Bitmap bitmap = null;
			Graphics graphics = null;
			try
			{
				// The bitmap matches the pixel size, and PageUnit is set so the painter's
				// coordinates are read as pixels.
				bitmap = new Bitmap(pixelWidth, pixelHeight);
				graphics = Graphics.FromImage(bitmap);
				graphics.PageUnit = A_1;
				ElementPainter painter = new ElementPainter();
				painter.Paint(A_0, graphics);
				bitmap.Save(outputStream, imageFormat);
			}
			finally
			{
				if (graphics != null)
				{
					graphics.Dispose();
				}
				if (bitmap != null)
				{
					bitmap.Dispose();
				}
			}
		
    }

    private void RenderEmf(EmfCanvas A_0, GraphicsUnit A_1)
    {
        Bitmap bitmap = null;
		Graphics graphics = null;
		IntPtr empty = IntPtr.Zero;
		Metafile metafile = null;
		Graphics graphics2 = null;
		try
		{
			// The 1x1 bitmap at the configured resolution exists only to supply a reference device
			// context for the metafile.
			bitmap = new Bitmap(1, 1);
			bitmap.SetResolution(resolution, resolution);
			graphics = Graphics.FromImage(bitmap);
			empty = graphics.GetHdc();
			// The metafile frame is given in pixels over the full output size, and the metafile
			// writes directly to outputStream.
			metafile = new Metafile(outputStream, empty, new RectangleF(0f, 0f, (float)pixelWidth, (float)pixelHeight), MetafileFrameUnit.Pixel, ImageToEmfConverter.emfType);
			graphics2 = Graphics.FromImage(metafile);
			graphics2.PageUnit = A_1;
			ElementPainter painter = new ElementPainter();
			painter.Paint(A_0, graphics2);
		}
		finally
		{
			if (metafile != null)
			{
				metafile.Dispose();
			}
			if (graphics2 != null)
			{
				graphics2.Dispose();
			}
			// The reference HDC is released only after the metafile and its Graphics are disposed,
			// and before the Graphics that owns the HDC is disposed.
			if (empty != IntPtr.Zero)
			{
				graphics.ReleaseHdc(empty);
			}
			if (graphics != null)
			{
				graphics.Dispose();
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
			}
		}
    }
}
