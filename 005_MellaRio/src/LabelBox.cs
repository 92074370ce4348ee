/*
 * Holds the display state of one chart data label: which parts it shows, its alignment and
 * priority, the boxes and leader-line points set during layout, and the angle used to pick a side.
 * The BackgroundInfo built in the constructor is shared by most methods; its owner decides whether
 * a series is found, and its font drives the size methods. The IDocumentNode getters are explicit,
 * so they are reached only through the interface, while the setters are public. Dispose releases
 * the background and the label items once.
 */
using System;
using System.Drawing;

internal partial class LabelBox : IDisposable, IDocumentNode
{
	/// <summary>
	/// Built from the constructor's chart, owner and fill kind, and returned both as the context
	/// and as the interface parent.
	/// </summary>
	private BackgroundInfo background;

	private bool dirty;

	private bool locked;

	private bool visible;

	private bool readOnly;

	private bool saved;

	private bool temporary;

	private LabelAlignment style;

	private ProgressStage2 fill;

	private int priority;

	private TextAlignmentMode direction;

	private TextAlignmentMode orientation;

	private bool expanded = true;

	private bool selected;

	private string title = "";

	private string name;

	private LabelCollection labels = new LabelCollection();

	internal RectangleF bounds;

	internal RectangleF clipBounds;

	internal RectangleF labelBounds;

	internal PointF anchorPoint = PointF.Empty;

	internal PointF leaderStart = PointF.Empty;

	internal PointF leaderEnd = PointF.Empty;

	/// <summary>
	/// Radian angle read by IsFacingLeft and IsNearHorizontalAxis, which compare it against
	/// negative multiples of π.
	/// </summary>
	internal double angle;

	internal bool isOverlapping;

	/// <summary>
	/// Set on the first Dispose call, so later calls do nothing.
	/// </summary>
	private bool disposed;

	internal LabelBox(ChartModel chart, object owner, FillKind fillKind)
	{
		background = new BackgroundInfo(chart, owner, fillKind);
		dirty = false;
		locked = false;
		visible = false;
		readOnly = false;
		saved = false;
		temporary = false;
		style = LabelAlignment.Auto;
		fill = ProgressStage2.Value0;
		priority = 0;
		direction = TextAlignmentMode.Center;
		orientation = TextAlignmentMode.Center;
		name = null;
		labels = new LabelCollection();
	}

	internal BackgroundInfo GetContext()
	{
		return background;
	}

	IViewStyle IDocumentNode.GetParent()
	{
		return background;
	}

	/// <summary>
	/// Unlike ShouldDraw, bubble size and percentage count here whatever the series type.
	/// </summary>
	internal bool NeedsRendering()
	{
		if (GetText() != null && GetText().Length > 0)
		{
			return true;
		}
		if (!ShowPercentage() && !ShowCategoryName() && !ShowBubbleSize() && !ShowValue() && !ShowSeriesName())
		{
			return false;
		}
		return true;
	}

	bool IDocumentNode.GetLocked()
	{
		return locked;
	}

	public void SetLocked(bool value)
	{
		locked = value;
	}

