/*
 * Stores layout values for one item: drawing and clip rectangles, row and column indices, title,
 * label, weight and caption. Each is read and written through a plain getter/setter pair with no
 * checks.
 */
using System.Drawing;

internal class CellLayout4
{
	private RectangleF bounds;

	private RectangleF clipBounds;

	private int rowIndex;

	private int columnIndex;

	private string title;

	private string label;

	private int weight;

	private string caption;

	public RectangleF GetBounds()
	{
		return this.bounds;
	}

	public void SetBounds(RectangleF value)
	{
		this.bounds = value;
	}

	public RectangleF GetClipBounds()
	{
		return this.clipBounds;
	}

	public void SetClipBounds(RectangleF value)
	{
		this.clipBounds = value;
	}

	public int GetRowIndex()
	{
		return this.rowIndex;
	}

	public void SetRowIndex(int value)
	{
		this.rowIndex = value;
	}

	public int GetColumnIndex()
	{
		return this.columnIndex;
	}

	public void SetColumnIndex(int value)
	{
		this.columnIndex = value;
	}

	public string GetTitle()
	{
		return this.title;
	}

	public void SetTitle(string value)
	{
		this.title = value;
	}

	public string GetLabel()
	{
		return this.label;
	}

	public void SetLabel(string value)
	{
		this.label = value;
	}

	/// <summary>
	/// Weight and caption are not reset here. Weight is zero anyway, but caption stays null until
	/// SetCaption, while title and label start as empty strings.
	/// </summary>
	public CellLayout4()
	{
		this.SetBounds(default(RectangleF));
		this.SetClipBounds(default(RectangleF));
		this.SetRowIndex(0);
		this.SetColumnIndex(0);
		this.SetTitle(string.Empty);
		this.SetLabel(string.Empty);
	}

	public int GetWeight()
	{
		return this.weight;
	}

	public void SetWeight(int value)
	{
		this.weight = value;
	}

	public string GetCaption()
	{
		return this.caption;
	}

	public void SetCaption(string value)
	{
		this.caption = value;
	}
}
