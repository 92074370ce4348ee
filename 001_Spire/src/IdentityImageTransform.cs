/*
 * An image transform that changes nothing: Apply hands back the same pixels, Save writes nothing,
 * the element constructor ignores its argument, and the factory returns the shared
 * DefaultNodeHolder.Instance.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;
using static Spire.Presentation.Drawing.ColorFormat;

internal class IdentityImageTransform : Spire.Presentation.Drawing.ImageTransformBase, IEffectNodeFactory
{
    public IdentityImageTransform()
    {
    }

    internal IdentityImageTransform(ElementNode element)
    {
    }

    internal override void Save(ElementNode element)
    {
    }

    internal override BitmapPixels Apply(BitmapPixels pixels, ActiveSlide slide, ColorTransform colorTransform)
    {
        // Returns the input object itself, not a copy.
        return pixels;
    }

    EffectNode IEffectNodeFactory.__n5feceb66ffc86f38d952786c(ActiveSlide slide, ColorTransform colorTransform)
    {
        return DefaultNodeHolder.Instance;
    }
}
