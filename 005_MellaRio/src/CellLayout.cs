/*
 * Positions and sizes one chart element, such as an image, page area, control, caption, label or
 * floating item, from its owning ChartModel4. It stores a position and size in scaled units,
 * converts them to pixels against an available width and height, and rebuilds the pixel rectangle
 * `bounds` from `originalBounds`. Scaled units run to 4000, or to 1000 for some kinds when not
 * enabled. Setters clear the matching auto flag, and LayoutBounds only changes a coordinate whose
 * auto flag is false. The cell also creates its font lazily and disposes the font and sizer it
 * holds.
 */
using System.Drawing;

internal partial class CellLayout : IGridCell {
	private ChartModel4 owner;

	private BrushModel sizer;

	private AxisLabelOptions border;

	private Font font;

	private bool enabled;

	private bool disposed;

	private Color fontColor;

	/// <summary>
	/// Working pixel rectangle that LayoutBounds rebuilds from originalBounds on each call, so
	/// offsets never pile up across repeated layouts.
	/// </summary>
	internal Rectangle bounds = Rectangle.Empty;

	internal Rectangle originalBounds = Rectangle.Empty;

	private int contentWidth;

	private int contentHeight;

	private int positionX;

	private int positionY;

	/// <summary>
	/// These flags start true, so LayoutBounds keeps the X, Y and size of originalBounds until a
	/// setter or SetBounds clears them.
	/// </summary>
	private bool autoX = true;

	private bool autoY = true;

	private bool autoSize = true;

	private object source;

	private CellKind2 kind;

	private bool autoText = true;

	private int fallbackWidth;

	private int fallbackHeight;

	private int scaleBase;

	/// <summary>
	/// The sizer and border are built around the same owner, and the font is left null so that
	/// ResolveFont picks it on first use.
	/// </summary>
	internal CellLayout(ChartModel4 A_0, object A_1, CellKind2 A_2)
	{
		owner = A_0;
		positionX = 0;
		positionY = 0;
		contentWidth = 0;
		contentHeight = 0;
		sizer = new BrushModel(A_0);
		border = new AxisLabelOptions(A_0);
		fontColor = Color.Black;
		bounds = Rectangle.Empty;
		originalBounds = Rectangle.Empty;
		source = A_1;
		kind = A_2;
	}

	internal ChartModel4 GetOwner()
	{
		return owner;
	}

	internal object GetSource()
	{
		return source;
	}

	public bool GetAutoText()
	{
		return autoText;
	}

	public void SetAutoText(bool A_0)
	{
		autoText = A_0;
	}

	public bool GetEnabled()
	{
		return enabled;
	}

	public void RowIndex(bool A_0)
	{
		enabled = A_0;
	}

	internal BrushModel GetSizer()
	{
		return sizer;
	}

	public FillWriter GetSizerInterface()
	{
		return sizer;
	}

	internal AxisLabelOptions GetBorder()
	{
		return border;
	}

	public BorderWriter GetBorderInterface()
	{
		return border;
	}

	/// <summary>
	/// Creates the font on the first call only and caches it. Comment cells get a fixed 10-point
	/// regular font in black; other kinds take font and colour from the owner. Either branch
	/// overwrites any colour set earlier through SetFontColor.
	/// </summary>
	public Font ResolveFont()
	{
		if (font == null)
		{
			if (kind == CellKind2.comment)
			{
				font = MathHelper.ayjm(spr9125.__ne82e295dee14b06d97034589(), 10f, FontStyle.Regular);
				SetFontColor(Color.Black);
			}
			else
			{
				font = MathHelper.ayjm(owner.ahdb());
				SetFontColor(owner.ahdc());
			}
		}
		return font;
	}

	/// <summary>
	/// The cell owns whatever font it holds, because Dispose(true) disposes it.
	/// </summary>
	public void SetFont(Font A_0)
	{
		font = A_0;
	}

	internal void AssignFont(Font A_0)
	{
		font = A_0;
	}

	public Color GetFontColor()
	{
		return fontColor;
	}

	public void SetFontColor(Color A_0)
	{
		fontColor = A_0;
	}

