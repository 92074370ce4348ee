/*
 * Keeps an ordered list of value handlers loaded from, and saved back to, the nodes bbj returns
 * beneath a container named SeriesElementName. ReadSeries rebuilds the list in array order, and
 * WriteSeries saves the handlers in list order.
 */
using System.Collections;
internal class SeriesCollection2
{
    internal static string SeriesElementName;
    internal ArrayList Items = new ArrayList();

    internal void ReadSeries(ElementNode element)
    {
        element = element.bbg(SeriesElementName, element.NamespaceURI);
        // Clearing first means a repeated read replaces the list instead of appending to it.
        Items.Clear();
        ElementNode[] array = element.bbj(ValueElementHandler.valueElementName, element.NamespaceURI);
        foreach (ElementNode node in array)
        {
            ValueElementHandler handler = new ValueElementHandler();
            handler.LoadValue(node);
            Items.Add(handler);
        }
    }
    internal void WriteSeries(ElementNode element)
    {
        element = element.__n7902699be42c8a8e46fbbb45(SeriesElementName, element.NamespaceURI);
        // The foreach casts each ArrayList item to ValueElementHandler, so an item of any other
        // type throws InvalidCastException, and an empty list saves nothing beneath the container.
        foreach (ValueElementHandler handler in Items)
        {
            handler.SaveValue(element);
        }
    }
    static SeriesCollection2()
    {
        int key = 15;
        SeriesElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", key);
    }
}
