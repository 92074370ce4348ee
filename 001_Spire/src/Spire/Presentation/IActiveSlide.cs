namespace Spire.Presentation
{
    /// <summary>
    /// An object that belongs to a slide (a shape, a text frame, a fill, a picture effect, ...) hands out that slide.
    /// Written from its implementers. They also implement its base, IActivePresentation (the presentation the object
    /// belongs to); that base is not declared yet, because the document class Presentation is not in the fragment.
    /// </summary>
    public interface IActiveSlide
    {
        ActiveSlide Slide { get; }
    }
}