	/// <summary>
	/// For image and page-area cells of fixed size, the width is capped so that position plus width
	/// stays within 4000 units. For example, width 3000 at X 1500 gives 4500, so 2500 is returned.
	/// </summary>
	public virtual int RowIndex()
	{
		int num = contentWidth;
		if ((kind == CellKind2.image || kind == CellKind2.pageArea) && !GetAutoSize() && num + GetPositionX() > 4000)
		{
			return 4000 - GetPositionX();
		}
		return num;
	}

	/// <summary>
	/// A fixed width turns off auto-sizing, which is what lets the cap above and the page-area
	/// sizing in LayoutBounds apply.
	/// </summary>
	public virtual void SetContentWidth(int A_0)
	{
		contentWidth = A_0;
		autoSize = false;
	}

	/// <summary>
	/// Same 4000-unit cap as the width, applied along Y.
	/// </summary>
	public virtual int GetHeight()
	{
		int num = contentHeight;
		if ((kind == CellKind2.image || kind == CellKind2.pageArea) && !GetAutoSize() && num + GetPositionY() > 4000)
		{
			return 4000 - GetPositionY();
		}
		return num;
	}

	public virtual void SetContentHeight(int A_0)
	{
		contentHeight = A_0;
		autoSize = false;
	}

	/// <summary>
	/// Only image and page-area cells clamp a negative position to 0; other kinds return the stored
	/// value, negative or not.
	/// </summary>
	public virtual int GetPositionX()
	{
		return (kind != CellKind2.image && kind != CellKind2.pageArea) ? positionX : ((positionX >= 0) ? positionX : 0);
	}

	public virtual void SetPositionX(int A_0)
	{
		positionX = A_0;
		autoX = false;
	}

	public virtual int GetPositionY()
	{
		return (kind != CellKind2.image && kind != CellKind2.pageArea) ? positionY : ((positionY >= 0) ? positionY : 0);
	}

	public virtual void SetPositionY(int A_0)
	{
		positionY = A_0;
		autoY = false;
	}

	/// <summary>
	/// Returns the raw stored fields, without the clamping or caps that the getters apply.
	/// </summary>
	public virtual Rectangle Bounds()
	{
		return new Rectangle(positionX, positionY, contentWidth, contentHeight);
	}

	/// <summary>
	/// Sets all four values at once and marks X, Y and size as fixed.
	/// </summary>
	public virtual void SetBounds(Rectangle A_0)
	{
		positionX = A_0.X;
		positionY = A_0.Y;
		contentWidth = A_0.Width;
		contentHeight = A_0.Height;
		autoX = false;
		autoY = false;
		autoSize = false;
	}

	public bool IsVisible()
	{
		return autoX;
	}

	public void SetAutoX(bool A_0)
	{
		autoX = A_0;
	}

	public bool GetAutoY()
	{
		return autoY;
	}

	public void SetAutoY(bool A_0)
	{
		autoY = A_0;
	}

	public bool GetAutoSize()
	{
		return autoSize;
	}

	public void SetAutoSize(bool A_0)
	{
		autoSize = A_0;
	}

	/// <summary>
	/// Each pixel value is units times available extent divided by the scale base. For example,
	/// width 2000 with available width 800 and base 4000 gives 2000*800/4000 = 400 before
	/// MathHelper.ayjp.
	/// </summary>
	internal Size GetPixelSize()
	{
		int width = MathHelper.ayjp((float)RowIndex() * (float)GetAvailableWidth() / GetScaleBase());
		int height = MathHelper.ayjp((float)GetHeight() * (float)GetAvailableHeight() / GetScaleBase());
		return new Size(width, height);
	}

	internal int GetPixelWidth()
	{
		return MathHelper.ayjp((float)RowIndex() * (float)GetAvailableWidth() / GetScaleBase());
	}

	internal int GetPixelHeight()
	{
		return MathHelper.ayjp((float)GetHeight() * (float)GetAvailableHeight() / GetScaleBase());
	}

	internal int GetPixelPositionX()
	{
		return MathHelper.ayjp((float)GetPositionX() * (float)GetAvailableWidth() / GetScaleBase());
	}

	internal int GetPixelPositionY()
	{
		return MathHelper.ayjp((float)GetPositionY() * (float)GetAvailableHeight() / GetScaleBase());
	}

