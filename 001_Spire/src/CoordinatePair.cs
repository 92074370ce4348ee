/*
 * Effect node holding two floats, set only by the constructor and read through X() and Y().
 */
using Spire.Presentation.Drawing;

internal class CoordinatePair : EffectNode
{
	private float x;
	private float y;

	public CoordinatePair(float x, float y)
	{
		this.x = x;
		this.y = y;
	}

	public float Y()
	{
		return this.y;
	}

	public float X()
	{
		return this.x;
	}
}
