using System.Collections;

/// <summary>
/// Collection of parts, kept in insertion order.
/// </summary>
internal class EntryCollection2 : CollectionBase, INodeCollection
{
    #region Fields

    private PrintLayout layout;
    private NodeBuffer primary;
    private NodeBuffer secondary;
    private ArrayList primaryItems;
    private ArrayList secondaryItems;
    internal bool isDirty;
    internal bool isFrozen;
    private ArrayList[] buckets;
    private ArrayList pending = new ArrayList();
    private ArrayList[] overflowBuckets;

    #endregion

    #region Properties

    /// <summary>
    /// Gets the primary buffer.
    /// </summary>
    public ItemList Primary => primary;

    /// <summary>
    /// Gets the secondary buffer.
    /// </summary>
    public ItemList Secondary => secondary;

    /// <summary>
    /// Gets or sets the primary item list.
    /// </summary>
    internal ArrayList PrimaryItems
    {
        get => primaryItems;
        set => primaryItems = value;
    }

    /// <summary>
    /// Gets or sets the secondary item list.
    /// </summary>
    internal ArrayList SecondaryItems
    {
        get => secondaryItems;
        set => secondaryItems = value;
    }

    /// <summary>
    /// Gets or sets the buckets.
    /// </summary>
    internal ArrayList[] Buckets
    {
        get => buckets;
        set => buckets = value;
    }

    /// <summary>
    /// Gets the pending list.
    /// </summary>
    internal ArrayList Pending => pending;

    /// <summary>
    /// Gets or sets the overflow buckets.
    /// </summary>
    internal ArrayList[] OverflowBuckets
    {
        get => overflowBuckets;
        set => overflowBuckets = value;
    }

    /// <summary>
    /// Gets the item at the specified index.
    /// </summary>
    public BaseEffect GetEntry(int A_0) => (BaseEffect)List[A_0];

    internal ChartSeries2 GetSegment(int A_0) => (ChartSeries2)List[A_0];

    /// <summary>
    /// Gets the underlying list.
    /// </summary>
    internal IList Items => List;
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="EntryCollection2"/> class.
    /// </summary>
    /// <param name="A_0">The layout.</param>
    internal EntryCollection2(PrintLayout A_0)
    {
        layout = A_0;
        primary = new NodeBuffer(null);
        secondary = new NodeBuffer(null);
        primaryItems = new ArrayList();
        secondaryItems = new ArrayList();
    }
    #endregion

    #region Methods

    /// <summary>
    /// Adds a new item with the specified tag.
    /// </summary>
    /// <param name="A_0">The tag.</param>
    public BaseEffect Add(SymbolSet A_0)
    {
        ChartSeries2 ret = new ChartSeries2(layout, this, A_0);
        // The current Count, read before the add, becomes the new item's number. The first item
        // gets 0, the next gets 1, and so on.
        ret.__n4b227777d4dd1fc61c6f884f(Count);
        ret.__ne7f6c011776e8db7cd330b54(Count);
        ret.oer(Count);
        // Adding through InnerList skips the CollectionBase OnInsert and OnInsertComplete hooks,
        // like AppendSegment.
        this.InnerList.Add(ret);
        return ret;
    }

    /// <summary>
    /// Does not raise notify!.
    /// </summary>
    /// <param name="A_0">A_0.</param>
    internal void AppendSegment(ChartSeries2 A_0) => InnerList.Add(A_0);

    /// <summary>
    /// Gets the highest child count.
    /// </summary>
    /// <returns>Highest child count.</returns>
    internal int MaxChildCount()
    {
        ArrayList ret = new ArrayList();
        for (int i = 0; i < Count; i++)
            ret.Add(this.GetEntry(i).__n4fc82b26aecb47d2868c4efb().Count);
        ret.Sort();
        // Sorting ascending puts the largest count last. With no items the list is empty, so an
        // empty collection returns zero.
        if (ret.Count == 0)
            return 0;
        return (int)ret[ret.Count - 1];
    }

    /// <summary>
    /// Gets the lowest and greatest values.
    /// </summary>
    /// <param name="A_0">The lowest.</param>
    /// <param name="A_1">The greatest.</param>
    internal void GetBounds(out double A_0, out double A_1)
    {
        // Both bounds start at zero, so zero is always inside the range. With values 3 and 7 the
        // result is (0, 7), and with -2 and -5 it is (-5, 0). An empty collection gives (0, 0).
        A_0 = 0;
        A_1 = 0;
        for (int i = 0; i < Count; i++)
        {
            DataPointCollection shapes = this.GetSegment(i).oeq();
            for (int j = 0; j < shapes.Count; j++)
            {
                double pos = shapes.__n5feceb66ffc86f38d952786c(j).__n3fdba35f04dc8c462986c992();
                if (pos < A_0)
                    A_0 = pos;
                if (pos > A_1)
                    A_1 = pos;
            }
        }
    }

