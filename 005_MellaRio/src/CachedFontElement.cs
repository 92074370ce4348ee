/*
 * Derives a cell format from another one, storing a font resolved from the source's font at
 * construction.
 */
using MellaRio.Core;

internal class CachedFontElement : CellFormat
{
	public CachedFontElement(CellFormat A_0) : base((ApplicationHost)A_0.AppImplementation, A_0.Parent)
	{
		A_0.h(this);
		che = AppImplementation.a(A_0.Font);
		this.c(-1);
		this.@as();
		this.d(A_0);
	}

	public override IFont Font
	{
		get
		{
			// The stored font is returned instead of the base class's font.
			return che;
		}
	}
}
