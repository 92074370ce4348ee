/// <summary>
/// Effect node that holds the single color passed to its constructor and returns it through
/// NodeColor.
/// </summary>
internal class ColorEffectNode : Spire.Presentation.Drawing.EffectNode
{
	private System.Drawing.Color nodeColor;

	public ColorEffectNode(System.Drawing.Color color)
	{
		nodeColor = color;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.Color NodeColor()
	{
		return nodeColor;
	}
}
