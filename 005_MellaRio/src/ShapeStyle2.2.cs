/*
 * Keeps an active flag, an optional outline and a tint for its owning ShapeStyle.
 */
using System.Drawing;

internal partial class ShapeStyle2
{
	private ShapeStyle owner;

	private bool isActive;

	private OutlineStyle outline;

	private Color tint = Color.Empty;

	public bool IsActive()
	{
		// Reports true without consulting the flag only when CharHelper.ᜅ(tint) holds and no
		// outline is set.
		if (!CharHelper.ᜅ(tint) || HasOutline())
		{
			return isActive;
		}
		return true;
	}

	public void IsActive(bool value)
	{
		isActive = value;
	}

	public Color Tint()
	{
		return tint;
	}

	public void Tint(Color value)
	{
		tint = value;
	}

	public OutlineStyle Outline()
	{
		// A fresh OutlineStyle is returned while none is stored, so edits to it are lost and
		// HasOutline stays false.
		if (outline == null)
		{
			return new OutlineStyle();
		}
		return outline;
	}

	public void Outline(OutlineStyle value)
	{
		outline = value;
	}

	public bool HasOutline()
	{
		if (outline == null)
		{
			return false;
		}
		return true;
	}

	internal ShapeStyle2(ShapeStyle owner)
	{
		this.owner = owner;
	}
}
