/*
 * Text element that keeps its font, color, style set, state flags, bounds and a row collection,
 * all tied to one LayoutContext. The font is resolved lazily from the context. The Measure methods
 * scale the resulting size by fixed factors with minimum values. Dispose releases the font and
 * every row, while the finalizer only marks the object disposed.
 */
using System;
using System.Collections;
using System.Drawing;

internal class TextLabel : ComponentBase
{
	private LayoutContext context;

	private Font font;

	private Color color;

	private ValueList styleSet;

	private bool visible;

	private bool enabled;

	private bool selectable;

	private bool focusable;

	internal Rectangle bounds;

	private RowCollection items;

	private int lineSpacing;

	private int padding;

	private bool disposed;

	private Size preferredSize = Size.Empty;

	internal LayoutContext GetContext()
	{
		return this.context;
	}

	/// <summary>
	/// When no font is set, the first call builds one from context.ahbq and also replaces the color
	/// with context.ahbr, discarding any earlier SetColor. Setting a font first skips this, and
	/// SetFont(null) makes the next call rebuild.
	/// </summary>
	public Font GetFont()
	{
		if (this.font == null)
		{
			this.font = MathHelper.ayhz(this.context.ahbq());
			this.SetColor(this.context.ahbr());
		}
		return this.font;
	}

	public void SetFont(Font value)
	{
		this.font = value;
	}

	public Color GetColor()
	{
		return this.color;
	}

	public void SetColor(Color value)
	{
		this.color = value;
	}

	internal ValueList GetStyleSet()
	{
		return this.styleSet;
	}

	public IFill GetStyle()
	{
		return this.styleSet;
	}

	public bool IsVisible()
	{
		return this.visible;
	}

	public void SetVisible(bool value)
	{
		this.visible = value;
	}

	public bool IsEnabled()
	{
		return this.enabled;
	}

	public void SetEnabled(bool value)
	{
		this.enabled = value;
	}

	public bool IsSelectable()
	{
		return this.selectable;
	}

	public void SetSelectable(bool value)
	{
		this.selectable = value;
	}

	public bool IsFocusable()
	{
		return this.focusable;
	}

	public void SetFocusable(bool value)
	{
		this.focusable = value;
	}

	/// <summary>
	/// Takes a quarter of the scaled size with a floor of 4: a scaled size of 40 gives ayic(10),
	/// and any ayic result under 4 yields 4. Returns 0 when no font can be resolved.
	/// </summary>
	internal int MeasureHeight()
	{
		if (this.GetFont() == null)
		{
			return 0;
		}
		int height = MathHelper.ayic(this.GetScaledSize() * 0.25f);
		if (height >= 4)
		{
			return height;
		}
		return 4;
	}

	internal int MeasureWidth()
	{
		if (this.GetFont() == null)
		{
			return 0;
		}
		int width = MathHelper.ayic(this.GetScaledSize() * 0.2f);
		if (width >= 4)
		{
			return width;
		}
		return 4;
	}

	/// <summary>
	/// Uses the same 0.2 factor as MeasureWidth but without the minimum of 4.
	/// </summary>
	internal int MeasureBaseline()
	{
		if (this.GetFont() == null)
		{
			return 0;
		}
		return MathHelper.ayic(this.GetScaledSize() * 0.2f);
	}

	/// <summary>
	/// Ignores the font; which context value is used depends on series.arxc().
	/// </summary>
	internal int MeasureSpacing()
	{
		SeriesCollection series = this.context.ahbh();
		int spacing;
		if (series.arxc())
		{
			spacing = this.context.ahbg().avcv();
		}
		else
		{
			spacing = this.context.ahbg().avcu();
		}
		return spacing;
	}

	/// <summary>
	/// Fonts of size 6 or less (Font.Size, in the font's own unit) use 0.6, and larger ones use
	/// 0.465, with a minimum of 3. A scaled size of 20 becomes 12 or 9.3 before ayic.
	/// </summary>
	internal int MeasureLeading()
	{
		int leading = 0;
		float factor = 0f;
		if (this.GetFont() != null && this.GetFont().Size <= 6f)
		{
			factor = 0.6f;
		}
		else
		{
			factor = 0.465f;
		}
		if (this.GetFont() == null)
		{
			return 0;
		}
		leading = MathHelper.ayic(this.GetScaledSize() * factor);
		if (leading >= 3)
		{
			return leading;
		}
		return 3;
	}

	internal RowCollection GetItems()
	{
		return this.items;
	}

	/// <summary>
	/// The Measure methods other than MeasureSpacing multiply this value.
	/// </summary>
	internal float GetScaledSize()
	{
		return MathHelper.ayia(this.GetContext().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.GetFont()));
	}

	internal Size GetPreferredSize()
	{
		return this.preferredSize;
	}

	internal void SetPreferredSize(Size value)
	{
		this.preferredSize = value;
	}

	internal int GetLineSpacing()
	{
		return this.lineSpacing;
	}

	internal void SetLineSpacing(int value)
	{
		this.lineSpacing = value;
	}

	internal int GetPadding()
	{
		return this.padding;
	}

	internal void SetPadding(int value)
	{
		this.padding = value;
	}

	/// <summary>
	/// The font stays null here, so the first GetFont resolves it and overwrites the black default
	/// color.
	/// </summary>
	internal TextLabel(LayoutContext context)
	{
		this.context = context;
		this.color = Color.Black;
		this.styleSet = new ValueList(context);
		this.visible = true;
		this.enabled = true;
		this.selectable = true;
		this.focusable = true;
		this.bounds = Rectangle.Empty;
		this.items = new RowCollection(context);
	}

	~TextLabel()
	{
		this.Dispose3(false);
	}

	public void Dispose()
	{
		this.Dispose3(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The disposed flag makes repeated calls no-zalnenor. The font and rows are released only on the
	/// Dispose path, not from the finalizer.
	/// </summary>
	protected virtual void Dispose3(bool disposing)
	{
		if (this.disposed)
		{
			return;
		}
		if (disposing)
		{
			if (this.font != null)
			{
				// Disposes whatever font is held, including one passed to SetFont.
				this.font.Dispose();
			}
			if (this.items != null)
			{
				IEnumerator enumerator = this.items.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						Row2 row = (Row2)enumerator.Current;
						row.Dispose();
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
		}
		this.disposed = true;
	}
}
