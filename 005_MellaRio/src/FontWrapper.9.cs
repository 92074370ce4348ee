/*
 * Builds a font from a parent channel's value once, in the constructor, and keeps it in a field
 * that GetFont returns.
 */
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Styles;
using MellaRio.Core.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class FontWrapper : ChannelBase
{
	public FontWrapper(ChannelBase parentStyle)
		: base(parentStyle.AppImplementation, parentStyle.Parent)
	{
		parentStyle.h(this);
		// The parent's value passes through AppImplementation to yield the IFont that GetFont
		// hands back.
		this.cjx = this.AppImplementation.a(parentStyle.a());
		this.c(-1);
		this.@as();
		this.d(parentStyle);
	}

	[System.Runtime.CompilerServices.SpecialName] public override MellaRio.Core.IFont GetFont()
	{
		return this.cjx;
	}
}
