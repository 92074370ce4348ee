/*
 * Values run from 1 to 4, then Distributed jumps to 7; zero has no name.
 */
namespace MellaRio;

public enum CommentVAlignType
{
	Top = 1,
	Center,
	Bottom,
	Justify,
	Distributed = 7
}
