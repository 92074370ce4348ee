/*
 * Border positions use explicit values 5 to 12, so DiagonalUp is 6 and vertical is 12.
 */
namespace MellaRio;

public enum BordersLineType
{
	DiagonalDown = 5,
	DiagonalUp,
	EdgeBottom = 9,
	EdgeLeft = 7,
	EdgeRight = 10,
	EdgeTop = 8,
	horizontal = 11,
	vertical
}
