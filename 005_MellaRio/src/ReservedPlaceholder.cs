/// <summary>
/// Empty class with no fields or methods and no base type other than object.
/// </summary>
class ReservedPlaceholder
{
}
