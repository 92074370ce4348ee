/// <summary>
/// Reads and writes a small XML subtree under the child named by rootName, keeping its parts in
/// four fields between calls. ReadXml fills the fields, creating StopList and ExtraData only when
/// their markers are found. WriteXml emits whichever fields are non-null, in a fixed order.
/// </summary>
internal class GradientStopXmlSerializer {
    internal MarkupElement stopsElement;

    internal StopList effectListElement;

    internal FillEffectData gradientElement;

    internal ExtraData extraElement;

    internal static string rootName;

    static GradientStopXmlSerializer() {
        rootName = Spire.Presentation.Collections.GradientStopDataCollection.b("", 1);
    }

    internal void ReadXml(MarkupElement element) {
        // The parameter is reassigned, so every later lookup in this method runs against the
        // result of this call rather than the caller's element.
        element = element.ᜀ(rootName, element.NamespaceURI);
        stopsElement = element.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 13), element.NamespaceURI);
        // When the marker is absent, the field keeps whatever an earlier ReadXml stored in it; it
        // is not reset to null.
        if (element.ᜀ(StopList.tdu, element.NamespaceURI) != null) {
            effectListElement = new StopList();
            effectListElement.ᜁ(element);
        }
        if (element.ᜀ(ExtraData.mlt, element.NamespaceURI) != null) {
            extraElement = new ExtraData();
            extraElement.ᜁ(element);
        }
        // This uses the same call and key as stopsElement. The explicit cast throws
        // InvalidCastException if the result is not a FillEffectData.
        gradientElement = (FillEffectData)element.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 13), element.NamespaceURI);
    }

    internal void WriteXml(MarkupElement element) {
        element = element.ᜇ(rootName, element.NamespaceURI);
        if (extraElement != null)
            extraElement.ᜀ(element);
        if (effectListElement != null)
            effectListElement.ᜀ(element);
        if (gradientElement != null)
            element.AppendChild(gradientElement);
        if (stopsElement != null)
            element.AppendChild(stopsElement);
    }
}
