/*
 * Keeps an ordered list of pages in an ArrayList and exposes the count, an indexer, add, insert
 * and clear. Removing a page by reference scans for that same object and passes its index to
 * RemoveAt. RemoveAt first takes the page's entries out of its context's jfz collection and
 * detaches its nodes from their owners, then drops it from the list. CountFlagged counts pages
 * whose value has the top bit set.
 */
using System.Collections;

internal partial class PageCollection
{
    internal PageCollection()
    {
        this.Items = new ArrayList();
    }

    public int Count
    {
        get
        {
            return this.Items.Count;
        }
    }

    public Page this[int index]
    {
        get
        {
            return (Page)this.Items[index];
        }
    }

    internal int Add(Page page)
    {
        return this.Items.Add(page);
    }

    internal void Insert(int index, Page page)
    {
        this.Items.Insert(index, page);
    }

    internal void Clear()
    {
        this.Items.Clear();
    }

    public void Remove(Page page)
    {
        for (int i = 0; i < this.Items.Count; i++)
        {
            // The object cast makes this a reference comparison, so only this exact instance
            // matches; the first match is removed, and nothing happens if the page is absent.
            if ((object)page == this.Items[i])
            {
                this.RemoveAt(i);
                return;
            }
        }
    }

    public void RemoveAt(int index)
    {
        Page page = this[index];
        // Handles and ordinary pages remove different keys from context.jfz, so the type is
        // checked once here.
        bool isHandle = page is PageHandle;
        PageContext context = page.mqg.ᜨ();
        if (!isHandle && page.tbc != null)
        {
            PageInfo info = page.ᜑ().mqq;
            if (info != null)
            {
                context.jfz.Remove(info);
            }
            PageContent content = page.mqg.ᜨ().ᜂ().ᜁ();
            if (content != null && info != null)
            {
                for (int j = 0; j < content.zzn.Count; j++)
                {
                    PageNode node = (PageNode)content.zzn[j];
                    spr᭬ item = (spr᭬)(object)node.ᜀ(typeof(spr᭬));
                    // Only the first node whose item matches the info value is removed, then the
                    // loop stops.
                    if (item.ᜅ() == info.ᜟ())
                    {
                        content.zzn.RemoveAt(j);
                        break;
                    }
                }
            }
        }
        if (isHandle)
        {
            PageRef pageRef = ((PageHandle)page).uax;
            context.jfz.Remove(pageRef);
        }
        else
        {
            PageId id = page.tba;
            context.jfz.Remove(id);
            // Count still includes the page being removed, so 1 means it is the last page.
            if (this.Count == 1)
            {
                context.ᜂ().jfz.Remove(context.ᜂ().ᜆ());
            }
        }
        // The nodes are copied into a separate list first, so the removal loop below does not
        // iterate page.ᜃ() directly while detaching nodes.
        ArrayList nodes = new ArrayList();
        for (int i = 0; i < page.ᜃ().Count; i++)
        {
            nodes.Add(page.ᜃ()[i]);
        }
        for (int i = 0; i < nodes.Count; i++)
        {
            ((PageNode)nodes[i]).ᜁ().zzn.Remove(nodes[i]);
        }
        // The list entry is removed last, after the page has been used to reach its context and
        // nodes.
        this.Items.RemoveAt(index);
    }

    public IEnumerator GetEnumerator()
    {
        return this.Items.GetEnumerator();
    }

    public int CountFlagged
    {
        get
        {
            int num = 0;
            for (int i = 0; i < this.Count; i++)
            {
                // The mask tests only the highest bit: 0x80000001 counts, 0x7FFFFFFF does not.
                if ((this[i].ᜁ() & 2147483648u) == 2147483648u)
                {
                    num++;
                }
            }
            return num;
        }
    }

    internal ArrayList Items;
}
