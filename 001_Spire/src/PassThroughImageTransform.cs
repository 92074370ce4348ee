/*
 * Image transform that changes nothing: Apply returns its input image, Save writes nothing, and
 * the XML constructor ignores its element. As an effect source it yields EffectNodes2.None.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;

internal class PassThroughImageTransform : ImageTransformBase, IEffectSource
{
	public PassThroughImageTransform()
	{
	}

	internal PassThroughImageTransform(XmlElementNode element)
	{
	}

	internal override void Save(XmlElementNode element)
	{
	}

	internal override ImageData Apply(ImageData image, ActiveSlide slide, ColorFormat.ColorContext context)
	{
		return image;
	}

	EffectNode IEffectSource.GetEffect(ActiveSlide slide, ColorFormat.ColorContext context)
	{
		return EffectNodes2.None;
	}
}
