/*
 * An XML element that links to a ChildListElement by its label. ReferenceId reads the link from an
 * attribute, ProcessDescendants resolves it after base processing, and setting Reference updates
 * both the cached target and the attribute.
 */
using System.Xml;
using Spire.Presentation.Collections;
using Spire.License;

internal class RelationshipElement2 : PresentationXmlElement2
{
    internal ChildListElement CurrentReference = null;
    internal static readonly string ReferenceAttributeName = "";
    public RelationshipElement2(string prefix, string localName, string namespaceURI, XmlDocument document) : base(prefix, localName, namespaceURI, document)
    {
    }

    internal override void ProcessDescendants()
    {
        base.ProcessDescendants();
        // Skips the search when no id is set; otherwise scans the matching elements in document
        // order and keeps the first whose label equals the id, leaving CurrentReference unchanged
        // if none match.
        if (ReferenceId != "")
        {
            foreach (object obj in OwnerDocument.GetElementsByTagName("", this.NamespaceURI))
            {
                ChildListElement candidate = (ChildListElement)obj;
                if (candidate.GetLabel() == ReferenceId)
                {
                    CurrentReference = candidate;
                    return;
                }
            }
        }
    }

    public string ReferenceId
    {
        get
        {
            return GetStringAttribute("", this.NamespaceURI, "");
        }
    }

    public ChildListElement Reference
    {
        get
        {
            return CurrentReference;
        }
        set
        {
            CurrentReference = value;
            // Stores the target's label so a later ProcessDescendants can resolve the same element
            // again.
            this.SetAttribute("", this.NamespaceURI, value.GetLabel());
        }
    }
}
