/*
 * Holds one entry's index, selection, text, border, padding and alignment, and gets its font and
 * color from an owner object or a host source. Font is looked up once and cached. Color is looked
 * up on every read until a color is assigned. The explicit ColorList members forward to the public
 * properties.
 */
using System;
using System.Drawing;

internal class ColorListItem : ColorList
{
	private object owner;

	private bool selected;

	private DataSeriesSource host;

	private Font font;

	private Color color;

	private int index;

	private string text;

	private BorderStyle5 border;

	private ChartData padding;

	private AlignmentMode alignment;

	private bool disposed;

	/// <summary>
	/// Stays true until the Color setter runs; while it is true, Color is read from the owner or
	/// host on each access.
	/// </summary>
	private bool useSourceColor = true;

	Font ColorList.Font2
	{
		get
		{
			return Font;
		}
	}

	Color ColorList.Color2
	{
		get
		{
			return Color;
		}
	}

	int ColorList.Index2
	{
		get
		{
			return Index;
		}
	}

	bool ColorList.Selected
	{
		get
		{
			return Selected;
		}
		set
		{
			Selected = value;
		}
	}

	public int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	internal string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	internal BorderStyle5 Border
	{
		get
		{
			return border;
		}
		set
		{
			border = value;
		}
	}

	internal ChartData Padding
	{
		get
		{
			return padding;
		}
		set
		{
			padding = value;
		}
	}

	internal AlignmentMode Alignment
	{
		get
		{
			return alignment;
		}
		set
		{
			alignment = value;
		}
	}

	internal DataSeriesSource Host
	{
		get
		{
			return host;
		}
	}

	internal object Owner
	{
		get
		{
			return owner;
		}
	}

	public bool Selected
	{
		get
		{
			return selected;
		}
		set
		{
			selected = value;
		}
	}

	public Font Font
	{
		get
		{
			// The owner is checked as CellContext2 first, then as IStyleSource, and the host is
			// used only if neither matches; the result is cached, so later reads skip the lookup.
			if (font == null)
			{
				if (owner is CellContext2)
				{
					font = ((CellContext2)owner).ᜂ().__n31947bfb9e0da96472aaac41();
				}
				else if (owner is IStyleSource)
				{
					font = ((IStyleSource)owner).ᜎ();
				}
				else
				{
					font = MathHelper.ᜀ(host.ᜩ());
				}
			}
			return font;
		}
		set
		{
			font = value;
		}
	}

	public Color Color
	{
		get
		{
			if (!useSourceColor)
			{
				return color;
			}
			if (owner is CellContext2)
			{
				return ((CellContext2)owner).ᜂ().ᜉ();
			}
			if (owner is IStyleSource)
			{
				return ((IStyleSource)owner).ᜃ();
			}
			return host.rbx();
		}
		set
		{
			// Clearing the flag pins Color to the assigned value, and nothing here turns the
			// source lookup back on.
			useSourceColor = false;
			color = value;
		}
	}

	internal ColorListItem(DataSeriesSource host, object owner, int index)
	{
		this.host = host;
		this.owner = owner;
		this.index = index;
		selected = false;
		useSourceColor = true;
	}

	~ColorListItem()
	{
		Dispose10(false);
	}

	public void Dispose()
	{
		Dispose10(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose10(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		// Only the managed path disposes the font, whether it was assigned or cached by the
		// lookup; the disposed flag makes repeated calls do nothing.
		if (disposing && font != null)
		{
			font.Dispose();
		}
		disposed = true;
	}
}
