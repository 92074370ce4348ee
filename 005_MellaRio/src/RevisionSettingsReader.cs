/*
 * Copies the attributes of a revision settings element onto fields of the owner object, then walks
 * its child elements and turns each header element into a new Revision registered with the owner.
 * Each header's attributes fill its RevisionHeader, and its sheetIdMap and reviewedList children
 * become integer arrays on that header. All methods share one forward-only XmlTextReader, and each
 * one leaves the reader past the element it handled so the caller's loop can continue.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

internal class RevisionSettingsReader
{
  private OwnerObject owner;

  internal RevisionSettingsReader(OwnerObject ownerObject) => this.owner = ownerObject;

  internal void ReadSettings(XmlTextReader reader)
  {
    reader.MoveToContent();
    if (reader.HasAttributes)
    {
      // Unrecognised attributes fall through to the default case and are ignored, so their order
      // and extra attributes do not matter.
      while (reader.MoveToNextAttribute())
      {
        switch (reader.LocalName)
        {
          case "keepChangeHistory":
            this.owner.bool_3 = TextUtil.smethod_214(reader.Value);
            continue;
          case "protected":
            this.owner.bool_4 = TextUtil.smethod_214(reader.Value);
            continue;
          case "exclusive":
            this.owner.bool_1 = TextUtil.smethod_214(reader.Value);
            continue;
          case "version":
            this.owner.int_2 = TextUtil.smethod_93(reader.Value);
            continue;
          case "guid":
            this.owner.byte_0 = TextUtil.smethod_265(reader.Value).ToByteArray();
            continue;
          case "diskRevisions":
            this.owner.bool_0 = TextUtil.smethod_214(reader.Value);
            continue;
          case "revisionId":
            this.owner.int_1 = TextUtil.smethod_93(reader.Value);
            continue;
          case "history":
            this.owner.bool_2 = TextUtil.smethod_214(reader.Value);
            continue;
          case "trackRevisions":
            this.owner.bool_6 = TextUtil.smethod_214(reader.Value);
            continue;
          case "preserveHistory":
            this.owner.int_0 = TextUtil.smethod_93(reader.Value);
            continue;
          case "lastGuid":
            this.owner.byte_1 = TextUtil.smethod_265(reader.Value).ToByteArray();
            continue;
          case "shared":
            this.owner.bool_5 = TextUtil.smethod_214(reader.Value);
            continue;
          default:
            continue;
        }
      }
      // The reader must return from the last attribute to the element node; otherwise the
      // following Read would not step into the element's children.
      reader.MoveToElement();
    }
    reader.Read();
    // Children other than header are skipped whole with their subtrees.
    while (XmlHelper.SkipToElement(reader))
    {
      if (reader.LocalName == "header")
        this.ReadHeader(reader);
      else
        reader.Skip();
    }
  }

  internal void ReadHeader(XmlTextReader reader)
  {
    // The revision is registered with the owner before any attribute is parsed, so it stays in the
    // owner's list even if a later parse throws.
    Revision revision = new Revision(this.owner);
    this.owner.method_1(revision);
    RevisionHeader header = revision.class2216_0;
    if (reader.HasAttributes)
    {
      while (reader.MoveToNextAttribute())
      {
        switch (reader.LocalName)
        {
          case "dateTime":
            // The exact pattern accepts only whole seconds with no offset or fractional part; any
            // other form throws a FormatException.
            header.dateTime_0 = DateTime.ParseExact(reader.Value, "yyyy-MM-dd\\THH:mm:ss", (IFormatProvider) CultureInfo.InvariantCulture);
            continue;
          case "id":
            header.string_1 = reader.Value;
            continue;
          case "guid":
            header.byte_0 = TextUtil.smethod_265(reader.Value).ToByteArray();
            continue;
          case "minRId":
            header.int_1 = TextUtil.smethod_93(reader.Value);
            // This keeps maxRId at least minRId, but only when maxRId was read first. With
            // maxRId="5" then minRId="8", int_0 becomes 8. In the reverse order the later maxRId
            // overwrites it.
            if (header.int_0 < header.int_1)
              header.int_0 = header.int_1;
            continue;
          case "maxRId":
            header.int_0 = TextUtil.smethod_93(reader.Value);
            continue;
          case "maxSheetId":
            header.int_2 = TextUtil.smethod_93(reader.Value);
            continue;
          case "userName":
            header.string_0 = reader.Value;
            continue;
          default:
            continue;
        }
      }
      reader.MoveToElement();
    }
    reader.Read();
    while (XmlHelper.SkipToElement(reader))
    {
      if (reader.LocalName == "sheetIdMap")
        this.ReadSheetIds(reader, header);
      else if (reader.LocalName == "reviewedList")
        this.ReadReviewedIds(reader, header);
      else
        reader.Skip();
    }
  }

  internal void ReadSheetIds(XmlTextReader reader, RevisionHeader header)
  {
    // count caps how many values are kept. With count="2" and three sheetId children, only the
    // first two are stored.
    int rawValue = TextUtil.smethod_93(reader.GetAttribute("count"));
    List<int> sheetIds = new List<int>();
    reader.Read();
    while (XmlHelper.SkipToElement(reader))
    {
      if (reader.LocalName == "sheetId" && sheetIds.Count < rawValue)
        sheetIds.Add(TextUtil.smethod_93(reader.GetAttribute("val")));
      // Skip runs for every child, kept or not, so the reader always moves past that child's whole
      // subtree.
      reader.Skip();
    }
    // The array replaces any earlier value on the header, and it is empty when no sheetId child
    // matched.
    header.int_3 = sheetIds.ToArray();
  }

  internal void ReadReviewedIds(XmlTextReader reader, RevisionHeader header)
  {
    // As with sheetIdMap, count limits the stored reviewed rId values, and any extra reviewed
    // elements are skipped.
    int num1 = TextUtil.smethod_93(reader.GetAttribute("count"));
    List<int> reviewedIds = new List<int>();
    reader.Read();
    while (XmlHelper.SkipToElement(reader))
    {
      if (reader.LocalName == "reviewed" && reviewedIds.Count < num1)
        reviewedIds.Add(TextUtil.smethod_93(reader.GetAttribute("rId")));
      reader.Skip();
    }
    header.int_4 = reviewedIds.ToArray();
  }
}
