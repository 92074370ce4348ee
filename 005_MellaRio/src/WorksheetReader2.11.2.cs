/*
 * Turns XML elements read with an XmlTextReader into in-memory objects (PageCache, ArrayNode,
 * BorderInfo) and also writes component records into a CellStyle5 and sizes a colon-separated
 * range. Each reader method follows one pattern: it reads the attributes while positioned on the
 * start tag, returns early for a self-closing element, and otherwise walks the children. In that
 * walk, non-element nodes and unmatched names are skipped and ReadEndElement leaves the reader
 * after the element. Element and attribute names are obtained from RecordTableEnumerator.b with
 * the method's stringKey.
 */
using System.Xml;
using System.Xml.Schema;
using System.Web.UI;
using System.Web.UI.WebControls;
using MellaRio.Core.Spreadsheet.Collections;
internal partial class WorksheetReader2
{
 private PageCache ReadTableRecord(System.Xml.XmlTextReader reader,Cell3 cell)
 {
  int stringKey=6;
  int index=0;
  PageCache result=new PageCache(cell);
  // Attributes must be read here, before reader.Read() moves the reader off the start tag.
  string horizontal=reader.GetAttribute("ShowHorizontalScroll");
  string vertical=reader.GetAttribute("ShowVerticalScroll");
  string tabs=reader.GetAttribute("ShowSheetTabs");
  if(horizontal!=null)
  {
   result.IsBusy(ValueFormatter.anio(horizontal));
  }
  if(vertical==RecordTableEnumerator.b("",stringKey))
  {
   result.IsEnabled(false);
  }
  // A match calls IsBusy(true) after the horizontal value was applied, so it overrides that
  // earlier setting.
  if(tabs==RecordTableEnumerator.b("",stringKey))
  {
   result.IsBusy(true);
  }
  // A self-closing element has no end tag, so Skip consumes it and returning here avoids a
  // ReadEndElement that would throw.
  if(reader.IsEmptyElement)
  {
   reader.Skip();
   return result;
  }
  index=0;
  reader.Read();
  while(reader.NodeType!=System.Xml.XmlNodeType.EndElement)
  {
   // MoveToContent passes over whitespace and comments; any remaining non-element node, such as
   // text, is skipped whole.
   reader.MoveToContent();
   if(reader.NodeType!=System.Xml.XmlNodeType.Element)
   {
    reader.Skip();
    continue;
   }
   if(reader.LocalName==RecordTableEnumerator.b("",stringKey))
   {
    CellValue6 value=ReadValueElement(reader,cell);
    result.Requests().aufd(value);
   }
   else if(reader.LocalName==RecordTableEnumerator.b("",stringKey))
   {
    // index numbers the matching children so each gets its own builder from bbdd: three such
    // children use 0, 1 and 2.
    ColumnBuilder column=result.Pages().bbdd(index);
    ReadAttributePair(reader,column);
    index++;
   }
   else
   {
    reader.Skip();
   }
  }
  reader.ReadEndElement();
  return result;
 }
 /// <summary>
 /// Returns null for an empty element or when the number of child values is anything other than 2
 /// or 3.
 /// </summary>
 private ArrayNode ReadSeriesGroup(System.Xml.XmlTextReader reader,Cell3 cell)
 {
  int stringKey=14;
  ArrayNode result=new ArrayNode(context.lnj().tcn(),cell);
  if(reader.IsEmptyElement)
  {
   reader.Skip();
   return null;
  }
  RequestQueue values=new RequestQueue(cell);
  System.Collections.ArrayList colors=new System.Collections.ArrayList(3);
  reader.Read();
  while(reader.NodeType!=System.Xml.XmlNodeType.EndElement)
  {
   reader.MoveToContent();
   if(reader.NodeType!=System.Xml.XmlNodeType.Element)
   {
    reader.Skip();
    continue;
   }
   // A reference comparison matches only when namespaceUri is the same string instance the reader
   // returns, as with strings atomized in the reader's NameTable; any other child is skipped.
   if(!object.ReferenceEquals(reader.NamespaceURI,namespaceUri))
   {
    reader.Skip();
    continue;
   }
   if(reader.LocalName==RecordTableEnumerator.b("",stringKey))
   {
    CellValue6 value=ReadValueElement(reader,cell);
    values.aufd(value);
   }
   else if(reader.LocalName==RecordTableEnumerator.b("",stringKey))
   {
    ThemeColor color=CommentWriter.phy(reader,workbook);
    colors.Add(color);
   }
   else
   {
    reader.Skip();
   }
  }
  reader.ReadEndElement();
  // Colors are taken by position, so there must be at least as many colors as values, or the
  // indexing throws ArgumentOutOfRangeException. Two values fill axzi/axzk, and three also fill
  // the middle slot axzj/axzq.
  if(values.Count==2)
  {
   result.axzi=values.aufd(0);
   result.axzk=values.aufd(1);
   result.axzs((ThemeColor)colors[0]);
   result.axzx((ThemeColor)colors[1]);
  }
  else if(values.Count==3)
  {
   result.axzi=values.aufd(0);
   result.axzj=values.aufd(1);
   result.axzk=values.aufd(2);
   result.axzs((ThemeColor)colors[0]);
   result.axzq((ThemeColor)colors[1]);
   result.axzx((ThemeColor)colors[2]);
  }
  else
  {
   result=null;
  }
  return result;
 }
 private BorderInfo ReadDataPoint(System.Xml.XmlTextReader reader,Cell3 cell,bool useExisting)
 {
  int stringKey=2;
  CellValue6 value=null;
  BorderInfo result=null;
  // With useExisting the object from cell.xuo() is updated in place, so values it already holds,
  // such as rfe, carry into the child loop.
  if(useExisting)
  {
   result=cell.xuo();
  }
  else
  {
   result=new BorderInfo(context.lnj().tcn(),cell);
  }
  string flagText=reader.GetAttribute(RecordTableEnumerator.b("",stringKey));
  string borderText=reader.GetAttribute(RecordTableEnumerator.b("",stringKey));
  string firstText=reader.GetAttribute(RecordTableEnumerator.b("",stringKey));
  string verticalText=reader.GetAttribute(RecordTableEnumerator.b("",stringKey));
  string horizontalText=reader.GetAttribute(RecordTableEnumerator.b("",stringKey));
  string secondText=reader.GetAttribute(RecordTableEnumerator.b("",stringKey));
  string thirdText=reader.GetAttribute(RecordTableEnumerator.b("",stringKey));
  string fourthText=reader.GetAttribute(RecordTableEnumerator.b("",stringKey));
  string switchText=reader.GetAttribute(RecordTableEnumerator.b("",stringKey));
  // Only the presence of this attribute matters; its text is not read.
  if(flagText!=null)
  {
   result.rfv(FlagState.Custom);
  }
  else
  {
   result.rfv(FlagState.Automatic);
  }
  if(borderText==null)
  {
   result.rfy().axyz(BorderStyle10.None);
  }
  else
  {
   result.rfy().axyz(BorderStyle10.Solid);
  }
  if(firstText!=null)
  {
   result.rfv(ValueFormatter.anip(firstText));
  }
  if(secondText!=null)
  {
   result.rfv(ValueFormatter.aniq(secondText));
  }
  if(verticalText==null)
  {
   result.rfz().arcg(AlignmentKind3.Default);
  }
  else
  {
   result.rfz().arcg(AlignmentKind3.Custom);
  }
  // This test is inverted relative to the vertical one: absence gives Custom here but Default
  // above.
  if(horizontalText==null)
  {
   result.rfz().arcj(AlignmentKind3.Custom);
  }
  else
  {
   result.rfz().arcj(AlignmentKind3.Default);
  }
  if(thirdText!=null)
  {
   result.rfv(ValueFormatter.anhs(thirdText));
  }
  if(fourthText!=null)
  {
   result.rft(ValueFormatter.anhs(fourthText));
  }
  if(switchText==RecordTableEnumerator.b("",stringKey))
  {
   result.rfv(false);
  }
  if(reader.IsEmptyElement)
  {
   reader.Skip();
   return result;
  }
  reader.Read();
  while(reader.NodeType!=System.Xml.XmlNodeType.EndElement)
  {
   reader.MoveToContent();
   if(reader.NodeType!=System.Xml.XmlNodeType.Element)
   {
    reader.Skip();
    continue;
   }
   if(reader.LocalName==RecordTableEnumerator.b("",stringKey))
   {
    value=ReadValueElement(reader,cell);
    // A formula clears rfe so it always lands in rfe. Otherwise the first value fills rfe and
    // later ones overwrite rff: A then B gives rfe=A, rff=B, while A then formula F gives rfe=F.
    if(value.Mode()==CellKind.Formula)
    {
     result.rfe=null;
    }
    if(result.rfe!=null)
    {
     result.rff=value;
    }
    else
    {
     result.rfe=value;
    }
   }
   else if(reader.LocalName==RecordTableEnumerator.b("",stringKey))
   {
    result.rfv(CommentWriter.phy(reader,workbook));
   }
   else if(reader.LocalName==RecordTableEnumerator.b("",stringKey))
   {
    result.rfz().arcg(CommentWriter.phy(reader,workbook));
   }
   else if(reader.LocalName==RecordTableEnumerator.b("",stringKey))
   {
    result.rfz().arcj(CommentWriter.phy(reader,workbook));
   }
   else if(reader.LocalName==RecordTableEnumerator.b("",stringKey))
   {
    result.rft(CommentWriter.phy(reader,workbook));
   }
   else if(reader.LocalName==RecordTableEnumerator.b("",stringKey))
   {
    result.rfy().axyz(CommentWriter.phy(reader,workbook));
   }
   else
   {
    reader.Skip();
   }
  }
  reader.ReadEndElement();
  return result;
 }
 /// <summary>
 /// Writes each non-null component in a fixed order: Output, Input, Errors, Timer, Cache, Log.
 /// Output writes yse when present and falls back to ysd otherwise, never both.
 /// </summary>
 internal static void WriteRecordBody(CellStyle5 style,ComponentSet components)
 {
  if(components.Output!=null)
  {
   if(components.Output.yse!=null)
   {
    FormulaPattern.WriteTo(components.Output.yse,style);
   }
   else if(components.Output.ysd!=null)
   {
    components.Output.ysd.aezo(style);
   }
  }
  if(components.Input!=null)
  {
   components.Input.yqj(style);
  }
  if(components.Errors!=null)
  {
   components.Errors.naf(style);
  }
  if(components.Timer!=null)
  {
   StringRecord record=components.Timer;
   // The count is written only when positive and the text only when non-empty.
   if(record.CharCount()>0)
   {
    style.apcb(record.CharCount());
   }
   if(record.Text()!=null&&record.Text().Length>0)
   {
    style.apbg(record.Text());
   }
  }
  if(components.Cache!=null)
  {
   components.Cache.apri(style,true);
  }
  if(components.Log!=null)
  {
   components.Log.absf(style);
  }
 }
 private static void ParseRangeSize(string range,out int firstSize,out int secondSize)
 {
  int index=0;
  while(index<range.Length&&range[index]!=':')
  {
   index++;
  }
  // No colon, including an empty string, means a single cell, so both sizes are 1.
  if(index==range.Length)
  {
   firstSize=1;
   secondSize=1;
   return;
  }
  int firstStart=0;
  int firstEnd=0;
  int secondStart=0;
  int secondEnd=0;
  DateConverter.avft(range.Substring(0,index),out firstStart,out secondStart);
  DateConverter.avft(range.Substring(index+1),out firstEnd,out secondEnd);
  // Sizes are inclusive. If the start parses to (2,3) and the end to (5,4), the sizes are 4 and 2,
  // and a reversed range yields zero or a negative size.
  firstSize=firstEnd-firstStart+1;
  secondSize=secondEnd-secondStart+1;
 }
}
