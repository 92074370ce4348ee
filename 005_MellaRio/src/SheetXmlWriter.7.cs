/*
 * Rewrites the cell and record XML of one part from the data in this.Context, then serializes
 * this.Document into a named output entry. ParseRecords walks a node's direct child elements and,
 * for each qualifying record element, resolves a cell entry from two parsed integers and hands it
 * to WriteEntryElement. ReadCell instead matches a single cell node against Context.Data records
 * through FindStyleEntry. Both use BuildSheetSizeSpec and BuildCellLayout for the values they
 * write, and they collect processed items in the records and styles lists. The small Add helpers
 * always create nodes from this.Document, so everything written belongs to that one document.
 */
using System;
using System.IO;
using System.Xml;

internal partial class SheetXmlWriter
{
  /// <summary>
  /// Returns true if any qualifying record element could not be resolved, either because its text
  /// was missing or empty or because no cell entry matched; the scan still goes on to later
  /// siblings. The container is the most recent matching sibling seen so far, so a record only gets
  /// a container that comes before it, or null.
  /// </summary>
  private bool ParseRecords(XmlNode node)
  {
    XmlNodeList childNodes = node.ChildNodes;
    XmlNode container = null;
    bool unresolved = false;
    for (int index1 = 0; index1 < childNodes.Count; ++index1)
    {
      if (childNodes[index1] is XmlElement)
      {
        XmlElement element = (XmlElement) childNodes[index1];
        if (element.LocalName == "")
          container = element;
        if (element.LocalName == "r" && element.Attributes.Count > 0)
        {
          XmlAttribute attribute = XmlHelper.FindAttributeByLocalName(element, "r");
          if (attribute != null && attribute.Value == "")
          {
            string firstText = null;
            string secondText = null;
            XmlNode layoutNode = null;
            XmlNode anchorNode = null;
            XmlNodeList childNodes2 = element.ChildNodes;
            // If several "t" or "v" children occur, the last one wins, and anchorNode is always
            // the last "t" element.
            for (int index2 = 0; index2 < childNodes2.Count; ++index2)
            {
              if (childNodes2[index2] is XmlElement)
              {
                XmlElement child = (XmlElement) childNodes2[index2];
                if (child.LocalName == "t")
                {
                  firstText = XmlHelper.GetInnerText(child);
                  anchorNode = child;
                }
                else if (child.LocalName == "v")
                {
                  secondText = XmlHelper.GetInnerText(child);
                }
                else if (child.LocalName == "")
                {
                  layoutNode = child;
                }
              }
            }
            // Both texts must be non-null and non-empty before parsing; for example, "3" and ""
            // marks the element unresolved and writes nothing.
            if (firstText != null && secondText != null && firstText.Length > 0 && secondText.Length > 0)
            {
              int num1 = CodeMapper.ParseInvariantInt(firstText);
              int num2 = CodeMapper.ParseInvariantInt(secondText);
              string reference = DateConverter3.BuildReference(num1, num2);
              CellEntry3 entry = this.Context.Data.GetCellEntries().Find(reference);
              if (entry != null)
              {
                // Writing happens before the entry is added to records, so the entry is recorded
                // only after its XML has been updated.
                this.WriteEntryElement(node, element, layoutNode, anchorNode, container, entry);
                this.records.Add((object) entry);
              }
              else
              {
                unresolved = true;
              }
            }
            else
            {
              unresolved = true;
            }
          }
        }
      }
    }
    return unresolved;
  }

  /// <summary>
  /// Returns the "t" attribute value of the first "is" child element, or null when there is no such
  /// child; later "is" children are ignored.
  /// </summary>
  private string FindElementValue(XmlNode node)
  {
    XmlNodeList childNodes = node.ChildNodes;
    for (int index = 0; index < childNodes.Count; ++index)
    {
      if (childNodes[index] is XmlElement)
      {
        XmlElement xmlElement = (XmlElement) childNodes[index];
        if (xmlElement.LocalName == "is")
          return CodeMapper.GetAttributeValue((XmlNode) xmlElement, "t");
      }
    }
    return (string) null;
  }

