/*
 * Fills the static lookup tables of AnimationEffectTables once, in the static constructor, before
 * any member of the type is first used. Every string table gets its entries from
 * AnimationEffectCollection.b called with the same key. Cache and Converter hold fixed pairings
 * laid out as flat alternating arrays, and DefaultPaths is left empty.
 */
using System;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class AnimationEffectTables
{
    static AnimationEffectTables()
    {
        // The same key is passed to every b call below, so changing it changes every string table
        // at once.
        int key = 5;
        Names = new string[] { AnimationEffectCollection.b("", key), AnimationEffectCollection.b("", key) };
        DefaultPaths = new BlockEntry[0];
        int firstIndex = 1;
        // The loop fills all 187 slots with the same call, and the list is built with a first
        // index of 1 rather than 0.
        string[] shapeTypeNames = new string[187];
        for (int i = 0; i < shapeTypeNames.Length; i++)
        {
            shapeTypeNames[i] = AnimationEffectCollection.b("", key);
        }
        ShapeTypeName = new NamedIndexList(firstIndex, shapeTypeNames);
        Labels = new string[] { AnimationEffectCollection.b("", key), AnimationEffectCollection.b("", key) };
        ShapeNames = new string[]
        {
            AnimationEffectCollection.b("", key), AnimationEffectCollection.b("", key),
            AnimationEffectCollection.b("", key), AnimationEffectCollection.b("", key),
            AnimationEffectCollection.b("", key), AnimationEffectCollection.b("", key),
            AnimationEffectCollection.b("", key), AnimationEffectCollection.b("", key),
            AnimationEffectCollection.b("", key), AnimationEffectCollection.b("", key),
            AnimationEffectCollection.b("", key)
        };
        // Flat key/value pairs boxed as object, with keys in even slots and values in odd slots.
        // Keys run 0 to 13 and then 16, with 14 and 15 absent; for example, key 3 maps to 4. The
        // first seven values are plain integers and the rest are EffectKind members, so readers
        // must handle both.
        Cache = new object[]
        {
            0, 1,
            1, 0,
            2, 2,
            3, 4,
            4, 9,
            5, 8,
            6, 3,
            7, EffectKind.Kind10,
            8, EffectKind.Kind5,
            9, EffectKind.Kind13,
            10, EffectKind.Kind7,
            11, EffectKind.Kind6,
            12, EffectKind.Kind12,
            13, EffectKind.Kind14,
            16, EffectKind.Kind15
        };
        Headers = new string[]
        {
            AnimationEffectCollection.b("", key), AnimationEffectCollection.b("", key),
            AnimationEffectCollection.b("", key), AnimationEffectCollection.b("", key),
            AnimationEffectCollection.b("", key), AnimationEffectCollection.b("", key),
            AnimationEffectCollection.b("", key), AnimationEffectCollection.b("", key),
            AnimationEffectCollection.b("", key), AnimationEffectCollection.b("", key),
            AnimationEffectCollection.b("", key)
        };
        // Six pairs, each CodeKind followed by a ShapeElementFillSource. Most pairs match by name,
        // but None pairs with NoFill and Norm with Shape.
        Converter = new BidirectionalMap(new Enum[]
        {
            CodeKind.None, ShapeElementFillSource.NoFill,
            CodeKind.Norm, ShapeElementFillSource.Shape,
            CodeKind.Lighten, ShapeElementFillSource.Lighten,
            CodeKind.LightenLess, ShapeElementFillSource.LightenLess,
            CodeKind.Darken, ShapeElementFillSource.Darken,
            CodeKind.DarkenLess, ShapeElementFillSource.DarkenLess
        });
    }
}
