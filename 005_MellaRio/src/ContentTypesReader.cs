/*
 * Parses an XML part whose root element is first verified by CheckRootElement, then walks that
 * root's direct children one at a time. ReadRecord is a static pass over a part opened from a
 * package: it stops at the first matching child and maps one attribute value onto an sprἋ value,
 * falling back to sprἋ.ᜆ. ReadNode is the instance pass: matched children become RelationEntry
 * objects appended to a list shared through the WorkbookContext. AddOverride also records part
 * names and flags on that context.
 */
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class ContentTypesReader {
  /// <summary>
  /// Built on the first call to IsKnownContentType and then shared by all instances; the default
  /// comparer is ordinal, so membership is case-sensitive.
  /// </summary>
  private static HashSet<string> knownContentTypes;

  private WorkbookContext context;
  /// <summary>
  /// The constructor points this at the list held in context.wjd.okl.fmi, so every entry added here
  /// lands in that shared list.
  /// </summary>
  private System.Collections.ArrayList entries;

  internal ContentTypesReader(WorkbookContext A_0)
  {
    this.context = A_0;
    this.entries = this.context.wjd.okl.fmi;
  }

  internal static sprἋ ReadRecord(spr᷊ package)
  {
    string partName = RecordTableEnumerator.b("", 8);
    System.Xml.XmlTextReader textReader = PartReaderFactory.ᜀ(package, partName);
    ContentTypesReader.CheckRootElement(textReader);
    // An empty root has no children, so the default value is returned without reading further.
    if (textReader.IsEmptyElement)
      return sprἋ.ᜆ;
    textReader.Read();
    // The loop ends at the root's end tag; Skip moves past each child with its subtree, so nested
    // elements are never visited.
    while (textReader.NodeType != XmlNodeType.EndElement)
    {
      textReader.MoveToContent();
      if (textReader.NodeType == XmlNodeType.Element && textReader.LocalName == RecordTableEnumerator.b("", 8))
      {
        string str1 = textReader.GetAttribute(RecordTableEnumerator.b("", 8));
        string str2 = textReader.GetAttribute(RecordTableEnumerator.b("", 8));
        // The first attribute is lowercased before comparing, and a missing second attribute sends
        // this child to Skip.
        if (str1.ToLower().Equals(RecordTableEnumerator.b("", 8)) && str2 != null)
        {
          // The first value that equals the attribute returns at once; a value matching none falls
          // through to Skip and the scan continues.
          if (str2 == RecordTableEnumerator.b("", 8))
            return sprἋ.ᜆ;
          if (str2 == RecordTableEnumerator.b("", 8))
            return sprἋ.ᜊ;
          if (str2 == RecordTableEnumerator.b("", 8))
            return sprἋ.ᜈ;
          if (str2 == RecordTableEnumerator.b("", 8))
            return sprἋ.ᜌ;
        }
      }
      textReader.Skip();
    }
    // Reached only when no child matched; the reader is read to the end tag and closed before the
    // default is returned.
    textReader.ReadEndElement();
    textReader.Close();
    return sprἋ.ᜆ;
  }

  internal void ReadNode(System.Xml.XmlTextReader reader)
  {
    ContentTypesReader.CheckRootElement(reader);
    if (reader.IsEmptyElement)
      return;
    reader.Read();
    while (reader.NodeType != XmlNodeType.EndElement)
    {
      reader.MoveToContent();
      if (reader.NodeType != XmlNodeType.Element)
      {
        reader.Skip();
      }
      else if (reader.LocalName == RecordTableEnumerator.b("", 15))
      {
        string partName = reader.GetAttribute(RecordTableEnumerator.b("", 15));
        string contentType = reader.GetAttribute(RecordTableEnumerator.b("", 15));
        // Both attributes are read before Skip, because Skip moves the reader off this element.
        reader.Skip();
        this.AddOverride(partName, contentType);
      }
      else if (reader.LocalName == RecordTableEnumerator.b("", 15))
      {
        // Lowercased, so extension entries are stored in lower case.
        string extension = reader.GetAttribute(RecordTableEnumerator.b("", 15)).ToLower();
        string contentType = reader.GetAttribute(RecordTableEnumerator.b("", 15));
        reader.Skip();
        // Two values are excluded; any other value, including a missing attribute (null), is
        // stored as an extension entry with no part name.
        if (contentType != RecordTableEnumerator.b("", 15) && contentType != RecordTableEnumerator.b("", 15))
          this.AddEntry(true, (string) null, contentType, extension);
      }
      else
      {
        reader.Skip();
      }
    }
  }

  private void AddOverride(string partName, string contentType)
  {
    // A missing or empty name or value throws before any state changes.
    if (partName == null || contentType == null || partName.Length == 0 || contentType.Length == 0)
      throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", 4));
    // Only values in the known set become entries, but the checks below still run for every pair.
    if (this.IsKnownContentType(contentType))
      this.AddEntry(false, partName, contentType, (string) null);
    string type = contentType.ToLower();
    if (type == RecordTableEnumerator.b("", 4))
    {
      // Each branch keeps only the first qualifying part name, since ᜇ stays non-null once set; a
      // leading slash is dropped, so '/x/y' is stored as 'x/y'.
      if (this.context.ᜇ == null && !partName.EndsWith(RecordTableEnumerator.b("", 4)))
      {
        this.context.ᜇ = partName;
        if (partName[0] == '/')
          this.context.ᜇ = partName.Substring(1);
      }
    }
    else if (type == RecordTableEnumerator.b("", 4))
    {
      if (this.context.ᜇ == null && !partName.EndsWith(RecordTableEnumerator.b("", 4)))
      {
        this.context.ᜇ = partName;
        if (partName[0] == '/')
          this.context.ᜇ = partName.Substring(1);
      }
    }
    else if (type == RecordTableEnumerator.b("", 4))
    {
      if (this.context.ᜇ == null && !partName.EndsWith(RecordTableEnumerator.b("", 4)))
      {
        this.context.ᜇ = partName;
        if (partName[0] == '/')
          this.context.ᜇ = partName.Substring(1);
      }
    }
    else if (type == RecordTableEnumerator.b("", 4))
    {
      if (this.context.ᜇ == null && !partName.EndsWith(RecordTableEnumerator.b("", 4)))
      {
        this.context.ᜇ = partName;
        if (partName[0] == '/')
          this.context.ᜇ = partName.Substring(1);
      }
    }
    // When the part name matches, okl.fmj and oks are set only if the value matches one of two
    // strings, compared in lower case; the value test below is then skipped.
    if (partName.ToLower().Equals(RecordTableEnumerator.b("", 4)))
    {
      if (contentType.ToLower().Equals(RecordTableEnumerator.b("", 4).ToLower()) || contentType.ToLower().Equals(RecordTableEnumerator.b("", 4).ToLower()))
      {
        this.context.wjd.okl.fmj = true;
        this.context.wjd.oks = sprἋ.ᜈ;
      }
    }
    else if (contentType.ToLower().Equals(RecordTableEnumerator.b("", 4)))
    {
      // Trim runs before the slash check, so ' /a' becomes 'a'; each match overwrites fmk, so the
      // last one wins.
      string name = partName.Trim();
      if (name[0] == '/')
        name = name.Substring(1);
      this.context.wjd.okl.fmk = name;
    }
    // Tested independently of the branches above, so it can apply alongside them.
    if (contentType.ToLower().Equals(RecordTableEnumerator.b("", 4)))
      this.context.wjd.okl.ᜎ = true;
  }

  /// <summary>
  /// isDefault separates extension entries, which carry no part name, from part-name entries, which
  /// carry no extension.
  /// </summary>
  private void AddEntry(bool isDefault, string partName, string contentType, string extension) => this.entries.Add((object) new RelationEntry()
  {
    gkn = isDefault,
    ᜂ = partName,
    ᜁ = extension,
    ᜃ = contentType
  });

  private bool IsKnownContentType(string contentType)
  {
    if (contentType == null)
      return false;
    if (ContentTypesReader.knownContentTypes == null)
    {
      HashSet<string> types = new HashSet<string>();
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      types.Add(RecordTableEnumerator.b("", 8));
      ContentTypesReader.knownContentTypes = types;
    }
    return ContentTypesReader.knownContentTypes.Contains(contentType);
  }

  private static void CheckRootElement(System.Xml.XmlTextReader reader)
  {
    // Setting whitespace handling here affects every later read both callers make on this reader.
    reader.WhitespaceHandling = WhitespaceHandling.Significant;
    reader.MoveToContent();
    // Throws unless the first content node is an element with the expected local name; its
    // namespace is not checked.
    if (reader.NodeType != XmlNodeType.Element || reader.LocalName != RecordTableEnumerator.b("", 14))
      throw new FormulaException(ErrorCode2.ᜆ, RecordTableEnumerator.b("", 14));
  }
}
