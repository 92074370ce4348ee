/// <summary>
/// Wraps an XF record: attaches to the source, wraps its font, sets index -1, initializes, then
/// copies the source.
/// </summary>
internal class FontWrapper : XfRecord
{
	private MellaRio.Core.IFont font;

	public FontWrapper(XfRecord source)
		: base(source.AppImplementation, source.Parent)
	{
		source.AttachWrapper(this);
		font = AppImplementation.WrapFont(source.GetFont());
		this.SetIndex(-1);
		Initialize();
		this.CopyFrom(source);
	}

	public override MellaRio.Core.IFont GetFont()
	{
		return font;
	}
}
