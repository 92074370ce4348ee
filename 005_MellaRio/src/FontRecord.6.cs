/*
 * Builds a channel from an existing one, keeping a font derived from the source channel's font for
 * Font().
 */
using MellaRio.Core;

internal class FontRecord : ChannelBase
{
	public FontRecord(ChannelBase A_0) : base(A_0.AppImplementation, A_0.Parent)
	{
		A_0.ᜇ(this);
		dha = (IFont)base.AppImplementation.ᜀ(A_0.Font());
		this.ᜂ(-1);
		ᜬ();
		this.ᜃ(A_0);
	}

	public override IFont Font()
	{
		return dha;
	}
}