  /// <summary>
  /// Returns true only when the key exists in Lookup but no record matches it. Every other path,
  /// including successful rewriting, returns false.
  /// </summary>
  private bool ReadCell(XmlNode node)
  {
    // A null result from FindElementValue also exits here, because null never equals a string
    // literal under C# string equality.
    if (this.FindElementValue(node) != "")
      return false;
    string columnName = CodeMapper.NormalizeName(CodeMapper.GetAttributeValue(node, "r"));
    string rowName = CodeMapper.NormalizeName(CodeMapper.GetAttributeValue(node, "r"));
    string key = columnName + "r" + rowName;
    if (!this.Context.Data.Lookup.Keys.Contains((object) key))
      return false;
    RecordBase record = this.FindStyleEntry(columnName, rowName);
    if (record == null)
      return true;
    XmlElement body = CodeMapper.FindChildElement(node, "");
    if (body == null)
      return false;
    // For picture records, the name comes from Resources.Names, indexed by the picture's ItemCount
    // and cast to string.
    if (record.GetKind() == RecordKind3.Picture)
    {
      XmlElement picture = CodeMapper.FindChildElement(node, "");
      XmlAttribute nameAttribute = XmlHelper.FindAttributeByLocalName(picture, "");
      nameAttribute.Value = (string) this.Context.Resources.Names[(object) ((PictureData) record).ItemCount()];
    }
    XmlElement layoutElement = CodeMapper.FindChildElement((XmlNode) body, "");
    XmlElement textElement = CodeMapper.FindChildElement((XmlNode) body, "");
    string sizeSpec = this.BuildSheetSizeSpec(record);
    // The size attribute is either overwritten in place or newly added, so the node ends up with
    // the current spec either way.
    XmlAttribute sizeAttribute = XmlHelper.FindAttributeByLocalName((XmlElement) node, "");
    if (sizeAttribute != null)
      sizeAttribute.Value = sizeSpec;
    else
      this.AddAttribute((XmlElement) node, "", sizeSpec);
    string layout = this.BuildCellLayout(record);
    if (layoutElement != null)
      XmlHelper.SetInnerText((XmlNode) layoutElement, layout);
    // The record joins styles only when its text is non-empty, so styles holds exactly the records
    // whose text was written.
    if (textElement != null && record.GetText() != null && record.GetText().Length > 0)
    {
      this.styles.Add((object) record);
      XmlHelper.SetInnerText((XmlNode) textElement, record.GetText());
    }
    return false;
  }

  /// <summary>
  /// Linear scan that returns the first record whose Key matches both parts and skips records with
  /// a null Key; the result is null when nothing matches.
  /// </summary>
  private RecordBase FindStyleEntry(string primary, string secondary)
  {
    foreach (RecordBase record in this.Context.Data.GetRecords())
    {
      if (record.Key != null && record.Key.Primary == primary && record.Key.Secondary == secondary)
        return record;
    }
    return (RecordBase) null;
  }

  /// <summary>
  /// Updates the parent node's size spec and the record element's layout child, then the
  /// container's mode attribute and finally a name attribute. When the caller supplies no layout
  /// node, anchorNode must be non-null; ParseRecords guarantees this, since a non-null firstText
  /// implies that a "t" child was found.
  /// </summary>
  private void WriteEntryElement(XmlNode node, XmlNode element, XmlNode layoutNode, XmlNode anchorNode, XmlNode container, CellEntry3 entry)
  {
    string sizeSpec = this.BuildSheetSizeSpec((RecordBase) entry.GetRecord());
    XmlAttribute sizeAttribute = XmlHelper.FindAttributeByLocalName((XmlElement) node, "r");
    if (sizeAttribute != null)
      sizeAttribute.Value = sizeSpec;
    else
      this.AddAttribute((XmlElement) node, "", sizeSpec);
    string layout = this.BuildCellLayout((RecordBase) entry.GetRecord());
    if (layoutNode != null)
    {
      XmlHelper.SetInnerText(layoutNode, layout);
    }
    else
    {
      // The new "f" element takes the anchor's namespace so that it sits in the same namespace as
      // its siblings, and it is inserted just before the anchor.
      layoutNode = this.Document.CreateElement("f", ((XmlElement) anchorNode).NamespaceURI);
      XmlHelper.SetInnerText(layoutNode, layout);
      XmlHelper.InsertChildBefore(element, layoutNode, anchorNode);
    }
    if (container != null)
    {
      string mode = "";
      if (entry.IsShared())
        mode += "";
      XmlAttribute modeAttribute = XmlHelper.FindAttributeByLocalName((XmlElement) container, "");
      if (modeAttribute != null)
        modeAttribute.Value = mode;
      else
        this.AddAttribute((XmlElement) container, "", mode);
    }
    // Name handling is skipped when Resources has no name for the record or when node has no "f"
    // child.
    string name = this.Context.Resources.GetName((RecordBase) entry.GetRecord());
    if (name == null)
      return;
    XmlNode target = CodeMapper.FindChildElement(node, "f");
    if (target == null)
      return;
    XmlAttribute nameAttribute = XmlHelper.FindAttributeByLocalName((XmlElement) container, "t");
    if (nameAttribute != null)
      nameAttribute.Value = name;
    else
      this.AddAttribute((XmlElement) target, "t", name);
  }