	/// <summary>
	/// Starts from originalBounds each time, then replaces only the coordinates whose auto flag is
	/// false. The margin from AxisTickCalculator.PageSize sets the lowest allowed position and the
	/// gap kept at the far edge.
	/// </summary>
	internal void LayoutBounds()
	{
		bounds.X = originalBounds.X;
		bounds.Y = originalBounds.Y;
		bounds.Width = originalBounds.Width;
		bounds.Height = originalBounds.Height;
		TokenKind objectType = TokenKind.pageRef;
		int num = AxisTickCalculator.PageSize;
		// Option-button and checkbox controls return at once, keeping originalBounds unchanged.
		if (kind == CellKind2.control)
		{
			if (source is ChartModel3)
			{
				objectType = ((ChartModel3)source).__n4a44dc15364204a80fe80e90();
			}
			else
			{
				objectType = ((DataPoint3)source).yem().oxk().__n4a44dc15364204a80fe80e90();
			}
			if (objectType == TokenKind.optionButton || objectType == TokenKind.checkBox)
			{
				return;
			}
		}
		// For controls and captions that are not enabled, the pixel offset moves the original X.
		// With margin 10 and owner value 500, a 100-wide cell pushed to X 450 has Right+10 = 560 >
		// 500, so X becomes 390.
		if (!autoX)
		{
			if ((kind == CellKind2.control || kind == CellKind2.caption) && !GetEnabled())
			{
				int num2 = bounds.X;
				if (objectType == TokenKind.dropDown)
				{
					// positionY is put into positionX only for the GetPixelPositionX call and is
					// then restored, so the stored field is unchanged after this block.
					int num3 = positionX;
					positionX = positionY;
					num2 -= GetPixelPositionX();
					positionX = num3;
				}
				else
				{
					num2 += GetPixelPositionX();
				}
				bounds.X = ((num2 < num) ? num : num2);
				if (bounds.Right + num > owner.__nd4735e3a265e16eee03f5971())
				{
					bounds.X = owner.__nd4735e3a265e16eee03f5971() - num - bounds.Width;
				}
			}
			else if ((kind == CellKind2.backgroundImage || kind == CellKind2.floating || kind == CellKind2.label) && !GetEnabled())
			{
				int num4 = bounds.X;
				// For a floating ChartSeries2, the series alignment from ozv() picks the
				// direction. Right alignments add or subtract depending on ozj, and none or
				// leftOrTop use positionY as the X offset.
				if (GetSource() is ChartSeries2 && kind == CellKind2.floating)
				{
					ChartSeries2 series = (ChartSeries2)GetSource();
					if (series.ozv() == AlignmentKind5.right || series.ozv() == AlignmentKind5.rightOrBottom)
					{
						if (series.ozj)
						{
							num4 += GetPixelPositionX();
						}
						else
						{
							num4 -= GetPixelPositionX();
						}
					}
					else if (series.ozv() == AlignmentKind5.none || series.ozv() == AlignmentKind5.leftOrTop)
					{
						int num5 = positionX;
						positionX = positionY;
						num4 += GetPixelPositionX();
						positionX = num5;
					}
					else
					{
						num4 += GetPixelPositionX();
					}
				}
				else
				{
					num4 += GetPixelPositionX();
				}
				bounds.X = ((num4 < num) ? num : num4);
				if (bounds.Right + num > owner.__nd4735e3a265e16eee03f5971())
				{
					bounds.X = owner.__nd4735e3a265e16eee03f5971() - num - bounds.Width;
				}
			}
			else if (kind != CellKind2.image)
			{
				bounds.X = GetPixelPositionX();
				if (kind == CellKind2.pageArea)
				{
					bounds.X += num;
				}
			}
		}
		// Mirrors the X logic along Y against owner.__nc6f3ac57944a531490cd3990(). In the floating
		// series branch, right alignments always subtract, and none or leftOrTop use positionX
		// with a direction set by ozj.
		if (!autoY)
		{
			if ((kind == CellKind2.control || kind == CellKind2.caption) && !GetEnabled())
			{
				int num6 = bounds.Y;
				if (objectType == TokenKind.dropDown)
				{
					int num7 = positionY;
					positionY = positionX;
					num6 -= GetPixelPositionY();
					positionY = num7;
				}
				else
				{
					num6 += GetPixelPositionY();
				}
				bounds.Y = ((num6 < num) ? num : num6);
				if (bounds.Bottom + num > owner.__nc6f3ac57944a531490cd3990())
				{
					bounds.Y = owner.__nc6f3ac57944a531490cd3990() - num - bounds.Height;
				}
			}
			else if ((kind == CellKind2.backgroundImage || kind == CellKind2.floating || kind == CellKind2.label) && !GetEnabled())
			{
				int num8 = bounds.Y;
				if (GetSource() is ChartSeries2 && kind == CellKind2.floating)
				{
					ChartSeries2 series2 = (ChartSeries2)GetSource();
					if (series2.ozv() == AlignmentKind5.right || series2.ozv() == AlignmentKind5.rightOrBottom)
					{
						num8 -= GetPixelPositionY();
					}
					else if (series2.ozv() == AlignmentKind5.none || series2.ozv() == AlignmentKind5.leftOrTop)
					{
						int num9 = positionY;
						positionY = positionX;
						if (series2.ozj)
						{
							num8 -= GetPixelPositionY();
						}
						else
						{
							num8 += GetPixelPositionY();
						}
						positionY = num9;
					}
					else
					{
						num8 += GetPixelPositionY();
					}
				}
				else
				{
					num8 += GetPixelPositionY();
				}
				bounds.Y = ((num8 < num) ? num : num8);
				if (bounds.Bottom + num > owner.__nc6f3ac57944a531490cd3990())
				{
					bounds.Y = owner.__nc6f3ac57944a531490cd3990() - num - bounds.Height;
				}
			}
			else if (kind != CellKind2.image)
			{
				bounds.Y = GetPixelPositionY();
				if (kind == CellKind2.pageArea)
				{
					bounds.Y += num;
				}
			}
		}
		// Only page areas of fixed size get their width and height replaced, using GetPixelSize.
		if (!autoSize && kind == CellKind2.pageArea)
		{
			Size size = GetPixelSize();
			bounds.Width = size.Width;
			bounds.Height = size.Height;
		}
	}

