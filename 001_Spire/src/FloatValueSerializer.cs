/*
 * Reads and writes one float, held in FloatValue, as an attribute of a fixed-name child element.
 */
using Spire.Presentation.Collections;

internal partial class FloatValueSerializer
{
  internal float FloatValue;
  internal static string FloatElementName;

  static FloatValueSerializer()
  {
    FloatElementName = TextLineFormatCollection.b("", 5);
  }

  internal void ReadFloatValue(ElementNode node)
  {
    node = node.GetChild(FloatValueSerializer.FloatElementName, node.NamespaceURI);
    // ReadFloat receives 0.0f as its last argument, while WriteFloat below receives float.NaN in
    // the matching position.
    this.FloatValue = node.ReadFloat(TextLineFormatCollection.b("", 6), "", 0.0f);
  }

  internal void WriteFloatValue(ElementNode node)
  {
    node = node.AddChild(FloatValueSerializer.FloatElementName, node.NamespaceURI);
    node.WriteFloat(TextLineFormatCollection.b("", 7), "", this.FloatValue, float.NaN);
  }
}
