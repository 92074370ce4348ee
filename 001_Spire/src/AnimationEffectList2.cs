/*
 * Holds an ordered list of AnimationEffect5 items that is filled from and written to an
 * ElementNode tree. WriteTo replaces the list with one item per matching child node. SaveTo adds
 * one child node per item and lets that item write itself into it. Find returns the first item
 * matching a name, a fill mode and optional indexes.
 */
using System;
using System.Collections;

internal class AnimationEffectList2 : EffectSerializerBase, IEnumerable
{

    #region Fields
    /// <summary>
    /// Backs Count, the indexer, enumeration and Find, keeping items in insertion order.
    /// </summary>
    private ArrayList effects = new ArrayList();
    #endregion

    #region Constructors
    internal AnimationEffectList2()
    {
        sourceName = Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 4);
    }
    #endregion

    #region Properties
    public int Count
    {
        get { return this.effects.Count; }
    }

    public AnimationEffect5 this[int index]
    {
        get { return (AnimationEffect5)this.effects[index]; }
    }
    #endregion

    #region Methods

    internal override void WriteTo(ElementNode node)
    {
        ElementNode[] parameters = node.GetChildNodes(Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 2), Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 2));
        // Clearing first makes repeated calls replace earlier content rather than append to it.
        this.effects.Clear();
        foreach (ElementNode stack in parameters)
        {
            this.effects.Add(new AnimationEffect5(stack));
        }
    }

    internal override void SaveTo(ElementNode node)
    {
        foreach (AnimationEffect5 effect in this)
        {
            ElementNode parameter = node.AddChild(Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 5), Spire.Presentation.Collections.AnimationEffectCollection.DecodeString("", 5));
            effect.SaveTo(parameter);
        }
    }

    internal AnimationEffect5 Find(string name, int index, int subIndex, FillMode2 fillMode)
    {
        AnimationEffect5 found = null;
        foreach (AnimationEffect5 effect in this)
        {
            // A -1 index or subIndex acts as a wildcard, so Find(n, -1, 2, m) matches any Index
            // but only SubIndex 2.
            if ((name == effect.Name) && (fillMode == effect.FillMode) && ((index == -1) || (index == effect.Index)) && ((subIndex == -1) || (subIndex == effect.SubIndex)))
            {
                found = effect;
                break;
            }
        }
        // Null if nothing matches.
        return found;
    }

    internal int Add(AnimationEffect5 effect)
    {
        return this.effects.Add(effect);
    }

    public IEnumerator GetEnumerator()
    {
        return this.effects.GetEnumerator();
    }
    #endregion


}