	/// <summary>
	/// The fallback extents are used for conversion when the kind is not image-like and the cell is
	/// not enabled, so they must be set before any pixel or unit conversion. Their default of 0
	/// makes the pixel values 0.
	/// </summary>
	internal void SetFallbackWidth(int A_0)
	{
		fallbackWidth = A_0;
	}

	internal void SetFallbackHeight(int A_0)
	{
		fallbackHeight = A_0;
	}

	private void SetScaleBase(int A_0)
	{
		scaleBase = A_0;
	}

	internal int GetFontUnitsX()
	{
		return MathHelper.ayjp(5f * GetScaleBase() / GetAvailableHeight());
	}

	internal int GetFontUnitsY()
	{
		return MathHelper.ayjp(5f * GetScaleBase() / GetAvailableWidth());
	}

	/// <summary>
	/// Image-like kinds and enabled cells measure against the owner value minus a margin on each
	/// side; all others use the fallback.
	/// </summary>
	private int GetAvailableWidth()
	{
		int num = AxisTickCalculator.PageSize;
		if (kind == CellKind2.image || kind == CellKind2.backgroundImage || kind == CellKind2.pageArea || GetEnabled())
		{
			return owner.__nd4735e3a265e16eee03f5971() - 2 * num;
		}
		return fallbackWidth;
	}

	private int GetAvailableHeight()
	{
		int num = AxisTickCalculator.PageSize;
		if (kind == CellKind2.image || kind == CellKind2.backgroundImage || kind == CellKind2.pageArea || GetEnabled())
		{
			return owner.__nc6f3ac57944a531490cd3990() - 2 * num;
		}
		return fallbackHeight;
	}

	/// <summary>
	/// Kinds not listed return the scaleBase field.
	/// </summary>
	private int GetScaleBase()
	{
		switch (kind)
		{
		case CellKind2.image:
		case CellKind2.backgroundImage:
		case CellKind2.pageArea:
			return 4000;
		case CellKind2.floating:
		case CellKind2.control:
		case CellKind2.label:
		case CellKind2.caption:
			if (!GetEnabled())
			{
				return 1000;
			}
			return 4000;
		default:
			return scaleBase;
		}
	}

