/// <summary>
/// Passes all four constructor arguments unchanged to ActiveSlideBase, and sets the shared
/// read-only GradientStops string once, in the static constructor, before the type is first used.
/// </summary>
internal class GradientStopPart : ActiveSlideBase {
    internal static readonly string GradientStops;
    public GradientStopPart(string partName, string contentType, string relationshipType, System.Xml.XmlDocument document) : base(partName, contentType, relationshipType, document) {
    }
    static GradientStopPart() {
        int key = 9;
        GradientStops = Spire.Presentation.Collections.GradientStopDataCollection.b("", key);
    }
}
