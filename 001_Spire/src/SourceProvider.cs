/// <summary>
/// Returns the shape held in its readonly field through the override.
/// </summary>
internal sealed class SourceProvider : NamedElement3
{
	private readonly Shape2 shape;

	public override Shape2 GetShape()
	{
		return shape;
	}
}
