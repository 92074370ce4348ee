/*
 * Static helpers that turn enum values into strings and back, read an attribute or a child element
 * from XML nodes, and cut or rebuild separator-delimited path strings. Every string these
 * converters compare against or return comes from RecordTableEnumerator.b. ParseToken builds its
 * text-to-index dictionary on first use and stores it in LookupTables.TokenNameMap, so later calls
 * reuse it. The other methods keep no state and can be called in any order.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Web;
using Spire.License;
using LanvoDex;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeConverter {
/// <summary>
/// Kinds 0, 1 and 2 each have a case; any other value, including an undefined cast, falls through
/// to the name after the switch.
/// </summary>
internal static string GetKindName(ResultKind kind) {

switch (kind) {case (ResultKind)0:  return RecordTableEnumerator.b(@"", 6);case (ResultKind)1:  return RecordTableEnumerator.b(@"", 6);case (ResultKind)2:  return RecordTableEnumerator.b(@"", 6);}
return RecordTableEnumerator.b(@"", 6);
}

/// <summary>
/// Returns null both when the node is not an element and when AttributeReader finds no attribute,
/// so callers cannot tell these cases apart.
/// </summary>
internal static string ReadAttributeValue(XmlNode node, string name) {

if (node is XmlElement) {

XmlAttribute attribute = AttributeReader.GetAttribute((XmlElement)node, name);if (attribute != null){

return attribute.Value ;}

}
return null;
}

/// <summary>
/// Looks only at direct children and skips text, comment and other non-element nodes. It returns
/// the first element whose LocalName matches exactly, so a namespace prefix is ignored and case
/// matters. It returns null when nothing matches.
/// </summary>
internal static XmlElement FindChildElement(XmlNode node, string localName) {

XmlNodeList children = node.ChildNodes;for (int index = 0; index < children.Count; index++) {

if (!(children[index] is XmlElement)){

continue ;}
XmlElement element = (XmlElement)children[index];if (element.LocalName == localName){

return element ;}

}
return null;
}

/// <summary>
/// Writing S for the separator, "aSbSc" with tail "x" gives "aSbSx" because the last separator is
/// kept. A path with no separator is kept whole, so "abc" gives "abcx".
/// </summary>
internal static string ReplaceAfterLastSeparator(string path, string tail) {

int position = path.LastIndexOf(RecordTableEnumerator.b(@"", 1));if (position != -1){

path = path.Substring(0, position + 1);}
return path + tail;
}

/// <summary>
/// First drops the last segment together with its separator, so "aSbSc" becomes "aSb". A trailing
/// separator only drops an empty segment, so "aSbS" also becomes "aSb".
/// </summary>
internal static string TrimLastSegment(string path) {

int position = path.LastIndexOf(RecordTableEnumerator.b(@"", 9));if (position != -1){

path = path.Substring(0, position);}

// A result of one character or less is returned unchanged. Otherwise only the text after the new
// last separator is kept, so "aSb" becomes "b". A path with no separator at all comes back whole.
if (path.Length > 1){

position = path.LastIndexOf(RecordTableEnumerator.b(@"", 9));if (position != -1){

path = path.Substring(position + 1);}

}
return path;
}

/// <summary>
/// Writing M for what b(@"", 2) returns, "aMb" becomes "aMMbM". A path without M just gets M
/// appended, so "ab" becomes "abM".
/// </summary>
internal static string WrapLastSegment(string path) {

int position = path.LastIndexOf(RecordTableEnumerator.b(@"", 2));if (position != -1){

string head = path.Substring(0, position + 1);string tail = path.Substring(position + 1);return head + RecordTableEnumerator.b(@"", 2) + tail + RecordTableEnumerator.b(@"", 2);}
return path + RecordTableEnumerator.b(@"", 2);
}

/// <summary>
/// Returns true when the first or the last character is a carriage return, line feed or space; tabs
/// do not count. An empty string returns false, and a null text throws on the Length access.
/// </summary>
internal static bool IsWhitespaceBounded(string text) {

if(text.Length != 0)
{
var ch = text[0];switch(ch)
{
case '\r':
case '\n':case ' ':

return true ;

}
// For a one-character string this checks the same character a second time, which gives the same
// answer.
ch = text[text.Length - 1];switch(ch)
{
case '\r':
case '\n':case ' ':

return true ;

}
}
return false;
}

/// <summary>
/// Kinds 0 through 34 each have a case; any value outside that range gets the fallback name after
/// the switch.
/// </summary>
internal static string GetTokenName(TokenKind2 kind) {

switch (kind) {case (TokenKind2)0:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)1:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)2:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)3:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)4:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)5:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)6:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)7:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)8:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)9:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)10:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)11:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)12:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)13:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)14:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)15:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)16:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)17:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)18:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)19:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)20:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)21:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)22:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)23:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)24:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)25:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)26:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)27:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)28:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)29:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)30:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)31:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)32:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)33:  return RecordTableEnumerator.b(@"", 16);case (TokenKind2)34:  return RecordTableEnumerator.b(@"", 16);}
return RecordTableEnumerator.b(@"", 16);
}

/// <summary>
/// Null text gives kind 22, the same result as text that is not in the table.
/// </summary>
internal static TokenKind2 ParseToken(string text) {
if (text == null){

return (TokenKind2)22 ;}
// The dictionary is filled only when the shared field is still null. Later calls skip this block
// and reuse the stored map.
if (LookupTables.TokenNameMap == null){

Dictionary<string, int> map = new Dictionary<string, int>(34);map.Add(RecordTableEnumerator.b(@"", 3), 0);map.Add(RecordTableEnumerator.b(@"", 3), 1);map.Add(RecordTableEnumerator.b(@"", 3), 2);map.Add(RecordTableEnumerator.b(@"", 3), 3);map.Add(RecordTableEnumerator.b(@"", 3), 4);map.Add(RecordTableEnumerator.b(@"", 3), 5);map.Add(RecordTableEnumerator.b(@"", 3), 6);map.Add(RecordTableEnumerator.b(@"", 3), 7);map.Add(RecordTableEnumerator.b(@"", 3), 8);map.Add(RecordTableEnumerator.b(@"", 3), 9);map.Add(RecordTableEnumerator.b(@"", 3), 10);map.Add(RecordTableEnumerator.b(@"", 3), 11);map.Add(RecordTableEnumerator.b(@"", 3), 12);map.Add(RecordTableEnumerator.b(@"", 3), 13);map.Add(RecordTableEnumerator.b(@"", 3), 14);map.Add(RecordTableEnumerator.b(@"", 3), 15);map.Add(RecordTableEnumerator.b(@"", 3), 16);map.Add(RecordTableEnumerator.b(@"", 3), 17);map.Add(RecordTableEnumerator.b(@"", 3), 18);map.Add(RecordTableEnumerator.b(@"", 3), 19);map.Add(RecordTableEnumerator.b(@"", 3), 20);map.Add(RecordTableEnumerator.b(@"", 3), 21);map.Add(RecordTableEnumerator.b(@"", 3), 22);map.Add(RecordTableEnumerator.b(@"", 3), 23);map.Add(RecordTableEnumerator.b(@"", 3), 24);map.Add(RecordTableEnumerator.b(@"", 3), 25);map.Add(RecordTableEnumerator.b(@"", 3), 26);map.Add(RecordTableEnumerator.b(@"", 3), 27);map.Add(RecordTableEnumerator.b(@"", 3), 28);map.Add(RecordTableEnumerator.b(@"", 3), 29);map.Add(RecordTableEnumerator.b(@"", 3), 30);map.Add(RecordTableEnumerator.b(@"", 3), 31);map.Add(RecordTableEnumerator.b(@"", 3), 32);map.Add(RecordTableEnumerator.b(@"", 3), 33);LookupTables.TokenNameMap = map;}

// The stored index is not the enum value for every entry. Indices 0–6 and 18–21 map to the same
// numbers, 7–14 map to 10–17, 15–17 map to 7–9, and 22–33 map to 23–34. For example, index 15
// gives kind 7, and no index yields kind 22.
int index;if (LookupTables.TokenNameMap.TryGetValue(text, out index)){

switch (index) {case 0:  return (TokenKind2)0;case 1:  return (TokenKind2)1;case 2:  return (TokenKind2)2;case 3:  return (TokenKind2)3;case 4:  return (TokenKind2)4;case 5:  return (TokenKind2)5;case 6:  return (TokenKind2)6;case 7:  return (TokenKind2)10;case 8:  return (TokenKind2)11;case 9:  return (TokenKind2)12;case 10:  return (TokenKind2)13;case 11:  return (TokenKind2)14;case 12:  return (TokenKind2)15;case 13:  return (TokenKind2)16;case 14:  return (TokenKind2)17;case 15:  return (TokenKind2)7;case 16:  return (TokenKind2)8;case 17:  return (TokenKind2)9;case 18:  return (TokenKind2)18;case 19:  return (TokenKind2)19;case 20:  return (TokenKind2)20;case 21:  return (TokenKind2)21;case 22:  return (TokenKind2)23;case 23:  return (TokenKind2)24;case 24:  return (TokenKind2)25;case 25:  return (TokenKind2)26;case 26:  return (TokenKind2)27;case 27:  return (TokenKind2)28;case 28:  return (TokenKind2)29;case 29:  return (TokenKind2)30;case 30:  return (TokenKind2)31;case 31:  return (TokenKind2)32;case 32:  return (TokenKind2)33;case 33:  return (TokenKind2)34;}

}
// Text that is not in the map falls back to kind 22, the kind that only null or unknown input
// produces.
return (TokenKind2)22;
}

/// <summary>
/// Kinds 0 through 5 each have a case; any other value gets the fallback name.
/// </summary>
internal static string GetLayoutName(LayoutKind kind) {

switch (kind) {case (LayoutKind)0:  return RecordTableEnumerator.b(@"", 1);case (LayoutKind)1:  return RecordTableEnumerator.b(@"", 1);case (LayoutKind)2:  return RecordTableEnumerator.b(@"", 1);case (LayoutKind)3:  return RecordTableEnumerator.b(@"", 1);case (LayoutKind)4:  return RecordTableEnumerator.b(@"", 1);case (LayoutKind)5:  return RecordTableEnumerator.b(@"", 1);}
return RecordTableEnumerator.b(@"", 1);
}

/// <summary>
/// The comparisons run in order and the first exact, case-sensitive match wins.
/// </summary>
internal static LayoutKind ParseLayout(string text) {
if (text != null){

if (text == RecordTableEnumerator.b(@"", 0)){

return (LayoutKind)0 ;}

if (text == RecordTableEnumerator.b(@"", 0)){

return (LayoutKind)1 ;}

if (text == RecordTableEnumerator.b(@"", 0)){

return (LayoutKind)2 ;}

if (text == RecordTableEnumerator.b(@"", 0)){

return (LayoutKind)3 ;}

if (text == RecordTableEnumerator.b(@"", 0)){

return (LayoutKind)4 ;}

if (text == RecordTableEnumerator.b(@"", 0)){

return (LayoutKind)5 ;}

}
// Null or unmatched text returns kind 0, so callers cannot tell unknown input from a real kind-0
// value.
return (LayoutKind)0;
}

}