  /// <summary>
  /// Serializes the whole document into memory first, so that its size can be checked before
  /// anything is written to the output.
  /// </summary>
  private void SaveDocumentPart(ExportOptions2 output, string partName)
  {
    MemoryStream memoryStream = new MemoryStream();
    this.Document.Save((Stream) memoryStream);
    // A document of int.MaxValue bytes or more is rejected with ObjectTooLarge before any output
    // entry is created.
    if (memoryStream.Length >= (long) int.MaxValue)
      throw new FormulaException(ErrorCode3.ObjectTooLarge, "ole_size_is_too_big");
    Argument entry = output.CreateEntry(partName);
    entry.SetModified(DateTime.Now);
    // Save leaves the stream at its end, so without rewinding, the first Read would return 0 and
    // no content would be copied.
    memoryStream.Position = 0L;
    byte[] buffer = new byte[1024];
    int count;
    // Copies in 1024-byte chunks; the loop ends after a Read returns 0, which means a final Write
    // is made with a count of 0.
    do
    {
      count = memoryStream.Read(buffer, 0, buffer.Length);
      output.Write(buffer, 0, count);
    }
    while (count > 0);
    output.Flush();
  }

  /// <summary>
  /// Must run on an empty document, because XmlDocument accepts only one root element. The three
  /// namespace declarations take their values from the instance fields.
  /// </summary>
  private void WriteHeader()
  {
    XmlElement root = this.Document.CreateElement("pivotCache");
    this.Document.AppendChild((XmlNode) root);
    string namespaceUri = "xmlns";
    XmlAttribute mainAttribute = this.Document.CreateAttribute("xmlns", "xmlns", namespaceUri);
    mainAttribute.Value = this.mainNamespace;
    root.Attributes.Append(mainAttribute);
    XmlAttribute relationshipAttribute = this.Document.CreateAttribute("xmlns", "xmlns", namespaceUri);
    relationshipAttribute.Value = this.relationshipNamespace;
    root.Attributes.Append(relationshipAttribute);
    XmlAttribute extensionAttribute = this.Document.CreateAttribute("xmlns", "xmlns", namespaceUri);
    extensionAttribute.Value = this.extensionNamespace;
    root.Attributes.Append(extensionAttribute);
  }

  /// <summary>
  /// Creates an unqualified attribute; XmlAttributeCollection.Append replaces any existing
  /// attribute with the same name rather than duplicating it.
  /// </summary>
  private void AddAttribute(XmlElement element, string name, string value)
  {
    XmlAttribute attribute = this.Document.CreateAttribute(name);
    attribute.Value = value;
    element.Attributes.Append(attribute);
  }

  private void AddQualifiedAttribute(XmlElement element, string prefix, string localName, string namespaceUri, string value)
  {
    XmlAttribute attribute = this.Document.CreateAttribute(prefix, localName, namespaceUri);
    attribute.Value = value;
    element.Attributes.Append(attribute);
  }

  /// <summary>
  /// Appends the new element as the last child and returns it, so callers can keep building beneath
  /// it.
  /// </summary>
  private XmlElement AddElement(XmlElement parent, string prefix, string localName, string namespaceUri)
  {
    XmlElement child = this.Document.CreateElement(prefix, localName, namespaceUri);
    parent.AppendChild((XmlNode) child);
    return child;
  }

  private XmlElement AddElement(XmlElement parent, string name)
  {
    XmlElement child = this.Document.CreateElement(name);
    parent.AppendChild((XmlNode) child);
    return child;
  }
}
