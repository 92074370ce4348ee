/*
 * Holds the state for one chart cell: a CellLayout created from the model, owner and kind, plus a
 * selected index, caption, start and end text alignment and a series list. The constructor sets
 * both sizer and border alignment to Auto and both text styles to Center. Dispose releases the
 * layout once; the finalizer only marks the object as disposed.
 */
using System;

internal partial class RenderState2 : IPaletteEntry
{
	private CellLayout layout;

	private int selectedIndex;

	private string caption;

	private TextAlignment startStyle;

	private TextAlignment endStyle;

	private SeriesList series;

	/// <summary>
	/// Starts true and is cleared whenever SelectedIndex is assigned, even to the same value.
	/// </summary>
	internal bool isAuto;

	private bool disposed;

	internal CellLayout ChartArea
	{
		get
		{
			return layout;
		}
	}

	public IGridCell ChartAreaView
	{
		get
		{
			return layout;
		}
	}

	public int SelectedIndex
	{
		get
		{
			return selectedIndex;
		}
		set
		{
			selectedIndex = value;
			isAuto = false;
		}
	}

	public string Caption
	{
		get
		{
			return caption;
		}
		set
		{
			caption = value;
		}
	}

	public TextAlignment StartStyle
	{
		get
		{
			return startStyle;
		}
		set
		{
			startStyle = value;
		}
	}

	public TextAlignment EndStyle
	{
		get
		{
			return endStyle;
		}
		set
		{
			endStyle = value;
		}
	}

	public RunCollector Series
	{
		get
		{
			return series;
		}
	}

	internal bool HasSeries
	{
		get
		{
			return series.Count > 0;
		}
	}

	/// <summary>
	/// A null or empty caption both count as no caption; the constructor starts it empty.
	/// </summary>
	internal bool HasCaption
	{
		get
		{
			if (caption != null)
			{
				return caption.Length > 0;
			}
			return false;
		}
	}

	internal RenderState2(ChartModel4 model, object owner, CellKind2 kind)
	{
		isAuto = true;
		layout = new CellLayout(model, owner, kind);
		selectedIndex = 0;
		caption = "";
		layout.GetSizer().SetAlignment(AlignmentKind2.Auto);
		startStyle = TextAlignment.Center;
		endStyle = TextAlignment.Center;
		layout.GetBorderInterface().SetAlignment(AlignmentKind2.Auto);
		series = new SeriesList();
	}

	~RenderState2()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The layout is disposed only on an explicit Dispose call, not from the finalizer, and
	/// repeated calls do nothing after the first.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (!disposed)
		{
			if (disposing && layout != null)
			{
				layout.Dispose();
			}
			disposed = true;
		}
	}
}
