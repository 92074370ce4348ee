/// <summary>
/// Reads and writes a BlipFillData node nested one level inside a wrapper element named by
/// ElementName.
/// </summary>
internal class BlipFillContainer {

    #region Fields

    internal BlipFillData ChildNode;
    internal static string ElementName = Spire.Presentation.Collections.TextLineFormatCollection.DecodeText("\u202eצۢޞࣚजڞ஢Ⴎ᎖", 4);

    #endregion

    #region Methods

    internal void Read(XmlElementNode element)
    {
        // Reassigning the parameter makes the BlipFillData lookup search inside the wrapper rather
        // than in the element passed in.
        element = element.GetChildElement(ElementName, element.NamespaceURI);
        this.ChildNode = (BlipFillData)element.GetChildElement(Spire.Presentation.Collections.TextLineFormatCollection.DecodeText("ěĽňū؄∔♞ǦႺ", 2), element.NamespaceURI);
    }

    internal void Write(XmlElementNode element)
    {
        element = element.AppendChildElement(ElementName, element.NamespaceURI);
        // The wrapper is appended even when ChildNode is null, which leaves it empty.
        if(this.ChildNode != null)
        {
            element.AppendChild(this.ChildNode);
        }
    }
    #endregion
}
