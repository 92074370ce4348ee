using System.Collections;
using System.Drawing;

/// <summary>
/// A list of the items its users add. The label layout fills one with a text format: the text
/// direction, then the horizontal alignment (Append), the orientation and the vertical alignment; the
/// label painter reads the two alignments back.
/// </summary>
internal partial class NodeList : ArrayList
{
	internal void Append(object item)
	{
		Add(item);
	}

	/// <summary>The first alignment added.</summary>
	internal StringAlignment GetHorizontalAlignment()
	{
		return GetAlignment(0);
	}

	/// <summary>The second alignment added.</summary>
	internal StringAlignment GetVerticalAlignment()
	{
		return GetAlignment(1);
	}

	private StringAlignment GetAlignment(int which)
	{
		int seen = 0;
		foreach (object item in this)
		{
			if (item is StringAlignment)
			{
				if (seen == which)
				{
					return (StringAlignment)item;
				}
				seen++;
			}
		}
		return StringAlignment.Near;
	}
}
