using static Spire.Presentation.Drawing.ColorFormat;

namespace Spire.Presentation.Drawing
{
    /// <summary>
    /// The base of a picture's image effects (blip effects: alpha, grayscale, brightness/contrast, ...), written
    /// from its subclasses: each reads itself from its element, writes itself back (<see cref="Save"/>) and
    /// changes the pixels of the picture (<see cref="Apply"/>). <see cref="GetStringData"/> gives the text
    /// that identifies the effect and its values (subclasses append their values to the base's). An effect belongs to
    /// the slide of the effect list that holds it (<c>dzb</c>, set when the list adds it).
    /// </summary>
    public abstract class ImageTransformBase : IActiveSlide
    {
        internal IActiveSlide dzb;

        ActiveSlide IActiveSlide.Slide
        {
            get { return dzb == null ? null : dzb.Slide; }
        }

        internal abstract void Save(ElementNode node);

        internal abstract BitmapPixels Apply(BitmapPixels pixels, ActiveSlide slide, ColorTransform transform);

        internal virtual string GetStringData(ActiveSlide slide, ColorTransform transform)
        {
            return GetType().Name;
        }

        internal virtual ImageTransformBase Clone()
        {
            return (ImageTransformBase)MemberwiseClone();
        }
    }
}