	bool IDocumentNode.GetVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		visible = value;
	}

	bool IDocumentNode.GetReadOnly()
	{
		return readOnly;
	}

	public void SetReadOnly(bool value)
	{
		readOnly = value;
	}

	bool IDocumentNode.GetSaved()
	{
		return saved;
	}

	public void SetSaved(bool value)
	{
		saved = value;
	}

	bool IDocumentNode.GetDirty()
	{
		return dirty;
	}

	public void SetDirty(bool value)
	{
		dirty = value;
	}

	bool IDocumentNode.GetTemporary()
	{
		return temporary;
	}

	public void SetTemporary(bool value)
	{
		temporary = value;
	}

	/// <summary>
	/// The stored style is reported only while the background has a layout and that layout is
	/// enabled; otherwise NotApplicable is returned.
	/// </summary>
	LabelAlignment IDocumentNode.GetStyle()
	{
		if (background.HasLayout() && background.IsLayoutEnabled())
		{
			return style;
		}
		return LabelAlignment.NotApplicable;
	}

	public void SetStyle(LabelAlignment value)
	{
		style = value;
	}

	ProgressStage2 IDocumentNode.GetFill()
	{
		return fill;
	}

	public void SetFill(ProgressStage2 value)
	{
		fill = value;
	}

	int IDocumentNode.GetPriority()
	{
		return priority;
	}

	public void SetPriority(int value)
	{
		priority = value;
	}

	TextAlignmentMode IDocumentNode.GetDirection()
	{
		return direction;
	}

	public void SetDirection(TextAlignmentMode value)
	{
		direction = value;
	}

	TextAlignmentMode IDocumentNode.GetOrientation()
	{
		return orientation;
	}

	public void SetOrientation(TextAlignmentMode value)
	{
		orientation = value;
	}

	string IDocumentNode.GetTitle()
	{
		return title;
	}

	public void SetTitle(string value)
	{
		title = value;
	}

	bool IDocumentNode.GetExpanded()
	{
		return expanded;
	}

	public void SetExpanded(bool value)
	{
		expanded = value;
	}

	bool IDocumentNode.GetSelected()
	{
		return selected;
	}

	public void SetSelected(bool value)
	{
		selected = value;
	}

	string IDocumentNode.GetName()
	{
		return name;
	}

	public void SetName(string value)
	{
		name = value;
	}

	/// <summary>
	/// Custom text or value, category or series name always draw; bubble size counts only for a
	/// radial series and percentage only for a pie series.
	/// </summary>
	internal bool ShouldDraw()
	{
		if (GetText() != null && GetText() != "")
		{
			return true;
		}
		if (ShowValue())
		{
			return true;
		}
		if (ShowCategoryName())
		{
			return true;
		}
		if (ShowSeriesName())
		{
			return true;
		}
		// The series comes from the owner itself or, for a data point, from its collection; any
		// other owner leaves it null, so the type-specific checks fail.
		ChartSeries2 series = null;
		if (background.GetOwner() is ChartSeries2)
		{
			series = (ChartSeries2)background.GetOwner();
		}
		else if (background.GetOwner() is DataPoint2)
		{
			series = ((DataPoint2)background.GetOwner()).GetCollection().GetSeries();
		}
		if (series != null && series.IsRadialChartType() && ShowBubbleSize())
		{
			return true;
		}
		if (series != null && series.IsPieType() && ShowPercentage())
		{
			return true;
		}
		return false;
	}

	ITextStyleCollection IDocumentNode.GetOwner()
	{
		return labels;
	}

	internal bool HasItems()
	{
		return labels.Count > 0;
	}

	/// <summary>
	/// True only when the value is the sole part shown, ignoring bubble size and percentage where
	/// the series type would not draw them.
	/// </summary>
	internal bool CanPlaceOutside()
	{
		if (!ShowValue())
		{
			return false;
		}
		if (ShowCategoryName())
		{
			return false;
		}
		if (ShowSeriesName())
		{
			return false;
		}
		ChartSeries2 series = null;
		if (background.GetOwner() is ChartSeries2)
		{
			series = (ChartSeries2)background.GetOwner();
		}
		else if (background.GetOwner() is DataPoint2)
		{
			series = ((DataPoint2)background.GetOwner()).GetCollection().GetSeries();
		}
		if (series != null && series.IsRadialChartType() && ShowBubbleSize())
		{
			return false;
		}
		if (series != null && series.IsPieType() && ShowPercentage())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns 27 when no series is found or the series has category chart types enabled; otherwise
	/// the size comes from the font.
	/// </summary>
	internal int GetFontSize()
	{
		int result = 0;
		ChartSeries2 series = null;
		if (background.GetOwner() is ChartSeries2)
		{
			series = (ChartSeries2)background.GetOwner();
		}
		else if (background.GetOwner() is DataPoint2)
		{
			series = ((DataPoint2)background.GetOwner()).GetCollection().GetSeries();
		}
		if (series == null)
		{
			result = 27;
		}
		else if (series.IsCategoryChartTypeEnabled())
		{
			result = 27;
		}
		else
		{
			result = ComputeFontSize();
		}
		return result;
	}

	/// <summary>
	/// With a font of size 10 and height 20, the factor is 0.465, giving 9.3, which RoundHalfUp
	/// rounds to 9; a size-5 font of height 4 gives 2.4, which is lifted to the floor of 3; no font
	/// gives 0.
	/// </summary>
	private int ComputeFontSize()
	{
		int result = 0;
		float num = 0f;
		if ((object)GetContext().GetFont() != null && GetContext().GetFont().Size <= 6f)
		{
			num = 0.6f;
		}
		else
		{
			num = 0.465f;
		}
		if ((object)GetContext().GetFont() != null)
		{
			result = ChartHelpers.RoundHalfUp(GetContext().GetFontHeight() * num);
			if (result < 3)
			{
				return 3;
			}
			return result;
		}
		return 0;
	}

	/// <summary>
	/// The rounded font height without any factor, or 0 when there is no font.
	/// </summary>
	internal int GetScaledSize()
	{
		if ((object)GetContext().GetFont() != null)
		{
			return ChartHelpers.RoundHalfUp(GetContext().GetFontHeight());
		}
		return 0;
	}

	/// <summary>
	/// True only for an angle strictly between -3π/2 and -π/2.
	/// </summary>
	internal bool IsFacingLeft()
	{
		if (angle > -4.71238898038469 && angle < -1.5707963267948966)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// True for an angle between -π and the small positive bound, or just above -2π.
	/// </summary>
	internal bool IsNearHorizontalAxis()
	{
		double num = 0.008697830681563268;
		if ((angle < num && angle > -3.141592653589793) || angle < -6.283185307179586 + num)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Worked cases: 0.5 gives 1, -0.5 gives 2, -2.0 gives 3, and -4.0 gives 4.
	/// </summary>
	internal int GetQuadrant()
	{
		if (!IsFacingLeft() && !IsNearHorizontalAxis())
		{
			return 1;
		}
		if (!IsFacingLeft() && IsNearHorizontalAxis())
		{
			return 2;
		}
		if (IsFacingLeft() && IsNearHorizontalAxis())
		{
			return 3;
		}
		return 4;
	}

	~LabelBox()
	{
		Dispose(false);
	}

	void IDisposable.Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Releasing only happens on an explicit Dispose; the finalizer path just sets the flag. Null
	/// label items are skipped.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!disposed)
		{
			if (disposing)
			{
				if (background != null)
				{
					background.Release();
				}
				if (labels != null)
				{
					for (int i = 0; i < labels.Count; i++)
					{
						LabelItem item = labels.GetItem(i);
						if (item != null)
						{
							item.Release();
						}
					}
				}
			}
			disposed = true;
		}
	}
}
