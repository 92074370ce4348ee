/*
 * Element node on XmlNodeBase; its static DefaultNamespace and the override below take their
 * strings from AnimationEffectCollection.b.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class XmlElementNode : XmlNodeBase
{
 internal static readonly string DefaultNamespace;

 static XmlElementNode()
 {
  DefaultNamespace=AnimationEffectCollection.b("", 7);
 }

 public XmlElementNode(string prefix, string localName, string namespaceUri, XmlDocument document):base(prefix, localName, namespaceUri, document)
 {
 }

 /// <summary>
 /// Calls __n7902699be42c8a8e46fbbb45 three times with the same string and this node's
 /// NamespaceURI, then runs the base version.
 /// </summary>
 internal override void __nd4735e3a265e16eee03f5971()
 {
  __n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 9), NamespaceURI);
  __n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 9), NamespaceURI);
  __n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 9), NamespaceURI);
  base.__nd4735e3a265e16eee03f5971();
 }
}
