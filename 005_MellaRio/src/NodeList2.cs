/*
 * Keeps a tree's Node objects in one ArrayList sorted by ascending Key, so that position and key
 * can be matched. Lookups and get-or-create both first try a direct hit at the index equal to the
 * key, then fall back to a recursive binary search. The creating search inserts a new Node at its
 * sorted position instead of appending it. The indexer applies the tree's default format to nodes
 * it creates. Truncate cuts the list to the row count that TotalCount derives from the tree's
 * source values, filter setting and step kind.
 */
using System;
using System.Collections;

internal class NodeList2
{
    /// <summary>
    /// Sorted by Key ascending with no duplicate keys when filled only through Put and GetOrCreate,
    /// and the searches below depend on that order. The list is exposed directly, so outside edits
    /// must keep that order.
    /// </summary>
    internal System.Collections.ArrayList Items;

    /// <summary>
    /// Passed to every Node created here, and queried for source, settings, step kind, owner and
    /// default format.
    /// </summary>
    private Tree tree;

    internal NodeList2(Tree owner)
    {
        this.tree = owner;
        this.Items = new System.Collections.ArrayList();
    }

    public System.Collections.IEnumerator GetEnumerator()
    {
        return this.Items.GetEnumerator();
    }

    public void Clear()
    {
        this.Items.Clear();
    }

    /// <summary>
    /// Linear scan rather than binary search. It removes only the first node with the key and does
    /// nothing when none matches.
    /// </summary>
    public void RemoveByKey(int key)
    {
        for (int i = 0; i < this.Items.Count; i++)
        {
            Node node = (Node)this.Items[i];
            if (node.Key == key)
            {
                this.Items.RemoveAt(i);
                return;
            }
        }
    }

    public int TotalCount
    {
        get
        {
            // Starts from the number of source values for the current scope, drops invisible ones
            // only when the options are filtered, and adds one row for a total or grand-total
            // step. For example, 5 values with 2 hidden, filtered, at TotalRow gives 5 - 2 + 1 =
            // 4. With no source the result stays 0.
            int num = 0;
            if (this.tree.GetSource() != null)
            {
                // The flag filled in by GetValues is not read afterwards.
                bool flag = false;
                System.Collections.ArrayList values = this.tree.GetSource().GetValues(true, this.tree.GetSettings().GetOptions().GetScope(), ref flag);
                num += values.Count;
                if (this.tree.GetSettings().GetOptions().IsFiltered())
                {
                    for (int i = 0; i < values.Count; i++)
                    {
                        CellValue3 value = (CellValue3)values[i];
                        if (!value.IsVisible)
                        {
                            num--;
                        }
                    }
                }
                if (this.tree.GetStepKind() == StepKind.TotalRow)
                {
                    num++;
                }
                if (this.tree.GetStepKind() == StepKind.GrandTotalRow)
                {
                    num++;
                }
            }
            return num;
        }
    }

    public Node this[int key]
    {
        get
        {
            bool created;
            // Only freshly made nodes get the tree's default format, and only when the tree has an
            // owner, so reading an existing node through the indexer leaves its format alone.
            Node result = this.GetOrCreate(key, out created);
            if (created && this.tree.GetOwner() != null)
            {
                result.GetFormat().Apply(this.tree.GetDefaultFormat());
            }
            return result;
        }
    }

    /// <summary>
    /// Keeps the sort order with a linear scan: it replaces the node whose key matches, else
    /// inserts before the first larger key, else appends at the end.
    /// </summary>
    internal void Put(Node value)
    {
        for (int i = 0; i < this.Items.Count; i++)
        {
            Node node = (Node)this.Items[i];
            if (node.Key == value.Key)
            {
                this.Items[i] = value;
                return;
            }
            if (node.Key > value.Key)
            {
                this.Items.Insert(i, value);
                return;
            }
        }
        this.Items.Add(value);
    }

    internal Node GetOrCreate(int key)
    {
        bool created;
        return this.GetOrCreate(key, out created);
    }

