/*
 * Item that returns a SizeF through its GetText method.
 */
using System.Drawing;

internal interface ISizedItem : IItemBase
{
    // Methods
    SizeF GetText();
}
