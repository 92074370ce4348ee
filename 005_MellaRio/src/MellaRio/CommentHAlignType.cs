/*
 * Justified and Justify share the value 4, so they compare equal; zero has no name.
 */
namespace MellaRio;

public enum CommentHAlignType
{
	Left = 1,
	Center,
	Right,
	Justified,
	Justify = 4,
	Distributed = 7
}
