/// <summary>
/// A ComponentContainer whose base is always constructed with 61445.
/// </summary>
internal class DefaultPreset : ComponentContainer {
	internal DefaultPreset()
		: base(61445)
	{
	}
}
