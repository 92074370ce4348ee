/*
 * Holds a presentation theme as three parts (colour, font and format schemes) plus extension
 * entries. It reads them from a child element of a given parent and writes them back into a newly
 * added child. The theme passes itself to the colour and format schemes, and they reach the owning
 * presentation through the interface property it forwards.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;

internal class PresentationTheme : Spire.Presentation.IActivePresentation
{

	private Spire.Presentation.IActivePresentation presentation;

	internal Spire.Presentation.Drawing.ColorScheme Colors;

	internal Spire.Presentation.FontScheme Fonts;

	internal Spire.Presentation.Drawing.FormatScheme Formats;

	private Spire.Presentation.Drawing.ExtensionList extensions;

	internal PresentationTheme(Spire.Presentation.IActivePresentation owner)
	{
		// Assigned before the schemes receive this, so the forwarded Presentation property already
		// works while they are built.
		presentation = owner;
		Colors = new Spire.Presentation.Drawing.ColorScheme(this);
		Fonts = new Spire.Presentation.FontScheme();
		Formats = new Spire.Presentation.Drawing.FormatScheme(this);
		extensions = new Spire.Presentation.Drawing.ExtensionList();
	}

	internal void AppendTheme(ElementNode parent, string name, string namespaceUri)
	{
		// Reads an existing child rather than creating one; ReplaceTheme adds a new child instead.
		ElementNode node = parent.GetChild(name, namespaceUri);
		LoadElements(node);
	}

	private void LoadElements(ElementNode node)
	{
		int key = 8;
		// Colours, fonts and formats each get the same decoded pair of arguments; extensions load
		// last from the same node.
		string text = AnimationEffectCollection.b("艇艕艓芵艇羥羅羳艥艋艀聡聯", key);
		Colors.Load(node, AnimationEffectCollection.b("艇艕艓芵艇羥羅羳艥艋艀聡聯", key), text);
		Fonts.Load(node, AnimationEffectCollection.b("艇艕艓芵艇羥羅羳艥艋艀聡聯", key), text);
		Formats.Load(node, AnimationEffectCollection.b("艇艕艓芵艇羥羅羳艥艋艀聡聯", key), text);
		extensions.Load(node);
	}

	internal void ReplaceTheme(ElementNode parent, string name, string namespaceUri)
	{
		// Always appends a fresh child, so repeated saves add another child each time.
		ElementNode node = parent.AddChild(name, namespaceUri);
		SaveElements(node);
	}

	private void SaveElements(ElementNode node)
	{
		int key = 12;
		string text = AnimationEffectCollection.b("艇艕艓蒦艖艈艆艚艊膴膪", key);
		Colors.Save(node, AnimationEffectCollection.b("艇艕艓蒦艖艈艆艚艊膴膪", key), text);
		Fonts.Save(node, AnimationEffectCollection.b("艇艕艓蒦艖艈艆艚艊膴膪", key), text);
		Formats.Save(node, AnimationEffectCollection.b("艇艕艓蒦艖艈艆艚艊膴膪", key), text);
		extensions.Save(node);
	}

	Spire.Presentation.Presentation Spire.Presentation.IActivePresentation.Presentation
	{
		get
		{
			return presentation.Presentation;
		}
	}
}
