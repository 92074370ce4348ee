/*
 * Reads and writes one optional child element through two state objects, both built for the slide
 * given to the constructor. Reading skips a missing child without touching either state. Writing
 * creates the child only when ConnectorState.Mode or TextState.vzg is true. Load and Save visit
 * the two states in the same order, fill settings first and then text.
 */
using Spire.Presentation;

internal class SlideNodeSerializer
{
	internal SlideNodeSerializer(IActiveSlide slide)
	{
		this.ConnectorState = new FillSettings(slide);
		this.TextState = new blf(slide);
	}

	internal void ReadChild(XmlElementNode node, string name, string namespaceUri)
	{
		XmlElementNode child = node.ᜀ(name, namespaceUri);
		if (child != null)
		{
			this.Load(child);
		}
	}

	private void Load(XmlElementNode node)
	{
		this.ConnectorState.LoadFromNode(node);
		this.TextState.ᜁ(node);
	}

	internal void WriteChild(XmlElementNode node, string name, string namespaceUri)
	{
		if (this.ConnectorState.Mode || this.TextState.vzg)
		{
			this.Save(node.ᜇ(name, namespaceUri));
		}
	}

	private void Save(XmlElementNode node)
	{
		this.ConnectorState.SaveToNode(node);
		this.TextState.ᜀ(node);
	}

	internal FillSettings ConnectorState;

	internal blf TextState;
}
