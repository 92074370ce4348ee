using Spire.Presentation.Collections;

internal class IntegerAttributeWrapper
{
internal int Value;

internal static string AttributeName;

static IntegerAttributeWrapper()
{
AttributeName = AnimationEffectCollection.b("", 5);
}

internal void ReadValue(ElementNode node)
{
int key = 3;
node = node.bbg(AttributeName, node.NamespaceURI);
Value = node.bbi(AnimationEffectCollection.b("", key), "", 0);
}

internal void WriteValue(ElementNode node)
{
int key = 3;
node = node.__n7902699be42c8a8e46fbbb45(AttributeName, node.NamespaceURI);
node.bbg(AnimationEffectCollection.b("", key), "", Value);
}
}
