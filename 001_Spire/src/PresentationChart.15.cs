/*
 * Edits a chart's element tree for one series format. ReplaceOrAppendNode removes the child whose
 * numeric attribute equals the series' LanguageId, then appends a new node that BuildFormatNode
 * builds from the removed node and a series object chosen by CreateFormatByName.
 * CreateFormatByName turns a format name into a ChartSeries3 instance and falls back to
 * SlidePartSerializer when no name matches.
 */
using Spire.Presentation.Charts;
using Spire.Presentation.Collections;

internal partial class PresentationChart : ChartElementBase, IChart
{
	internal static void ReplaceOrAppendNode(ChartSeries3 series, ElementNode elementNode, string formatName)
	{
		ElementNode xElement1 = null;

		int lcideNum = 0;

		string[] names = new string[1] { TextLineFormatCollection.b("ßΎΌΊ", lcideNum) };
		// Every candidate must have the queried child node, and that node's attribute must parse
		// as an integer, or int.Parse throws.
		ElementNode[] Langs = elementNode.FindNode(names, elementNode.NamespaceURI);

		xElement1 = null;
		foreach (ElementNode aLang in Langs)
		{
			string value = aLang.GetNodeByQuery(TextLineFormatCollection.b("ΎΈΎ‚΅€", lcideNum), aLang.NamespaceURI).GetAttribute(TextLineFormatCollection.b("ΎΈΎ‚΅’", lcideNum));
			int i = int.Parse(value);
			// Only the first candidate with a matching id is kept; if none matches, xElement1
			// stays null and nothing is removed.
			if (i == series.Format.LanguageId)
			{
				xElement1 = aLang;
				break;
			}
		}

		if (xElement1 != null)
			elementNode.RemoveChild(xElement1);

		// The parent is first looked up by query and, if that yields null, searched for with
		// FindNode.
		ElementNode parentNode = elementNode.GetNodeByQuery(TextLineFormatCollection.b("ΐΔΕΏ", lcideNum), elementNode.NamespaceURI);
		if (parentNode == null)
			parentNode = elementNode.FindNode(TextLineFormatCollection.b("ΐΔΕΏ", lcideNum), elementNode.NamespaceURI);

		ElementNode fontNode = parentNode.FindNode(TextLineFormatCollection.b("ΐΏ", lcideNum), parentNode.NamespaceURI);
		string namestr = TextLineFormatCollection.b("ΐΏ", lcideNum);
		fontNode.SetAttribute(TextLineFormatCollection.b("ΐΏ", lcideNum), TextLineFormatCollection.b("ΐΏ", lcideNum));
		fontNode.SetAttribute(TextLineFormatCollection.b("ΐΏ", lcideNum), namestr);

		// The new child takes formatName and the path of elementNode. The node removed above goes
		// to BuildFormatNode together with a fresh series for formatName, even when that node is
		// null.
		ElementNode xElementCSTypeface = new ElementNode(TextLineFormatCollection.b("ΐΏ", lcideNum), formatName, namestr, elementNode.GetNodePath());
		ElementNode newFntNode = BuildFormatNode(xElement1, CreateFormatByName(formatName));

		xElementCSTypeface.AppendChild(newFntNode);
		fontNode.AppendChild(xElementCSTypeface);
	}

	internal static ChartSeries3 CreateFormatByName(string name)
	{
		int lcideNum = 0;

		// A null name gets the same SlidePartSerializer as the fallback at the end; for other
		// names the first matching check decides the type.
		if (name == null)
			return new SlidePartSerializer();

		if (name == TextLineFormatCollection.b("", lcideNum))
			return new ErrorBarsList();
		if (name == TextLineFormatCollection.b("", lcideNum))
			return new SlidePartSerializer();
		if (name == TextLineFormatCollection.b("", lcideNum))
			return new ChartLegend2();
		if (name == TextLineFormatCollection.b("", lcideNum))
			return new TextBodySerializer();
		if (name == TextLineFormatCollection.b("", lcideNum))
			return new PresentationPartSerializer();
		if (name == TextLineFormatCollection.b("", lcideNum))
			return new ContainerSerializer();
		if (name == TextLineFormatCollection.b("", lcideNum))
			return new ElementSerializer2();

		return new SlidePartSerializer();
	}
}
