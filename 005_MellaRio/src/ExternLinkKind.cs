/// <summary>
/// Link classification. Unknown is the zero default, then internal or external.
/// </summary>
internal enum ExternLinkKind
{
	Unknown,
	Internal,
	External
}
