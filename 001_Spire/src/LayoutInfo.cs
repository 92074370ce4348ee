/*
 * Pairs a SmartArt layout type with its layout name so both can be kept together as one value.
 */
using Spire.Presentation.Diagrams;

internal class LayoutInfo {
    internal string LayoutName;
    internal SmartArtLayoutType LayoutType;
    internal LayoutInfo(SmartArtLayoutType layoutType, string layoutName) {
        this.LayoutType = layoutType;
        this.LayoutName = layoutName;
    }
}
