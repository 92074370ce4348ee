/*
 * Holds a ColorsModel for a diagram colours definition, loading it from a ColorsPart and saving it
 * into an XML element.
 */
using Spire.Presentation.Collections;
using System.IO;
using System.Xml;

internal class ColorsDefinitionPart
{
    /// <summary>
    /// Minimal colorsDef root that carries the diagram, drawing and relationships namespaces and a
    /// uniqueId attribute, with no child content.
    /// </summary>
    internal const string ColorsDefinitionXml = "<dgm:colorsDef xmlns:dgm=\"http://schemas.openxmlformats.org/drawingml/2006/diagram\" xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" uniqueId=\"urn:microsoft.com/office/officeart/2005/8/colors/accent1_2\" />";

    internal ColorsModel model = new ColorsModel();

    internal void Save(XmlElementNode element)
    {
        this.model.Save(element);
    }

    /// <summary>
    /// Order matters: the part is filled from the decoded text first, and only then is its root
    /// node read and handed to the model.
    /// </summary>
    internal void Load(ColorsPart part)
    {
        StringReader input = new StringReader(TextLineFormatCollection.DecodeString("", 2));
        part.Load(new XmlTextReader(input));
        XmlNode xmlNode = part.GetRootNode();
        this.model.Load(xmlNode);
    }
}
