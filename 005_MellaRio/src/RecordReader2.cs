/*
 * Parses a worksheet XML element into the shared entry object reached through
 * table.aypi.afnx().ted(). ReadRoot runs first: it moves to the root, checks its namespace and
 * element name, and stores the atomized namespace URI. ReadEntries then copies the ver and name
 * attributes and walks the children. A matching child in the root namespace is kept as raw outer
 * XML, and one from another namespace goes to ReadRowElement, which builds an XmlMapEntry and
 * fills its nested MessageState through ReadMessage.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordReader2
{
  private RecordTable2 table;
  private string namespaceUri;

  internal RecordReader2(RecordTable2 table) => this.table = table;

  internal void ReadEntries(XmlTextReader reader)
  {
    this.ReadRoot(reader);
    // A self-closing root yields nothing: its attributes and children are not read.
    if (reader.IsEmptyElement)
      return;
    if (reader.HasAttributes)
    {
      while (reader.MoveToNextAttribute())
      {
        string name = reader.LocalName;
        if (name == null)
          continue;
        if (name == "ver")
          this.table.aypi.afnx().ted().asye = reader.Value;
        else if (name == "name")
          this.table.aypi.afnx().ted().asyd = reader.Value;
      }
    }
    // Moves past the root's start tag to its first child node.
    reader.Read();
    // An exception while reading children stops the loop without rethrowing, and entries added
    // before it stay in place.
    try
    {
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        reader.MoveToContent();
        if (reader.NodeType != XmlNodeType.Element)
        {
          reader.Skip();
          continue;
        }
        // Reference comparison works because namespaceUri was added to the reader's own name
        // table, which hands back atomized namespace strings.
        if (reader.LocalName == RecordTableEnumerator.b("", 9) && object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
          this.table.aypi.afnx().ted().asyc.Add(reader.ReadOuterXml());
        else if (reader.LocalName == RecordTableEnumerator.b("", 9))
          this.ReadRowElement(reader);
        else
          reader.Skip();
      }
    }
    catch
    {
    }
  }

  internal void ReadRowElement(XmlTextReader reader)
  {
    XmlMapEntry data = new XmlMapEntry();
    // The entry is registered before its attributes are parsed, so it is kept even when it has
    // none or parsing stops early.
    this.table.aypi.afnx().ted().asyf(data);
    if (reader.HasAttributes)
    {
      while (reader.MoveToNextAttribute())
      {
        string name = reader.LocalName;
        if (name == RecordTableEnumerator.b("", 9))
          data.nzg = ValueFormatter.anhs(reader.Value);
        else if (name == RecordTableEnumerator.b("", 9))
          data.nzo(reader.Value);
        else if (name == RecordTableEnumerator.b("", 9))
          data.nzk = reader.Value;
        else if (name == RecordTableEnumerator.b("", 9))
          data.nzl = reader.Value;
        else if (name == RecordTableEnumerator.b("", 9))
          data.nzm = ValueFormatter.anjv(reader.Value);
        else if (name == RecordTableEnumerator.b("", 9))
          data.nzf = ValueFormatter.anjv(reader.Value);
        else if (name == RecordTableEnumerator.b("", 9))
          data.nze = ValueFormatter.anjv(reader.Value);
        else if (name == RecordTableEnumerator.b("", 9))
          data.nzj = ValueFormatter.anjv(reader.Value);
        else if (name == RecordTableEnumerator.b("", 9))
          data.nzi = ValueFormatter.anjv(reader.Value);
      }
      // Returns from the last attribute to the element so that IsEmptyElement and Read act on the
      // element itself.
      reader.MoveToElement();
    }
    if (reader.IsEmptyElement)
    {
      // A self-closing element has no end tag, so Skip consumes it and ReadEndElement must not
      // run.
      reader.Skip();
      return;
    }
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 9))
      {
        MessageState state = new MessageState();
        // Each matching child replaces nzn, so only the last one is kept.
        data.nzn = state;
        this.ReadMessage(reader, state);
        // ReadMessage leaves the reader on the child's start tag, and Skip then consumes the whole
        // child with its content.
        reader.Skip();
      }
      else
        reader.Skip();
    }
    // Consumes this element's end tag so the caller's loop resumes at the next sibling.
    reader.ReadEndElement();
  }

  private void ReadMessage(XmlTextReader reader, MessageState state)
  {
    if (!reader.HasAttributes)
      return;
    while (reader.MoveToNextAttribute())
    {
      string name = reader.LocalName;
      // An attribute that matches none of the checked names falls through to the final branch and
      // sets Owner through angc.
      if (name == RecordTableEnumerator.b("", 16))
        state.IsEnabled = ValueFormatter.anjv(reader.Value);
      else if (name == RecordTableEnumerator.b("", 16))
        state.Title = reader.Value;
      else if (name == RecordTableEnumerator.b("", 16))
        state.Priority = ValueFormatter.anhs(reader.Value);
      else if (name == RecordTableEnumerator.b("", 16))
        state.Priority = ValueFormatter.anhs(reader.Value);
      else if (name == RecordTableEnumerator.b("", 16))
        state.SetMessage(reader.Value);
      else
        state.Owner = ValueFormatter.angc(reader.Value);
    }
    // Leaves the reader on the element start, which the caller's Skip relies on.
    reader.MoveToElement();
  }

  private void ReadRoot(XmlTextReader reader)
  {
    reader.WhitespaceHandling = WhitespaceHandling.Significant;
    // Skips the declaration, comments and whitespace that come before the root element.
    reader.MoveToContent();
    string uri = reader.NamespaceURI;
    // An unaccepted namespace throws RecordException with the URI appended to the message.
    if (!ValueFormatter.anga(uri))
      throw new RecordException(ErrorCode.UnsupportedFormat, RecordTableEnumerator.b("", 13) + uri);
    if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "worksheet")
      throw new ApplicationException(RecordTableEnumerator.b("", 13));
    XmlNameTable nameTable = reader.NameTable;
    // Adding the URI to the reader's name table gives the instance that ReadEntries compares by
    // reference.
    this.namespaceUri = nameTable.Add(uri);
  }
}
