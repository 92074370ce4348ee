/*
 * Compound line styles are valued zero to four; Single is the default.
 */
namespace MellaRio;

public enum CompoundLineType
{
	Single,
	ThickBetweenThin,
	ThinThick,
	ThickThin,
	ThinThin
}
