internal partial class ModeSerializer {
    internal static string ContainerName;
    internal static readonly NamedIndexList AttributeNames;
    /// <summary>
    /// Both methods first move to the child named ContainerName, found by bbg when reading and
    /// returned by __n7902699be42c8a8e46fbbb45 when writing. They then exchange Mode as a plain int
    /// through the calls that take AttributeNames.
    /// </summary>
    internal void ReadMode(ElementNode element) {
        element = element.bbg(ContainerName, element.NamespaceURI);
        Mode = (ModeKind2)element.bbg(AttributeNames, Spire.Presentation.Collections.AnimationEffectCollection.b("", 15), "", 1);
    }
    internal void WriteMode(ElementNode element) {
        element = element.__n7902699be42c8a8e46fbbb45(ContainerName, element.NamespaceURI);
        element.bbi(AttributeNames, Spire.Presentation.Collections.AnimationEffectCollection.b("", 4), "", (int)Mode);
    }
    /// <summary>
    /// Starts as (ModeKind2)1, the same number ReadMode passes as its last argument.
    /// </summary>
    internal ModeKind2 Mode = (ModeKind2)1;
    static ModeSerializer() {
        int stringKey = 12;
        ContainerName = Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey);
        // AttributeNames gets exactly two entries, filled once here before any instance method
        // runs.
        string[] names = new string[2];
        names[0] = Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey);
        names[1] = Spire.Presentation.Collections.AnimationEffectCollection.b("", stringKey);
        AttributeNames = new NamedIndexList(names);
    }
}
