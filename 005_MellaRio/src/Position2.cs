/// <summary>
/// Pairs an owning Entity with a mutable X, Y, Z point.
/// </summary>
internal class Position2
{
	internal Entity Owner;

	internal float X;

	internal float Y;

	internal float Z;

	internal Position2(Entity owner, float x, float y, float z)
	{
		Owner = owner;
		X = x;
		Y = y;
		Z = z;
	}

	internal Position2(Entity owner)
	{
		Owner = owner;
		// Z is not assigned here, so it keeps its field default of zero.
		X = 0f;
		Y = 0f;
	}
}
