// NumberReference: a chart's number reference (its formula and its number cache), written from its callers (this
// fragment holds no definition of it). The series and category data sources hold one; some files name it BreakElement,
// which elsewhere is a text line break. Enabled is cleared when the chart's data is written automatically; the
// reference's own XML holds no such flag.
internal class NumberReference
{
    internal static string koa;
    internal static string FormulaName;

    internal ElementNode FormulaElement;
    internal SeriesData Cache;
    internal ElementNode Extension;
    internal bool Enabled = true;

    internal SeriesData NumberCache { get { return Cache; } set { Cache = value; } }
    internal ElementNode knx { get { return FormulaElement; } set { FormulaElement = value; } }

    internal void kob(ElementNode parent)
    {
        int key = 2;
        ElementNode node = parent.bbg(koa, parent.NamespaceURI);
        FormulaElement = node.bbg(FormulaName, node.NamespaceURI);
        if (node.bbg(SeriesData.ElementName, node.NamespaceURI) != null)
        {
            Cache = new SeriesData();
            Cache.Read(node);
        }
        Extension = node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), node.NamespaceURI);
    }

    internal void koc(ElementNode parent)
    {
        ElementNode node = parent.__n7902699be42c8a8e46fbbb45(koa, parent.NamespaceURI);
        if (FormulaElement != null)
        {
            node.AppendChild(FormulaElement);
        }
        if (Cache != null)
        {
            Cache.Write(node);
        }
        if (Extension != null)
        {
            node.AppendChild(Extension);
        }
    }

    static NumberReference()
    {
        koa = Spire.Presentation.Collections.AnimationEffectCollection.b("", 3);
        FormulaName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 1);
    }
}
