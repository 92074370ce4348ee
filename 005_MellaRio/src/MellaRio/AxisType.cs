/*
 * Names three chart axis kinds valued zero to two; Category is the default.
 */
namespace MellaRio;

public enum AxisType
{
	Category,
	Value,
	Serie
}
