/*
 * Holds the text settings of one chart element: font, color, label, layout, format and outline.
 * The element is tied to a host area and an owner object. When font and fore color are not set,
 * they come from the owner if it is a StyledContainer or a RenderContext2, and otherwise from the
 * host. The font is resolved once and cached. The color is resolved again on each read until
 * SetForeColor fixes it. Dispose and the finalizer both go through Dispose(bool), which runs only
 * once.
 */
using System;
using System.Drawing;

internal class TextElement : ElementBase
{
	private object owner;

	private bool enabled;

	private ChartArea host;

	private Font font;

	private Color foreColor;

	private int index;

	private string label;

	private BoxKind layout;

	private CellFormat3 format;

	private ItemOutline outline;

	private bool disposed;

	/// <summary>
	/// Once SetForeColor clears this flag, nothing here sets it back, so the owner or host color is
	/// never used again.
	/// </summary>
	private bool useDefaultColor = true;

	internal TextElement(ChartArea host, object owner, int index)
	{
		this.host = host;
		this.owner = owner;
		this.index = index;
		enabled = false;
		useDefaultColor = true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ChartArea Host()
	{
		return host;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal object Owner()
	{
		return owner;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsEnabled()
	{
		return enabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Font ItemFont()
	{
		// The first read stores the resolved font in the field, so later reads return that same
		// object even if the owner's font changes; SetItemFont replaces it.
		if (font == null)
		{
			if (owner is StyledContainer)
			{
				font = ((StyledContainer)owner).rnj().__n670671cd97404156226e5079();
			}
			else if (owner is RenderContext2)
			{
				font = ((RenderContext2)owner).__n5feceb66ffc86f38d952786c();
			}
			else
			{
				font = MathHelper.adut(host.akbq());
			}
		}
		return font;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetItemFont(Font value)
	{
		font = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Color ForeColor()
	{
		// Unlike the font, the inherited color is not cached and follows the owner or host on
		// every read.
		if (!useDefaultColor)
		{
			return foreColor;
		}
		if (owner is StyledContainer)
		{
			return ((StyledContainer)owner).rnj().__n4e07408562bedb8b60ce05c1();
		}
		if (owner is RenderContext2)
		{
			return ((RenderContext2)owner).__n6b86b273ff34fce19d6b804e();
		}
		return host.akbr();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetForeColor(Color value)
	{
		useDefaultColor = false;
		foreColor = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Index()
	{
		return index;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIndex(int value)
	{
		index = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal string Label()
	{
		return label;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLabel(string value)
	{
		label = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal BoxKind Layout()
	{
		return layout;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLayout(BoxKind value)
	{
		layout = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal CellFormat3 Format()
	{
		return format;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetFormat(CellFormat3 value)
	{
		format = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ItemOutline Outline()
	{
		return outline;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetOutline(ItemOutline value)
	{
		outline = value;
	}

	~TextElement()
	{
		Dispose(false);
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// The font is disposed only on an explicit Dispose call, not from the finalizer; the disposed
	/// flag turns repeated calls into no-ops.
	/// </summary>
	protected virtual void Dispose(bool disposing)
	{
		if (disposed)
		{
			return;
		}
		if (disposing && font != null)
		{
			font.Dispose();
		}
		disposed = true;
	}
}
