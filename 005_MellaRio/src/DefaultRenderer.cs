/// <summary>
/// Holds no state; its only member is an empty parameterless constructor.
/// </summary>
internal class DefaultRenderer
{
	public DefaultRenderer()
	{
	}
}
