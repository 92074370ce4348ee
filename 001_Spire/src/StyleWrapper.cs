/*
 * Adapts a StyleDefinitions object to StyleBase with an always empty name, returning the wrapped
 * definitions as its ConnectionMap.
 */
using Spire.License;
using Spire.Presentation;
using Spire.Presentation.Charts;
using Spire.Presentation.Charts.Entity;
internal class StyleWrapper : StyleBase
{
	private StyleDefinitions definitions;
	public override string GetName()
	{
		return string.Empty;
	}
	public ConnectionMap GetConnectionMap()
	{
		return definitions;
	}
	public StyleWrapper(StyleDefinitions definitions)
	{
		this.definitions = definitions;
	}
}
