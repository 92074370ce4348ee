/*
 * Reads and writes one integer, held in IntValue, as an attribute of a fixed-name child element.
 */
using Spire.Presentation.Collections;

internal partial class IntValueSerializer
{
  internal int IntValue;
  internal static string IntElementName;

  static IntValueSerializer()
  {
    IntElementName = TextLineFormatCollection.b("", 2);
  }

  internal void ReadIntValue(ElementNode node)
  {
    node = node.GetChild(IntValueSerializer.IntElementName, node.NamespaceURI);
    // GetChild replaces node, so the attribute is read from the child; ReadInt and WriteInt both
    // receive 100 as their last argument.
    this.IntValue = node.ReadInt(TextLineFormatCollection.b("", 18), "", 100);
  }

  internal void WriteIntValue(ElementNode node)
  {
    node = node.AddChild(IntValueSerializer.IntElementName, node.NamespaceURI);
    node.WriteInt(TextLineFormatCollection.b("", 13), "", this.IntValue, 100);
  }
}
