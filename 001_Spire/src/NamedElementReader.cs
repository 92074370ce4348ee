/// <summary>
/// Holds one named chart child; the constructor accepts "ser" or two other fixed names and throws
/// ProcessingException for any other name. Reading descends into that element, keeping its "c" and
/// "tx" children as raw nodes and parsing its chart-space and index parts when present.
/// </summary>
internal class NamedElementReader{internal ElementNode ChildNode;internal ChartSpaceSerializer ChildReader;internal ExtensionElement
ChildObject;internal IndexSerializer ChildWriter;internal string ElementName;internal NamedElementReader(string name){int key=0;if(name!="ser"
&&name!=Spire.Presentation.Collections.AnimationEffectCollection.b("",key)&&name!=Spire.Presentation.Collections.AnimationEffectCollection.b("",key))throw new ProcessingException();ElementName=name;}internal void ReadElement(ElementNode node){node=node.bbg(ElementName,node.
NamespaceURI);ChildNode=node.bbg("c",node.NamespaceURI);if(node.bbg(ChartSpaceSerializer.RootElementName,node.NamespaceURI
)!=null){ChildReader=new ChartSpaceSerializer();ChildReader.ReadParts(node);}if (node.bbg(IndexSerializer.ElementName, node.NamespaceURI) != null) {ChildWriter = new IndexSerializer(); ChildWriter.ReadIndex(node);}
ChildObject=(ExtensionElement)(object)node.bbg("tx",node.NamespaceURI);}internal void WriteElement(ElementNode node){node=
node.__n7902699be42c8a8e46fbbb45(ElementName,node.NamespaceURI);if(ChildWriter!=null)ChildWriter.WriteIndex(node);
// The raw "tx" node read earlier is reattached unchanged, after the index part and before the
// chart-space parts and "c".
if(ChildObject!=null)node.AppendChild((System.Xml.XmlNode)ChildObject);
if(ChildReader!=null)ChildReader.WriteParts(node);if(ChildNode!=null)node.AppendChild((System.Xml.XmlNode)ChildNode);
}}
