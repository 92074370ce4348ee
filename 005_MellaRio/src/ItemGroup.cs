/*
 * Pairs an ElementKind2 owner and a string key with an ArrayList of items, which the constructor
 * creates empty so Items starts non-null.
 */
using MellaRio;
using MellaRio.Core;
using System.Collections;
using System.Runtime.CompilerServices;

internal class ItemGroup
{
    internal ElementKind2 Owner;

    internal ArrayList Items;

    internal string Key;

    internal ItemGroup(ElementKind2 owner, string key)
    {
        Owner = owner;
        Key = key;
        Items = new ArrayList();
    }

    internal void Reset()
    {
    }
}
