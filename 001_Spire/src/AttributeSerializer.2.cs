using Spire.Presentation.Collections;

internal partial class AttributeSerializer
{
internal string AttributeText;

internal int Index;

internal ElementNode ChildElement;

internal static string ElementTag = AnimationEffectCollection.b("", 5);

internal void ReadAttributes(ElementNode node)
{
int key = 13;
ElementNode inner = node.bbg(ElementTag, node.NamespaceURI);
if (inner != null)
{
node = inner;
}
Index = node.bbi(AnimationEffectCollection.b("", key), "", 0);
AttributeText = node.GetAttribute(AnimationEffectCollection.b("", key));
ChildElement = node.bbg(AnimationEffectCollection.b("", key), node.NamespaceURI);
}

internal void WriteAttributes(ElementNode node)
{
int key = 9;
node = node.__n7902699be42c8a8e46fbbb45(ElementTag, node.NamespaceURI);
node.bbg(AnimationEffectCollection.b("", key), "", Index);
node.bbg(AnimationEffectCollection.b("", key), "", AttributeText, "");
if (ChildElement != null)
{
node.AppendChild(ChildElement);
}
}
}
