/*
 * Holds a widget's position, size and visible and enabled flags, all fixed in the constructor
 * because the fields are readonly, and exposes each value through its own getter without any
 * checks or derived values.
 */
using System.Runtime.CompilerServices;

internal class WidgetBounds
{
	private readonly int width;

	private readonly int height;

	private readonly int left;

	private readonly int top;

	private readonly bool visible;

	private readonly bool enabled;

	/// <summary>
	/// Arguments come in left, top, width, height order, which differs from the order the fields
	/// are declared in.
	/// </summary>
	internal WidgetBounds(int leftValue, int topValue, int widthValue, int heightValue, bool visibleValue, bool enabledValue)
	{
		left = leftValue;
		top = topValue;
		width = widthValue;
		height = heightValue;
		visible = visibleValue;
		enabled = enabledValue;
	}

	[SpecialName]
	public int GetLeft()
	{
		return left;
	}

	[SpecialName]
	public int GetTop()
	{
		return top;
	}

	[SpecialName]
	public int GetWidth()
	{
		return width;
	}

	[SpecialName]
	public int GetHeight()
	{
		return height;
	}

	/// <summary>
	/// Visibility and enabled state are stored separately, so a widget can be visible but disabled.
	/// </summary>
	[SpecialName]
	public bool IsVisible()
	{
		return visible;
	}

	[SpecialName]
	public bool IsEnabled()
	{
		return enabled;
	}
}
