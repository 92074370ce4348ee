/*
 * Keeps the entries of one parent LabelEntry. Each object added is wrapped in a new LabelEntry
 * tied to that parent and stored, then read back as EffectEntry through the indexer or as
 * LabelEntry through GetEffectAt.
 */
using System.Collections;

internal class EffectList3 : System.Collections.CollectionBase, ItemList
{
    private LabelEntry parent;
    internal EffectList3(LabelEntry A_0)
    {
        this.parent = A_0;
    }
    public EffectEntry this[int A_0]
    {
        get { return (EffectEntry)this.InnerList[A_0]; }
    }
    internal LabelEntry GetEffectAt(int A_0)
    {
        return (LabelEntry)this.InnerList[A_0];
    }

    public EffectEntry Add(object A_0)
    {
        LabelEntry element = new LabelEntry(this.parent, A_0);
        this.InnerList.Add(element);
        return element;
    }

    public void Add(params object[] A_0)
    {
        for (int i = 0; i < A_0.Length; i++)
        {
            this.Add(A_0[i]);
        }
    }
}
