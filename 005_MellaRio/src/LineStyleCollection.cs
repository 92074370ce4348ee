/*
 * Lists LineStyle items tied to a GradientFill2, whose Document is used by each item when it
 * builds a pen.
 */
using System.Collections;
using System.Drawing;

internal class LineStyleCollection : CollectionBase
{
	private GradientFill2 gradient;

	internal GradientFill2 GetDocument()
	{
		return gradient;
	}

	internal LineStyleCollection(GradientFill2 gradient)
	{
		this.gradient = gradient;
	}

	public void AddFromPen(double width, ColorStyleCore pen, int opacity)
	{
		LineStyle item = new LineStyle(this);
		item.SetWidth(width);
		item.paint = pen.Paint;
		// Opacity is passed as a whole percentage, and SetOpacity scales it by 1000.
		item.SetOpacity(opacity);
		AddItem(item);
	}

	public void AddFromColor(double width, Color color, int opacity)
	{
		LineStyle item = new LineStyle(this);
		item.SetWidth(width);
		item.paint = new ColorChoice(true);
		// The color is stored as its ARGB integer.
		item.paint.SetValue(ThicknessLevel.Code2, color.ToArgb());
		item.SetOpacity(opacity);
		AddItem(item);
	}

	internal void AddItem(LineStyle item)
	{
		InnerList.Add(item);
	}

	public LineStyle this[int index]
	{
		get { return (LineStyle)InnerList[index]; }
		set { InnerList[index] = value; }
	}

	internal void InsertItem(int index, LineStyle item)
	{
		InnerList.Insert(index, item);
	}

	internal void CopyFrom(LineStyleCollection source)
	{
		// Existing items are discarded, and each source item is rebuilt as a new LineStyle owned
		// by this collection, so ToPen on the copies uses this collection's gradient.
		InnerList.Clear();
		for (int i = 0; i < source.Count; i++)
		{
			LineStyle item = new LineStyle(this);
			item.CopyFrom(source[i]);
			InnerList.Add(item);
		}
	}
}
