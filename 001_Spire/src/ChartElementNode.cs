// ChartElementNode: a data source of a chart series (its values, categories, x or y values or bubble sizes): a string
// reference (Parameter) or a number reference (Break), written from its callers (this fragment holds no definition of
// it). The element's name is given by the caller, one of the names below. A literal or another child is kept as read.
using System.Collections;

internal class ChartElementNode
{
    internal static string qoj;
    internal static string qok;
    internal static string qol;
    internal static string qom;
    internal static string qon;
    internal static string qoo;
    internal static string ElementName;
    internal static string DefaultElementName;

    internal ThreeDXmlNode Parameter;
    internal NumberReference Break;
    internal ArrayList OtherElements = new ArrayList();

    internal NumberReference NumberReference { get { return Break; } set { Break = value; } }

    // The formula of the reference, or an empty string.
    internal string GetFormula()
    {
        if (Parameter != null && Parameter.secondElement != null)
        {
            return Parameter.secondElement.InnerText;
        }
        if (Break != null && Break.FormulaElement != null)
        {
            return Break.FormulaElement.InnerText;
        }
        return "";
    }

    internal void qop(ElementNode parent, string name)
    {
        ElementNode node = parent.bbg(name, parent.NamespaceURI);
        Parameter = null;
        Break = null;
        OtherElements.Clear();
        foreach (System.Xml.XmlNode child in node.ChildNodes)
        {
            ElementNode element = child as ElementNode;
            if (element == null)
            {
                continue;
            }
            if (element.LocalName == ThreeDXmlNode.listName && Parameter == null)
            {
                Parameter = new ThreeDXmlNode();
                Parameter.ReadXml(node);
            }
            else if (element.LocalName == NumberReference.koa && Break == null)
            {
                Break = new NumberReference();
                Break.kob(node);
            }
            else
            {
                OtherElements.Add(element);
            }
        }
    }

    internal void qoq(ElementNode parent, string name)
    {
        ElementNode node = parent.__n7902699be42c8a8e46fbbb45(name, parent.NamespaceURI);
        if (Parameter != null)
        {
            Parameter.WriteXml(node);
        }
        if (Break != null)
        {
            Break.koc(node);
        }
        foreach (ElementNode element in OtherElements)
        {
            node.AppendChild(element);
        }
    }

    internal void ReadXml(ElementNode parent, string name) { qop(parent, name); }
    internal void WriteXml(ElementNode parent, string name) { qoq(parent, name); }

    static ChartElementNode()
    {
        qoj = Spire.Presentation.Collections.AnimationEffectCollection.b("", 3);
        qok = Spire.Presentation.Collections.AnimationEffectCollection.b("", 4);
        qol = Spire.Presentation.Collections.AnimationEffectCollection.b("", 5);
        qom = Spire.Presentation.Collections.AnimationEffectCollection.b("", 6);
        qon = Spire.Presentation.Collections.AnimationEffectCollection.b("", 7);
        qoo = Spire.Presentation.Collections.AnimationEffectCollection.b("", 8);
        ElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
        DefaultElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 10);
    }
}
