/*
 * Holds a chart element's position and size in placement-dependent layout units and turns them
 * into pixel rectangles measured against the chart size that the BoundsSource reports. Setting
 * Left, Top, Width, Height or Bounds stores the value and clears the matching auto flag.
 * UpdateResolvedBounds then copies OriginalBounds into ResolvedBounds and offsets or clamps it for
 * each placement that has a manual position. GetLayoutBounds and GetOriginalLayoutBounds map pixel
 * rectangles back into layout units. OriginalBounds, and the area sizes for non-chart-relative
 * placements, must be set before resolving; Dispose releases the font and the text style.
 */
using System;
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Blob;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Extends;
using MellaRio.Core.Spreadsheet.Shape;

internal partial class ShapeLayout : IBorderWriter
{
	private BoundsSource source;

	private CellTextStyle textStyle;

	private ColorStyle style;

	private Font font;

	private Color fontColor;

	private int width;

	private int height;

	private int left;

	private int top;

	/// <summary>
	/// Pixel rectangle built by UpdateResolvedBounds; it starts as a copy of OriginalBounds and is
	/// rebuilt on every call.
	/// </summary>
	internal Rectangle ResolvedBounds = Rectangle.Empty;

	/// <summary>
	/// Pixel rectangle that UpdateResolvedBounds starts from and GetOriginalLayoutBounds converts
	/// back to layout units.
	/// </summary>
	internal Rectangle OriginalBounds = Rectangle.Empty;

	/// <summary>
	/// Each auto flag starts true and becomes false when its value is set through a property; while
	/// it is true, UpdateResolvedBounds leaves that part of OriginalBounds as it is.
	/// </summary>
	private bool isAutoLeft = true;

	private bool isAutoTop = true;

	private bool isAutoSize = true;

	private object owner;

	private Placement placement;

	private bool visible = true;

	/// <summary>
	/// Pixel extent set through SetAreaWidth and SetAreaHeight; GetAreaWidth and GetAreaHeight use
	/// it only for placements that are not chart-relative.
	/// </summary>
	private int areaWidth;

	private int areaHeight;

	private int scale;

	private bool isChartRelative;

	private bool disposed;

	internal ShapeLayout(BoundsSource source, object owner, Placement placement)
	{
		this.source = source;
		left = 0;
		top = 0;
		width = 0;
		height = 0;
		textStyle = new CellTextStyle(source);
		style = new ColorStyle(source);
		fontColor = Color.Black;
		ResolvedBounds = Rectangle.Empty;
		OriginalBounds = Rectangle.Empty;
		this.owner = owner;
		this.placement = placement;
	}

	~ShapeLayout()
	{
		Dispose(false);
	}

	internal BoundsSource Source
	{
		get
		{
			return source;
		}
	}

