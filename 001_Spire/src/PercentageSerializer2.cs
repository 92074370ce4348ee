/*
 * Reads and writes an integer percentage as an attribute of a fixed-name child element.
 */
using Spire.Presentation.Collections;

internal class PercentageSerializer2
{
  internal static string PercentageElementName;
  /// <summary>
  /// Starts at 75, matching the 75 passed to ReadInt as its last argument.
  /// </summary>
  internal int Percentage = 75;

  static PercentageSerializer2()
  {
    PercentageElementName = TextLineFormatCollection.b("", 17);
  }

  internal void ReadPercentage(ElementNode node)
  {
    node = node.GetChild(PercentageSerializer2.PercentageElementName, node.NamespaceURI);
    this.Percentage = node.ReadInt(TextLineFormatCollection.b("", 3), "", 75);
  }

  internal void WritePercentage(ElementNode node)
  {
    node = node.AddChild(PercentageSerializer2.PercentageElementName, node.NamespaceURI);
    // Unlike the ReadInt call, WriteInt is called here without a trailing value after Percentage.
    node.WriteInt(TextLineFormatCollection.b("", 8), "", this.Percentage);
  }
}
