/*
 * Wraps one Color in a reference type; GetValue returns the field unchanged.
 */
using System.Drawing;

internal class ColorHolder
{
	internal Color Value;

	internal ColorHolder(Color value)
	{
		Value = value;
	}

	public Color GetValue()
	{
		return Value;
	}
}
