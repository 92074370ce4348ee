/// <summary>
/// Copies another FormatRecord under the same application and parent, keeping its font converted
/// through the application.
/// </summary>
internal class FontShape : FormatRecord
{
	public override MellaRio.Core.IFont GetFont() => chr;

	public FontShape(FormatRecord source)
		: base((ApplicationImpl)source.AppImplementation, source.Parent)
	{
		source.h(this);
		// GetFont returns this converted font rather than the source's font.
		chr = AppImplementation.a(source.GetFont());
		c(-1);
		@as();
		d(source);
	}
}
