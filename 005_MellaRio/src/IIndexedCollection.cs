/*
 * Item collection that reports an integer label and returns items by index.
 */
using System.Reflection;

internal partial interface IIndexedCollection : IItemBase
{
    // Methods
    int GetLabel();
    IItemBase GetItem(int index);
}
