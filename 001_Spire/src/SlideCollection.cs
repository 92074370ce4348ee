/*
 * Keeps an ordered list of slides owned by either a master slide or the presentation context.
 * Removal also takes the slide out of the matching list on the other side: the context's layout
 * slides for a master, or the slide master's layouts for the context. A static per-layout cache
 * holds template bytes that are read lazily from an embedded resource archive.
 */
using System;
using System.Collections;
using System.IO;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class SlideCollection
{
    private static byte[][] layoutCache;

    private static readonly byte[] emptyData;

    internal ArrayList Items;

    internal object Owner;

    static SlideCollection()
    {
        // Has one slot per enum value, indexed by the value itself in LoadLayoutData.
        layoutCache = new byte[Enum.GetValues(typeof(SlideLayoutType)).Length][];
        emptyData = new byte[0];
    }

    internal SlideCollection(object owner)
    {
        Items = new ArrayList();
        Owner = owner;
    }

    public int Count
    {
        get { return Items.Count; }
    }

    public ManagedSlide this[int index]
    {
        get { return (ManagedSlide)Items[index]; }
    }

    public ManagedSlide FindByLayout(SlideLayoutType layout)
    {
        int count = Items.Count;
        for (int i = 0; i < count; i++)
        {
            if (this[i].LayoutType == layout)
            {
                return this[i];
            }
        }
        return null;
    }

    internal ManagedSlide FindBySlideId(uint slideId)
    {
        foreach (ManagedSlide slide in Items)
        {
            if (slide.SlideID == slideId)
            {
                return slide;
            }
        }
        return null;
    }

    internal int Add(ManagedSlide slide)
    {
        return Items.Add(slide);
    }

    internal void Insert(int index, ManagedSlide slide)
    {
        Items.Insert(index, slide);
    }

    internal void Clear()
    {
        // Each of this master's slides is first dropped from the context's layout list. The
        // foreach over this collection stays valid because only that other list changes.
        if (Owner is MasterSlide)
        {
            PresentationContext context = ((MasterSlide)Owner).Parent;
            foreach (ManagedSlide slide in this)
            {
                context.GetLayoutSlides().Items.Remove(slide);
            }
        }
        else if (Owner is PresentationContext)
        {
            // A context-owned collection refuses to be cleared and throws before anything is
            // removed. Other owners are simply cleared.
            throw new DocumentEditException(AnimationEffectCollection.b("", 17));
        }

        Items.Clear();
    }

    internal void RemoveSlide(ManagedSlide slide)
    {
        if (Owner is MasterSlide)
        {
            PresentationContext context = ((MasterSlide)Owner).Parent;
            context.GetLayoutSlides().Items.Remove(slide);
            Items.Remove(slide);
        }
        else if (Owner is PresentationContext)
        {
            MasterSlide master = slide.MasterSlide;
            master.Layouts.Items.Remove(slide);
            Items.Remove(slide);
        }

        // ArrayList.Remove ignores a missing item, so this does nothing after the branches above.
        // For any other owner it is the only removal.
        Remove(slide);
    }

    internal void Remove(ManagedSlide slide)
    {
        Items.Remove(slide);
    }

    internal void RemoveAt(int index)
    {
    }

    public IEnumerator GetEnumerator()
    {
        return Items.GetEnumerator();
    }

    internal static byte[] LoadLayoutData(SlideLayoutType layout)
    {
        // Values outside 0 to length-1 get the shared empty array and are never cached.
        int index = (sbyte)layout;
        if (index < 0 || index >= layoutCache.Length)
        {
            return emptyData;
        }

        if (layoutCache[index] != null)
        {
            return layoutCache[index];
        }

        Stream stream = LicenseHelper.OpenResourceStream();
        Archive archive = Archive.Open(stream);
        try
        {
            IResourceSource source = archive.GetEntry(string.Concat(
                AnimationEffectCollection.b("", 13),
                ManagedSlide.layoutNames.GetName(index),
                AnimationEffectCollection.b("", 13)));
            // A missing entry caches the empty array, so the archive is not opened again for that
            // layout. Callers receive the cached array itself, not a copy.
            if (source == null)
            {
                layoutCache[index] = emptyData;
            }
            else
            {
                layoutCache[index] = CachedResource.ReadSource(archive, source);
            }
        }
        finally
        {
            // The archive is disposed whether the lookup succeeds or throws.
            if (archive != null)
            {
                ((IDisposable)archive).Dispose();
            }
        }

        return layoutCache[index];
    }
}
