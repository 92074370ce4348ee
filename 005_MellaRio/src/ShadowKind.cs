/// <summary>
/// Shadow kinds: none, outer, inner or perspective.
/// </summary>
internal enum ShadowKind
{
	None,
	Outer,
	Inner,
	Perspective
}
