/// <summary>
/// Pairs a SmartArt layout type with an id and a title. LayoutType simply returns LayoutKind.
/// </summary>
internal class SmartArtLayoutEntry {
    internal string Description;
    internal string Id;
    internal string Title;
    internal Spire.Presentation.Diagrams.SmartArtLayoutType LayoutKind;
    internal SmartArtLayoutEntry(Spire.Presentation.Diagrams.SmartArtLayoutType layoutKind, string id, string title) {
        LayoutKind = layoutKind;
        Title = title;
        Id = id;
    }
    /// <summary>
    /// Leaves LayoutKind at its default enum value and Title and Description null.
    /// </summary>
    internal SmartArtLayoutEntry(string id) {
        Id = id;
    }
    public Spire.Presentation.Diagrams.SmartArtLayoutType LayoutType {
        get {
            return LayoutKind;
        }
    }
}
