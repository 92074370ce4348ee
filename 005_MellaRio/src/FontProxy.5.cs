/*
 * Builds an ExtendedFormat from another one and keeps a font obtained from the source format's
 * font.
 */
using MellaRio.Core;

internal class FontProxy : ExtendedFormat
{
    /// <summary>
    /// Returns the font stored during construction.
    /// </summary>
    public override IFont GetFont()
	{
		return this.cxv;
	}

	public FontProxy(ExtendedFormat A_0) : base(A_0.AppImplementation, A_0.Parent)
	{
		A_0.h(this);
		this.cxv = this.AppImplementation.a(A_0.GetFont());
		this.c(-1);
		this.@as();
		this.d(A_0);
	}
}
