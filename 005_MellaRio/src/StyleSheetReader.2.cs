/*
 * Reads a drawing description from XML and builds one shape on the workbook context from it.
 * ReadStyleXml is the entry point. It takes style attributes from the reader's current element,
 * creates and positions the shape through CreateShape, and opens a package part through OpenPart.
 * It then parses that part in two passes: ReadStyles fills the shared styles table with CellStyle7
 * entries keyed by id, then ReadLayoutNodes walks the layout tree through ReadShapeNode,
 * ReadShapeProperties and ReadShapeItems, resolving style ids against that table. The remaining
 * helpers turn attribute text into lengths, colors, angles, enum values and cell references,
 * several of them through lazily built static lookup tables in LookupTables2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class StyleSheetReader
{
   /// <summary>
   /// Context that supplies the package archive (aysq) and the collection from aysh.afnx(), which
   /// is used for new RangeCell objects, size conversions and reference checks.
   /// </summary>
   private WorkbookContext3 owner;
   /// <summary>
   /// Maps a style id to a CellStyle7; ReadStyles fills it and every later step reads it. The
   /// Hashtable indexer returns null for a missing id instead of throwing, while Add throws on a
   /// repeated id.
   /// </summary>
   private Hashtable styles;

   /// <summary>
   /// The styles table starts empty and each ReadStyles call clears it again, so it only holds the
   /// styles of the part being read.
   /// </summary>
   internal StyleSheetReader(WorkbookContext3 org)
   {
      owner=org;
      styles=new Hashtable();
   }

   /// <summary>
   /// Reads one drawing element at the reader's position. width and height are the size handed to
   /// the shape, wStyleLabel holds its anchor and box values, and wParam is where the shape is
   /// created. The reader ends up past the element whether or not it had attributes.
   /// </summary>
   internal void ReadStyleXml(WorkbookContext wParam,int width,int height,Hashtable wStyleLabel,XmlTextReader reader)
   {
      if(reader.HasAttributes)
      {
         // Only the attribute matched below is copied into this style. The style then feeds
         // CreateShape through yvi and builds the part path through yvg.
         CellStyle7 styleLabel=new CellStyle7();
         while(reader.MoveToNextAttribute()) 
         {
            if(reader.LocalName.ToLower()==RecordTableEnumerator.b("",11))
            {
               styleLabel.yvh(NumberFormatter.abxx(reader.Value));
            }
         }  
         // MoveToNextAttribute leaves the reader on an attribute. Moving back to the element lets
         // the closing Skip pass over the whole element and its children instead of starting from
         // the attribute.
         reader.MoveToElement();    
         WorkbookContext2 wShapeContainer=CreateShape(wParam,wStyleLabel,styleLabel,width,height);
         // Cleared here; ReadShapeProperties sets it back to true only when its second element
         // kind appears, so after parsing the flag records whether that element was present.
         wShapeContainer.roj(false);
         // OpenPart returns null when no part exists at the built path, and the stream goes
         // straight into XmlNodeHelper.bayd.
         Stream stream = OpenPart(styleLabel.yvg()+RecordTableEnumerator.b("",11));
         XmlDocument xmlTitle = XmlNodeHelper.bayd(stream); 
         XmlNodeList nodes1 = xmlTitle.GetElementsByTagName(RecordTableEnumerator.b("",11));
         // Styles must be loaded before the layout pass, because ReadShapeNode and its callees
         // look up style ids in the table this call fills.
         ReadStyles(nodes1);
         XmlNodeList nodes = xmlTitle.GetElementsByTagName(RecordTableEnumerator.b("",11)); 
         ReadLayoutNodes(nodes,wShapeContainer);   
      }
      // Skip moves past the current element including its children, so the caller's reader
      // continues at the next sibling.
      reader.Skip();
   }

   /// <summary>
   /// Converts length text to a whole pixel count. Each suffix branch removes the last two
   /// characters and parses the rest with double.Parse, so the suffix must sit at the end even
   /// though the test finds it anywhere in the lowercased text. Example for the first branch: a
   /// numeric part of 12 gives 12*96/72+0.005 = 16.005, which truncates to 16. Text with no matched
   /// suffix is parsed whole, and non-numeric text throws FormatException.
   /// </summary>
   public static int ParseLengthToPixels(string value)
   {
      if(value.ToLower().IndexOf(RecordTableEnumerator.b("",10))>-1)
      {
         return (int)(double.Parse(value.Substring(0,value.Length-2))*96d/72d+0.005);
      }
      if(value.ToLower().IndexOf(RecordTableEnumerator.b("",10))>-1)
      {
         // Example: a numeric part of 1.5 gives 1.5*96 = 144. No rounding offset is added here, so
         // the cast only truncates.
         return (int)(double.Parse(value.Substring(0,value.Length-2))*96d);
      }
      if(value.ToLower().IndexOf(RecordTableEnumerator.b("",10))>-1)
      {
         // This branch only truncates the number, so 20.7 becomes 20.
         return (int)double.Parse(value.Substring(0,value.Length-2));
      }
      return (int)double.Parse(value);
   }

   /// <summary>
   /// Creates the shape through wParam.loj() and returns the WorkbookContext2 found at the returned
   /// index. When wStyleLabel yields an anchor key, the shape is placed by cell row and column;
   /// otherwise it is placed by the pixel box parsed from the label. In both cases fsj then stores
   /// the caller's width and height together with the parsed box values.
   /// </summary>
   private WorkbookContext2 CreateShape(WorkbookContext wParam,Hashtable wStyleLabel,CellStyle7 styleLabel,int width,int height)
   {
      int row=-1;
      int column=-1;
      string key;
      WorkbookContext2 position;
      // GetLastSegment keeps the text after the last separator. It returns null when the entry is
      // missing, which selects the pixel-box branch below.
      key=GetLastSegment((string)wStyleLabel[RecordTableEnumerator.b("\x30ec\x574",13)]); 
      // These four values are read through ToString, so their entries must be present in
      // wStyleLabel. Each one is converted by ParseLengthToPixels.
      int iWidth=ParseLengthToPixels(wStyleLabel[RecordTableEnumerator.b("\x30ec\x574",13)].ToString());
      int iHeight=ParseLengthToPixels(wStyleLabel[RecordTableEnumerator.b("\x30ec\x574",13)].ToString());
      int x=ParseLengthToPixels(wStyleLabel[RecordTableEnumerator.b("\x30ec\x574",13)].ToString());
      int y=ParseLengthToPixels(wStyleLabel[RecordTableEnumerator.b("\x30ec\x574",13)].ToString());
      int shapeTypeIndex=-1;
      if(key!=null)
      {
         // avft turns the key into the row and column that are passed to amnc.
         DateConverter.avft(key,out row,out column);    
         // amnc returns an index, and amnb with that single index then fetches the created shape
         // object.
         shapeTypeIndex=wParam.loj().amnc(styleLabel.yvi(),width,height,row,column);
         position=wParam.loj().amnb(shapeTypeIndex);
         position.roc().fsj(width,iHeight,height,iWidth,y,x);
         return position;
      }
      else
      {
         // amnb is used here with five arguments to create the shape and with one argument to
         // fetch it.
         shapeTypeIndex=wParam.loj().amnb(styleLabel.yvi(),iWidth,iHeight,x,y);
         position=wParam.loj().amnb(shapeTypeIndex);
         position.roc().fsj(width,iHeight,height,iWidth,y,x);
         return position;
      }
   }

   /// <summary>
   /// Walks the direct children of each given node and hands the children of every matching element
   /// to ReadShapeNode, all with the same target wCS. Only XmlText children are skipped; any other
   /// non-element child, such as a comment, fails the cast to XmlElement with InvalidCastException.
   /// The walkers below repeat this skip-and-cast pattern.
   /// </summary>
   private void ReadLayoutNodes(XmlNodeList nodes,WorkbookContext2 wCS)
   {
      int i=0;
      while(i<nodes.Count)
      {                
         XmlElement node=(XmlElement)nodes[i];
         XmlNodeList nl1=node.ChildNodes;
         for(int j=0;j<nl1.Count;j++)
         {
            object ol1=nl1[j];
            if(ol1 is XmlText) continue;
            XmlElement el1=(XmlElement)ol1;
            if(el1.LocalName==RecordTableEnumerator.b("",19))
            {
               ReadShapeNode(el1.ChildNodes,wCS);
            }
         }
         i++;
      }
   }

   /// <summary>
   /// Processes the matching child elements in order. When a shape name equals the marker value it
   /// returns at once, so later siblings are not read either. For every other element it sets the
   /// record kind from the name, two lengths and the fill color from the element's style, then
   /// reads the nested properties.
   /// </summary>
   private void ReadShapeNode(XmlNodeList nodes,WorkbookContext2 wCS)
   {
      object ol1;
      XmlElement el1;
      CellStyle7 scs;//Style
      string shapeName;
      string styleName;
      Color fillColor;
      for(int i=0;i<nodes.Count;i++)
      {
         ol1=nodes[i];
         if(ol1 is XmlText) continue;
         el1=(XmlElement)ol1;
         if(el1.LocalName!=RecordTableEnumerator.b("",7)) continue;
         shapeName=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",7));
         if(shapeName==RecordTableEnumerator.b("",7))
         {
            return;
         }
         // GetRecordKind maps null and unknown names to RecordKind 14, so this call always sets
         // some kind.
         wCS.rny(GetRecordKind(shapeName));
         // ParseLength returns a double. The cast to int drops the fraction before the value is
         // widened back, so 12.9 is stored as 12.0.
         wCS.roc().fuw((double)(int)ParseLength(ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",7))));
         wCS.roc().fto((double)(int)ParseLength(ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",7))));
         styleName=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",7));
         if(!IsNullOrEmpty(styleName))
         {
            // A style id missing from the table gives null here, and the next line then throws
            // NullReferenceException. Every style id a shape references must therefore be defined
            // in the styles part.
            scs=(CellStyle7)styles[styleName];
            fillColor=scs.yvj();
            // An empty color means the style set none, since ParseColor returns Color.Empty for
            // missing text, so white is used as the default fill.
            if(fillColor.IsEmpty)
            {
               wCS.rpi().rkf().oqw(Color.White);
            }
            else
            {
               wCS.rpi().rkf().oqw(scs.yvj());
            }
         }
         ReadShapeProperties(el1.ChildNodes,wCS);
      }
   }

   /// <summary>
   /// Handles three kinds of child element, told apart by local name. The first sets the font,
   /// angle and offsets of one area and then its text. The second sets the alignment and offsets of
   /// a second area and marks that area present. The third lays out the inner area, may adjust the
   /// record kind and then reads the items. Offsets are scaled by ScaleToWidth and ScaleToHeight
   /// against the shape's current size, so the shape box must already be set, as CreateShape does.
   /// </summary>
   private void ReadShapeProperties(XmlNodeList nodes,WorkbookContext2 wCS)
   {
      object ol1;
      XmlElement el1;
      string name;
      string styleName;
      string value;
      string left,top,right,bottom;
      string itemStyleName;
      string reference;
      string direction;
      CellStyle7 scs;//Style
      CellStyle7 itemStyle;
      RecordKind kind;
      for(int i=0;i<nodes.Count;i++)
      {
         ol1=nodes[i];
         if(ol1 is XmlText) continue;
         el1=(XmlElement)ol1;
         name=el1.LocalName;
         if(name==RecordTableEnumerator.b("",11))
         {
            styleName=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",11));
            if(!IsNullOrEmpty(styleName))
            {
               scs=(CellStyle7)styles[styleName];
               if(scs!=null)
               {
                  // Copies the style's font settings (yvw) into the area. The angle is applied
                  // only when the style carries one, and NormalizeAngle folds it into -90..90
                  // first.
                  wCS.rpf().__n2c624232cdd221771294dfbb().xqd(scs.yvw());
                  if(!IsNullOrEmpty(scs.yvr()))
                  {
                     wCS.rpf().adxe(NormalizeAngle(scs.yvr()));
                  }
               }
               value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",11));
               if(!IsNullOrEmpty(value))
               {
                  // The length is parsed, converted by NumberFormatter.abxy, scaled to the shape
                  // width and truncated to int.
                  wCS.rpf().__n4e07408562bedb8b60ce05c1((int)ScaleToWidth(wCS,NumberFormatter.abxy(ParseLength(value))));
               }
               value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",11));
               if(!IsNullOrEmpty(value))
               {
                  wCS.rpf().rkl((int)ScaleToHeight(wCS,NumberFormatter.abxy(ParseLength(value))));
               }
            }
            // The title text is read even when the element has no style id.
            ReadShapeTitle(el1.ChildNodes,wCS);
         }
         else if(name==RecordTableEnumerator.b("",11))
         {
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",11));
            if(!IsNullOrEmpty(value))
            {
               wCS.roi().abbv(ParseAlignment(value));
            }
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",11));
            if(!IsNullOrEmpty(value))
            {
               wCS.roi().__n4e07408562bedb8b60ce05c1((int)ScaleToWidth(wCS,NumberFormatter.abxy(ParseLength(value))));
            }
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",11));
            if(!IsNullOrEmpty(value))
            {
               wCS.roi().rkl((int)ScaleToHeight(wCS,NumberFormatter.abxy(ParseLength(value))));
            }
            // Set after the offsets, so the flag that ReadStyleXml cleared now reports that this
            // area was present.
            wCS.roj(true);
         }
         else if(name==RecordTableEnumerator.b("",11))
         {
            itemStyleName=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",11));
            // The reference is normalized once here and passed to ReadShapeItems, which expands it
            // per line whenever a line has no formula of its own.
            reference=NormalizeReference(ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",11)));
            direction=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",11));
            left=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",11));
            if(!IsNullOrEmpty(left))
            {
               wCS.rph().__n4e07408562bedb8b60ce05c1((int)ScaleToWidth(wCS,NumberFormatter.abxy(ParseLength(left))));
            }
            top=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",11));
            if(!IsNullOrEmpty(top))
            {
               wCS.rph().rkl((int)ScaleToHeight(wCS,NumberFormatter.abxy(ParseLength(top))));
            }
            right=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",11));
            // The stored width is the difference of the two edges. For example, left 10 and right
            // 110 give 100, which with a shape width (fvi) of 800 scales to 100*4000/800 = 500
            // before truncation.
            wCS.rph().__nef2d127de37b942baad06145((int)ScaleToWidth(wCS,NumberFormatter.abxy(ParseLength(right)-ParseLength(left))));
            bottom=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",11));
            wCS.rph().__ne7f6c011776e8db7cd330b54((int)ScaleToHeight(wCS,NumberFormatter.abxy(ParseLength(bottom)-ParseLength(top))));
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",11));
            wCS.rph().abas(value);
            if(!IsNullOrEmpty(itemStyleName))
            {
               // When yvx is set (ReadShapeItems calls this flag groupLayout), the current kind
               // moves to its paired kind: 37 becomes 43, 44 becomes 45, 0 becomes 3, and 14
               // becomes 9 or 18 depending on yvm. Other kinds stay as they are. The item style id
               // must exist in the table, because yvx is called on the lookup result.
               itemStyle=(CellStyle7)styles[itemStyleName];
               if(itemStyle.yvx())
               {
                  kind=wCS.rpc();
                  if(kind==(RecordKind)37)
                  {
                     wCS.rny((RecordKind)43);
                  }
                  else if(kind==(RecordKind)44)
                  {
                     wCS.rny((RecordKind)45);
                  }
                  else if(kind==(RecordKind)0)
                  {
                     wCS.rny((RecordKind)3);
                  }
                  else if(kind==(RecordKind)14)
                  {
                     if(itemStyle.yvm())
                        wCS.rny((RecordKind)9);
                     else
                        wCS.rny((RecordKind)18);
                  }
               }
               // After the kind adjustment, the item style's yvy value is also passed to rny. The
               // children are then read with this item style acting as the shape style.
               wCS.rny(itemStyle.yvy());
               ReadShapeItems(el1.ChildNodes,wCS,itemStyle,reference,direction);
            }
         }
      }
   }

   /// <summary>
   /// Scales a length to a 4000-unit span of the shape width (fvi) as d*4000/fvi; for example, d of
   /// 200 with fvi of 1000 gives 800. The division is done in double, so a zero width gives
   /// infinity rather than an exception.
   /// </summary>
   private double ScaleToWidth(WorkbookContext2 wParam,double d)
   {
      return (double)d*4000/wParam.roc().fvi();
   }
   /// <summary>
   /// Applies the same scaling against the shape height (fvo); d of 50 with fvo of 400 gives 500.
   /// </summary>
   private double ScaleToHeight(WorkbookContext2 wParam,double d)
   {
      return (double)d*4000/wParam.roc().fvo();
   }

   /// <summary>
   /// Sets the title text from the matching children. Each match overwrites the previous one, so
   /// the last matching child's InnerText wins.
   /// </summary>
   private void ReadShapeTitle(XmlNodeList nodes,WorkbookContext2 wCS)
   {
      object ol1;
      XmlElement el1;
      for(int i=0;i<nodes.Count;i++)
      {
         ol1=nodes[i];
         if(ol1 is XmlText) continue;
         el1=(XmlElement)ol1;
         if(el1.LocalName==RecordTableEnumerator.b("",5))
         {
            wCS.rpf().adwr=el1.InnerText;
         }
      }
   }

   /// <summary>
   /// Reads the items of the inner area. A lazily built static table maps child names to indexes 0
   /// to 5, and only indexes 2, 3 and 4 are acted on; other known names and unknown names are
   /// passed over. Index 2 styles one of four targets chosen by seriesName and collects the first
   /// reference, index 3 builds one RangeCell line per element, and index 4 sets two colors on
   /// either rqf or rph. After the loop, the collected reference is attached when it resolves, and
   /// roq is cleared.
   /// </summary>
   private void ReadShapeItems(XmlNodeList nodes,WorkbookContext2 wCS,CellStyle7 shapeStyle,string reference,string direction)
   {
      object ol1;
      XmlElement el1;
      int kindIndex;
      // Pre-incremented for each line, so the first line gets index 0. The same index also selects
      // that line's row from the expanded shared reference.
      int index=-1;
      bool groupLayout=shapeStyle.yvx();
      string firstReference=null;
      string itemReference=null;
      // Expanded lazily by the first line that needs it, then reused for later lines.
      string[] references=null;
      string seriesName;
      string styleName;
      string formula;
      string kindName;
      string flag;
      string text;
      bool readOnly;
      CellStyle7 scs;//Style
      CellStyle7 lineLabel;
      RangeCell line;
      RecordKind kind;
      Color color;
      for(int i=0;i<nodes.Count;i++)
      {
         ol1=nodes[i];
         if(ol1 is XmlText) continue;
         el1=(XmlElement)ol1;
         // Built once and kept in a static field. The collection initializer calls Add, so a
         // repeated key would throw ArgumentException on first use.
         if(LookupTables2.bcxh==null)
         {
            LookupTables2.bcxh=new Dictionary<string,int>(6) {
               {RecordTableEnumerator.b("",17),0},
               {RecordTableEnumerator.b("",17),1},
               {RecordTableEnumerator.b("",17),2},
               {RecordTableEnumerator.b("",17),3},
               {RecordTableEnumerator.b("",17),4},
               {RecordTableEnumerator.b("",17),5}
            };
         }
         if(!LookupTables2.bcxh.TryGetValue(el1.LocalName,out kindIndex)) continue;
         switch(kindIndex)
         {
            case 2:
               seriesName=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",17));
               styleName=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",17));
               if(!IsNullOrEmpty(styleName))
               {
                  scs=(CellStyle7)styles[styleName];
                  if(scs!=null && seriesName!=null)
                  {
                     // The four branches apply the same settings (yvk, yvu, the font, ywh and an
                     // optional angle) to rpj, rpk, rpm or rpl. A seriesName that matches none of
                     // them leaves all four unchanged. NormalizeAngleValue is used here, and it
                     // differs from NormalizeAngle only at exactly 270.
                     if(seriesName==RecordTableEnumerator.b("",17))
                     {
                        wCS.rpj().tyb().aret(scs.yvk());
                        wCS.rpj().tyb().aret(scs.yvu());
                        wCS.rpj().tyo().akrk().xqd(scs.yvw().xql());
                        wCS.rpj().txi(scs.ywh());
                        if(scs.yvr()!=null)
                        {
                           wCS.rpj().tyo().akrn(NormalizeAngleValue(scs.yvr()));
                        }
                     }
                     else if(seriesName==RecordTableEnumerator.b("",17))
                     {
                        wCS.rpk().tyb().aret(scs.yvk());
                        wCS.rpk().tyb().aret(scs.yvu());
                        wCS.rpk().tyo().akrk().xqd(scs.yvw().xql());
                        wCS.rpk().txi(scs.ywh());
                        if(scs.yvr()!=null)
                        {
                           wCS.rpk().tyo().akrn(NormalizeAngleValue(scs.yvr()));
                        }
                     }
                     else if(seriesName==RecordTableEnumerator.b("",17))
                     {
                        wCS.rpm().tyb().aret(scs.yvk());
                        wCS.rpm().tyb().aret(scs.yvu());
                        wCS.rpm().tyo().akrk().xqd(scs.yvw().xql());
                        wCS.rpm().txi(scs.ywh());
                        if(scs.yvr()!=null)
                        {
                           wCS.rpm().tyo().akrn(NormalizeAngleValue(scs.yvr()));
                        }
                     }
                     else if(seriesName==RecordTableEnumerator.b("",17))
                     {
                        wCS.rpl().tyb().aret(scs.yvk());
                        wCS.rpl().tyb().aret(scs.yvu());
                        wCS.rpl().tyo().akrk().xqd(scs.yvw().xql());
                        wCS.rpl().txi(scs.ywh());
                        if(scs.yvr()!=null)
                        {
                           wCS.rpl().tyo().akrn(NormalizeAngleValue(scs.yvr()));
                        }
                     }
                  }
               }
               // Runs even when the style is missing or seriesName is null, and the child
               // reference comes back through itemReference.
               ReadItemStyles(el1.ChildNodes,wCS,seriesName,out itemReference);
               // Keeps only the first non-null reference: a null result leaves firstReference
               // null, so a later item can still supply it.
               if(firstReference==null)
               {
                  firstReference=itemReference;
               }
               break;
            case 3:
               styleName=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",17));
               lineLabel=(CellStyle7)styles[styleName];
               formula=NormalizeReference(ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",17)));
               kindName=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",17));
               flag=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",17));
               // Each line is created against the owner's collection and the shape's line
               // container rpe, with its position index.
               line=new RangeCell(owner.aysh.afnx(),wCS.rpe(),++index);
               kind=wCS.rpc();
               text=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",17));
               if(!IsNullOrEmpty(text))
               {
                  // The formula text is a fixed prefix followed by the value returned by
                  // NumberFormatter.abxl.
                  line.SetFormulaText(string.Concat(RecordTableEnumerator.b("",17),NumberFormatter.abxl(text)));
               }
               // When the shape's kind is 36 the line keeps that kind. Otherwise ResolveRecordKind
               // picks the kind from kindName and the styles.
               if(wCS.rpc()!=(RecordKind)36)
               {
                  kind=ResolveRecordKind(wCS,kindName,shapeStyle,lineLabel,groupLayout);
               }
               readOnly=flag==RecordTableEnumerator.b("",17);
               // Looks in rpd for an existing drawing with the same kind and read-only flag. The
               // loop does not stop at a match, so the last match is used.
               for(int k=0;k<wCS.rpd().Count;k++)
               {
                  if(wCS.rpd().mjv(k).ObjectKind()==kind && readOnly==wCS.rpd().mjv(k).IsReadOnly())
                  {
                     line.SetValue(wCS.rpd().mjv(k));
                  }
               }
               // When nothing matched, a new DrawingObject is created, registered in rpd and
               // assigned. As a result, lines with the same kind and flag share one object.
               if(line.auiq()==null)
               {
                  DrawingObject drawing=new DrawingObject(wCS.rpd(),kind,readOnly);
                  wCS.rpd().mju(drawing);
                  line.SetValue(drawing);
               }
               line.auip(kind);
               // The rotation text becomes 90 minus its value, and a negative result has 360 added
               // once, so 30 becomes 60 while 120 becomes -30 and then 330. Text that int.Parse
               // rejects is swallowed by the empty catch, and no level is set.
               if(shapeStyle.yvv()!=null && !RecordTableEnumerator.b("",17).Equals(shapeStyle.yvv()))
               {
                  try
                  {
                     int rotation=int.Parse(shapeStyle.yvv());
                     rotation=90-rotation;
                     if(rotation<0)
                        rotation+=360;
                     line.SetOutlineLevel((short)rotation);
                  }
                  catch{}
               }
               // The line's own formula is set first. It is replaced only when it is null and the
               // area has a shared reference.
               line.SetFormula(formula);
               if(formula==null && reference!=null)
               {
                  if(references==null)
                  {
                     references=ExpandRange(reference,direction);
                  }
                  // Takes the row of the expanded reference at this line's index. There must be at
                  // least as many rows as lines, or the array access throws
                  // IndexOutOfRangeException.
                  line.SetFormula(references[index]);
               }
               wCS.rpe().aksb(line);
               // Each setting is applied only when the line style holds something other than its
               // unset value. Those values are Color.Empty for colors, FillKind2 6 (the
               // ParseFillKind default), 0 for ywa and ColorKind2 8.
               if(lineLabel!=null)
               {
                  color=lineLabel.yvj();
                  if(!color.IsEmpty)
                  {
                     line.GetFormatting().oqw(lineLabel.yvj());
                  }
                  color=lineLabel.yvk();
                  if(!color.IsEmpty)
                  {
                     line.GetPrimaryStyleValue().aret(lineLabel.yvk());
                  }
                  if(lineLabel.yvu()!=(FillKind2)6)
                  {
                     line.GetPrimaryStyleValue().aret(lineLabel.yvu());
                  }
                  if(lineLabel.ywa()!=0)
                  {
                     line.GetPrimaryStyleValue().arfj((double)lineLabel.ywa());
                  }
                  if(lineLabel.ywe()!=(ColorKind2)8)
                  {
                     line.ValidationRule().aeas(lineLabel.ywe());
                  }
                  // yvo is passed on unconditionally. The flags ywg and yvl add further settings,
                  // and the three recognized ywf values set edges 1 and 2, edge 1 alone, or edge 2
                  // alone.
                  line.ValidationRule().aean(lineLabel.yvo());
                  if(lineLabel.ywg())
                  {
                     line.ValidationRule().aeaq(true);
                  }
                  if(lineLabel.yvl())
                  {
                     line.ValidationRule().aean((BorderEdge)5,true);
                  }
                  if(lineLabel.ywf()==RecordTableEnumerator.b("",17))
                  {
                     line.ValidationRule().aean((BorderEdge)1,true);
                     line.ValidationRule().aean((BorderEdge)2,true);
                  }
                  else if(lineLabel.ywf()==RecordTableEnumerator.b("",17))
                  {
                     line.ValidationRule().aean((BorderEdge)1,true);
                  }
                  else if(lineLabel.ywf()==RecordTableEnumerator.b("",17))
                  {
                     line.ValidationRule().aean((BorderEdge)2,true);
                  }
               }
               // Point-level formatting is read last, with lineLabel serving as the fallback style
               // for points that have none of their own.
               ReadItemPoints(el1.ChildNodes,wCS,line,lineLabel);
               break;
            case 4:
               // An item with no style id is passed over.
               styleName=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",17));
               if(IsNullOrEmpty(styleName)) break;
               scs=(CellStyle7)styles[styleName];
               color=scs.yvj();
               // The fill color is used only when it is set and yvs differs from the marker value;
               // otherwise white is used. rqv decides whether rqf or the rph area receives the
               // colors.
               if(!color.IsEmpty && scs.yvs()!=RecordTableEnumerator.b("",17))
               {
                  if(wCS.rqv())
                     wCS.rqf().oqw(scs.yvj());
                  else
                     wCS.rph().rkf().oqw(scs.yvj());
               }
               else
               {
                  if(wCS.rqv())
                     wCS.rqf().oqw(Color.White);
                  else
                     wCS.rph().rkf().oqw(Color.White);
               }
               // The second color goes to the line style of the same target and is skipped when
               // empty.
               color=scs.yvk();
               if(!color.IsEmpty)
               {
                  if(wCS.rqv())
                     wCS.rqf().orh().aret(scs.yvk());
                  else
                     wCS.rph().rkd().aret(scs.yvk());
               }
               break;
         }
      }
      // The collected reference is attached only when it is non-empty and IsUnresolvedReference
      // does not reject it.
      if(!IsNullOrEmpty(firstReference) && !IsUnresolvedReference(firstReference))
      {
         wCS.rpe().aksa(NormalizeReference(firstReference));
      }
      wCS.roq(false);
   }

   /// <summary>
   /// Scans the children of one item element. One kind of element sets the item title through
   /// ReadItemTitle, one sets the tzd color of the target picked by seriesName, and one supplies
   /// the reference. The out value starts null, and the last reference element found wins.
   /// </summary>
   private void ReadItemStyles(XmlNodeList nodes,WorkbookContext2 wCS,string seriesName,out string reference)
   {
      object ol1;
      XmlElement el1;
      string name;
      string styleName;
      CellStyle7 scs;//Style
      reference=null;
      for(int i=0;i<nodes.Count;i++)
      {
         ol1=nodes[i];
         if(ol1 is XmlText) continue;
         el1=(XmlElement)ol1;
         name=el1.LocalName;
         if(name==RecordTableEnumerator.b("",3))
         {
            styleName=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",3));
            ReadItemTitle(el1.ChildNodes,wCS,seriesName,styleName);
         }
         else if(name==RecordTableEnumerator.b("",3))
         {
            styleName=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",3));
            // Elements without a style id are passed over, and so are all of them when seriesName
            // is null. An unknown id makes the lookup return null, which then throws at yvk.
            if(IsNullOrEmpty(styleName)) continue;
            scs=(CellStyle7)styles[styleName];
            if(seriesName==null) continue;
            if(seriesName==RecordTableEnumerator.b("",3))
            {
               wCS.rpj().tzd().aret(scs.yvk());
            }
            else if(seriesName==RecordTableEnumerator.b("",3))
            {
               wCS.rpk().tzd().aret(scs.yvk());
            }
            else if(seriesName==RecordTableEnumerator.b("",3))
            {
               wCS.rpm().tzd().aret(scs.yvk());
            }
            else if(seriesName==RecordTableEnumerator.b("",3))
            {
               wCS.rpl().tzd().aret(scs.yvk());
            }
         }
         else if(name==RecordTableEnumerator.b("",3))
         {
            reference=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",3));
         }
      }
   }

   /// <summary>
   /// Writes the text of matching children into the title of the target picked by seriesName. The
   /// four checks are separate ifs rather than else-if, so every check that matches is applied. A
   /// style that is found and carries an angle also sets the title angle through NormalizeAngle.
   /// The Hashtable indexer throws ArgumentNullException for a null key, so styleName must not be
   /// null once a matching child is met.
   /// </summary>
   private void ReadItemTitle(XmlNodeList nodes,WorkbookContext2 wCS,string seriesName,string styleName)
   {
      object ol1;
      XmlElement el1;
      CellStyle7 scs;//Style
      for(int i=0;i<nodes.Count;i++)
      {
         ol1=nodes[i];
         if(ol1 is XmlText) continue;
         el1=(XmlElement)ol1;
         if(el1.LocalName!=RecordTableEnumerator.b("",17)) continue;
         scs=(CellStyle7)styles[styleName];
         if(seriesName==RecordTableEnumerator.b("",17))
         {
            wCS.rpj().tyw().adwr=el1.InnerText;
            if(scs!=null && !IsNullOrEmpty(scs.yvr()))
            {
               wCS.rpj().tyw().adxe(NormalizeAngle(scs.yvr()));
            }
         }
         if(seriesName==RecordTableEnumerator.b("",17))
         {
            wCS.rpk().tyw().adwr=el1.InnerText;
            if(scs!=null && !IsNullOrEmpty(scs.yvr()))
            {
               wCS.rpk().tyw().adxe(NormalizeAngle(scs.yvr()));
            }
         }
         if(seriesName==RecordTableEnumerator.b("",17))
         {
            wCS.rpm().tyw().adwr=el1.InnerText;
            if(scs!=null && !IsNullOrEmpty(scs.yvr()))
            {
               wCS.rpm().tyw().adxe(NormalizeAngle(scs.yvr()));
            }
         }
         if(seriesName==RecordTableEnumerator.b("",17))
         {
            wCS.rpl().tyw().adwr=el1.InnerText;
            if(scs!=null && !IsNullOrEmpty(scs.yvr()))
            {
               wCS.rpl().tyw().adxe(NormalizeAngle(scs.yvr()));
            }
         }
      }
   }

   /// <summary>
   /// Applies per-point formatting to line, with index as the running point position. One element
   /// name is skipped without moving index, and other non-matching names move index on by one. A
   /// matching element covers one point, or as many points as its count value. Points get font
   /// settings through ApplyItemFont for kinds that IsCategoryKind accepts, and a fill color from
   /// the point style or lineLabel otherwise.
   /// </summary>
   private void ReadItemPoints(XmlNodeList nodes,WorkbookContext2 wCS,RangeCell line,CellStyle7 lineLabel)
   {
      object ol1;
      XmlElement el1;
      string name;
      string styleName;
      string countText;
      CellStyle7 scs;//Style
      int index=0;
      for(int i=0;i<nodes.Count;i++)
      {
         ol1=nodes[i];
         if(ol1 is XmlText) continue;
         el1=(XmlElement)ol1;
         name=el1.LocalName;
         if(name==RecordTableEnumerator.b("",8)) continue;
         if(name!=RecordTableEnumerator.b("",8))
         {
            index++;
            continue;
         }
         styleName=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",8));
         countText=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",8));
         // When yvt equals the marker, the point at the current index gets arfl(false) before any
         // other formatting.
         if(lineLabel.yvt()==RecordTableEnumerator.b("",8))
         {
            line.Notes().kgh(index).abdj().arfl(false);
         }
         // Four cases follow from the two optional attributes: neither set, only the style set,
         // only the count set, or both set. Without a count, a single point is formatted and index
         // advances by one.
         if(IsNullOrEmpty(countText) && IsNullOrEmpty(styleName))
         {
            if(IsCategoryKind(wCS))
            {
               ApplyItemFont(line,lineLabel);
            }
            else if(!lineLabel.yvj().IsEmpty)
            {
               line.Notes().kgh(index).abdl().oqw(lineLabel.yvj());
            }
            index++;
         }
         else if(IsNullOrEmpty(countText))
         {
            scs=(CellStyle7)styles[styleName];
            if(IsCategoryKind(wCS))
            {
               ApplyItemFont(line,lineLabel);
            }
            else if(!lineLabel.yvj().IsEmpty)
            {
               // Prefers the point style's color and falls back to lineLabel's, but only when
               // lineLabel itself has a color.
               if(!scs.yvj().IsEmpty)
                  line.Notes().kgh(index).abdl().oqw(scs.yvj());
               else
                  line.Notes().kgh(index).abdl().oqw(lineLabel.yvj());
            }
            // The yvq text is parsed with int.Parse and applied to the point at the current index
            // before index advances.
            if(!IsNullOrEmpty(scs.yvq()))
            {
               line.Notes().kgh(index).abde(int.Parse(scs.yvq()));
            }
            index++;
         }
         else if(IsNullOrEmpty(styleName))
         {
            if(IsCategoryKind(wCS))
            {
               // The count text is parsed again on every loop check. With a count of 3 starting at
               // index 2, points 2, 3 and 4 are formatted and index ends at 5.
               for(int k=0;k<int.Parse(countText);k++)
               {
                  ApplyItemFont(line,lineLabel);
                  index++;
               }
            }
            else
            {
               for(int k=0;k<int.Parse(countText);k++)
               {
                  if(lineLabel!=null && !lineLabel.yvj().IsEmpty)
                  {
                     line.Notes().kgh(index).abdl().oqw(lineLabel.yvj());
                  }
                  index++;
               }
            }
         }
         else
         {
            scs=(CellStyle7)styles[styleName];
            if(IsCategoryKind(wCS))
            {
               for(int k=0;k<int.Parse(countText);k++)
               {
                  ApplyItemFont(line,lineLabel);
                  index++;
               }
            }
            else
            {
               for(int k=0;k<int.Parse(countText);k++)
               {
                  if(!lineLabel.yvj().IsEmpty)
                  {
                     line.Notes().kgh(index).abdl().oqw(scs.yvj());
                  }
                  index++;
               }
            }
            if(!IsNullOrEmpty(scs.yvq()))
            {
               line.Notes().kgh(index).abde(int.Parse(scs.yvq()));
            }
         }
      }
   }

   /// <summary>
   /// True for kinds 60, 37, 38 and 39; for these, ReadItemPoints formats points through
   /// ApplyItemFont instead of fill colors. Kind 60 comes from name index 5 in GetRecordKind or
   /// ResolveRecordKind, and 37 to 39 come from ResolveRecordKind index 1.
   /// </summary>
   private bool IsCategoryKind(WorkbookContext2 wCS)
   {
      return wCS.rpc()==(RecordKind)60 || wCS.rpc()==(RecordKind)37 || wCS.rpc()==(RecordKind)38 || wCS.rpc()==(RecordKind)39;
   }

   /// <summary>
   /// Copies lineLabel's settings into the line's cell format and skips each value still at its
   /// unset value: Color.Empty, BorderLineStyle 5 or 0. The ywc size first goes through
   /// NumberFormatter.abxl with the owner's collection. ywd is stored as its complement, so 0.25
   /// becomes 0.75.
   /// </summary>
   private void ApplyItemFont(RangeCell line,CellStyle7 lineLabel)
   {
      Color color=lineLabel.yvk();
      if(!color.IsEmpty)
      {
         line.GetCellFormat().agih(lineLabel.yvk());
      }
      color=lineLabel.yvj();
      if(!color.IsEmpty)
      {
         line.GetCellFormat().agig(lineLabel.yvj());
      }
      if(lineLabel.yvf()!=(BorderLineStyle)5)
      {
         line.GetCellFormat().agig(lineLabel.yvf());
      }
      if(lineLabel.ywc()!=0d)
      {
         line.GetCellFormat().agih((int)NumberFormatter.abxl(owner.aysh.afnx(),lineLabel.ywc()));
      }
      if(lineLabel.ywd()!=0d)
      {
         line.GetCellFormat().agie().oqu(1d-lineLabel.ywd());
      }
   }

   /// <summary>
   /// Rebuilds the styles table. It clears the table, then for each given node adds one CellStyle7
   /// per matching child, keyed by that child's id attribute. A repeated id makes Hashtable.Add
   /// throw ArgumentException, and a null id throws ArgumentNullException.
   /// </summary>
   private void ReadStyles(XmlNodeList nodes)
   {
      object cr;
      XmlElement node,el1;
      string id;
      styles.Clear();
      int i=0;
      while(i<nodes.Count)
      {                
         node=(XmlElement)nodes[i];
         XmlNodeList nl1=node.ChildNodes;
         for(int j=0;j<nl1.Count;j++)
         {
            cr=nl1[j];
            if(cr is XmlText) continue;
            el1=(XmlElement)cr;
            if(el1.LocalName==RecordTableEnumerator.b("",17))
            {
               id=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",17));
               CellStyle7 scs = ParseStyle(el1.ChildNodes);
               styles.Add(id,scs);
            }
         } 
         i++;
      }
   }

   /// <summary>
   /// Builds one CellStyle7 from three possible kinds of child element. Every attribute is optional
   /// and only non-empty values are stored, so anything missing keeps the CellStyle7 default.
   /// Several setters share a name (yvh, yvl, yvj and others) and are told apart by argument type.
   /// </summary>
   private CellStyle7 ParseStyle(XmlNodeList nodes)
   {
      CellStyle7 scs = new CellStyle7();
      object node;
      XmlElement el1;
      string name;
      string value;
      for(int i=0;i<nodes.Count;i++)
      {                
         node=nodes[i];
         if(node is XmlText) continue;
         el1=(XmlElement)node;
         name=el1.LocalName;
         if(name==RecordTableEnumerator.b("",15))
         {
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvl(value);
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvh(ParseColor(value));
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvo(value);
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvh(ParseFillKind(value));
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvl(ParseColor(value));
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
            {
               // The last two characters are removed before parsing, and the number is converted
               // by NumberFormatter.abxk against the owner's collection.
               double size=double.Parse(value.Substring(0,value.Length-2));
               scs.yvh((int)NumberFormatter.abxk(owner.aysh.afnx(),size));
            }
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            // Accepted only when the value ends with the marker suffix. The last character is
            // dropped and the rest is read as a percentage, so 25 becomes 0.25.
            if(!IsNullOrEmpty(value) && value.EndsWith(RecordTableEnumerator.b("",15)))
            {
               scs.yvl(ValueFormatter.anhr(value.Substring(0,value.Length-1))/100d);
            }
         }
         else if(name==RecordTableEnumerator.b("",15))
         {
            // Set first in this branch, even when none of the attributes that follow are present.
            scs.yvh(owner.aysh.afnx());
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvw().xqd((int)ParseLength(value));
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvw().xpu(ParseColor(value));
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvw().xqd(value);
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            // True only when the lowercased value equals the marker, so any other text gives
            // false.
            if(!IsNullOrEmpty(value))
               scs.yvw().xpx(value.ToLower()==RecordTableEnumerator.b("",15));
         }
         else if(name==RecordTableEnumerator.b("",15))
         {
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            // bool.Parse accepts only true or false, ignoring case and surrounding white space.
            // Any other text throws FormatException and ends the whole style parse.
            if(!IsNullOrEmpty(value))
               scs.yvh(bool.Parse(value));
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvo(bool.Parse(value));
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvf(bool.Parse(value));
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvj(bool.Parse(value));
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvj(value);
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvh(ParseBorderLineStyle(value));
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value) && value.EndsWith(RecordTableEnumerator.b("",15)))
            {
               // Drops the last two characters before ValueFormatter.anhr parses the rest.
               value=value.Substring(0,value.Length-2);
               scs.yvh(ValueFormatter.anhr(value));
            }
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvs(value);
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvq(value);
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvp(bool.Parse(value));
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvl(bool.Parse(value));
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvh(ParseCellAlignment(value));
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvh(NumberFormatter.abxy(value));
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvh(NumberFormatter.abxk(value));
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvp(value);
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            // Unlike the bool.Parse flags above, these two compare against a marker, so unexpected
            // text gives false instead of throwing.
            if(!IsNullOrEmpty(value))
               scs.yvs(value==RecordTableEnumerator.b("",15));
            value=ValueFormatter.angc((XmlNode)el1,RecordTableEnumerator.b("",15));
            if(!IsNullOrEmpty(value))
               scs.yvq(value==RecordTableEnumerator.b("",15));
            // Text is read through ValueFormatter.anif only when there is exactly one child
            // element and it has the expected name; with no child or with several children it is
            // ignored.
            if(el1.ChildNodes.Count==1)
            {
               XmlNode child=el1.ChildNodes[0];
               if(child!=null && child.LocalName==RecordTableEnumerator.b("",15))
               {
                  value=child.InnerText;
                  if(!IsNullOrEmpty(value))
                     scs.yvh(ValueFormatter.anif(value));
               }
            }
         }
      } 
      return scs;
   }

   /// <summary>
   /// Reads a color from text. Null gives Color.Empty, which callers treat as no color set. One
   /// prefix is handed to ColorTranslator.FromHtml. The other form skips the first four characters
   /// and the last one, splits the rest on commas and reads three components as red, green and
   /// blue, so inner text 255, 128, 0 gives Color.FromArgb(255,128,0). Any other text goes to
   /// Color.FromName.
   /// </summary>
   public static Color ParseColor(string colorName)
   {
      if(colorName==null)
      {
         return Color.Empty;
      }
      else if(colorName.StartsWith(RecordTableEnumerator.b("",0)))
      {         
         return ColorTranslator.FromHtml(colorName);
      }
      else if(colorName.StartsWith(RecordTableEnumerator.b("",0)))
      {
         string s=colorName.Substring(4);
         string ss=s.Substring(0,s.Length-1);
         string[] parts=ss.Trim().Split(',');
         int red=ValueFormatter.anhs(parts[0].Trim());
         int green=ValueFormatter.anhs(parts[1].Trim());
         int blue=ValueFormatter.anhs(parts[2].Trim());
         // Color.FromArgb throws ArgumentException when a component lies outside 0..255, and fewer
         // than three parts throws IndexOutOfRangeException earlier.
         Color color=Color.FromArgb(red,green,blue);
         return color;
      }
      else
         return Color.FromName(colorName);  
   }

   /// <summary>
   /// Maps text to CellAlignment 3, 1 or 4, while null and unmatched text give 0. These four values
   /// are exactly the cases that ResolveGroupKind distinguishes.
   /// </summary>
   private CellAlignment ParseCellAlignment(string s)
   {
      if(s==null)
      {
         return (CellAlignment)0;
      }
      if(s==RecordTableEnumerator.b("",10))
         return (CellAlignment)3;
      if(s==RecordTableEnumerator.b("",10))
         return (CellAlignment)1;
      if(s==RecordTableEnumerator.b("",10))
         return (CellAlignment)4;
      return (CellAlignment)0;
   }

   /// <summary>
   /// Reads a part as text line by line and joins the lines with nothing between them, so line
   /// breaks are dropped. OpenPart gives null for a missing part, and StreamReader throws
   /// ArgumentNullException on a null stream.
   /// </summary>
   private string ReadPartText(string location)
   {
      Stream stream=OpenPart(location);
      StreamReader reader = new StreamReader(stream);
      StringBuilder sb = new StringBuilder();
      string line;
      while ( null!=(line=reader.ReadLine()))  
      {
         sb.Append(line);
      }
      return sb.ToString();
   }

   /// <summary>
   /// Maps a shape type name to a RecordKind through a lazily built static table of eight names.
   /// Null, unknown names and table index 2 all give RecordKind 14, which acts as the default.
   /// </summary>
   private RecordKind GetRecordKind(string typeName)
   {
      int type;
      if(typeName==null)
      {
         return (RecordKind)14;
      }
      if(LookupTables2.bcxi==null)
      {
         LookupTables2.bcxi = new Dictionary<string, int>(8) {
            {RecordTableEnumerator.b("",19), 0},
            {RecordTableEnumerator.b("",19), 1},
            {RecordTableEnumerator.b("",19), 2},
            {RecordTableEnumerator.b("",19), 3},
            {RecordTableEnumerator.b("",19), 4},
            {RecordTableEnumerator.b("",19), 5},
            {RecordTableEnumerator.b("",19), 6},
            {RecordTableEnumerator.b("",19), 7}
         };
      }
      if(LookupTables2.bcxi.TryGetValue(typeName, out type))
      {
         switch(type)
         {
            case 0:
               return (RecordKind)0;
            case 1:
               return (RecordKind)37;
            case 2:
               return (RecordKind)14;
            case 3:
               return (RecordKind)44;
            case 4:
               return (RecordKind)35;
            case 5:
               return (RecordKind)60;
            case 6:
               return (RecordKind)57;
            case 7:
               return (RecordKind)65;
         }
      }
      return (RecordKind)14;
   }

   /// <summary>
   /// Picks the line's RecordKind from kindName, the shape style flags and groupLayout. A null or
   /// empty name keeps the shape's current kind, and an unknown name gives 14; lookup uses the
   /// lowercased name. Within most cases a later check overrides an earlier one, so when both yvn
   /// and yvp hold, yvp wins: index 0 without groupLayout then gives 2.
   /// </summary>
   private RecordKind ResolveRecordKind(WorkbookContext2 shape,string kindName,CellStyle7 shapeStyle,CellStyle7 itemStyle,bool groupLayout)
   {
      if(kindName==null || kindName=="")
      {
         return shape.rpc();
      }
      RecordKind shapetype=shape.rpc();
      string field=kindName.ToLower();
      int kindIndex;
      if(LookupTables2.bcxj==null)
      {
         LookupTables2.bcxj = new Dictionary<string, int>(9) {
            {RecordTableEnumerator.b("",19), 0},
            {RecordTableEnumerator.b("",19), 1},
            {RecordTableEnumerator.b("",19), 2},
            {RecordTableEnumerator.b("",19), 3},
            {RecordTableEnumerator.b("",19), 4},
            {RecordTableEnumerator.b("",19), 5},
            {RecordTableEnumerator.b("",19), 6},
            {RecordTableEnumerator.b("",19), 7},
            {RecordTableEnumerator.b("",19), 8}
         };
      }
      if(!LookupTables2.bcxj.TryGetValue(field,out kindIndex))
      {
         return (RecordKind)14;
      }
      switch(kindIndex)
      {
         case 0:
            if(groupLayout)
            {
               shapetype=(RecordKind)3;
               if(shapeStyle.yvn())
                  shapetype=(RecordKind)4;
               if(shapeStyle.yvp())
                  shapetype=(RecordKind)5;
            }
            else
            {
               shapetype=(RecordKind)0;
               if(shapeStyle.yvn())
                  shapetype=(RecordKind)1;
               if(shapeStyle.yvp())
                  shapetype=(RecordKind)2;
            }
            break;
         case 1:
            // Here the checks form an else-if chain instead, so yvn is tested first and wins over
            // yvp and groupLayout.
            if(shapeStyle.yvn())
               shapetype=(RecordKind)38;
            else if(shapeStyle.yvp())
               shapetype=(RecordKind)39;
            else if(groupLayout)
               shapetype=(RecordKind)43;
            else
               shapetype=(RecordKind)37;
            break;
         case 2:
            if(groupLayout)
            {
               // Group layouts are resolved from the item style's alignment in ResolveGroupKind,
               // with the shape's current kind as the fallback.
               shapetype=ResolveGroupKind(shapeStyle,itemStyle,shape.rpc());
            }
            else if(shapeStyle.yvm())
            {
               shapetype=(RecordKind)6;
               if(shapeStyle.yvn())
                  shapetype=(RecordKind)7;
               if(shapeStyle.yvp())
                  shapetype=(RecordKind)8;
            }
            else
            {
               shapetype=(RecordKind)14;
               if(shapeStyle.yvn())
                  shapetype=(RecordKind)15;
               if(shapeStyle.yvp())
                  shapetype=(RecordKind)16;
            }
            break;
         case 3:
            // A shape already of kind 35 stays within the 35/36 pair. Across the three pairs, a
            // non-empty yvq on the item style picks the second kind (36, 48 or 47). itemStyle must
            // be non-null here because yvq is called on it.
            if(shape.rpc()==(RecordKind)35)
            {
               shapetype=(RecordKind)35;
               if(!IsNullOrEmpty(itemStyle.yvq()))
                  shapetype=(RecordKind)36;
            }
            else if(groupLayout)
            {
               shapetype=(RecordKind)45;
               if(!IsNullOrEmpty(itemStyle.yvq()))
                  shapetype=(RecordKind)48;
            }
            else
            {
               shapetype=(RecordKind)44;
               if(!IsNullOrEmpty(itemStyle.yvq()))
                  shapetype=(RecordKind)47;
            }
            break;
         case 4:
            shapetype=(RecordKind)35;
            if(!IsNullOrEmpty(itemStyle.yvq()))
               shapetype=(RecordKind)36;
            break;
         case 5:
            shapetype=(RecordKind)60;
            break;
         case 6:
            shapetype=(RecordKind)57;
            break;
         case 7:
            shapetype=(RecordKind)65;
            break;
         case 8:
            if(groupLayout)
               shapetype=(RecordKind)13;
            else
               shapetype=(RecordKind)12;
            break;
         default:
            shapetype=(RecordKind)14;
            break;
      }
      return shapetype;
   }

   /// <summary>
   /// Chooses a kind from the item style's alignment (yvz). Alignments 0, 1, 3 and 4 each have a
   /// yvm family and a plain family, and ywb, yvn and yvp are checked in that order, so the last
   /// true flag wins. Any other alignment returns wShapeType1 unchanged. Example: alignment 1 with
   /// yvm false and both ywb and yvn true gives 51.
   /// </summary>
   private RecordKind ResolveGroupKind(CellStyle7 wStyleLabel,CellStyle7 wLocalStyleLabel,RecordKind wShapeType1)
   {
      RecordKind singleShapeType=wShapeType1;
      switch(wLocalStyleLabel.yvz())
      {
         case (CellAlignment)0:
            if(wLocalStyleLabel.yvm())
            {
               singleShapeType=(RecordKind)9;
               if(wLocalStyleLabel.yvn())
                  singleShapeType=(RecordKind)10;
               if(wLocalStyleLabel.yvp())
                  singleShapeType=(RecordKind)11;
            }
            else
            {
               singleShapeType=(RecordKind)18;
               if(wLocalStyleLabel.ywb())
                  singleShapeType=(RecordKind)17;
               if(wLocalStyleLabel.yvn())
                  singleShapeType=(RecordKind)19;
               if(wLocalStyleLabel.yvp())
                  singleShapeType=(RecordKind)20;
            }
            break;
         case (CellAlignment)1:
            if(wLocalStyleLabel.yvm())
            {
               singleShapeType=(RecordKind)53;
               if(wLocalStyleLabel.yvn())
                  singleShapeType=(RecordKind)54;
               if(wLocalStyleLabel.yvp())
                  singleShapeType=(RecordKind)55;
            }
            else
            {
               singleShapeType=(RecordKind)50;
               if(wLocalStyleLabel.ywb())
                  singleShapeType=(RecordKind)56;
               if(wLocalStyleLabel.yvn())
                  singleShapeType=(RecordKind)51;
               if(wLocalStyleLabel.yvp())
                  singleShapeType=(RecordKind)52;
            }
            break;
         case (CellAlignment)3:
            if(wLocalStyleLabel.yvm())
            {
               singleShapeType=(RecordKind)31;
               if(wLocalStyleLabel.yvn())
                  singleShapeType=(RecordKind)32;
               if(wLocalStyleLabel.yvp())
                  singleShapeType=(RecordKind)33;
            }
            else
            {
               singleShapeType=(RecordKind)28;
               if(wLocalStyleLabel.ywb())
                  singleShapeType=(RecordKind)34;
               if(wLocalStyleLabel.yvn())
                  singleShapeType=(RecordKind)29;
               if(wLocalStyleLabel.yvp())
                  singleShapeType=(RecordKind)30;
            }
            break;
         case (CellAlignment)4:
            if(wLocalStyleLabel.yvm())
            {
               singleShapeType=(RecordKind)24;
               if(wLocalStyleLabel.yvn())
                  singleShapeType=(RecordKind)25;
               if(wLocalStyleLabel.yvp())
                  singleShapeType=(RecordKind)26;
            }
            else
            {
               singleShapeType=(RecordKind)21;
               if(wLocalStyleLabel.ywb())
                  singleShapeType=(RecordKind)27;
               if(wLocalStyleLabel.yvn())
                  singleShapeType=(RecordKind)22;
               if(wLocalStyleLabel.yvp())
                  singleShapeType=(RecordKind)23;
            }
            break;
      }
      return singleShapeType;
   }

   /// <summary>
   /// Returns true for null or zero length; white space counts as content.
   /// </summary>
   private bool IsNullOrEmpty(string s)
   {
      if(s==null || s=="") return true;
      return false;
   }

   /// <summary>
   /// Rewrites reference text, returning null and empty text unchanged. Without the first marker,
   /// the text is rewritten and the part after its first '!' is appended, which needs at least one
   /// '!' or the index throws IndexOutOfRangeException. Otherwise the text is split into parts: by
   /// Regex.Split, by spaces when the second marker occurs more than once, or not at all. Each part
   /// goes through FormatReferencePart, the parts are joined with a separator, and a final Replace
   /// removes one text from the result.
   /// </summary>
   private string NormalizeReference(string s)
   {
      if(s==null || s=="") return s;
      string[] paths;
      if(s.IndexOf(RecordTableEnumerator.b("",19))<0)
      {
         s=s.Replace(RecordTableEnumerator.b("",19),RecordTableEnumerator.b("",19));
         return s+RecordTableEnumerator.b("",19)+s.Split(new char[]{'!'})[1];
      }
      if(s.IndexOf(RecordTableEnumerator.b("",19))>-1)
      {
         paths=Regex.Split(s,RecordTableEnumerator.b("",19));
      }
      else if(s.IndexOf(RecordTableEnumerator.b("",19))!=s.LastIndexOf(RecordTableEnumerator.b("",19)))
      {
         paths=s.Split(new char[]{' '});
      }
      else
      {
         paths=new string[]{s};
      }
      StringBuilder sb = new StringBuilder();
      string des="";
      for(int i=0;i<paths.Length;i++)
      {
         sb.Append(des);
         sb.Append(FormatReferencePart(paths[i]));
         des=RecordTableEnumerator.b("",19); 
      }
      return sb.Replace(RecordTableEnumerator.b("",19), "").ToString();
   }

   /// <summary>
   /// Rebuilds one range part that is split on ':'. The part must contain a ':', or reading
   /// pathlist[1] throws IndexOutOfRangeException. When the marker sits at different positions in
   /// the two halves, only the first character of the second half is dropped; otherwise everything
   /// up to its last marker is dropped. The result is the rewritten first half, a separator, and
   /// the second half with markers removed.
   /// </summary>
   private string FormatReferencePart(string name)
   {
      string[] pathlist=name.Split(new char[]{':'});
      string first=pathlist[0];
      string second=pathlist[1];
      int position=first.IndexOf(RecordTableEnumerator.b("",14));
      if(position!=second.IndexOf(RecordTableEnumerator.b("",14)))
      {
         second=second.Substring(1);
      }
      else
      {
         second=second.Substring(second.LastIndexOf(RecordTableEnumerator.b("",14))+1);
      }
      StringBuilder sb=new StringBuilder(first.Replace(RecordTableEnumerator.b("",14),RecordTableEnumerator.b("",14)).Replace(RecordTableEnumerator.b("",14),""));
      sb.Append(RecordTableEnumerator.b("",14));
      sb.Append(second.Replace(RecordTableEnumerator.b("",14),""));
      return sb.ToString();
   }

   /// <summary>
   /// Returns the text after the last separator, or null for null. With no separator, LastIndexOf
   /// gives -1, so Substring(0) returns the whole text.
   /// </summary>
   private string GetLastSegment(string path)
   {
      if(path==null)
      {
         return null;
      }
      return path.Substring(path.LastIndexOf(RecordTableEnumerator.b("",4))+1);
   }

   /// <summary>
   /// True only when shapeName contains the marker and no entry of the owner's collection has it in
   /// its lns() text. When any entry has it, or shapeName lacks it, the result is false.
   /// </summary>
   private bool IsUnresolvedReference(string shapeName)
   {
      bool ct1=false;
      for(int i=0;i<owner.aysh.afnx().Count;i++)
      {
         if(owner.aysh.afnx().tco(i).lns().IndexOf(RecordTableEnumerator.b("",17))>-1)
         {
            ct1=true;
            break;
         }
      }
      if(shapeName.IndexOf(RecordTableEnumerator.b("",17))>-1)
         return !ct1;
      return false;
   }

   /// <summary>
   /// Splits a range reference into one single-row reference per row, returning null for null or
   /// empty input. prefix keeps everything up to and including the first separator, and the start
   /// and end cells are converted to rows and columns. direction can move the start by one row, one
   /// column or both. Example: start row 0 and end row 3, moved by one row, give rows 1 to 3 and so
   /// three references, each running from startColumn to endColumn.
   /// </summary>
   private string[] ExpandRange(string s,string direction)
   {
      if(IsNullOrEmpty(s))
      {
         return null;
      }
      int first=s.IndexOf(RecordTableEnumerator.b("",4));
      int second=s.IndexOf(RecordTableEnumerator.b("",4));
      string prefix=s.Substring(0,first+1);
      string startCell=s.Substring(first+1,second-first-1);
      string endCell=s.Substring(second+1);
      int startRow=-1,startColumn=-1,endRow=-1,endColumn=-1;
      DateConverter.avft(startCell,out startRow,out startColumn);
      DateConverter.avft(endCell,out endRow,out endColumn);
      if(direction==RecordTableEnumerator.b("",4))
      {
         startRow++;
         startColumn++;
      }
      else if(direction==RecordTableEnumerator.b("",4))
      {
         startColumn++;
      }
      else if(direction==RecordTableEnumerator.b("",4))
      {
         startRow++;
      }
      // When the end row lies above the adjusted start row, the length is negative and the array
      // creation throws OverflowException.
      string[] result=new string[endRow-startRow+1];
      for(int n=0;n<endRow-startRow+1;n++)
      {
         result[n]=prefix+DateConverter.avft(startRow+n,startColumn)+RecordTableEnumerator.b("",4)+DateConverter.avft(startRow+n,endColumn);
      }
      return result;
   }

   /// <summary>
   /// Maps a border name to BorderLineStyle through a static table of eleven names. Null and
   /// unknown names give 0. Indexes 6 and 7 both give 6, and indexes 9 and 10 both give 10.
   /// </summary>
   private BorderLineStyle ParseBorderLineStyle(string wtype)
   {
      int type;
      if(wtype==null)
      {
         return (BorderLineStyle)0;
      }
      if(LookupTables2.bcxk==null)
      {
         LookupTables2.bcxk = new Dictionary<string, int>(11) {
            {RecordTableEnumerator.b("", 19), 0},
            {RecordTableEnumerator.b("", 19), 1},
            {RecordTableEnumerator.b("", 19), 2},
            {RecordTableEnumerator.b("", 19), 3},
            {RecordTableEnumerator.b("", 19), 4},
            {RecordTableEnumerator.b("", 19), 5},
            {RecordTableEnumerator.b("", 19), 6},
            {RecordTableEnumerator.b("", 19), 7},
            {RecordTableEnumerator.b("", 19), 8},
            {RecordTableEnumerator.b("", 19), 9},
            {RecordTableEnumerator.b("", 19), 10}
         };
      }
      if(LookupTables2.bcxk.TryGetValue(wtype, out type))
      {
         switch(type)
         {
            case 0:
               return (BorderLineStyle)7;
            case 1:
               return (BorderLineStyle)1;
            case 2:
               return (BorderLineStyle)3;
            case 3:
               return (BorderLineStyle)9;
            case 4:
               return (BorderLineStyle)4;
            case 5:
               return (BorderLineStyle)2;
            case 6:
               return (BorderLineStyle)6;
            case 7:
               return (BorderLineStyle)6;
            case 8:
               return (BorderLineStyle)8;
            case 9:
               return (BorderLineStyle)10;
            case 10:
               return (BorderLineStyle)10;
         }
      }
      return (BorderLineStyle)0;
   }
   
   /// <summary>
   /// Looks up relPath in the owner's package (aysq) and opens its stream, returning null when no
   /// part is found. The stream is not disposed here, so the caller owns it.
   /// </summary>
   private Stream OpenPart(string relPath)
   {
      PackageArchive doc = owner.aysq;
      PackagePart part=doc.gnp(relPath);
      if(part==null)
      {
         return null;
      }
      Stream stream=doc.gnf(part);
      return stream;
   }

   /// <summary>
   /// Folds an angle into -90..90 for inputs from 0 to 360: 120 gives 60, 300 gives 60, 270 gives
   /// 90 and 45 stays 45. int.Parse throws FormatException for non-integer text.
   /// </summary>
   private int NormalizeAngle(string angle)
   {
      int degree=int.Parse(angle);
      if(degree>90 && degree<270)
      {
         return 180-degree;
      }
      if(degree>=270)
      {
         return 360-degree;
      }
      return degree;
   }

   /// <summary>
   /// Applies the same fold with the boundary moved: 270 takes the first branch and gives -90
   /// rather than 90. The text is read with ValueFormatter.anhs instead of int.Parse.
   /// </summary>
   private int NormalizeAngleValue(string angle)
   {
      int degree=ValueFormatter.anhs(angle);
      if(degree>90 && degree<=270)
      {
         return 180-degree;
      }
      if(degree>270)
      {
         return 360-degree;
      }
      return degree;
   }

   /// <summary>
   /// Maps text to FillKind2 1, 0, 3, 2 or 4. Null and unmatched text give 6, which ReadShapeItems
   /// treats as not set.
   /// </summary>
   private FillKind2 ParseFillKind(string s)
   {
      if(s==null) 
         return (FillKind2)6;
      if(s==RecordTableEnumerator.b("",7))
         return (FillKind2)1;
      if(s==RecordTableEnumerator.b("",7))
         return (FillKind2)0;
      if(s==RecordTableEnumerator.b("",7))
         return (FillKind2)3;
      if(s==RecordTableEnumerator.b("",7))
         return (FillKind2)2;
      if(s==RecordTableEnumerator.b("",7))
         return (FillKind2)4;
      return (FillKind2)6;
   }

   /// <summary>
   /// Strips two trailing characters when the text ends with either suffix and otherwise parses it
   /// whole. double.Parse uses the current culture, and null input throws NullReferenceException at
   /// EndsWith.
   /// </summary>
   private double ParseLength(string s)
   {
      if(s.EndsWith(RecordTableEnumerator.b("",10)) || s.EndsWith(RecordTableEnumerator.b("",10)))
      {
        return double.Parse(s.Substring(0, s.Length - 2));
      }
      return double.Parse(s);
   }

   /// <summary>
   /// Maps text to Alignment5. Null, unmatched text and one listed value all give 3.
   /// </summary>
   private Alignment5 ParseAlignment(string s)
   {
      if(s==null)
         return (Alignment5)3;
      if(s==RecordTableEnumerator.b("",3))
         return (Alignment5)2;
      if(s==RecordTableEnumerator.b("",3))
         return (Alignment5)0;
      if(s==RecordTableEnumerator.b("",3))
         return (Alignment5)4;
      if(s==RecordTableEnumerator.b("",3))
         return (Alignment5)3;
      if(s==RecordTableEnumerator.b("",3))
         return (Alignment5)1;
      return (Alignment5)3;
   }
}
