/*
 * Three line styles valued zero to two; Drop is the default.
 */
namespace MellaRio;

public enum DropLineStyleType
{
	Drop,
	HiLow,
	Series
}
