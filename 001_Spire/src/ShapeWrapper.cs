internal sealed partial class ShapeWrapper : ItemContainer3, IRenderable, IElement2
{
    /// <summary>
    /// This constructor sets no record, flags record or text data, so GetParts returns null and the
    /// back-link below is skipped.
    /// </summary>
    internal ShapeWrapper(Slide2 slide) : base(slide.GetContext())
    {
        this.slide = slide;

        undoTracker = new UndoTracker();

        PartCollection parts = GetParts();
        if (parts != null)
        {
            parts.frw = this;
        }
    }

    internal ShapeWrapper(Slide2 slide, IdentifiedRecord record) : base(slide.GetContext())
    {
        this.slide = slide;

        this.record = record;

        undoTracker = new UndoTracker();

        // Child records 1009 and 1036 are both required; if either is missing, construction stops
        // with an exception before any collection is built.
        flagsRecord = record.bfl(1009) as FlaggedRecord;
        if (flagsRecord == null)
        {
            throw new ProcessingException("");
        }

        Host = record.bfl(1036) as EffectTiming2;
        if (Host == null)
        {
            throw new System.NullReferenceException("");
        }

        System.Collections.ArrayList items = CollectItems(Host.Payload().GetItems());

        ListCollectionBase.svj(items, this, View, false, false);

        SerializedArrayList shapes = Host.Payload().GetItems();

        // The loop does not break, so when several shapes have their selected bit set, the last
        // one sets Format.
        for (int i = 0; i < shapes.Count; ++i)
        {
            SlideTiming shape = shapes[i] as SlideTiming;
            if (shape == null)
            {
                continue;
            }

            FlaggedRecord2 sp = shape.GetItems()[0] as FlaggedRecord2;
            if (sp == null)
            {
                continue;
            }

            if (!sp.IsSelected())
            {
                continue;
            }

            Format = new FormatSettings(this, shape);
        }

        // If no shape was selected, View builds the format from the whole shape list.
        if (Format == null)
        {
            Format = View.svj(shapes);
        }

        CloseItems();
        DisposeItems();
        Canvas = new NamedCollectionView(this);

        ShapeContainer group = Host.Payload().ovn();
        if (group != null)
        {
            // The first group child with a client text box whose bxg().krc() is true and whose
            // payload tzn() equals 2 becomes the text source; the break keeps that first match.
            for (int j = 0; j < group.GetItems().Count; ++j)
            {
                SlideTiming child = group.GetItems()[j] as SlideTiming;
                if (child == null)
                {
                    continue;
                }

                EmbeddedDataRecord data = child.__n5feceb66ffc86f38d952786c(ElementCode.ClientTextbox) as EmbeddedDataRecord;
                if (data == null)
                {
                    continue;
                }

                if (!data.bxg().krc())
                {
                    continue;
                }

                if (data.Payload().tzn() != 2)
                {
                    continue;
                }

                textContainer = child;
                textData = data;
                break;
            }
        }

        System.Collections.ArrayList elements = CollectElements(shapes);
        // The layout items are fetched for this record's level and then paired with the elements
        // collected from the same shape list.
        System.Collections.ArrayList layoutItems = Layout.__n5feceb66ffc86f38d952786c((uint)record.get_Level());
        __n5feceb66ffc86f38d952786c(layoutItems, elements);

        PartCollection parts = GetParts();
        if (parts != null)
        {
            parts.frw = this;
        }
    }

    /// <summary>
    /// Only the first ShapeContainer in the list is examined; its direct SlideTiming and
    /// ShapeContainer children are returned in their order, and any other kinds are dropped.
    /// </summary>
    internal System.Collections.ArrayList CollectItems(SerializedArrayList shapes)
    {
        System.Collections.ArrayList result = new System.Collections.ArrayList();

        SerializedArrayList children = null;

        for (int i = 0; i < shapes.Count; ++i)
        {
            if (shapes[i] is ShapeContainer)
            {
                children = ((ShapeContainer)shapes[i]).GetItems();
                break;
            }
        }

        if (children == null)
        {
            // If there is no container, the result is an empty list, not null.
            return result;
        }

        for (int j = 0; j < children.Count; ++j)
        {
            if (children[j] is SlideTiming || children[j] is ShapeContainer)
            {
                result.Add(children[j]);
            }
        }

        return result;
    }

    public Slide2 Host2()
    {
        return slide;
    }

    public override uint ColorCount()
    {
        return record.lqg();
    }

    public bool IsAvailable()
    {
        return flagsRecord.IsVisible();
    }

    public void SetAvailable(bool value)
    {
        flagsRecord.__n4e07408562bedb8b60ce05c1(value);
    }

    public bool IsVisible()
    {
        // This reads the flags record's IsLocked, and SetVisible writes the same bit.
        return flagsRecord.IsLocked();
    }

    public void SetVisible(bool value)
    {
        flagsRecord.SetLocked(value);
    }

    public bool IsEnabled2()
    {
        // This reads the flags record's IsHidden value.
        return flagsRecord.IsHidden();
    }

    public void SetEnabled(bool value)
    {
        flagsRecord.__n5feceb66ffc86f38d952786c(value);
    }

    public string Label()
    {
        if (textData != null && textData.bxg().krc())
        {
            return textData.Payload().tzm();
        }
        // The label is empty when no text box was found in the constructor.
        return "";
    }

    public void SetLabel(string value)
    {
        // This needs the text data found in the constructor; without it, GetParts returns null and
        // the call fails.
        GetParts().fsa(value);
    }

    public PartCollection GetParts()
    {
        if (textData != null && textData.bxg().krc())
        {
            return textData.Payload().tzk();
        }

        return null;
    }

    internal override RecordBase Options()
    {
        return record;
    }

    public override System.Drawing.Color ColorAt(int index)
    {
        Slide2 current = Host2();

        // The loop only runs when IsVisible is true. It follows the non-zero id in bsz.nau()
        // through uwx, otherwise moves to uxe(), and stops at a ShapeGroup4 or when the id lookup
        // gives null.
        while (IsVisible() && !(current is ShapeGroup4))
        {
            if (current.bsz.nau() != 0)
            {
                Slide2 next = current.GetContext().uwx(current.bsz.nau());
                if (next == null)
                {
                    break;
                }
                current = next;
            }
            else
            {
                current = current.GetContext().uxe();
            }
        }

        SlotRecord colors;
        // When the walk reached a ShapeGroup4 that has a current wrapper, that wrapper's record
        // supplies the colors; in every other case this wrapper's own record does.
        if (current is ShapeGroup4)
        {
            ShapeWrapper wrapper = current.CurrentSlide();
            if (wrapper != null)
            {
                colors = wrapper.record.lqi();
            }
            else
            {
                colors = record.lqi();
            }
        }
        else
        {
            colors = record.lqi();
        }
        return GraphicsUtils.ColorFromRgb((uint)colors.__n5feceb66ffc86f38d952786c(index));
    }

    internal override ItemContainer3 Root()
    {
        return Context.uxe().CurrentSlide();
    }

    public override bool IsEnabled()
    {
        // True only when this instance is the current slide reached through uxe().
        return this == Context.uxe().CurrentSlide();
    }

    internal override System.Drawing.Size GetSlideSize()
    {
        return GetContext().uxn();
    }

    internal override AttributeValue FindItem(ItemKind3 kind, short id)
    {
        return ((ItemContainer3)Context.uxe()).__n5feceb66ffc86f38d952786c(kind, id);
    }

    internal override ShapeRenderer FindChild(int index)
    {
        return Context.uxe().CurrentSlide().FindItemById(index);
    }

    UndoTracker IElement2.GetUndoTracker()
    {
        return undoTracker;
    }

    ItemContainer3 IElement2.GetOwner()
    {
        return Host2();
    }

    AttributeValue IElement2.GetAttribute(short id)
    {
        Slide2 owner = Host2();
        // The attribute is looked up by the owner's ColorCount and the Slide kind, not by this
        // wrapper's own record.
        return owner.GetContext().uwv(owner.ColorCount(), ItemKind3.Slide, id);
    }

    ItemKind3 IElement2.GetKind()
    {
        return ItemKind3.Slide;
    }

    /// <summary>
    /// Nothing is released here; the tracker and records stay referenced.
    /// </summary>
    void IElement2.Release()
    {
    }
}
