/// <summary>
/// Reads and writes one wrapper child element. ReadContent finds the wrapper under the given
/// element, keeps one of its children unparsed in Content and fills the text, value and chart-data
/// serializers only when their children exist, leaving them null otherwise. WriteContent adds a
/// fresh wrapper and writes each non-null part in that same order, appending Content after them.
/// </summary>
internal class ChartBodySerializer
{
    internal DisplayUnitSerializer Text;
    internal ElementNode Content;
    internal FloatValueSerializer Data;
    internal ChartDataSerializer Format;
    internal ExtensionElement Reference;
    internal IndexSerializer Extra;
    internal static string ContentElementName;

    internal void ReadContent(ElementNode element)
    {
        // element is rebound to the wrapper, so every lookup below searches inside it.
        element = element.FindChild(ContentElementName, element.NamespaceURI);
        Content = element.FindChild(Spire.Presentation.Collections.AnimationEffectCollection.b("", 5), element.NamespaceURI);
        if (element.FindChild(DisplayUnitSerializer.ElementName, element.NamespaceURI) != null)
        {
            Text = new DisplayUnitSerializer();
            Text.ReadDisplayUnit(element);
        }
        if (element.FindChild(FloatValueSerializer.ElementName, element.NamespaceURI) != null)
        {
            Data = new FloatValueSerializer();
            Data.InitializeValue(element);
        }
        if (element.FindChild(ChartDataSerializer.rootName, element.NamespaceURI) != null)
        {
            Format = new ChartDataSerializer();
            Format.ReadChartData(element);
        }
    }

    internal void WriteContent(ElementNode element)
    {
        // The new wrapper is added even when every field is null, so an empty wrapper is still
        // written.
        element = element.AddChild(ContentElementName, element.NamespaceURI);
        if (Text != null)
        {
            Text.WriteDisplayUnit(element);
        }
        if (Data != null)
        {
            Data.WriteValue(element);
        }
        if (Format != null)
        {
            Format.WriteChartData(element);
        }
        if (Content != null)
        {
            element.AppendChild(Content);
        }
    }

    static ChartBodySerializer()
    {
        // The wrapper name is set once, before any instance reads or writes.
        ContentElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 6);
    }
}
