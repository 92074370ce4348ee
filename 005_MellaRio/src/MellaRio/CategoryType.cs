/*
 * Category axis kinds: Category is zero, Time is one and Automatic is two.
 */
namespace MellaRio;

public enum CategoryType
{
	Category,
	Time,
	Automatic
}
