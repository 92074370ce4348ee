using System.Drawing;

internal class ColorHolder
{
	internal Color Value;

	internal ColorHolder(Color A_0)
	{
		Value = A_0;
	}

	public Color GetValue()
	{
		return Value;
	}
}
