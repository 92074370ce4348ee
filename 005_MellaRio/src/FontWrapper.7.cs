/*
 * Builds an object from another one, sharing its application and parent, and exposes a font
 * derived from it.
 */
using MellaRio.Core;

internal class FontWrapper : ObjectBase
{
	public override IFont GetFont()
	{
		return chf;
	}

	public FontWrapper(ObjectBase source)
		: base((ApplicationImplementation)source.AppImplementation, source.Parent)
	{
		source.h(this);
		// GetFont returns this value.
		chf = AppImplementation.a(source.a());
		c(-1);
		@as();
		d(source);
	}
}
