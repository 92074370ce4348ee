using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorksheetXmlReader
{
  #region Deserialization
  #region Load
  /// <summary>
  /// Reads an OLE link element. It resolves the external workbook from the relation id attribute
  /// and adds one extern name for the link. It copies the program id attribute when present, flags
  /// the name record as an OLE link that wants a picture and advise, stores the relation target as
  /// the workbook URL, and then skips past the element.
  /// </summary>
  private void ReadExternalLink(XmlReader reader, RelationsCollection relations)
  {
    if (reader == null)
      throw new ArgumentNullException(nameof(reader));

    if (reader.LocalName != ExternalReferenceNames.OleLink)
      throw new XmlException();

    string relationId = null;

    //Read attributes if any present 
    if (reader.MoveToAttribute(ExternalReferenceNames.OfficeNamespaceId, ExternalReferenceNames.OfficeNamespace))
    {
      relationId = reader.Value;
    }

    // No sheet names are passed, so the workbook entry created for an OLE link carries none.
    XlsExternWorkbook externWorkbook = this.ResolveExternalWorkbook(relations, relationId, null);
    // The index returned by Add is kept so the record of this same name can be fetched and flagged
    // below.
    int externIndex = externWorkbook.ExternNames.Add(ExternalReferenceNames.OleLinkName);

    if (reader.MoveToAttribute(ExternalReferenceNames.ProgIdAttribute))
    {
      externWorkbook.ProgramId = reader.Value;
    }

    ExternNameRecord record = externWorkbook.ExternNames.GetExternName(externIndex).GetRecord();
    record.SetOleLink(true);
    record.SetOle(false);
    record.SetWantPicture(true);
    record.SetWantAdvise(true);
    record.SetBuiltIn(false);

    //Load relations
    RelationEntry entry = relations[relationId];
    // The whole target, minus the file prefix, becomes the URL; ResolveExternalWorkbook instead
    // splits it into a directory part and a file name.
    string url = Uri.UnescapeDataString(entry.GetTarget());
    if (url.StartsWith(ExternalReferenceNames.FilePrefix))
    {
      url = url.Substring(ExternalReferenceNames.FilePrefix.Length);
    }
    externWorkbook.URL = url;

    //Move to next element
    reader.Skip();
  }
  /// <summary>
  /// Reads an external book element. The relation id attribute is held until the sheet names child
  /// is read, and at that point the external workbook is created with those names. The sheet data
  /// and defined names children are then applied to that workbook, and any other child element
  /// raises an XmlException.
  /// </summary>
  private void ReadExternalBookPart(XmlReader reader, RelationsCollection relations)
  {
    if (reader == null)
      throw new ArgumentNullException(nameof(reader));

    if (reader.LocalName != ExternalReferenceNames.ExternalBook)
      throw new XmlException();

    string relationId = null;

    //Read attributes if any present 
    if (reader.MoveToAttribute(ExternalReferenceNames.OfficeNamespaceId, ExternalReferenceNames.OfficeNamespace))
    {
      relationId = reader.Value;
    }

    List<string> sheetNames = null;
    XlsExternWorkbook externWorkbook = null;

    //Start reading children
    if (!reader.IsEmptyElement)
    {
      //Read subnodes
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        //Read child elements
        if (reader.NodeType == XmlNodeType.Element)
        {
          switch (reader.LocalName)
          {
            case ExternalReferenceNames.SheetNames:
              sheetNames = ReadValueList(reader);
              // The workbook exists only once this case has run, so a sheet data or defined names
              // element that comes earlier is given null, and ReadExternalBookData rejects null
              // with ArgumentNullException.
              externWorkbook = this.ResolveExternalWorkbook(relations, relationId, sheetNames);
              break;
            case ExternalReferenceNames.ExternalSheetsData:
              this.ReadExternalBookData(reader, externWorkbook);
              break;
            case ExternalReferenceNames.ExternalDefinedNames:
              ReadExternalSheets(reader, externWorkbook);
              break;
            default:
              throw new XmlException();
          }
        }
        else
        {
          // Non-element nodes such as whitespace are stepped over one at a time until the end tag
          // is reached.
          reader.Read();
        }
      }
    }

    // Moves past the end tag, or past the element itself when it is empty, so the caller resumes
    // at the next sibling.
    reader.Read();
  }
  /// <summary>
  /// Walks the defined names container, handing each defined name element to ReadExternalName and
  /// skipping every other node.
  /// </summary>
  private void ReadExternalSheets(XmlReader reader, XlsExternWorkbook externWorkbook)
  {
    if (reader.LocalName != ExternalReferenceNames.ExternalDefinedNames)
      throw new XmlException();

    if (!reader.IsEmptyElement)
    {
      // Steps from the start tag onto its first child before the loop tests node types.
      reader.Read();

      //Read subnodes
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          switch (reader.LocalName)
          {
            case ExternalReferenceNames.ExternalDefinedName:
              this.ReadExternalName(reader, externWorkbook);
              break;
            default:
              reader.Skip();
              break;
          }
        }
        else
        {
          reader.Skip();
        }
      }
    }

    // Consumes the end tag, or the empty element, so the caller sees the next sibling.
    reader.Read();
  }
  /// <summary>
  /// Adds one extern name taken from the name attribute; when the attribute is missing, the name
  /// added is null.
  /// </summary>
  private void ReadExternalName(XmlReader reader, XlsExternWorkbook externWorkbook)
  {
    if (reader.LocalName != ExternalReferenceNames.ExternalDefinedName)
      throw new XmlException();

    string name = null;

    //Read attributes if any present 
    if (reader.MoveToAttribute(ExternalReferenceNames.NameName))
    {
      name = reader.Value;
    }

    externWorkbook.ExternNames.Add(name);
  }
  /// <summary>
  /// Walks the sheet data container and passes each sheet data element to ReadWorksheetAttributes;
  /// other children are skipped.
  /// </summary>
  private void ReadExternalBookData(XmlReader reader, XlsExternWorkbook externWorkbook)
  {
    if (reader == null)
      throw new ArgumentNullException(nameof(reader));

    if (externWorkbook == null)
      throw new ArgumentNullException(nameof(externWorkbook));

    if (reader.LocalName != ExternalReferenceNames.ExternalSheetsData)
      throw new XmlException();

    if (!reader.IsEmptyElement)
    {
      reader.Read();

      //Read subnodes
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          switch (reader.LocalName)
          {
            case ExternalReferenceNames.ExternalSheetData:
              this.ReadWorksheetAttributes(reader, externWorkbook);
              break;
            default:
              reader.Skip();
              break;
          }
        }
        else
        {
          reader.Skip();
        }
      }
    }

    //Move to next element
    reader.Skip();
  }
  /// <summary>
  /// Requires a sheet id attribute, parsed with XmlConvert as an invariant integer. When the
  /// workbook already holds a worksheet with that id, the element's other attributes are stored on
  /// that sheet; otherwise the element is left as it is.
  /// </summary>
  private void ReadWorksheetAttributes(XmlReader reader, XlsExternWorkbook externWorkbook)
  {
    if (reader == null)
      throw new ArgumentException(nameof(reader));

    if (externWorkbook == null)
      throw new ArgumentNullException(nameof(externWorkbook));

    if (reader.LocalName != ExternalReferenceNames.ExternalSheetData)
      throw new XmlException();

    if (!reader.MoveToAttribute(ExternalReferenceNames.SheetIdAttribute))
      throw new XmlException();

    int sheetId = XmlConvert.ToInt32(reader.Value);

    if (externWorkbook.Worksheets.ContainsKey(sheetId))
    {
      XlsExternWorksheet sheet = externWorkbook.Worksheets[sheetId];
      // Returns from the sheet id attribute to its element, so ReadAttributeMap sees all the
      // element's attributes.
      reader.MoveToElement();

      //Load unsupported attributes
      sheet.AdditionalAttributes = this.ReadAttributeMap(reader, sheet, null, ExternalReferenceNames.SheetIdAttribute);
    }
  }
  /// <summary>
  /// Looks up the relation target, strips the file prefix, unescapes it and splits it into a
  /// directory and a file name. For "C:/Books/Data%20Set.xlsx", fileName is "Data Set.xlsx" and
  /// filePath is "C:/Books/". The new entry is added to the workbook's extern list and returned by
  /// its index.
  /// </summary>
  private XlsExternWorkbook ResolveExternalWorkbook(RelationsCollection relations, string relationId, List<string> sheetNames)
  {
    //Load relations
    RelationEntry entry = relations[relationId];
    string target = entry.GetTarget();
    if (target.StartsWith(ExternalReferenceNames.FilePrefix))
    {
      target = target.Substring(ExternalReferenceNames.FilePrefix.Length);
    }

    target = Uri.UnescapeDataString(target);
    string fileName = Path.GetFileName(target);
    // The directory keeps its trailing separator because only the file name's length is cut from
    // the end.
    string filePath = target.Substring(0, target.Length - fileName.Length);
    int externIndex = workbook.ExternWorkbooks.Add(filePath, fileName, sheetNames, null);
    return workbook.ExternWorkbooks[externIndex];
  }
  /// <summary>
  /// Collects the value attribute of each sheet name child in document order. A sheet name without
  /// that attribute raises XmlException, and an empty element yields an empty list.
  /// </summary>
  private List<string> ReadValueList(XmlReader reader)
  {
    if (reader == null)
      throw new ArgumentNullException(nameof(reader));

    if (reader.LocalName != ExternalReferenceNames.SheetNames)
      throw new XmlException();

    List<string> values = new List<string>();

    if (!reader.IsEmptyElement)
    {
      //Read subnodes
      while (reader.NodeType != XmlNodeType.EndElement)
      {
        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == ExternalReferenceNames.SheetName)
        {
          if (!reader.MoveToAttribute(ExternalReferenceNames.ValueAttribute))
            throw new XmlException();

          values.Add(reader.Value);
        }

        // Advances one node per pass, including when the reader was moved onto an attribute above.
        reader.Read();
      }
    }

    reader.Read();
    return values;
  }
  /// <summary>
  /// Converts digit text to int, clamping large values. Text longer than 10 characters gives
  /// int.MaxValue. Exactly 10 digits are compared one by one with "2147483647": "2147483648"
  /// returns int.MaxValue at the last digit, while "2100000000" is parsed once its third digit is
  /// lower. Shorter text goes through TryParse and yields 0 when it cannot be parsed.
  /// </summary>
  private int ParseBoundedInt(string value)
  {
    int result = 0;

    if (value.Length > 10)
    {
      result = int.MaxValue;
    }
    else if (value.Length >= 10)
    {
      string maxText = int.MaxValue.ToString();
      for (int i = 0; i < value.Length; i++)
      {
        int digit = int.Parse(value[i].ToString());
        int maxDigit = int.Parse(maxText[i].ToString());
        if (digit > maxDigit)
          return int.MaxValue;
        if (digit < maxDigit)
          return int.Parse(value);
      }
      // Every digit matched, so the text equals int.MaxValue.
      return int.MaxValue;
    }
    else
    {
      int.TryParse(value, out result);
    }

    return result;
  }
  /// <summary>
  /// Follows the same steps as ParseBoundedInt but returns short. Text over 10 characters becomes
  /// short.MaxValue, and 10-digit text is compared with the digits of int.MaxValue. Shorter text
  /// goes through short.TryParse, which leaves 0 when the text does not parse or fit.
  /// </summary>
  private short ParseBoundedShort(string value)
  {
    short result = 0;

    if (value.Length > 10)
    {
      result = short.MaxValue;
    }
    else if (value.Length >= 10)
    {
      string maxText = int.MaxValue.ToString();
      for (int i = 0; i < value.Length; i++)
      {
        int digit = int.Parse(value[i].ToString());
        int maxDigit = int.Parse(maxText[i].ToString());
        if (digit > maxDigit)
          return short.MaxValue;
        if (digit < maxDigit)
          return short.Parse(value);
      }
      return short.MaxValue;
    }
    else
    {
      short.TryParse(value, out result);
    }

    return result;
  }
  #endregion
  #endregion
}
