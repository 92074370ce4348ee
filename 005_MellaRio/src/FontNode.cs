/// <summary>
/// Cell format built from another format; it copies the source's settings and returns its own font
/// object, created from the source's font.
/// </summary>
internal class FontNode : CellFormat
{
	public FontNode(CellFormat source)
		: base((Application)source.AppImplementation, source.Parent)
	{
		source.AttachNode(this);
		font = AppImplementation.CreateFont(source.GetFont());
		this.SetFontIndex(-1);
		this.Initialize();
		this.CopyFrom(source);
	}

	public override MellaRio.Core.IFont GetFont()
	{
		return font;
	}
}
