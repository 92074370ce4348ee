/// <summary>
/// Effect node that pairs a fill overlay effect with a FillFormatBinding built from the effect's
/// FillFormat, the slide and a color transform; its blend mode stays Lighten, since nothing in this
/// class assigns it.
/// </summary>
internal class FillOverlayNode : Spire.Presentation.Drawing.EffectNode
{
  private FillFormatBinding fillBinding;
  private Spire.Presentation.Drawing.BlendMode blendMode = Spire.Presentation.Drawing.BlendMode.Lighten;

  internal FillOverlayNode(Spire.Presentation.Drawing.FillOverlayEffect effect, Spire.Presentation.ActiveSlide slide, Spire.Presentation.Drawing.ColorFormat.ColorTransform transform)
  {
    this.fillBinding = new FillFormatBinding(effect.FillFormat, slide, transform);
  }

  public Spire.Presentation.Drawing.BlendMode BlendMode() => this.blendMode;

  public FillFormatBinding FillBinding() => this.fillBinding;
}
