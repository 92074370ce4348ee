/*
 * Registers itself as a copy of another font owner, builds its own font from the source's font,
 * then copies the source's state.
 */
using MellaRio.Core;

internal partial class FontCopy : FontOwner
{
	public FontCopy(FontOwner A_0) : base((AppHost)A_0.AppImplementation, A_0.Parent)
	{
		A_0.AttachCopy(this);
		this.font = AppImplementation.CreateFont(A_0.Font);
		this.SetFontIndex(-1);
		this.Initialize();
		this.CopyFrom(A_0);
	}

	public override IFont Font
	{
		get
		{
			return this.font;
		}
	}
}
