/// <summary>
/// Shape that attaches its own SessionListener and forwards dispatched messages to the base ᜀ.
/// </summary>
internal class SessionShape : sprấ
{
	internal SessionShape(sprᩱ owner)
		: base(owner, ShapeKind.ᜆ, owner)
	{
		ena = new SessionListener(this);
	}

	internal void Dispatch(SessionShape source, MessageArgs args)
	{
		base.ᜀ(source, args);
	}
}
