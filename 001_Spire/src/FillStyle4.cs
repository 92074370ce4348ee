/*
 * Holds an optional fill, an optional outline, an opacity percentage and a record store for one
 * style. When the fill or outline is unset, the Resolve methods fall back to default objects
 * created once in the static constructor. Those defaults are shared by every instance that has not
 * set its own, so changing an object returned from a Resolve method affects all such instances.
 */
using System;
using Spire.Presentation.Collections;

internal class FillStyle4 : FillStyleBase
{
    // Fields
    private FillFormat2 OpacityData;
    private LineFormat3 ShapeData;
    private readonly IRecordStore xmlDeserializer;
    /// <summary>
    /// Opacity is a percentage in 0..100 and starts at 85.
    /// </summary>
    private int opacity = 85;
    private static FillFormat2 Radr_div;
    private static LineFormat3 Radr_oval;

    // Methods
    public FillStyle4(IRecordStore xmlDeserializer)
    {
        if (xmlDeserializer == null)
        {
            // A null argument, including from the parameterless constructor, is replaced by the
            // default store, so Options never returns null through this path.
            xmlDeserializer = AnimationDefaults.DefaultStore;
        }
        this.xmlDeserializer = xmlDeserializer;
    }

    public FillStyle4() : this(null)
    {
    }

    public FillFormat2 Fill
    {
        get
        {
            return this.OpacityData;
        }
        set
        {
            this.OpacityData = value;
        }
    }

    internal FillFormat2 ResolveFill()
    {
        if (this.OpacityData == null)
        {
            return Radr_div;
        }
        return this.OpacityData;
    }

    internal LineFormat3 Outline
    {
        get
        {
            return this.ShapeData;
        }
        set
        {
            this.ShapeData = value;
        }
    }

    internal LineFormat3 ResolveOutline()
    {
        if (this.ShapeData == null)
        {
            return Radr_oval;
        }
        return this.ShapeData;
    }

    internal IRecordStore Options
    {
        get
        {
            return this.xmlDeserializer;
        }
    }

    public byte Opacity
    {
        get
        {
            return (byte)this.opacity;
        }
        set
        {
            // Because value is a byte, only the upper limit can actually reject a value; 101 and
            // above throw.
            if ((value < 0) || (value > 100))
            {
                throw new ArgumentOutOfRangeException(AnimationEffectCollection.r(AnimationEffectCollection.rh, 6), AnimationEffectCollection.r(AnimationEffectCollection.rs, 4));
            }
            this.opacity = value;
        }
    }

    static FillStyle4()
    {
        // Built once per type and returned by ResolveFill and ResolveOutline whenever the instance
        // fields are null.
        Radr_div = FillFormat2.Create(null, true);
        Radr_oval = LineFormat3.Create(new AnimationSequence());
    }
}
