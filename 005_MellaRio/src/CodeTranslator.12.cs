/*
 * Converts text tokens to enum values and back, and supplies small XML lookup and string-path
 * helpers. Each Parse method compares its input in order against strings from
 * RecordTableEnumerator.DecodeString, using one fixed key per method, and returns a default for
 * null or unmatched text. Each Format method maps an enum value back to a decoded string through a
 * switch whose default arm covers values outside the named members. ParseDataFormatKind builds a
 * dictionary in LookupTables on its first call and reuses it on later calls. The path helpers find
 * the last occurrence of a decoded separator and slice the text around it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeTranslator
{
 /// <summary>
 /// Null text and text matching no branch both return BandInput.None. Comparisons use ordinal,
 /// case-sensitive string equality, and the first matching branch wins.
 /// </summary>
 internal static BandInput ParseSheetRefKind(string text)
 {
  int key = 11;
  if (text == null)
  {
   return BandInput.None;
  }
  // Each call decodes the candidate string again instead of caching it.
  if (text == RecordTableEnumerator.DecodeString("", key))
  {
   return BandInput.Custom;
  }
  if (text == RecordTableEnumerator.DecodeString("", key))
  {
   return BandInput.None;
  }
  if (text == RecordTableEnumerator.DecodeString("", key))
  {
   return BandInput.Both;
  }
  if (text == RecordTableEnumerator.DecodeString("", key))
  {
   return BandInput.Column;
  }
  if (text == RecordTableEnumerator.DecodeString("", key))
  {
   return BandInput.Row;
  }
  return BandInput.None;
 }

 /// <summary>
 /// The default arm also handles integers cast to BandInput that match no named member.
 /// </summary>
 internal static string FormatSheetRef(BandInput value)
 {
  int key = 14;
  switch (value)
  {
  case BandInput.None:
   return RecordTableEnumerator.DecodeString("", key);
  case BandInput.Row:
   return RecordTableEnumerator.DecodeString("", key);
  case BandInput.Column:
   return RecordTableEnumerator.DecodeString("", key);
  case BandInput.Both:
   return RecordTableEnumerator.DecodeString("", key);
  case BandInput.Custom:
   return RecordTableEnumerator.DecodeString("", key);
  default:
   return RecordTableEnumerator.DecodeString("", key);
  }
 }

 /// <summary>
 /// Returns Rotation2.None for null text and for text matching none of the decoded strings.
 /// </summary>
 internal static Rotation2 ParseValueKind3(string text)
 {
  int key = 19;
  if (text == null)
  {
   return Rotation2.None;
  }
  if (text == RecordTableEnumerator.DecodeString("", key))
  {
   return Rotation2.Clockwise;
  }
  if (text == RecordTableEnumerator.DecodeString("", key))
  {
   return Rotation2.None;
  }
  if (text == RecordTableEnumerator.DecodeString("", key))
  {
   return Rotation2.CounterClockwise;
  }
  return Rotation2.None;
 }

 /// <summary>
 /// Each arm decodes with key 17, and the default arm handles values outside the three named
 /// members.
 /// </summary>
 internal static string FormatValue(Rotation2 value)
 {
  int key = 17;
  switch (value)
  {
  case Rotation2.CounterClockwise:
   return RecordTableEnumerator.DecodeString("", key);
  case Rotation2.None:
   return RecordTableEnumerator.DecodeString("", key);
  case Rotation2.Clockwise:
   return RecordTableEnumerator.DecodeString("", key);
  default:
   return RecordTableEnumerator.DecodeString("", key);
  }
 }

 /// <summary>
 /// Returns DataFormatKind.General for null text, for unknown text and for the index that maps to
 /// General.
 /// </summary>
 internal static DataFormatKind ParseDataFormatKind(string text)
 {
  int key = 4;
  int index;
  if (text == null)
  {
   return DataFormatKind.General;
  }
  // The dictionary is built only while the shared field is still null, so the first call pays for
  // decoding and later calls only look up. Dictionary.Add throws ArgumentException if two decoded
  // keys are equal.
  if (LookupTables.DataFormatKindIndices == null)
  {
   Dictionary<string, int> indices = new Dictionary<string, int>(6);
   indices.Add(RecordTableEnumerator.DecodeString("", key), 0);
   indices.Add(RecordTableEnumerator.DecodeString("", key), 1);
   indices.Add(RecordTableEnumerator.DecodeString("", key), 2);
   indices.Add(RecordTableEnumerator.DecodeString("", key), 3);
   indices.Add(RecordTableEnumerator.DecodeString("", key), 4);
   indices.Add(RecordTableEnumerator.DecodeString("", key), 5);
   LookupTables.DataFormatKindIndices = indices;
  }
  // The lookup uses the dictionary's default comparer, so matching is exact and case-sensitive.
  if (!LookupTables.DataFormatKindIndices.TryGetValue(text, out index))
  {
   return DataFormatKind.General;
  }
  // The index is the key's insertion position above, so the fourth key added (index 3) yields
  // Percent.
  switch (index)
  {
  case 0:
   return DataFormatKind.Text;
  case 1:
   return DataFormatKind.Date;
  case 2:
   return DataFormatKind.General;
  case 3:
   return DataFormatKind.Percent;
  case 4:
   return DataFormatKind.Currency;
  case 5:
   return DataFormatKind.Number;
  default:
   return DataFormatKind.General;
  }
 }

 /// <summary>
 /// The switch order does not need to match the dictionary order in ParseDataFormatKind, because
 /// each side names its enum members explicitly.
 /// </summary>
 internal static string FormatDataFormat(DataFormatKind value)
 {
  int key = 6;
  switch (value)
  {
  case DataFormatKind.General:
   return RecordTableEnumerator.DecodeString("", key);
  case DataFormatKind.Number:
   return RecordTableEnumerator.DecodeString("", key);
  case DataFormatKind.Currency:
   return RecordTableEnumerator.DecodeString("", key);
  case DataFormatKind.Date:
   return RecordTableEnumerator.DecodeString("", key);
  case DataFormatKind.Percent:
   return RecordTableEnumerator.DecodeString("", key);
  case DataFormatKind.Text:
   return RecordTableEnumerator.DecodeString("", key);
  default:
   return RecordTableEnumerator.DecodeString("", key);
  }
 }

 /// <summary>
 /// Center is returned for null text, for unmatched text and for one explicit match.
 /// </summary>
 internal static Alignment2 ParseAxisKind(string text)
 {
  int key = 15;
  if (text == null)
  {
   return Alignment2.Center;
  }
  if (text == RecordTableEnumerator.DecodeString("", key))
  {
   return Alignment2.Far;
  }
  if (text == RecordTableEnumerator.DecodeString("", key))
  {
   return Alignment2.Center;
  }
  if (text == RecordTableEnumerator.DecodeString("", key))
  {
   return Alignment2.Near;
  }
  return Alignment2.Center;
 }

 internal static string FormatAxis(Alignment2 value)
 {
  int key = 12;
  switch (value)
  {
  case Alignment2.Near:
   return RecordTableEnumerator.DecodeString("", key);
  case Alignment2.Center:
   return RecordTableEnumerator.DecodeString("", key);
  case Alignment2.Far:
   return RecordTableEnumerator.DecodeString("", key);
  default:
   return RecordTableEnumerator.DecodeString("", key);
  }
 }

 /// <summary>
 /// Returns null when the node is null or is not an element, such as a text or comment node, and
 /// when the attribute is absent. Otherwise it returns the attribute's Value as found by
 /// XmlHelper2.GetAttribute.
 /// </summary>
 internal static string GetAttributeValue(XmlNode node, string name)
 {
  if (node is XmlElement)
  {
   XmlAttribute attribute = XmlHelper2.GetAttribute((XmlElement)node, name);
   if (attribute == null)
   {
    return null;
   }
   return attribute.Value;
  }
  return null;
 }

 /// <summary>
 /// Scans only direct children and returns the first element whose LocalName matches, so the
 /// namespace prefix is ignored. Returns null if none matches. A null node throws when ChildNodes
 /// is read.
 /// </summary>
 internal static XmlElement FindChildElement(XmlNode node, string localName)
 {
  XmlNodeList children = node.ChildNodes;
  for (int i = 0; i < children.Count; i++)
  {
   XmlElement element = children[i] as XmlElement;
   if (element != null && element.LocalName == localName)
   {
    return element;
   }
  }
  return null;
 }

 /// <summary>
 /// Keeps everything up to and including the last separator, then appends name. For A, separator, B
 /// with name C, the result is A, separator, C. With no separator, name is appended to the whole
 /// path.
 /// </summary>
 internal static string AppendToPath(string path, string name)
 {
  int key = 0;
  int index = path.LastIndexOf(RecordTableEnumerator.DecodeString("", key));
  if (index != -1)
  {
   path = path.Substring(0, index + 1);
  }
  return path + name;
 }

 /// <summary>
 /// Both searches use the same decoded separator. The first search drops the last separator and
 /// everything after it. The second search keeps only the text after the next-to-last separator.
 /// For A, separator, B, separator, C, the first step leaves A, separator, B, and the second
 /// returns B. With a single separator, A, separator, B becomes A.
 /// </summary>
 internal static string StripLastSegment(string text)
 {
  int key = 17;
  int index = text.LastIndexOf(RecordTableEnumerator.DecodeString("", key));
  if (index != -1)
  {
   text = text.Substring(0, index);
  }
  index = text.LastIndexOf(RecordTableEnumerator.DecodeString("", key));
  // The length check stops the second slice when only one character remains.
  if (index != -1 && text.Length > 1)
  {
   text = text.Substring(index + 1);
  }
  return text;
 }

 /// <summary>
 /// All three decodes use key 19, so the search string and the inserted string are the same value
 /// S. For A, S, B, the result is A, S, S, B, S: S is inserted after the existing separator and
 /// appended at the end. With no S present, S is only appended.
 /// </summary>
 internal static string QuoteLastSegment(string text)
 {
  int index;
  string head, tail;
  int key = 19;
  index = text.LastIndexOf(RecordTableEnumerator.DecodeString("", key));
  if (index != -1)
  {
   head = text.Substring(0, index + 1);
   tail = text.Substring(index + 1);
   return head + RecordTableEnumerator.DecodeString("", key) + tail + RecordTableEnumerator.DecodeString("", key);
  }
  return text + RecordTableEnumerator.DecodeString("", key);
 }

 /// <summary>
 /// Empty text returns false. Otherwise the result is true when the first or last character is a
 /// space, line feed or carriage return, so "ab " and " a" are true. Tabs and other whitespace are
 /// not checked.
 /// </summary>
 internal static bool IsBlankLine(string text)
 {
  if (text.Length == 0)
  {
   return false;
  }
  char first = text[0];
  if (first == ' ' || first == '\n' || first == '\r')
  {
   return true;
  }
  char last = text[text.Length - 1];
  return last == ' ' || last == '\n' || last == '\r';
 }

 /// <summary>
 /// Maps each named ImageFormat4 member to its own decoded string, all using key 16. The default
 /// arm covers integer values cast to the enum that match no case.
 /// </summary>
 internal static string FormatCellError(ImageFormat4 value)
 {
  int key = 16;
  switch (value)
  {
  case ImageFormat4.Unknown:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Bmp:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Jpeg:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Png:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Gif:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Tiff:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Emf:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Wmf:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Icon:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Exif:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.MemoryBmp:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Pict:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Dib:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Rle:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Jfif:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Jpe:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Jpg:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Tif:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Ico:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Cur:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Svg:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Wdp:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Hdp:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Jxr:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Pcx:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Tga:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Psd:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Eps:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Pdf:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Xps:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Wmz:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Emz:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Pcz:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Dds:
   return RecordTableEnumerator.DecodeString("", key);
  case ImageFormat4.Webp:
   return RecordTableEnumerator.DecodeString("", key);
  default:
   return RecordTableEnumerator.DecodeString("", key);
  }
 }
}
