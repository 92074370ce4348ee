// MarkerProperties: the marker of a chart series (its symbol, its size and its shape properties, kept as they were
// read), written from its callers (this fragment holds no definition of it). The symbol's val is the name of a
// ChartMarkerType member with a lower-case first letter. Callers read and write it under three names each.
using System;
using Spire.Presentation.Charts;

internal class MarkerProperties
{
    internal static string PlotElementName;
    internal static string SymbolElementName;
    internal static string SizeElementName;

    internal ChartMarkerType Symbol = ChartMarkerType.UnDefined;
    internal int Size;
    internal ElementNode ShapeProperties;

    internal static string vbs { get { return PlotElementName; } }
    internal ChartMarkerType MarkerType { get { return Symbol; } set { Symbol = value; } }
    internal ChartMarkerType Style { get { return Symbol; } set { Symbol = value; } }

    internal void ReadProperties(ElementNode parent)
    {
        int key = 3;
        string ns = parent.NamespaceURI;
        ElementNode node = parent.bbg(PlotElementName, ns);
        ElementNode symbol = node.bbg(SymbolElementName, ns);
        if (symbol != null)
        {
            string name = symbol.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", "");
            object value;
            Symbol = TryParse(name, out value) ? (ChartMarkerType)value : ChartMarkerType.UnDefined;
        }
        ElementNode size = node.bbg(SizeElementName, ns);
        if (size != null)
        {
            Size = size.bbi(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", 0);
        }
        foreach (System.Xml.XmlNode child in node.ChildNodes)
        {
            ElementNode element = child as ElementNode;
            if (element != null && element != symbol && element != size && ShapeProperties == null)
            {
                ShapeProperties = element;
            }
        }
    }

    internal void WriteProperties(ElementNode parent)
    {
        int key = 3;
        string ns = parent.NamespaceURI;
        ElementNode node = parent.__n7902699be42c8a8e46fbbb45(PlotElementName, ns);
        if (Symbol != ChartMarkerType.UnDefined)
        {
            string name = Symbol.ToString();
            node.__n7902699be42c8a8e46fbbb45(SymbolElementName, ns).bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "",
                char.ToLowerInvariant(name[0]) + name.Substring(1), "");
        }
        if (Size != 0)
        {
            node.__n7902699be42c8a8e46fbbb45(SizeElementName, ns).bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", Size);
        }
        if (ShapeProperties != null)
        {
            node.AppendChild(ShapeProperties);
        }
    }

    internal void boo(ElementNode parent) { ReadProperties(parent); }
    internal void ᜁ(ElementNode parent) { ReadProperties(parent); }
    internal void bop(ElementNode parent) { WriteProperties(parent); }
    internal void ᜀ(ElementNode parent) { WriteProperties(parent); }

    private static bool TryParse(string name, out object value)
    {
        value = null;
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }
        foreach (string member in Enum.GetNames(typeof(ChartMarkerType)))
        {
            if (string.Equals(member, name, StringComparison.OrdinalIgnoreCase))
            {
                value = Enum.Parse(typeof(ChartMarkerType), member);
                return true;
            }
        }
        return false;
    }

    static MarkerProperties()
    {
        PlotElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 6);
        SymbolElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 7);
        SizeElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 8);
    }
}
