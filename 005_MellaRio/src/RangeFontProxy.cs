/*
 * Wraps a cell format so that its font is a private clone, after registering with the source and
 * copying the source's settings.
 */
using MellaRio.Core;

#pragma warning disable

internal partial class RangeFontProxy : CellFormat4
{
	public RangeFontProxy(CellFormat4 source) : base((ApplicationHost)source.AppImplementation, source.Parent)
	{
		source.RegisterProxy(this);
		this.font = base.AppImplementation.CloneFont(source.FontCore);
		this.SetFormatIndex(-1);
		this.InitializeColors();
		base.CopyFrom(source);
	}

	public override IFont FontCore
	{
		get
		{
			return this.font;
		}
	}
}