    /// <summary>
    /// Gets the first item of the specified kind.
    /// </summary>
    /// <param name="A_0">The kind.</param>
    /// <returns></returns>
    internal ChartSeries2 FindFirstOfKind(ArrowType2 A_0)
    {
        ChartSeries2 slide;
        ChartSeries2 ret = null;
        foreach (object o in this)
        {
            // The cast uses as without a null check, so any element that is not a ChartSeries2
            // throws on the next line. The other searches follow the same rule.
            slide = o as ChartSeries2;
            // Only items that pass this check are compared by kind. CountOfKind uses the same
            // check; FindFirstOfKindAndTag and CountOfKindAndTag do not.
            if (slide.ofe())
            {
                if (slide.oey() == A_0)
                {
                    ret = slide;
                    // Collection order decides which item is found first, not comparer order.
                    break;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Gets the number of items of the specified kind.
    /// </summary>
    /// <param name="A_0">The kind.</param>
    /// <returns></returns>
    internal int CountOfKind(ArrowType2 A_0)
    {
        int ret = 0;
        foreach (object o in this)
        {
            var slide = o as ChartSeries2;
            if (slide.ofe())
            {
                if (A_0 == slide.oey())
                {
                    ret++;
                }
            }
        }
        return ret;
    }

    /// <summary>
    /// Gets the first item with the specified kind and tag.
    /// </summary>
    /// <param name="A_0">The kind.</param>
    /// <param name="A_1">The tag.</param>
    /// <returns></returns>
    internal ChartSeries2 FindFirstOfKindAndTag(ArrowType2 A_0, SymbolSet A_1)
    {
        ChartSeries2 ret = null;
        ChartSeries2 slide;
        foreach (object o in this)
        {
            slide = o as ChartSeries2;
            if (A_0 == slide.oey() && A_1 == slide.__n8527a891e224136950ff32ca())
            {
                ret = slide;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Gets the item with specified tag.
    /// </summary>
    /// <param name="A_0">The A_0.</param>
    /// <returns></returns>
    internal ChartSeries2 FindByTag(SymbolSet A_0)
    {
        foreach (object o in this)
        {
            ChartSeries2 slide = o as ChartSeries2;
            // This compares against oez, while the kind-and-tag searches compare against a
            // different member.
            if (slide.oez() == A_0)
            {
                return slide;
            }
        }
        return null;
    }

    /// <summary>
    /// Gets the number of items with the specified kind and tag.
    /// </summary>
    /// <param name="A_0">The kind.</param>
    /// <param name="A_1">The tag.</param>
    /// <returns></returns>
    internal int CountOfKindAndTag(ArrowType2 A_0, SymbolSet A_1)
    {
        int ret = 0;
        foreach (object o in this)
        {
            ChartSeries2 slide = o as ChartSeries2;
            if (slide.__n8527a891e224136950ff32ca() != A_1)
                continue;
            if (A_0 != slide.oey())
                continue;
            ret++;
        }
        return ret;
    }

    /// <summary>
    /// Gets a value indicating whether there is an item of kind Note in the collection.
    /// </summary>
    /// <returns>
    /// 	<c>true</c> if there is such an item; otherwise, <c>false</c>.
    /// </returns>
    internal bool HasKindTwo()
    {
        foreach (object o in this)
        {
            ChartSeries2 slide = o as ChartSeries2;
            if (slide.oey() == ArrowType2.Note)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Gets a copy of the items in sorted order.
    /// </summary>
    /// <returns>A sorted copy of the items.</returns>
    internal ArrayList SortedCopy()
    {
        ArrayList ret = new ArrayList();
        // The copy is sorted, so the collection itself keeps insertion order.
        ret.AddRange(List);
        RecordOrderComparer comp = new RecordOrderComparer();
        ret.Sort(comp);
        return ret;
    }

    /// <summary>
    /// Gets the items with the specified kind and tags.
    /// </summary>
    /// <param name="A_0">The kind.</param>
    /// <param name="A_1">The tags.</param>
    /// <returns>A list of items with the specified kind.</returns>
    internal IList SelectByKindAndTags(ArrowType2 A_0, SymbolSet[] A_1)
    {
        ChartSeries2 slide;
        ArrayList ret = new ArrayList();
        // Sorting first makes the selected items come back in comparer order, so GetSelectedAt and
        // SelectByKindAndTags agree on positions.
        IList currentSlides = SortedCopy();
        foreach (object o in currentSlides)
        {
            slide = o as ChartSeries2;
            if (slide.oey() != A_0)
                continue;
            if (!slide.__n6b86b273ff34fce19d6b804e(A_1))
                continue;
            ret.Add(slide);
        }
        return ret;
    }

    /// <summary>
    /// Gets the item with the specified kind and tags at an index.
    /// </summary>
    /// <param name="A_0">Index.</param>
    /// <param name="A_1">Kind to search.</param>
    /// <param name="A_2">Tags to search.</param>
    /// <returns></returns>
    internal ChartSeries2 GetSelectedAt(int A_0, ArrowType2 A_1, SymbolSet[] A_2)
    {
        IList ret = SelectByKindAndTags(A_1, A_2);
        // Index A_0 is zero-based among the matching items. An index past the end returns null
        // instead of throwing; a negative index is not checked.
        if (ret.Count > A_0)
            return (ChartSeries2)ret[A_0];
        else
            return null;
    }

    /// <summary>
    /// Gets the position of an item among the items with the specified kind and tags.
    /// </summary>
    /// <param name="A_0">The item.</param>
    /// <param name="A_1">The kind.</param>
    /// <param name="A_2">The tags.</param>
    /// <returns></returns>
    internal int IndexOfSelected(ChartSeries2 A_0, ArrowType2 A_1, SymbolSet[] A_2)
    {
        ChartSeries2 ret;
        ArrayList slides = new ArrayList();
        foreach (object o in this)
        {
            ret = o as ChartSeries2;
            // The inner break adds an item at most once, even when its tag appears more than once
            // in the tag array.
            foreach (SymbolSet sl in A_2)
            {
                if (ret.__n8527a891e224136950ff32ca() != sl)
                    continue;
                if (ret.oey() != A_1)
                    continue;
                slides.Add(ret);
                break;
            }
        }
        // With no matches the sort is skipped and -1 is returned. The item's position is taken
        // after sorting, so it counts positions in comparer order, not insertion order.
        if (slides.Count > 0)
        {
        #region orderby

        RecordOrderComparer comp = new RecordOrderComparer();
        slides.Sort(comp);

        #endregion
        for (int x = 0; x < slides.Count; x++)
            {
                // Equals is called on the argument, so a null item throws here, but only when some
                // item matched.
                if (A_0.Equals((ChartSeries2)slides[x]))
                    return x;
            }
        }
        return -1;
    }

    /// <summary>
    /// Gets a list of the child items of all items.
    /// </summary>
    /// <returns>
    /// A list of child items.
    /// </returns>
    internal ArrayList FlattenChildren()
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < List.Count; ++i)
        {
            ChartSeries2 slide = this.GetSegment(i);
            for (int shapeNo = 0; shapeNo < slide.oer().Count; ++shapeNo)
            {

                arrayList.Add(slide.oer().urj(shapeNo));

            }
        }
        return arrayList;
    }

    /// <summary>
    /// Gets a list of the child items of the items whose flag is not set.
    /// </summary>
    /// <returns>
    /// A list of child items.
    /// </returns>
    internal ArrayList FlattenNonEmpty()
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < List.Count; ++i)
        {
            ChartSeries2 slide = this.GetSegment(i);
            // Items whose flag is set are skipped here. FlattenSkippingEmpty keeps only those
            // items, so between them the two lists cover every child exactly once.
            if (slide.__n4a44dc15364204a80fe80e90())
                continue;

            for (int shapeNo = 0; shapeNo < slide.oer().Count; ++shapeNo)
            {

                arrayList.Add(slide.oer().urj(shapeNo));

            }
        }
        return arrayList;
    }

    /// <summary>
    /// Gets a list of the child items of the items whose flag is set.
    /// </summary>
    internal ArrayList FlattenSkippingEmpty()
    {
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < List.Count; ++i)
        {
            ChartSeries2 slide = this.GetSegment(i);
            if (!slide.__n4a44dc15364204a80fe80e90())
                continue;
            for (int shapeNo = 0; shapeNo < slide.oer().Count; ++shapeNo)
            {

                arrayList.Add(slide.oer().urj(shapeNo));

            }
        }
        return arrayList;
    }

    /// <summary>
    /// Gets a value indicating whether any item has child items.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if there are child items; otherwise, <c>false</c>.
    /// </value>
    internal bool HasChildren => FlattenChildren().Count > 0;

    /// <summary>
    /// Gets a value indicating whether any item matches.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if an item matches; otherwise, <c>false</c>.
    /// </value>
    internal bool HasMatch
    {
        get
        {
            // CollectionBase.List is normally non-null, so in practice this always enumerates.
            if (List != null)
            {
                foreach (object o in List)
                {
                    ChartSeries2 slide = o as ChartSeries2;
                    if (slide.ofd())
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Gets the number after the highest item number in the collection.
    /// </summary>
    /// <value>The number after the highest item number.</value>
    internal int ExtentEnd
    {
        get
        {
            // Starting from the item count means the result is never below Count, even when every
            // stored number is small. Three items numbered 0, 1 and 9 give 10, and three items
            // numbered 0, 0 and 0 give 3.
            int maxSlideNo = this.List.Count;
            foreach (object o in List)
            {
                ChartSeries2 slide = o as ChartSeries2;
                if (slide.__n5feceb66ffc86f38d952786c() + 1 > maxSlideNo)
                {
                    maxSlideNo = slide.__n5feceb66ffc86f38d952786c() + 1;
                }
            }
            return maxSlideNo;
        }
    }

    #endregion
}
