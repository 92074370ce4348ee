/// <summary>
/// Sealed sprὪ subtype that declares nothing beyond an empty constructor.
/// </summary>
internal sealed class EmptyNode : sprὪ
{
	public EmptyNode()
	{
	}
}
