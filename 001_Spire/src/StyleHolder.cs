/*
 * Holds one Color that GetColor returns and SetColor replaces; until set, it is default(Color).
 */
using System.Drawing;

internal class StyleHolder
{
	private Color color;

	[System.Runtime.CompilerServices.SpecialName]
	public Color GetColor()
	{
		return color;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetColor(Color value)
	{
		color = value;
	}
}
