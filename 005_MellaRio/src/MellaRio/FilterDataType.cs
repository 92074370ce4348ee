/*
 * Filter value kinds are valued zero to six; NotUsed is the default.
 */
namespace MellaRio;

public enum FilterDataType
{
	NotUsed,
	FloatingPoint,
	String,
	Boolean,
	ErrorCode,
	MatchAllBlanks,
	MatchAllNonBlanks
}
