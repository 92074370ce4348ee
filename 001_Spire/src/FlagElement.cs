internal partial class FlagElement {

    #region Fields

    /// <summary>
    /// Starts as true, the same value ReadElement passes when it fetches the attribute.
    /// </summary>
    internal bool AppendFlag = true;
    internal static string ElementName = Spire.Presentation.Collections.TextLineFormatCollection.DecodeText("raw0:", 0);

    #endregion

    #region Methods

    internal void ReadElement(XmlElementNode element)
    {
        // Reassigning the parameter means the attribute is read from the child named ElementName,
        // not from the element passed in.
        element = element.GetChildElement(ElementName, element.NamespaceURI);
        AppendFlag = element.GetBooleanAttribute(Spire.Presentation.Collections.TextLineFormatCollection.DecodeText("ěĽňū\x0336‶ᘺٔ", 10), "", true);
    }

    internal void WriteElement(XmlElementNode element)
    {
        // The attribute is set on the newly appended child rather than on the parent element.
        element = element.AppendChildElement(ElementName, element.NamespaceURI);
        element.SetBooleanAttribute(Spire.Presentation.Collections.TextLineFormatCollection.DecodeText("ěĽňū\x0336‶ᘺٔ", 2), "", this.AppendFlag);
    }
    #endregion
}
