/*
 * Holds the text formatting of a chart label: font, color, visibility and wrapping flags, a
 * stroke, a ColumnCollection2 of DataLabel entries, and size, margin and angle values. The font is
 * created on first read from the SeriesSource, and several pixel measures are derived from
 * Scale(), which is computed from that font. Dispose releases the font and every entry in the
 * collection.
 */
using System;
using System.Collections;
using System.Drawing;

internal class TextLabel2 : CellWriter
{
	private SeriesSource source;

	private Font font;

	private Color color;

	private StrokeFormat stroke;

	private bool visible;

	private bool wrap;

	private bool clipped;

	private bool selectable;

	internal Rectangle bounds;

	private ColumnCollection2 layout;

	private int margin;

	private int angle;

	private bool disposed;

	private Size size = Size.Empty;

	internal SeriesSource Context
	{
		get
		{
			return source;
		}
	}

	public Font Font
	{
		get
		{
			// The first read clones the source's font and also overwrites Color from the source,
			// so a color set before the first Font read is lost.
			if (font == null)
			{
				font = ChartRenderer.CloneFont(source.ᜦ());
				Color = source.ᜐ();
			}
			return font;
		}
		set
		{
			font = value;
		}
	}

	Font CellWriter.Font
	{
		get
		{
			return Font;
		}
	}

	public Color Color
	{
		get
		{
			return color;
		}
		set
		{
			color = value;
		}
	}

	Color CellWriter.Color
	{
		get
		{
			return Color;
		}
	}

	internal TextLabel2(SeriesSource A_0)
	{
		source = A_0;
		color = Color.Black;
		stroke = new StrokeFormat(A_0);
		visible = true;
		wrap = true;
		clipped = true;
		selectable = true;
		bounds = Rectangle.Empty;
		layout = new ColumnCollection2(A_0);
	}

	internal StrokeFormat Stroke
	{
		get
		{
			return stroke;
		}
	}

	public IAxis StyleView
	{
		get
		{
			return stroke;
		}
	}

	IAxis CellWriter.StyleView
	{
		get
		{
			return StyleView;
		}
	}

	public bool Visible
	{
		get
		{
			return visible;
		}
		set
		{
			visible = value;
		}
	}

	bool CellWriter.Visible
	{
		get
		{
			return Visible;
		}
		set
		{
			Visible = value;
		}
	}

	public bool Wrap
	{
		get
		{
			return wrap;
		}
		set
		{
			wrap = value;
		}
	}

	bool CellWriter.Wrap
	{
		get
		{
			return Wrap;
		}
		set
		{
			Wrap = value;
		}
	}

	bool CellWriter.Clipped
	{
		get
		{
			return clipped;
		}
	}

	public bool Clipped
	{
		set
		{
			clipped = value;
		}
	}

	public bool Selectable
	{
		get
		{
			return selectable;
		}
		set
		{
			selectable = value;
		}
	}

	bool CellWriter.Selectable
	{
		get
		{
			return Selectable;
		}
		set
		{
			Selectable = value;
		}
	}

	internal int MeasureWidth
	{
		get
		{
			if (Font == null)
			{
				return 0;
			}
			// A quarter of the scale, floored at 4: a scale of 12 gives 3.0 before rounding, so 4
			// is returned, while 40 gives 10.
			int result = ChartRenderer.RoundHalfUp(Scale() * 0.25f);
			if (result < 4)
			{
				return 4;
			}
			return result;
		}
	}

	internal int MeasureHeight
	{
		get
		{
			if (Font == null)
			{
				return 0;
			}
			int num = ChartRenderer.RoundHalfUp(Scale() * 0.2f);
			if (num < 4)
			{
				return 4;
			}
			return num;
		}
	}

	internal int MeasureSpacing
	{
		get
		{
			if (Font == null)
			{
				return 0;
			}
			// Unlike width and height there is no lower bound, so a scale of 12 yields 2.4 before
			// rounding.
			return ChartRenderer.RoundHalfUp(Scale() * 0.2f);
		}
	}

	internal int Padding
	{
		get
		{
			ChartSettings settings = source.ᜧ();
			if (settings.ᜀ())
			{
				return source.pck().ᜎ();
			}
			return source.pck().ᜐ();
		}
	}

	internal int ComputeHeight
	{
		get
		{
			float num;
			// A size of 6 or less uses the larger factor: a scale of 10 gives 6.0 for such a font
			// and 4.65 for a size-10 font before rounding, and results below 3 are raised to 3.
			if (Font.Size <= 6f)
			{
				num = 0.6f;
			}
			else
			{
				num = 0.465f;
			}
			if (Font == null)
			{
				return 0;
			}
			int result = ChartRenderer.RoundHalfUp(Scale() * num);
			if (result < 3)
			{
				return 3;
			}
			return result;
		}
	}

	internal ColumnCollection2 Layout
	{
		get
		{
			return layout;
		}
	}

	internal float Scale()
	{
		return ChartRenderer.RoundUp(Context.ᜢ().ᜀ().ᜀ(Font));
	}

	internal Size Size
	{
		get
		{
			return size;
		}
		set
		{
			size = value;
		}
	}

	internal int Margin
	{
		get
		{
			return margin;
		}
		set
		{
			margin = value;
		}
	}

	internal int Angle
	{
		get
		{
			return angle;
		}
		set
		{
			angle = value;
		}
	}

	~TextLabel2()
	{
		Dispose5(false);
	}

	public void Dispose()
	{
		Dispose5(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The disposed flag makes repeat calls do nothing, and from the finalizer only the flag is
	/// set. The font is disposed even when it came in through the setter, and each layout entry is
	/// cast to DataLabel, so any other item type throws.
	/// </summary>
	protected virtual void Dispose5(bool A_0)
	{
		if (!disposed)
		{
			if (A_0)
			{
				if (font != null)
				{
					font.Dispose();
				}
				if (layout != null)
				{
					IEnumerator enumerator = layout.GetEnumerator();
					try
					{
						while (enumerator.MoveNext())
						{
							((DataLabel)enumerator.Current).Dispose();
						}
					}
					finally
					{
						(enumerator as IDisposable)?.Dispose();
					}
				}
			}
			disposed = true;
		}
	}
}
