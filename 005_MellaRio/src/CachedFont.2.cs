/*
 * Builds an element that shares another element's host and parent, and returns a font obtained
 * through the host from that element's font.
 */
using MellaRio.Core;

internal class CachedFont : DocumentElement
{
	public override IFont GetFont()
	{
		return ccv;
	}

	public CachedFont(DocumentElement A_0)
		: base((ApplicationHost)A_0.AppImplementation, A_0.Parent)
	{
		A_0.h(this);
		ccv = AppImplementation.a(A_0.GetFont());
		this.c(-1);
		@as();
		this.d(A_0);
	}
}