	/// <summary>
	/// Runs LayoutBounds, removes the margin from X or Y only when that coordinate is beyond it,
	/// then maps pixels back to 4000-unit scale. For example, X 410 with margin 10 becomes 400, and
	/// with available width 800 it becomes 4000*400/800 = 2000.
	/// </summary>
	internal Rectangle GetScaledBounds()
	{
		LayoutBounds();
		Rectangle rectangle = new Rectangle(bounds.X, bounds.Y, bounds.Width, bounds.Height);
		int num = AxisTickCalculator.PageSize;
		if (rectangle.X > num)
		{
			rectangle.X -= num;
		}
		if (rectangle.Y > num)
		{
			rectangle.Y -= num;
		}
		int num2 = 4000;
		int num3 = owner.__nc6f3ac57944a531490cd3990() - 2 * num;
		int num4 = owner.__nd4735e3a265e16eee03f5971() - 2 * num;
		TokenKind tokenKind = TokenKind.pageRef;
		if (kind == CellKind2.control)
		{
			if (source is ChartModel3)
			{
				tokenKind = ((ChartModel3)source).__n4a44dc15364204a80fe80e90();
			}
			else
			{
				tokenKind = ((DataPoint3)source).yem().oxk().__n4a44dc15364204a80fe80e90();
			}
		}
		if (kind == CellKind2.control && tokenKind == TokenKind.dropDown)
		{
			rectangle.X = MathHelper.ayjp((double)num2 * (double)rectangle.Y / (double)num3);
			rectangle.Y = MathHelper.ayjp((double)num2 * (double)rectangle.X / (double)num4);
		}
		else
		{
			rectangle.X = MathHelper.ayjp((double)num2 * (double)rectangle.X / (double)num4);
			rectangle.Y = MathHelper.ayjp((double)num2 * (double)rectangle.Y / (double)num3);
		}
		rectangle.Width = MathHelper.ayjp((double)num2 * (double)rectangle.Width / (double)num4);
		rectangle.Height = MathHelper.ayjp((double)num2 * (double)rectangle.Height / (double)num3);
		return rectangle;
	}

	/// <summary>
	/// Works like GetScaledBounds but starts from originalBounds without running LayoutBounds, and
	/// uses the scale base and available extents that match the cell's kind.
	/// </summary>
	internal Rectangle GetScaledDefaultBounds()
	{
		Rectangle rectangle = new Rectangle(originalBounds.X, originalBounds.Y, originalBounds.Width, originalBounds.Height);
		int num = AxisTickCalculator.PageSize;
		if (rectangle.X > num)
		{
			rectangle.X -= num;
		}
		if (rectangle.Y > num)
		{
			rectangle.Y -= num;
		}
		rectangle.X = MathHelper.ayjp((double)GetScaleBase() * (double)rectangle.X / (double)GetAvailableWidth());
		rectangle.Y = MathHelper.ayjp((double)GetScaleBase() * (double)rectangle.Y / (double)GetAvailableHeight());
		rectangle.Width = MathHelper.ayjp((double)GetScaleBase() * (double)rectangle.Width / (double)GetAvailableWidth());
		rectangle.Height = MathHelper.ayjp((double)GetScaleBase() * (double)rectangle.Height / (double)GetAvailableHeight());
		return rectangle;
	}

	internal float GetScaleFactor()
	{
		return MathHelper.ayjn(GetOwner().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c()
			.__n5feceb66ffc86f38d952786c(ResolveFont()));
	}

	internal bool HasPositiveSize()
	{
		LayoutBounds();
		if (bounds.Width <= 0 || bounds.Height <= 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The finalizer passes false, so font and sizer are only disposed on an explicit Dispose call.
	/// </summary>
	~CellLayout()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		System.GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool A_0)
	{
		// The disposed flag makes later calls do nothing, so Dispose can be called more than once.
		if (!disposed)
		{
			if (A_0)
			{
				if (font != null)
				{
					font.Dispose();
				}
				if (sizer != null)
				{
					sizer.Dispose();
				}
			}
			disposed = true;
		}
	}
}
