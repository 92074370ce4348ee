/*
 * Six horizontal alignments valued zero to five; Left is the default.
 */
namespace MellaRio;

public enum ExcelHorizontalAlignment
{
	Left,
	Center,
	Right,
	LeftMiddle,
	CenterMiddle,
	RightMiddle
}
