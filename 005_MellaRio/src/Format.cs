/// <summary>
/// Eight values numbered 0 to 7; reordering them changes their numbers.
/// </summary>
internal enum Format
{
	Kind0,
	Kind1,
	Kind2,
	Kind3,
	Kind4,
	Kind5,
	Kind6,
	Kind7
}
