using Spire.Presentation;
using Spire.Presentation.Drawing;

/// <summary>
/// Implementers build an effect node for a slide and color transform.
/// </summary>
internal interface IEffectNodeFactory
{
	EffectNode CreateEffectNode(ActiveSlide slide, Spire.Presentation.Drawing.ColorFormat.ColorTransform transform);
}
