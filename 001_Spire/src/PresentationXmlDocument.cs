/*
 * Extends XmlDocument so that element names listed in one static ElementRegistry are built as
 * their registered types, with DocumentRoot and ExtensionElement registered at type load. Any
 * other name gets the standard XmlDocument element.
 */
using System;
using System.Xml;

internal class PresentationXmlDocument : XmlDocument
{
  internal static ElementRegistry Registry;
  internal string ContextName;
  internal static readonly string RegistryNamespace;

  static PresentationXmlDocument()
  {
    int num = 17;
    PresentationXmlDocument.RegistryNamespace = Spire.Presentation.Collections.GradientStopDataCollection.b("", num);
    PresentationXmlDocument.Registry = new ElementRegistry(PresentationXmlDocument.RegistryNamespace);
    PresentationXmlDocument.Registry.Register(DocumentRoot.ElementName, typeof (DocumentRoot));
    PresentationXmlDocument.Registry.Register(ExtensionElement.ElementName, typeof (ExtensionElement));
  }

  internal PresentationXmlDocument()
  {
  }

  /// <summary>
  /// The registry is asked first, and only a null result falls back to the base implementation.
  /// </summary>
  public override XmlElement CreateElement(string A_0, string A_1, string A_2)
  {
    XmlElement xmlElement = PresentationXmlDocument.Registry.CreateElement(A_0, A_1, A_2, (XmlDocument) this);
    if (xmlElement != null)
      return xmlElement;
    return base.CreateElement(A_0, A_1, A_2);
  }

  public DocumentRoot RootElement()
  {
    // Returns the first matching element in document order, or null when there is none; the cast
    // relies on the registry having built that element.
    XmlNodeList elementsByTagName = this.GetElementsByTagName(DocumentRoot.ElementName);
    if (elementsByTagName.Count <= 0)
      return (DocumentRoot) null;
    return (DocumentRoot) elementsByTagName[0];
  }
}
