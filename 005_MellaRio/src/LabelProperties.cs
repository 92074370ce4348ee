/*
 * Holds one label's anchor and label rectangles, grid position, texts and order; the constructor
 * gives the rectangles, indices, Title and Subtitle empty or zero defaults and leaves Caption
 * null.
 */
using System.Drawing;

internal class LabelProperties
{
	// Methods
	public LabelProperties()
	{
		this.AnchorRect = new RectangleF();
		this.LabelRect = new RectangleF();
		this.ColumnIndex = 0;
		this.RowIndex = 0;
		this.Title = string.Empty;
		this.Subtitle = string.Empty;
	}

	public RectangleF AnchorRect { get; set; }

	public RectangleF LabelRect { get; set; }

	public int ColumnIndex { get; set; }

	public int RowIndex { get; set; }

	public string Title { get; set; }

	public string Subtitle { get; set; }

	public int Order { get; set; }

	public string Caption { get; set; }
}
