/*
 * Reads and writes a nested element in the same way AnimationSerializer does. ReadTimeNode moves
 * into the element bbg returns for TimeNodeName and fills a field for each part it finds.
 * WriteTimeNode appends a fresh element and writes the non-null parts back in its own order.
 * Repeated children become TimeNodeEntry objects in Children, one per matching direct child, kept
 * in document order. OuterElement and ValueNodeItem hold nodes without parsing them, and
 * SequenceWriter is handled through TextFrame2 methods.
 */
using Spire.Presentation.Collections;

internal class TimeNodeSerializer
{
  internal ElementNode OuterElement;
  internal ContainerSerializer LayerWriter;
  internal LegendPositionElement ItemWriter;
  /// <summary>
  /// Holds TimeNodeEntry objects. It stays null when no matching child exists, which is why the
  /// write path tests both for null and for Count.
  /// </summary>
  internal System.Collections.ArrayList Children;
  internal BooleanValueSerializer OptionWriter;
  internal ExtensionElement ValueNodeItem;
  internal TextFrame2 SequenceWriter;
  internal static string TimeNodeName = AnimationEffectCollection.b("", 12);

  internal void ReadTimeNode(ElementNode element)
  {
    element = element.bbg(TimeNodeSerializer.TimeNodeName, element.NamespaceURI);
    // Kept unparsed and appended as the last child by WriteTimeNode.
    this.OuterElement = element.bbg(AnimationEffectCollection.b("", 19), element.NamespaceURI);
    if (element.bbg(ContainerSerializer.ContainerName, element.NamespaceURI) != null)
    {
      this.LayerWriter = new ContainerSerializer();
      this.LayerWriter.ReadContainer(element);
    }
    if (element.bbg(LegendPositionElement.LegendPositionElementName, element.NamespaceURI) != null)
    {
      this.ItemWriter = new LegendPositionElement();
      this.ItemWriter.ReadPosition(element);
    }
    // The bbg test only decides whether to scan; the loop then walks every direct child of
    // element.
    if (element.bbg(TimeNodeEntry.DataLabelsElementName, element.NamespaceURI) != null)
    {
      this.Children = new System.Collections.ArrayList();
      System.Collections.IEnumerator enumerator = element.GetEnumerator();
      try
      {
        while (enumerator.MoveNext())
        {
          // The as-cast skips children that are not ElementNode, such as text. A match needs both
          // the local name and the namespace. For example, three matching children give three
          // entries, in order.
          ElementNode child = ((System.Xml.XmlNode) enumerator.Current) as ElementNode;
          if (child != null && child.LocalName == TimeNodeEntry.DataLabelsElementName && child.NamespaceURI == element.NamespaceURI)
          {
            TimeNodeEntry entry = new TimeNodeEntry();
            entry.ReadDataLabels(child);
            this.Children.Add(entry);
          }
        }
      }
      finally
      {
        // Disposes the enumerator if it supports IDisposable, as a foreach loop would.
        if (enumerator is System.IDisposable)
          (enumerator as System.IDisposable).Dispose();
      }
    }
    if (element.bbg(BooleanValueSerializer.ValueName, element.NamespaceURI) != null)
    {
      this.OptionWriter = new BooleanValueSerializer();
      this.OptionWriter.ReadBoolean(element);
    }
    // Direct cast: if bbg returns a node that is not an ExtensionElement, it throws
    // InvalidCastException instead of yielding null.
    this.ValueNodeItem = (ExtensionElement) element.bbg(AnimationEffectCollection.b("", 19), element.NamespaceURI);
    if (element.bbg(AnimationEffectCollection.b("", 19), element.NamespaceURI) != null)
    {
      // Built with a null slide; ReadProperties is given the element plus a name and namespace to
      // read from.
      this.SequenceWriter = new TextFrame2((Spire.Presentation.IActiveSlide) null);
      this.SequenceWriter.ReadProperties(element, AnimationEffectCollection.b("", 19), element.NamespaceURI);
    }
  }

  internal void WriteTimeNode(ElementNode element)
  {
    element = element.AppendElement(TimeNodeSerializer.TimeNodeName, element.NamespaceURI);
    if (this.ItemWriter != null)
      this.ItemWriter.WritePosition(element);
    // Writes one element per entry, in list order; an empty or null list writes nothing.
    if (this.Children != null && this.Children.Count > 0)
    {
      System.Collections.IEnumerator enumerator = this.Children.GetEnumerator();
      try
      {
        while (enumerator.MoveNext())
          ((TimeNodeEntry) enumerator.Current).WriteDataLabels(element);
      }
      finally
      {
        if (enumerator is System.IDisposable)
          (enumerator as System.IDisposable).Dispose();
      }
    }
    if (this.LayerWriter != null)
      this.LayerWriter.WriteContainer(element);
    if (this.OptionWriter != null)
      this.OptionWriter.WriteBoolean(element);
    if (this.ValueNodeItem != null)
      element.AppendChild((System.Xml.XmlNode) this.ValueNodeItem);
    if (this.SequenceWriter != null)
      this.SequenceWriter.Initialize(element, AnimationEffectCollection.b("", 18), element.NamespaceURI);
    // OuterElement goes after everything else, mirroring TimingContainer in AnimationSerializer.
    if (this.OuterElement == null)
      return;
    element.AppendChild((System.Xml.XmlNode) this.OuterElement);
  }
}
