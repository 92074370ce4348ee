/*
 * Sized, text-providing item with a settable name that can split itself into an array of tiles.
 */
using System.Drawing;

internal interface ITileLayout : IItemBase, ISizedItem, ITextProvider
{
    // Methods
    ITileLayout[] SplitIntoTiles(SizeF size, float width, float height);
    string GetName();
    void SetName(string name);
}
