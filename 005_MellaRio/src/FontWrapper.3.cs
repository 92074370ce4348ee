/*
 * Wraps a content node with its own font built from the source's font, registers as its wrapper,
 * then copies its content.
 */
using MellaRio;
using MellaRio.Core;

internal class FontWrapper : ContentNode
{
	private IFont font;

	public FontWrapper(ContentNode source) : base(source.AppImplementation, source.Parent)
	{
		source.SetWrapper(this);
		font = AppImplementation.CreateFont(source.GetFont());
		this.SetIndex(-1);
		this.Initialize();
		this.CopyFrom(source);
	}
    public override IFont GetFont()
    {
        return font;
    }
}
