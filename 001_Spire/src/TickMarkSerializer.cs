/// <summary>
/// Reads and writes one tick-mark setting on a child element named by TagName, converting between
/// TickMarkType and the integer exchanged with the four-entry OptionNames list. ReadTickMark moves
/// to the child found by bbg, and WriteTickMark moves to the child returned by
/// __n7902699be42c8a8e46fbbb45. The static constructor fills TagName and OptionNames once, before
/// either method runs.
/// </summary>
internal class TickMarkSerializer {
    internal static string TagName;
    internal static readonly NamedIndexList OptionNames;
    internal void ReadTickMark(ElementNode element) {
        element = element.bbg(TagName, element.NamespaceURI);
        TickMark = (Spire.Presentation.Charts.TickMarkType)element.bbg(OptionNames, Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), "", 1);
    }
    internal void WriteTickMark(ElementNode element) {
        element = element.__n7902699be42c8a8e46fbbb45(TagName, element.NamespaceURI);
        element.bbg(OptionNames, Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), "", (int)TickMark, 1);
    }
    /// <summary>
    /// Stays TickMarkCross until ReadTickMark replaces it or a caller sets it, and WriteTickMark
    /// writes whatever value it holds.
    /// </summary>
    internal Spire.Presentation.Charts.TickMarkType TickMark = Spire.Presentation.Charts.TickMarkType.TickMarkCross;
    static TickMarkSerializer() {
        int stringKey = 18;
        TagName = Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey);
        string[] names = new string[4];
        names[0] = Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey);
        names[1] = Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey);
        names[2] = Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey);
        names[3] = Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey);
        OptionNames = new NamedIndexList(names);
    }
}
