/*
 * Reads and writes a chart data-label position as an enum-valued attribute on a fixed-name child
 * element. The static constructor fills ElementName and the nine AttributeNames once. The
 * NamedIndexList is passed to both ReadEnum and WriteEnum, so reading and writing map between
 * attribute text and the integer ChartDataLabelPosition value through one list.
 */
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal partial class DataLabelPositionSerializer
{
  internal ChartDataLabelPosition DataLabelPosition;
  internal static string ElementName;
  internal static readonly NamedIndexList AttributeNames;

  static DataLabelPositionSerializer()
  {
    ElementName = TextLineFormatCollection.b("", 15);
    AttributeNames = new NamedIndexList(new string[]
    {
      TextLineFormatCollection.b("", 15),
      TextLineFormatCollection.b("", 15),
      TextLineFormatCollection.b("", 15),
      TextLineFormatCollection.b("", 15),
      TextLineFormatCollection.b("", 15),
      TextLineFormatCollection.b("", 15),
      TextLineFormatCollection.b("", 15),
      TextLineFormatCollection.b("", 15),
      TextLineFormatCollection.b("", 15)
    });
  }

  internal void ReadDataLabelPosition(ElementNode node)
  {
    node = node.GetChild(DataLabelPositionSerializer.ElementName, node.NamespaceURI);
    // node is replaced by its child before reading, so the attribute comes from the child; 0 is
    // passed as the last argument.
    this.DataLabelPosition = (ChartDataLabelPosition) node.ReadEnum(DataLabelPositionSerializer.AttributeNames, TextLineFormatCollection.b("", 12), "", 0);
  }

  internal void WriteDataLabelPosition(ElementNode node)
  {
    node = node.AddChild(DataLabelPositionSerializer.ElementName, node.NamespaceURI);
    // The enum is cast to int because WriteEnum takes the integer index into AttributeNames.
    node.WriteEnum(DataLabelPositionSerializer.AttributeNames, TextLineFormatCollection.b("", 16), "", (int) this.DataLabelPosition);
  }
}