	internal object Owner
	{
		get
		{
			return owner;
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

	public bool IsChartRelative
	{
		get
		{
			return isChartRelative;
		}
		set
		{
			isChartRelative = value;
		}
	}

	internal CellTextStyle TextStyle
	{
		get
		{
			return textStyle;
		}
	}

	public ITextStyleHost TextStyleHost
	{
		get
		{
			return textStyle;
		}
	}

	internal ColorStyle Style
	{
		get
		{
			return style;
		}
	}

	public BorderWriter Border
	{
		get
		{
			return style;
		}
	}

	/// <summary>
	/// Created on first read: with a placement other than None, both font and colour come from the
	/// source; with None, a 10-point regular font and black are used. Both branches also overwrite
	/// FontColor.
	/// </summary>
	public Font Font
	{
		get
		{
			if (font == null)
			{
				if (placement != Placement.None)
				{
					font = MathHelper.axai(source.agcb());
					FontColor = source.agcc();
				}
				else
				{
					font = MathHelper.axai(RecordTableEnumerator.b("", 1), 10f, FontStyle.Regular);
					FontColor = Color.Black;
				}
			}
			return font;
		}
		set
		{
			font = value;
		}
	}

	internal void SetFont(Font value)
	{
		font = value;
	}

	public Color FontColor
	{
		get
		{
			return fontColor;
		}
		set
		{
			fontColor = value;
		}
	}

	/// <summary>
	/// For ChartArea and PlotArea with a manual size, the width is cut so Left + Width stays within
	/// 4000 units; for example, width 3000 at Left 1500 reads as 2500. Height works the same way
	/// against Top.
	/// </summary>
	public virtual int Width
	{
		get
		{
			if (placement != Placement.ChartArea && placement != Placement.PlotArea)
			{
				return width;
			}
			if (IsAutoSize)
			{
				return width;
			}
			if (width + Left > 4000)
			{
				return 4000 - Left;
			}
			return width;
		}
		set
		{
			width = value;
			isAutoSize = false;
		}
	}

	public virtual int Height
	{
		get
		{
			if (placement != Placement.ChartArea && placement != Placement.PlotArea)
			{
				return height;
			}
			if (IsAutoSize)
			{
				return height;
			}
			if (height + Top > 4000)
			{
				return 4000 - Top;
			}
			return height;
		}
		set
		{
			height = value;
			isAutoSize = false;
		}
	}

	/// <summary>
	/// Negative values read as 0 only for ChartArea and PlotArea; the stored field keeps the
	/// negative value. Top does the same.
	/// </summary>
	public virtual int Left
	{
		get
		{
			if (placement != Placement.ChartArea && placement != Placement.PlotArea)
			{
				return left;
			}
			if (left < 0)
			{
				return 0;
			}
			return left;
		}
		set
		{
			left = value;
			isAutoLeft = false;
		}
	}

	public virtual int Top
	{
		get
		{
			if (placement != Placement.ChartArea && placement != Placement.PlotArea)
			{
				return top;
			}
			if (top < 0)
			{
				return 0;
			}
			return top;
		}
		set
		{
			top = value;
			isAutoTop = false;
		}
	}

	/// <summary>
	/// The getter returns the raw fields, without the 4000-unit and zero clamps that the separate
	/// properties apply; the setter clears all three auto flags.
	/// </summary>
	public virtual Rectangle Bounds
	{
		get
		{
			return new Rectangle(left, top, width, height);
		}
		set
		{
			left = value.X;
			top = value.Y;
			width = value.Width;
			height = value.Height;
			isAutoLeft = false;
			isAutoTop = false;
			isAutoSize = false;
		}
	}

	public bool IsAutoLeft
	{
		get
		{
			return isAutoLeft;
		}
		set
		{
			isAutoLeft = value;
		}
	}

	public bool IsAutoTop
	{
		get
		{
			return isAutoTop;
		}
		set
		{
			isAutoTop = value;
		}
	}

	public bool IsAutoSize
	{
		get
		{
			return isAutoSize;
		}
		set
		{
			isAutoSize = value;
		}
	}

	/// <summary>
	/// Scales layout units to pixels as value × area ÷ scale; for example, a ChartTitle width of
	/// 1000 over an 800-pixel area gives 1000 × 800 ÷ 4000 = 200 before MathHelper.axal.
	/// </summary>
	internal Size GetPixelSize()
	{
		int pixelWidth = MathHelper.axal((float)Width * (float)GetAreaWidth() / GetScale());
		int pixelHeight = MathHelper.axal((float)Height * (float)GetAreaHeight() / GetScale());
		return new Size(pixelWidth, pixelHeight);
	}

	internal int GetPixelWidth()
	{
		return MathHelper.axal((float)Width * (float)GetAreaWidth() / GetScale());
	}

	internal int GetPixelHeight()
	{
		return MathHelper.axal((float)Height * (float)GetAreaHeight() / GetScale());
	}

	internal int GetPixelLeft()
	{
		return MathHelper.axal((float)Left * (float)GetAreaWidth() / GetScale());
	}

	internal int GetPixelTop()
	{
		return MathHelper.axal((float)Top * (float)GetAreaHeight() / GetScale());
	}

	/// <summary>
	/// Offsets are added to OriginalBounds for labels and titles, but ChartArea is never moved, and
	/// other placements get an absolute pixel position from GetPixelLeft and GetPixelTop.
	/// </summary>
	internal void UpdateResolvedBounds()
	{
		ResolvedBounds.X = OriginalBounds.X;
		ResolvedBounds.Y = OriginalBounds.Y;
		ResolvedBounds.Width = OriginalBounds.Width;
		ResolvedBounds.Height = OriginalBounds.Height;
		ComparisonOperator labelPosition = ComparisonOperator.Normal;
		int margin = Defaults.hji;
		// For DataLabel the owner must be a ChartSeries or a DataPoint, otherwise the cast throws;
		// the label position decides the rotated branches below.
		if (placement == Placement.DataLabel)
		{
			if (owner is ChartSeries)
			{
				labelPosition = ((ChartSeries)owner).moc();
			}
			else
			{
				labelPosition = ((DataPoint)owner).xiq().onv().moc();
			}
			// With Auto or Hidden, ResolvedBounds stays an exact copy of OriginalBounds.
			if (labelPosition == ComparisonOperator.Auto || labelPosition == ComparisonOperator.Hidden)
			{
				return;
			}
		}
		if (!isAutoLeft)
		{
			if ((placement == Placement.DataLabel && !IsChartRelative) || (placement == Placement.TrendlineLabel && !IsChartRelative))
			{
				int x = ResolvedBounds.X;
				// In rotated mode, top is placed into left for a moment so that GetPixelLeft
				// scales the vertical offset by the width area. The saved value must be put back,
				// or the stored position would be corrupted.
				if (labelPosition == ComparisonOperator.Rotated)
				{
					int savedLeft = left;
					left = top;
					x -= GetPixelLeft();
					left = savedLeft;
				}
				else
				{
					x += GetPixelLeft();
				}
				// The result is clamped to at least the margin, and then shifted left so the right
				// edge stays one margin inside the source width.
				ResolvedBounds.X = x >= margin ? x : margin;
				if (ResolvedBounds.Right + margin > source.__nd4735e3a265e16eee03f5971())
				{
					ResolvedBounds.X = source.__nd4735e3a265e16eee03f5971() - margin - ResolvedBounds.Width;
				}
			}
			else if ((placement == Placement.ChartTitle && !IsChartRelative) || (placement == Placement.AxisTitle && !IsChartRelative) || (placement == Placement.DisplayUnitLabel && !IsChartRelative))
			{
				int x = ResolvedBounds.X;
				// For an axis title, horizontal axes move X by +left or −left depending on
				// axis.opu, while vertical axes take their X offset from top.
				if (Owner is NumberFormatTable && placement == Placement.AxisTitle)
				{
					NumberFormatTable axis = (NumberFormatTable)Owner;
					if (axis.oqg() == AnchorKind.Bottom || axis.oqg() == AnchorKind.Top)
					{
						if (axis.opu)
						{
							x += GetPixelLeft();
						}
						else
						{
							x -= GetPixelLeft();
						}
					}
					else if (axis.oqg() == AnchorKind.Left || axis.oqg() == AnchorKind.Right)
					{
						int savedLeft = left;
						left = top;
						x += GetPixelLeft();
						left = savedLeft;
					}
					else
					{
						x += GetPixelLeft();
					}
				}
				else
				{
					x += GetPixelLeft();
				}
				ResolvedBounds.X = x >= margin ? x : margin;
				if (ResolvedBounds.Right + margin > source.__nd4735e3a265e16eee03f5971())
				{
					ResolvedBounds.X = source.__nd4735e3a265e16eee03f5971() - margin - ResolvedBounds.Width;
				}
			}
			else if (placement != Placement.ChartArea)
			{
				// Non-chart-relative positions elsewhere are absolute; PlotArea also adds one
				// margin to sit inside the chart border.
				if (placement != Placement.PlotArea)
				{
					ResolvedBounds.X = GetPixelLeft();
				}
				else
				{
					ResolvedBounds.X = GetPixelLeft();
					ResolvedBounds.X += margin;
				}
			}
		}
		if (!isAutoTop)
		{
			if ((placement == Placement.DataLabel && !IsChartRelative) || (placement == Placement.TrendlineLabel && !IsChartRelative))
			{
				int y = ResolvedBounds.Y;
				if (labelPosition == ComparisonOperator.Rotated)
				{
					int savedTop = top;
					top = left;
					y -= GetPixelTop();
					top = savedTop;
				}
				else
				{
					y += GetPixelTop();
				}
				ResolvedBounds.Y = y >= margin ? y : margin;
				if (ResolvedBounds.Bottom + margin > source.__n4e07408562bedb8b60ce05c1())
				{
					ResolvedBounds.Y = source.__n4e07408562bedb8b60ce05c1() - margin - ResolvedBounds.Height;
				}
			}
			else if ((placement == Placement.ChartTitle && !IsChartRelative) || (placement == Placement.AxisTitle && !IsChartRelative) || (placement == Placement.DisplayUnitLabel && !IsChartRelative))
			{
				int y = ResolvedBounds.Y;
				if (Owner is NumberFormatTable && placement == Placement.AxisTitle)
				{
					NumberFormatTable axis = (NumberFormatTable)Owner;
					// Vertical placement mirrors the X logic: horizontal axes always subtract, and
					// vertical axes take their Y offset from left, with the sign chosen by
					// axis.opu.
					if (axis.oqg() == AnchorKind.Bottom || axis.oqg() == AnchorKind.Top)
					{
						y -= GetPixelTop();
					}
					else if (axis.oqg() == AnchorKind.Left || axis.oqg() == AnchorKind.Right)
					{
						int savedTop = top;
						top = left;
						if (axis.opu)
						{
							y -= GetPixelTop();
						}
						else
						{
							y += GetPixelTop();
						}
						top = savedTop;
					}
					else
					{
						y += GetPixelTop();
					}
				}
				else
				{
					y += GetPixelTop();
				}
				ResolvedBounds.Y = y >= margin ? y : margin;
				if (ResolvedBounds.Bottom + margin > source.__n4e07408562bedb8b60ce05c1())
				{
					ResolvedBounds.Y = source.__n4e07408562bedb8b60ce05c1() - margin - ResolvedBounds.Height;
				}
			}
			else if (placement != Placement.ChartArea)
			{
				if (placement != Placement.PlotArea)
				{
					ResolvedBounds.Y = GetPixelTop();
				}
				else
				{
					ResolvedBounds.Y = GetPixelTop();
					ResolvedBounds.Y += margin;
				}
			}
		}
		// Only a manually sized PlotArea gets its pixel size recomputed; every other placement
		// keeps the width and height from OriginalBounds.
		if (!isAutoSize && placement == Placement.PlotArea)
		{
			Size size = GetPixelSize();
			ResolvedBounds.Width = size.Width;
			ResolvedBounds.Height = size.Height;
		}
	}

	internal void SetAreaWidth(int value)
	{
		areaWidth = value;
	}

	internal void SetAreaHeight(int value)
	{
		areaHeight = value;
	}

	/// <summary>
	/// Expresses 5 pixels in layout units; for example, a scale of 4000 over an 800-pixel area
	/// gives 25 before MathHelper.axal.
	/// </summary>
	internal int GetVerticalPadding()
	{
		return MathHelper.axal(5f * GetScale() / GetAreaHeight());
	}

	internal int GetHorizontalPadding()
	{
		return MathHelper.axal(5f * GetScale() / GetAreaWidth());
	}

	/// <summary>
	/// ChartArea, ChartTitle and PlotArea always measure against the source width minus a margin on
	/// each side; other placements use the stored areaWidth unless they are chart-relative.
	/// </summary>
	private int GetAreaWidth()
	{
		int margin = Defaults.hji;
		switch (placement)
		{
		case Placement.ChartArea:
		case Placement.ChartTitle:
		case Placement.PlotArea:
			return source.__nd4735e3a265e16eee03f5971() - 2 * margin;
		}
		if (!IsChartRelative)
		{
			return areaWidth;
		}
		return source.__nd4735e3a265e16eee03f5971() - 2 * margin;
	}

	private int GetAreaHeight()
	{
		int margin = Defaults.hji;
		switch (placement)
		{
		case Placement.ChartArea:
		case Placement.ChartTitle:
		case Placement.PlotArea:
			return source.__n4e07408562bedb8b60ce05c1() - 2 * margin;
		}
		if (!IsChartRelative)
		{
			return areaHeight;
		}
		return source.__n4e07408562bedb8b60ce05c1() - 2 * margin;
	}

	/// <summary>
	/// Chart-level placements use 4000 units; label-like placements use 1000 against their own area
	/// unless they are chart-relative; any other placement falls back to the scale field.
	/// </summary>
	private int GetScale()
	{
		switch (placement)
		{
		case Placement.ChartArea:
		case Placement.ChartTitle:
		case Placement.PlotArea:
			return 4000;
		case Placement.AxisTitle:
		case Placement.DataLabel:
		case Placement.DisplayUnitLabel:
		case Placement.TrendlineLabel:
			if (!IsChartRelative)
			{
				return 1000;
			}
			return 4000;
		default:
			return scale;
		}
	}

	/// <summary>
	/// Resolves first, takes one margin off X and Y only when they exceed it, and then always maps
	/// to 4000 units over the chart size. For example, with a margin of 10 and a chart width of
	/// 820, X 210 becomes 200 and then 4000 × 200 ÷ 800 = 1000.
	/// </summary>
	internal Rectangle GetLayoutBounds()
	{
		UpdateResolvedBounds();
		Rectangle result = new Rectangle(ResolvedBounds.X, ResolvedBounds.Y, ResolvedBounds.Width, ResolvedBounds.Height);
		int margin = Defaults.hji;
		if (result.X > margin)
		{
			result.X -= margin;
		}
		if (result.Y > margin)
		{
			result.Y -= margin;
		}
		int units = 4000;
		int chartHeight = source.__n4e07408562bedb8b60ce05c1() - 2 * margin;
		int chartWidth = source.__nd4735e3a265e16eee03f5971() - 2 * margin;
		ComparisonOperator labelPosition = ComparisonOperator.Normal;
		if (placement == Placement.DataLabel)
		{
			if (owner is ChartSeries)
			{
				labelPosition = ((ChartSeries)owner).moc();
			}
			else
			{
				labelPosition = ((DataPoint)owner).xiq().onv().moc();
			}
		}
		// Rotated data labels swap axes, so X is derived from the pixel Y over the height and Y
		// from the pixel X over the width; the original X is kept aside because it is overwritten
		// first.
		if (placement == Placement.DataLabel && labelPosition == ComparisonOperator.Rotated)
		{
			int originalX = result.X;
			result.X = MathHelper.axal((double)units * (double)result.Y / chartHeight);
			result.Y = MathHelper.axal((double)units * (double)originalX / chartWidth);
		}
		else
		{
			result.X = MathHelper.axal((double)units * (double)result.X / chartWidth);
			result.Y = MathHelper.axal((double)units * (double)result.Y / chartHeight);
		}
		result.Width = MathHelper.axal((double)units * (double)result.Width / chartWidth);
		result.Height = MathHelper.axal((double)units * (double)result.Height / chartHeight);
		return result;
	}

	/// <summary>
	/// Unlike GetLayoutBounds, this does not resolve first, and it uses the placement's own scale
	/// and area instead of a fixed 4000 over the chart size.
	/// </summary>
	internal Rectangle GetOriginalLayoutBounds()
	{
		Rectangle result = new Rectangle(OriginalBounds.X, OriginalBounds.Y, OriginalBounds.Width, OriginalBounds.Height);
		int margin = Defaults.hji;
		if (result.X > margin)
		{
			result.X -= margin;
		}
		if (result.Y > margin)
		{
			result.Y -= margin;
		}
		result.X = MathHelper.axal((double)GetScale() * (double)result.X / GetAreaWidth());
		result.Y = MathHelper.axal((double)GetScale() * (double)result.Y / GetAreaHeight());
		result.Width = MathHelper.axal((double)GetScale() * (double)result.Width / GetAreaWidth());
		result.Height = MathHelper.axal((double)GetScale() * (double)result.Height / GetAreaHeight());
		return result;
	}

	internal float GetFontHeight()
	{
		return MathHelper.axaj(Source.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(Font));
	}

	/// <summary>
	/// Any zero or negative resolved dimension counts as empty; resolving first means manual
	/// PlotArea sizes are taken into account.
	/// </summary>
	internal bool IsEmpty()
	{
		UpdateResolvedBounds();
		return ResolvedBounds.Width <= 0 || ResolvedBounds.Height <= 0;
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The disposed flag makes repeated calls do nothing; when called from the finalizer, disposing
	/// is false, so the font and text style objects are not touched.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		if (disposing)
		{
			if (font != null)
			{
				font.Dispose();
			}
			if (textStyle != null)
			{
				textStyle.Dispose();
			}
		}
		disposed = true;
	}
}
