/*
 * Keeps a label, a number and two alignments for text shown inside a TextAutoFit node. Draw and
 * Measure pass these to TextMeasurer3, together with the host's renderer and the node's font. The
 * constructor creates the node and turns off frames on both its painter and its base layout.
 */
using System.Drawing;
using System.Drawing.Text;

internal class EffectTimer : ITextSettings
{
	private TextAutoFit autoFit;
	private int number;
	private string label;
	private TextAlignment primaryStyle;
	private TextAlignment secondaryStyle;
	internal bool IsDirty;

	internal EffectTimer(PrintLayout layout, object owner, RenderStage stage, EffectKind3 kind)
	{
		// IsDirty starts true, and only the Number setter clears it.
		this.IsDirty = true;
		this.autoFit = new TextAutoFit(layout, owner, stage, kind);
		this.number = 0;
		this.label = "";
		this.autoFit.Painter.SetFrameKind(FrameKind.None);
		this.primaryStyle = TextAlignment.Center;
		this.secondaryStyle = TextAlignment.Center;
		this.autoFit.LayoutAsBase().SetFrameKind(FrameKind.None);
	}

	internal TextAutoFit AutoFit
	{
		get { return this.autoFit; }
	}

	public ContentNode Content
	{
		get { return this.autoFit; }
	}

	public int Number
	{
		get { return this.number; }
		set
		{
			this.number = value;
			this.IsDirty = false;
		}
	}

	public string Label
	{
		get { return this.label; }
		set { this.label = value; }
	}

	public TextAlignment PrimaryStyle
	{
		get { return this.primaryStyle; }
		set { this.primaryStyle = value; }
	}

	public TextAlignment SecondaryStyle
	{
		get { return this.secondaryStyle; }
		set { this.secondaryStyle = value; }
	}

	internal bool HasLabel
	{
		get { return this.label.Length > 0; }
	}

	internal void Draw()
	{
		// An empty label draws nothing, and Apply is never reached.
		if (!this.HasLabel)
		{
			return;
		}
		// For an AnimationEffect6 shape, drawing is also skipped while the host's zoom control is
		// empty.
		if (this.autoFit.ShapeData is AnimationEffect6 && this.autoFit.Host.GetZoomControl().IsEmpty)
		{
			return;
		}
		this.autoFit.Apply();
		// The current hint is saved so it can be put back after drawing. Antialiasing is forced
		// only when both the page painter and this node's painter are enabled.
		TextRenderingHint previousHint = this.autoFit.Host.GetRenderer().MoveEase;
		if (this.autoFit.Host.GetPageWidthHeight().Painter.IsEnabled() && this.autoFit.Painter.IsEnabled())
		{
			this.autoFit.Host.GetRenderer().MoveEase = TextRenderingHint.AntiAlias;
		}
		TextMeasurer3.DrawText(this.autoFit.Host.GetRenderer(), this.autoFit.Bounds2, this.Label, this.Number, this.autoFit.GetFont(), this.autoFit.GetForeColor(), this.PrimaryStyle, this.SecondaryStyle);
		if (this.autoFit.Host.GetPageWidthHeight().Painter.IsEnabled() && this.autoFit.Painter.IsEnabled())
		{
			this.autoFit.Host.GetRenderer().MoveEase = previousHint;
		}
	}

	internal Size Measure(SizeF A_0)
	{
		// Takes the same label, number, font and alignments as Draw, and passes A_0 on unchanged.
		Size result = TextMeasurer3.MeasureText(this.autoFit.Host.GetRenderer(), this.Label, this.Number, this.autoFit.GetFont(), A_0, this.PrimaryStyle, this.SecondaryStyle);
		return result;
	}
}
