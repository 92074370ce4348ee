/*
 * Stored as a byte: InclusiveMedian is zero, ExclusiveMedian is one.
 */
namespace MellaRio;

public enum ExcelQuartileCalculation : byte
{
	InclusiveMedian,
	ExclusiveMedian
}
