/*
 * Builds GDI+ brushes for a fill whose kind (gradient, picture or hatch) is read from the shared
 * FillWriter rather than stored here. The gradient and picture cases go to the FillBrush and
 * ImageFill objects made in the constructor, while the hatch case uses the HatchBrush kept by
 * SetHatch. Callers get brushes from CreateBrush, hand them back through ReleaseBrush and can
 * compare two painters with IsSameAs. Dispose releases only the ImageFill.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class HatchBrushPainter : FillBuilder
{
	private FillWriter fillWriter;

	private HatchBrush hatchBrush;

	private ImageFill imageFill;

	private FillBrush fillBrush;

	private bool disposed;

	public HatchBrushPainter(FillWriter writer)
	{
		fillWriter = writer;
		fillBrush = new FillBrush();
		imageFill = new ImageFill();
	}

	internal HatchBrush CurrentHatchBrush
	{
		get { return hatchBrush; }
	}

	internal FillBrush OutlineFactory
	{
		get { return fillBrush; }
	}

	internal ImageFill GradientFactory
	{
		get { return imageFill; }
	}

	public GradientWriter BrushWriter
	{
		get { return fillBrush; }
	}

	public FillBase GradientBrushes
	{
		get { return imageFill; }
	}

	/// <summary>
	/// Sets the writer's kind to Hatch before storing the brush, so the hatch branches in
	/// CreateBrush and IsSameAs, which read hatchBrush, see the new pattern; hatchBrush stays null
	/// until this runs.
	/// </summary>
	public void SetHatch(Color foreColor, Color backColor, HatchStyle style)
	{
		fillWriter.SetKind(AlignmentKind2.Hatch);
		hatchBrush = new HatchBrush(style, foreColor, backColor);
	}

	internal AlignmentKind2 HatchMode
	{
		get { return fillWriter.Kind; }
	}

	/// <summary>
	/// Wraps the rectangle in a path and uses option false and brightness 1, so hatch colours come
	/// back unscaled.
	/// </summary>
	internal Brush CreateBrush(Rectangle bounds)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(bounds);
		return CreateBrush(path, false, 1f);
	}

	internal Brush CreateBrush(RectangleF bounds)
	{
		GraphicsPath path = new GraphicsPath();
		path.AddRectangle(bounds);
		return CreateBrush(path, false, 1f);
	}

	/// <summary>
	/// Chooses the source from the writer's current kind; any kind other than the three handled
	/// falls through to a white SolidBrush.
	/// </summary>
	public Brush CreateBrush(GraphicsPath path, bool option, float brightness)
	{
		switch (HatchMode)
		{
		case AlignmentKind2.Gradient:
			return OutlineFactory.CreateBrush(path, null, option, brightness);
		case AlignmentKind2.Picture:
			return imageFill.CreateBrush(path, brightness);
		case AlignmentKind2.Hatch:
		{
			Color foreColor = hatchBrush.ForegroundColor;
			Color backColor = hatchBrush.BackgroundColor;
			// Scales each RGB channel but keeps alpha, e.g. R 200 at brightness 0.5 gives 100; a
			// product above 255 makes FromArgb throw.
			Color scaledFore = Color.FromArgb(foreColor.A, (int)(foreColor.R * brightness), (int)(foreColor.G * brightness), (int)(foreColor.B * brightness));
			Color scaledBack = Color.FromArgb(backColor.A, (int)(backColor.R * brightness), (int)(backColor.G * brightness), (int)(backColor.B * brightness));
			return new HatchBrush(hatchBrush.HatchStyle, scaledFore, scaledBack);
		}
		}
		return new SolidBrush(Color.White);
	}

	/// <summary>
	/// Disposes the brush for the gradient, picture and hatch kinds; for any other kind the brush
	/// is left as is.
	/// </summary>
	public void ReleaseBrush(Brush brush)
	{
		switch (HatchMode)
		{
		case AlignmentKind2.Gradient:
		case AlignmentKind2.Hatch:
			brush.Dispose();
			return;
		case AlignmentKind2.Picture:
			brush.Dispose();
			return;
		}
	}

	/// <summary>
	/// Compares only what the current kind uses: gradient and picture settings go to their own
	/// objects, and hatch compares style and ARGB values one component at a time, so colours with
	/// different names but equal values still match.
	/// </summary>
	public bool IsSameAs(HatchBrushPainter other)
	{
		if (other == null)
		{
			return false;
		}
		if (HatchMode != other.HatchMode)
		{
			return false;
		}
		if (HatchMode == AlignmentKind2.Gradient)
		{
			return OutlineFactory.IsSameAs(other.OutlineFactory);
		}
		if (HatchMode == AlignmentKind2.Hatch)
		{
			if (CurrentHatchBrush.HatchStyle != other.CurrentHatchBrush.HatchStyle)
			{
				return false;
			}
			Color backColor = CurrentHatchBrush.BackgroundColor;
			Color otherBackColor = other.CurrentHatchBrush.BackgroundColor;
			if (backColor.A != otherBackColor.A || backColor.R != otherBackColor.R || backColor.G != otherBackColor.G || backColor.B != otherBackColor.B)
			{
				return false;
			}
			Color foreColor = CurrentHatchBrush.ForegroundColor;
			Color otherForeColor = other.CurrentHatchBrush.ForegroundColor;
			if (foreColor.A != otherForeColor.A || foreColor.R != otherForeColor.R || foreColor.G != otherForeColor.G || foreColor.B != otherForeColor.B)
			{
				return false;
			}
			return true;
		}
		if (HatchMode != AlignmentKind2.Picture)
		{
			return false;
		}
		return GradientFactory.IsSameAs(other.GradientFactory);
	}

	~HatchBrushPainter()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Only imageFill is disposed, and only from Dispose(), not from the finalizer; the flag makes
	/// repeat calls do nothing.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		if (disposing && imageFill != null)
		{
			imageFill.Dispose();
		}
		disposed = true;
	}
}
