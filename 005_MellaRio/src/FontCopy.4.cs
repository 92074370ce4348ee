/// <summary>
/// Binding that registers itself with a source binding, takes over its settings, and keeps its own
/// copy of the source's font.
/// </summary>
internal class FontCopy : BindingBase
{
	public FontCopy(BindingBase A_0)
		: base(A_0.AppImplementation, A_0.Parent)
	{
		A_0.RegisterCopy(this);
		font = AppImplementation.CreateFontCopy(A_0.GetFont());
		SetIndex(-1);
		Initialize();
		CopyFrom(A_0);
	}

	public override MellaRio.Core.IFont GetFont()
	{
		// Returns the copy made in the constructor, not the source binding's font.
		return font;
	}
}
