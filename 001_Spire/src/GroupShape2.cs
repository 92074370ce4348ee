/*
 * Keeps a list of child spr1804 items along with the group's offset and size, and renders the
 * group by drawing each child in order. All children share one option set, built once from gtm()
 * and merged with any options the caller supplies before the loop starts.
 */
using System;

using Spire.Presentation.Collections;

internal sealed partial class GroupShape2 : spr1804, spr5919
{
    public ValueSpan Offset
    {
        get
        {
            return this.gtr;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(TextLineFormatCollection.b("", 7));
            this.gtr = value.grs();
        }
    }

    public RangeBounds Size
    {
        get
        {
            return this.gts;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(TextLineFormatCollection.b("", 19));
            this.gts = value.enk();
        }
    }

    public int Count
    {
        get
        {
            return this.gtq.__n5feceb66ffc86f38d952786c();
        }
    }

    public spr1804[] ToArray()
    {
        return this.gtq.__n6b86b273ff34fce19d6b804e();
    }

    public bool Contains(spr1804 item)
    {
        return this.gtq.__n4b227777d4dd1fc61c6f884f(item);
    }

    public GroupShape2(spr5483 owner, GroupShape2 parent) : base(owner, parent)
    {
        // A new group starts with no children and with zero offset and size, so both getters
        // return a value before any assignment.
        this.gtq = new spr1116();
        this.gtr = new ValueSpan(0.0, 0.0);
        this.gts = new RangeBounds(0.0, 0.0);
    }

    internal spr4433 Items
    {
        get
        {
            return this.gtq;
        }
    }

    internal void Add(spr1804 item)
    {
        this.gtq.adtz(item);
        // Add calls gtu() after appending; items put straight into Items do not get that call.
        this.gtu();
    }

    internal override void Render(SlideRenderer renderer, RenderOptions options)
    {
        RenderOptions effective;
        if (options != null)
        {
            // With caller options, qli applies them to the object returned by gtm().qlp(), and
            // that object goes to the children; without options, gtm()'s result is passed
            // unchanged.
            effective = this.gtm().qlp();
            effective.qli(options);
        }
        else
            effective = this.gtm();
        spr1804[] items = this.gtq.__n6b86b273ff34fce19d6b804e();
        for (int index = 0; index < items.Length; index++)
        {
            spr1804 item = items[index];
            item.gtn(renderer, effective);
        }
    }
}
