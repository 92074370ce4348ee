/*
 * Round-trips one named container element. Reading keeps one inner node raw, and builds the
 * display-unit, glow and reflection parts only when their tags exist. Writing recreates the
 * container, emits the non-null parts, then re-appends the raw node last.
 */
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal class ContainerPart
{
	#region Constants

	internal static string ContainerName = TextLineFormatCollection.b("", 13);

	#endregion

	#region Fields

	internal DisplayUnitAttribute DisplayUnit;
	internal XmlElementNode ContainerNode;
	internal GlowPart Glow;
	internal ReflectionPart Reflection;
	internal BlackWhiteModeAttribute LineSpacing;
	internal LevelSerializer SoftEdge;

	#endregion

	#region Methods

	internal void ReadContainer(XmlElementNode element)
	{
		// Rebinds element to the container child, so every lookup and reader below works inside it
		// rather than in the caller's element.
		element = element.SelectSingleNode(ContainerName, element.NamespaceURI);
		// Kept as a raw node, not parsed, and written back verbatim at the end of WriteContainer.
		this.ContainerNode = element.SelectSingleNode(TextLineFormatCollection.b("", 0), element.NamespaceURI);
		if (element.SelectSingleNode(DisplayUnitAttribute.AttributeName, element.NamespaceURI) != null)
		{
			DisplayUnit = new DisplayUnitAttribute();
			DisplayUnit.ReadDisplayUnit (element);
		}
		if (element.SelectSingleNode(GlowPart.TagName, element.NamespaceURI) != null)
		{
			Glow = new GlowPart();
			Glow.ReadGlow (element);
		}
		if (element.SelectSingleNode(ReflectionPart.TagName, element.NamespaceURI) != null)
		{
			Reflection = new ReflectionPart();
			Reflection.ReadReflection (element);
		}
	}

	internal void WriteContainer(XmlElementNode element)
	{
		element = element.AppendElement(ContainerName, element.NamespaceURI);
		if (DisplayUnit != null)
		{
			DisplayUnit.WriteDisplayUnit (element);
		}
		if (Glow != null)
		{
			Glow.WriteGlow (element);
		}
		if (Reflection != null)
		{
			Reflection.WriteReflection (element);
		}
		if (this.ContainerNode != null)
		{
			element.AppendChild(this.ContainerNode);
		}
	}

	#endregion
}
