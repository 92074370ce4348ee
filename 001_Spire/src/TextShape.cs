/// <summary>
/// Passes its constructor arguments unchanged to DiagramContext, and GetSpecificSlide returns gmp's
/// result as a ChildNodeCollection, or null when it is another type.
/// </summary>
internal class TextShape : DiagramContext {
    internal TextShape(Spire.Presentation.ActiveSlide slide, ChartSettings2 settings, LoadContext context) : base(slide, settings, context) {
    }
    public ChildNodeCollection GetSpecificSlide() {
        return this.gmp() as ChildNodeCollection;
    }
}