    private Node GetOrCreate(int key, out bool created)
    {
        // An empty list has nothing to search, so the new node simply becomes the only item.
        if (this.Items.Count == 0)
        {
            created = true;
            Node node = new Node(this.tree, key);
            this.Items.Add(node);
            return node;
        }
        // Fast path: when keys are dense from 0, key k sits at index k, as with keys [0,1,2,5]
        // holding key 2 at index 2. A key past the end, or a miss such as key 3 finding 5, falls
        // back to a search of the whole list.
        if (this.Items.Count <= key)
        {
            return this.InsertSearch(key, 0, this.Items.Count - 1, out created);
        }
        Node candidate = (Node)this.Items[key];
        if (key == candidate.Key)
        {
            created = false;
            return candidate;
        }
        return this.InsertSearch(key, 0, this.Items.Count - 1, out created);
    }

    /// <summary>
    /// Binary search over Items[low..high] that inserts on a miss. Created stays true unless an
    /// existing node is returned. It compares the two ends and the middle, then recurses only on
    /// the part strictly between them, since those three are already checked. For example, with
    /// keys [1,3,5,7,9] and key 6, the ends are 1 and 9 and the middle is 5, so it recurses on
    /// index 3..3 (key 7), which inserts 6 at index 3.
    /// </summary>
    private Node InsertSearch(int key, int low, int high, out bool created)
    {
        created = true;
        switch (high - low)
        {
            // With one candidate, it returns that node on an equal key, inserts before it when the
            // key is smaller, or places the new node right after it when the key is larger.
            case 0:
                {
                    Node only = (Node)this.Items[low];
                    if (key <= only.Key)
                    {
                        if (key == only.Key)
                        {
                            created = false;
                            return only;
                        }
                        Node inserted = new Node(this.tree, key);
                        this.Items.Insert(low, inserted);
                        return inserted;
                    }
                    Node appended = new Node(this.tree, key);
                    // Inserting at high + 1 keeps the node inside the list when the range is not
                    // its tail; at the tail Add appends instead.
                    if (high != this.Items.Count - 1)
                    {
                        this.Items.Insert(high + 1, appended);
                        return appended;
                    }
                    this.Items.Add(appended);
                    return appended;
                }

            // With two candidates, the new key may land before first, between them at index high,
            // or after last.
            case 1:
                {
                    Node first = (Node)this.Items[low];
                    Node last = (Node)this.Items[high];
                    if (key <= last.Key)
                    {
                        if (key == last.Key)
                        {
                            created = false;
                            return last;
                        }
                        if (key <= first.Key)
                        {
                            if (key == first.Key)
                            {
                                created = false;
                                return first;
                            }
                            Node beforeFirst = new Node(this.tree, key);
                            this.Items.Insert(low, beforeFirst);
                            return beforeFirst;
                        }
                        Node between = new Node(this.tree, key);
                        this.Items.Insert(high, between);
                        return between;
                    }
                    Node appended = new Node(this.tree, key);
                    if (high != this.Items.Count - 1)
                    {
                        this.Items.Insert(high + 1, appended);
                        return appended;
                    }
                    this.Items.Add(appended);
                    return appended;
                }

            default:
                {
                    Node first = (Node)this.Items[low];
                    Node last = (Node)this.Items[high];
                    if (key > last.Key)
                    {
                        Node appended = new Node(this.tree, key);
                        if (high != this.Items.Count - 1)
                        {
                            this.Items.Insert(high + 1, appended);
                            return appended;
                        }
                        this.Items.Add(appended);
                        return appended;
                    }
                    if (key == last.Key)
                    {
                        created = false;
                        return last;
                    }
                    if (key <= first.Key)
                    {
                        if (key == first.Key)
                        {
                            created = false;
                            return first;
                        }
                        Node beforeFirst = new Node(this.tree, key);
                        this.Items.Insert(low, beforeFirst);
                        return beforeFirst;
                    }
                    // The range holds at least three items here, so mid lies strictly between low
                    // and high.
                    int mid = (high + low) / 2;
                    Node middle = (Node)this.Items[mid];
                    if (key == middle.Key)
                    {
                        created = false;
                        return middle;
                    }
                    if (key < middle.Key)
                    {
                        // When mid is right after low, nothing lies between first and middle, so
                        // the key belongs at mid.
                        if (mid - low != 1)
                        {
                            return this.InsertSearch(key, low + 1, mid - 1, out created);
                        }
                        Node beforeMiddle = new Node(this.tree, key);
                        this.Items.Insert(mid, beforeMiddle);
                        return beforeMiddle;
                    }
                    // Likewise, when high is right after mid, the key goes just before last, at
                    // index high.
                    if (high - mid != 1)
                    {
                        return this.InsertSearch(key, mid + 1, high - 1, out created);
                    }
                    Node beforeLast = new Node(this.tree, key);
                    this.Items.Insert(high, beforeLast);
                    return beforeLast;
                }
        }
    }

