/*
 * None is 2 rather than zero, so the default value is All.
 */
namespace MellaRio;

public enum ConditionalTopNType
{
	All,
	Column,
	None,
	Row
}
