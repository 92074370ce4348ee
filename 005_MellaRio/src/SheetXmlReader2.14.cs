/*
 * Reads an XML document-properties part into the properties object reached through the AuxStore.
 * ReadDocument first calls ReadRoot, which atomizes the expected namespace URIs in the reader's
 * name table and checks the root element. It then walks the root's child elements, passes each
 * recognized element's text to a setter on the properties object, and skips the rest. Date values
 * are parsed with an exact invariant-culture format, and one value is passed through
 * XmlHelper.alpm first. A parse failure ends the walk silently, and values already set are kept.
 */
using System;
using System.Xml;
using System.Globalization;
internal partial class SheetXmlReader2
{
 /// <summary>
 /// Source of the properties object that ReadDocument fills.
 /// </summary>
 private AuxStore store;
 /// <summary>
 /// Atomized namespace strings set by ReadRoot. The branches compare them by reference, so ReadRoot
 /// must run before any matching.
 /// </summary>
 private string cpNamespace;
 private string dcNamespace;
 private string dctermsNamespace;
 private string dcmitypeNamespace;
 private string xsiNamespace;
 internal SheetXmlReader2(AuxStore store)
 {
  this.store = store;
 }
 internal void ReadDocument(XmlTextReader reader)
 {
  ReadRoot(reader);
  // An empty root element leaves the properties untouched.
  if (reader.IsEmptyElement)
  {
   return;
  }
  NorvoTorProperties properties = store.awqz.adzh().shb();
  // Moves past the root start tag, so the loop stops at the root's end tag.
  reader.Read();
  // Any exception in the walk, for example from ParseExact, is swallowed. Later elements are then
  // not read, but earlier values stay set.
  try
  {
   while (reader.NodeType != XmlNodeType.EndElement)
   {
    // Passes over whitespace, comments and processing instructions; any other non-element node,
    // such as text, is skipped.
    reader.MoveToContent();
    if (reader.NodeType != XmlNodeType.Element)
    {
     reader.Skip();
    }
    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && object.ReferenceEquals(reader.NamespaceURI, dcNamespace))
    {
     // Reference comparison works because XmlTextReader returns NamespaceURI strings atomized in
     // the name table that ReadRoot filled. ReadElementString consumes the whole element and moves
     // the reader on.
     properties.azck(reader.ReadElementString());
    }
    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && object.ReferenceEquals(reader.NamespaceURI, dcNamespace))
    {
     properties.azch(reader.ReadElementString());
    }
    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && object.ReferenceEquals(reader.NamespaceURI, dcNamespace))
    {
     properties.azcl(reader.ReadElementString());
    }
    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && object.ReferenceEquals(reader.NamespaceURI, dcNamespace))
    {
     properties.azcn(reader.ReadElementString());
    }
    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && object.ReferenceEquals(reader.NamespaceURI, cpNamespace))
    {
     properties.azcx(reader.ReadElementString());
    }
    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && object.ReferenceEquals(reader.NamespaceURI, cpNamespace))
    {
     properties.azcv(reader.ReadElementString());
    }
    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && object.ReferenceEquals(reader.NamespaceURI, cpNamespace))
    {
     properties.azco(reader.ReadElementString());
    }
    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && object.ReferenceEquals(reader.NamespaceURI, cpNamespace))
    {
     properties.azcg(reader.ReadElementString());
    }
    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && object.ReferenceEquals(reader.NamespaceURI, cpNamespace))
    {
     properties.azcr(reader.ReadElementString());
    }
    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
    {
     try
     {
      // This element is matched by local name in any namespace. A failed read or conversion drops
      // only this value, and the walk continues.
      properties.azcw(XmlHelper.alpm(reader.ReadElementString()));
     }
     catch
     {
     }
    }
    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && object.ReferenceEquals(reader.NamespaceURI, cpNamespace))
    {
     string printedText = reader.ReadElementString();
     // An empty date element is consumed but sets nothing. A non-empty one that does not match the
     // exact format throws and ends the walk.
     if (printedText.Length > 0)
     {
      DateTime printed = DateTime.ParseExact(printedText, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), CultureInfo.InvariantCulture);
      properties.__n5feceb66ffc86f38d952786c(printed);
     }
    }
    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && object.ReferenceEquals(reader.NamespaceURI, dctermsNamespace))
    {
     string createdText = reader.ReadElementString();
     if (createdText.Length > 0)
     {
      DateTime created = DateTime.ParseExact(createdText, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), CultureInfo.InvariantCulture);
      properties.azcn(created);
     }
    }
    else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7) && object.ReferenceEquals(reader.NamespaceURI, dctermsNamespace))
    {
     string modifiedText = reader.ReadElementString();
     if (modifiedText.Length > 0)
     {
      DateTime modified = DateTime.ParseExact(modifiedText, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), CultureInfo.InvariantCulture);
      properties.azcw(modified);
     }
    }
    else
    {
     // Skip moves past the whole unrecognized element, including its children.
     reader.Skip();
    }
   }
  }
  catch
  {
  }
 }
 /// <summary>
 /// Prepares the reader and rejects input whose first element is not the expected root in the cp
 /// namespace.
 /// </summary>
 private void ReadRoot(XmlTextReader reader)
 {
  reader.WhitespaceHandling = WhitespaceHandling.Significant;
  XmlNameTable nameTable = reader.NameTable;
  // Adding each namespace to the reader's own name table yields the same instances the reader
  // later reports, which makes the reference comparisons valid.
  cpNamespace = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
  dcNamespace = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
  dctermsNamespace = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
  dcmitypeNamespace = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
  xsiNamespace = nameTable.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
  // Moves past the XML declaration and other leading non-content nodes to reach the root.
  reader.MoveToContent();
  if (reader.NodeType != XmlNodeType.Element
   || !object.ReferenceEquals(reader.NamespaceURI, cpNamespace)
   || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
  {
   throw new FormulaException(ErrorCode2.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
  }
 }
}
