/// <summary>
/// Holds one attribute kind and its untyped value; readers cast Value according to Kind.
/// </summary>
internal class Entry
{
	internal AttributeKind Kind;

	internal object Value;
}
