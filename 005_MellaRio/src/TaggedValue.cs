/// <summary>
/// Bundles a ushort code with locked and visible flags and an untyped data payload.
/// </summary>
internal class TaggedValue
{
	internal bool IsLocked;

	internal object Data;

	internal ushort Code;

	internal bool IsVisible;

	internal TaggedValue(ushort code, bool isLocked, bool isVisible, object data)
	{
		IsLocked = isLocked;
		Data = data;
		Code = code;
		IsVisible = isVisible;
	}
}
