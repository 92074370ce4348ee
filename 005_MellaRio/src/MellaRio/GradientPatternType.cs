/*
 * Fill patterns cover every value from 1 to 48, plus PatMixed at -2; zero has no member. The
 * percentage patterns take 1 through 12 in declaration order. The rest are written alphabetically
 * with explicit values, so their position in the list says nothing about their number:
 * PatDarkHorizontal is 13, while PatDarkDownwardDiagonal, declared before it, is 15.
 */
namespace MellaRio;

public enum GradientPatternType
{
	Pat5Percent = 1,
	Pat10Percent,
	Pat20Percent,
	Pat25Percent,
	Pat30Percent,
	Pat40Percent,
	Pat50Percent,
	Pat60Percent,
	Pat70Percent,
	Pat75Percent,
	Pat80Percent,
	Pat90Percent,
	PatDarkDownwardDiagonal = 15,
	PatDarkHorizontal = 13,
	PatDarkUpwardDiagonal = 16,
	PatDarkVertical = 14,
	PatDashedDownwardDiagonal = 28,
	PatDashedHorizontal = 32,
	PatDashedUpwardDiagonal = 27,
	PatDashedVertical = 31,
	PatDiagonalBrick = 40,
	PatDivot = 46,
	PatDottedDiamond = 24,
	PatDottedGrid = 45,
	PatHorizontalBrick = 35,
	PatLargeCheckerBoard = 36,
	PatLargeConfetti = 33,
	PatLargeGrid = 34,
	PatLightDownwardDiagonal = 21,
	PatLightHorizontal = 19,
	PatLightUpwardDiagonal = 22,
	PatLightVertical = 20,
	PatMixed = -2,
	PatNarrowHorizontal = 30,
	PatNarrowVertical = 29,
	PatOutlinedDiamond = 41,
	PatPlaid = 42,
	PatShingle = 47,
	PatSmallCheckerBoard = 17,
	PatSmallConfetti = 37,
	PatSmallGrid = 23,
	PatSolidDiamond = 39,
	PatSphere = 43,
	PatTrellis = 18,
	PatWave = 48,
	PatWeave = 44,
	PatWideDownwardDiagonal = 25,
	PatWideUpwardDiagonal = 26,
	PatZigZag = 38
}
