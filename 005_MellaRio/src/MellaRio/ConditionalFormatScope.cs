/*
 * Three scopes valued zero to two; DataFields is the default.
 */
namespace MellaRio;

public enum ConditionalFormatScope
{
	DataFields,
	Intersections,
	Selections
}
