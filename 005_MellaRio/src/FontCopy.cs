/*
 * Builds a format copy that registers with its source, holds its own cloned font, and copies the
 * source's other settings.
 */
using MellaRio.Core;

internal partial class FontCopy : CellFormat3
{
	public FontCopy(CellFormat3 _richText) : base((IWorkbookApplication)_richText.AppImplementation, _richText.Parent)
	{
		_richText.RegisterCopy(this);
		this.font = base.AppImplementation.CloneFont(_richText.GetFont());
		this.SetIndex(-1);
		this.Initialize();
		this.CopyFrom(_richText);
	}

	public override IFont GetFont()
	{
		return this.font;
	}
}
