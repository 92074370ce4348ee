/// <summary>
/// Passes a host and a state object unchanged to the base constructor, adding nothing else.
/// </summary>
internal class ContextBoundState : ContextBoundBase
{
	internal ContextBoundState(ApplicationHost host, object state)
		: base(host, state)
	{
	}
}