    internal int Count
    {
        get
        {
            return this.Items.Count;
        }
    }

    /// <summary>
    /// Read-only counterpart of GetOrCreate: it uses the same index fast path and then Find,
    /// returns null on an empty list or an absent key, and leaves Items unchanged.
    /// </summary>
    internal Node Lookup(int key)
    {
        if (this.Items.Count == 0)
        {
            return null;
        }
        if (this.Items.Count > key)
        {
            Node node = (Node)this.Items[key];
            if (key == node.Key)
            {
                return node;
            }
        }
        return this.Find(key, 0, this.Items.Count - 1);
    }

    /// <summary>
    /// Uses the same end-and-middle narrowing as InsertSearch, but each place that would insert
    /// returns null instead.
    /// </summary>
    private Node Find(int key, int low, int high)
    {
        switch (high - low)
        {
            case 0:
                {
                    Node only = (Node)this.Items[low];
                    if (key != only.Key)
                    {
                        return null;
                    }
                    return only;
                }

            case 1:
                {
                    Node first = (Node)this.Items[low];
                    Node last = (Node)this.Items[high];
                    if (key == first.Key)
                    {
                        return first;
                    }
                    if (key == last.Key)
                    {
                        return last;
                    }
                    return null;
                }

            default:
                {
                    Node first = (Node)this.Items[low];
                    Node last = (Node)this.Items[high];
                    if (key > last.Key)
                    {
                        return null;
                    }
                    if (key == last.Key)
                    {
                        return last;
                    }
                    if (key <= first.Key)
                    {
                        if (key != first.Key)
                        {
                            return null;
                        }
                        return first;
                    }
                    int mid = (high + low) / 2;
                    Node middle = (Node)this.Items[mid];
                    if (key == middle.Key)
                    {
                        return middle;
                    }
                    if (key < middle.Key)
                    {
                        if (mid - low != 1)
                        {
                            return this.Find(key, low + 1, mid - 1);
                        }
                        return null;
                    }
                    if (high - mid != 1)
                    {
                        return this.Find(key, mid + 1, high - 1);
                    }
                    return null;
                }
        }
    }

    internal Node ItemAt(int index)
    {
        return (Node)this.Items[index];
    }

    /// <summary>
    /// Cuts by position, not by key: it keeps the first TotalCount nodes and drops the rest, and
    /// does nothing when the list is already that short. A null source gives 0 and empties the
    /// list.
    /// </summary>
    internal void Truncate()
    {
        int i = this.TotalCount;
        if (i < this.Items.Count)
        {
            this.Items.RemoveRange(i, this.Items.Count - i);
        }
    }

    /// <summary>
    /// Appends one new Node per source node, in other's order, after any nodes already here. Each
    /// new node is bound to this list's tree rather than other's, then copies its content from the
    /// source.
    /// </summary>
    internal void CopyFrom(NodeList2 other)
    {
        for (int i = 0; i < other.Count; i++)
        {
            Node source = (Node)other.Items[i];
            Node node = new Node(this.tree, source.Key);
            this.Items.Add(node);
            node.CopyFrom(source);
        }
    }
}
