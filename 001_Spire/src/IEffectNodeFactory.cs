/*
 * Declares one method that builds an EffectNode from a slide and a color transform.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal interface IEffectNodeFactory
{
	EffectNode __n5feceb66ffc86f38d952786c(ActiveSlide slide, Spire.Presentation.Drawing.ColorFormat.ColorTransform transform);
}
