/*
 * Base for serializers of an element with many optional children. ReadChildren checks the given
 * node for each known child name and, when that child is present, creates the matching serializer
 * and lets it read. WriteChildren then calls each non-null serializer on the output node in its
 * own fixed order, and that order sets the child order in the written XML. Subclasses supply
 * ReadElement and WriteElement.
 */
using Spire.Presentation.Collections;


/// <summary>
/// Each field holds one optional child, and its type, not its name, tells what that child is. A
/// null field means the child was not found on read, so it is not written.
/// </summary>
internal abstract class ElementDispatcher{internal AxisIdElement BackgroundFill;internal spr1183 EffectList;internal
PriorityHolder TextBody;internal FlagSerializer ListStyle;internal NodeSerializer ColorMap;internal TickMarkSerializer2 Transform;internal
SubElementSerializer Geometry;internal TickMarkSerializer Tags;internal DelayNode Hyperlink;internal spr4015 Picture;internal
TickLabelPositionSerializer Outline;internal CommandSerializer Extension;internal ExtensionElement Timing;internal TextFrame2 Sequence;internal
spr4273 Paragraph;internal spr6631 Animation;internal bool HasChanged;internal abstract void ReadElement
(ElementNode node);internal abstract void WriteElement(ElementNode node);internal
void ReadChildren(ElementNode node){int key=9;
// Each serializer receives the parent node, not the found child, so it locates its own child again
// by name.
if(node.bbg(AxisIdElement.hcd,node.NamespaceURI)!=null){BackgroundFill=new AxisIdElement();BackgroundFill.hce(node);}
if(node.bbg(spr1183.qoa,node.NamespaceURI)!=null){EffectList=new spr1183();EffectList.qoc(node);}
if(node.bbg(PriorityHolder.ElementName,node.NamespaceURI)!=null){TextBody=new PriorityHolder();TextBody.ReadPriority(node);}
if(node.bbg(FlagSerializer.FlagElementName,node.NamespaceURI)!=null){ListStyle=new FlagSerializer();ListStyle.ReadFlag(node);}
if(node.bbg(NodeSerializer.ChildElementName,node.NamespaceURI)!=null){ColorMap=new NodeSerializer();ColorMap.ReadChild(node);}
if(node.bbg(TickMarkSerializer2.ElementName,node.NamespaceURI)!=null){Transform=new TickMarkSerializer2();Transform.ReadTickMark(node);}
if(node.bbg(SubElementSerializer.ElementName,node.NamespaceURI)!=null){Geometry=new SubElementSerializer();Geometry.ReadElement(node);}
if(node.bbg(TickMarkSerializer.TagName,node.NamespaceURI)!=null){Tags=new TickMarkSerializer();Tags.ReadTickMark(node);}
if(node.bbg(DelayNode.qme,node.NamespaceURI)!=null){Hyperlink=new DelayNode();Hyperlink.qmf(node);}
if(node.bbg(spr4015.qlv,node.NamespaceURI)!=null){Picture=new spr4015();Picture.qlw(node);}
// Timing is not parsed. The child node itself is kept, cast to ExtensionElement, and is null when
// absent, so it can be appended back unchanged on write.
Timing=(ExtensionElement)(object)node.bbg(AnimationEffectCollection.b("",key),node.NamespaceURI);
if(node.bbg(TickLabelPositionSerializer.TickLabelPositionElementName,node.NamespaceURI)!=null){Outline=new TickLabelPositionSerializer();Outline.ReadTickLabelPosition(node);}
if(node.bbg(CommandSerializer.qkz,node.NamespaceURI)!=null){Extension=new CommandSerializer();Extension.qla(node);}
// TextFrame2 is built without a slide and reads its properties from the child whose name and
// namespace are passed in.
if(node.bbg(AnimationEffectCollection.b("",key),node.NamespaceURI)!=null){Sequence=new TextFrame2((Spire.Presentation.IActiveSlide)null);Sequence.ReadProperties(node,AnimationEffectCollection.b("",key),node.NamespaceURI);}
if(node.bbg(spr4273.kpi,node.NamespaceURI)!=null){Paragraph=new spr4273();Paragraph.kpk(node);}
if(node.bbg(spr6631.brj,node.NamespaceURI)!=null){Animation=new spr6631();Animation.brk(node);}
}internal void WriteChildren(ElementNode node){int key=2;
// The write order differs from ReadChildren's order. For example, Picture is read tenth but
// written second, so reordering these lines changes the element order in the output.
if(BackgroundFill!=null)BackgroundFill.hcf(node);
if(Picture!=null)Picture.qlx(node);
if(ListStyle!=null)ListStyle.WriteFlag(node);
if(EffectList!=null)EffectList.qod(node);
if(ColorMap!=null)ColorMap.WriteChild(node);
if(Geometry!=null)Geometry.WriteElement(node);
if(Extension!=null)Extension.qlb(node);
if(Hyperlink!=null)Hyperlink.qmg(node);
if(Transform!=null)Transform.WriteTickMark(node);
if(Tags!=null)Tags.WriteTickMark(node);
if(Outline!=null)Outline.WriteTickLabelPosition(node);
// The stored Timing node is appended as is, so its content is written exactly as it was read.
if(Timing!=null)node.AppendChild((System.Xml.XmlNode)Timing);
if(Sequence!=null)Sequence.Initialize(node,AnimationEffectCollection.b("",key),node.NamespaceURI);
if(TextBody!=null)TextBody.WritePriority(node);
if(Paragraph!=null)Paragraph.kpl(node);
if(Animation!=null)Animation.brl(node);
}protected
ElementDispatcher(){}}
