/// <summary>
/// Keeps one string in FormattedText, which Setup loads from an element node and Save writes back
/// to one, each before the base class handles that node.
/// </summary>
internal class TextLineFormatter : ElementBase2
{
	internal string FormattedText = "";

	internal TextLineFormatter(ElementNode node)
	{
		Setup(node);
	}

	internal override void Setup(ElementNode node)
	{
		FormattedText = node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7), "", "");
		base.Setup(node);
	}

	internal override void Save(ElementNode node)
	{
		node.dcg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 10), "", FormattedText, "");
		base.Save(node);
	}
}
