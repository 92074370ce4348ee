/*
 * Pairs a SmartArt layout type with a layout name. The constructor sets both fields, and internal
 * code can still change them.
 */
using Spire.Presentation.Diagrams;

internal class SmartArtLayoutInfo
{
	internal Spire.Presentation.Diagrams.SmartArtLayoutType layoutType;

	internal string layoutName;

	internal SmartArtLayoutInfo(Spire.Presentation.Diagrams.SmartArtLayoutType layoutType, string layoutName)
	{
		this.layoutType = layoutType;
		this.layoutName = layoutName;
	}
}
