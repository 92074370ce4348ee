/// <summary>
/// Mutable pair of double coordinates, and the empty constructor leaves X and Y at zero.
/// </summary>
internal class Vector2D
{
	public double X;

	public double Y;

	public Vector2D()
	{
	}
}
