/*
 * Holds the formatting state of one shape bound to a CellRecord4 and hands out lazily created
 * helpers: an ItemWrapper builder, a BrushStyle and a LegendStyle. Public getters create a helper
 * on first use and seed it from the record. The Peek methods return null or the current field
 * without creating anything, so callers can test for set formatting without allocating it. The
 * stroke, fill and pattern accessors all go through Context(), which itself goes through the
 * builder. Tag, Value, origin and extent are stored values that the class never reads itself.
 */
using System.Runtime;
using System;

internal class ShapeFormat
{
    private CellRecord4 record;
    private ItemWrapper builder;
    internal int Order;
    private BrushStyle brush;
    private Object tag;
    private Object value;
    private LegendStyle effect;
    private int originX;
    private int originY;
    private int extentX;
    private int extentY;

    internal ShapeFormat(CellRecord4 record, int order)
    {
        this.record = record;
        Order = order;
    }

    internal CellRecord4 Model()
    {
        return record;
    }

    internal TokenKind3 Info()
    {
        return record.ᝍ();
    }

    /// <summary>
    /// On first call, creates the builder for the record. It is seeded from record.ᜈ() when
    /// record.ᜭ() is non-null, otherwise from record.uti().ᜭ() when record.uti().ᜥ() is non-null;
    /// with neither it stays unseeded.
    /// </summary>
    internal ItemWrapper Builder()
    {
        if (builder == null)
        {
            builder = new ItemWrapper(record);

            if (record.ᜭ() != null)
            {
                builder.ᜀ(record.ᜈ());
            }
            else if (record.uti().ᜥ() != null)
            {
                builder.ᜀ(record.uti().ᜭ());
            }
        }
        return builder;
    }

    internal void Builder(ItemWrapper value)
    {
        builder = value;
    }

    /// <summary>
    /// Prefers the builder's value, but only when a builder already exists and its hzo() is
    /// non-null. Otherwise it falls back to record.ᜟ(), and to 0 with no record. Checking the field
    /// first keeps a read from creating the builder.
    /// </summary>
    public int Length()
    {
        if (builder != null)
        {
            if (Builder().hzo() != null)
            {
                return Builder().ᜐ().Threshold();
            }
        }
        if (record != null)
        {
            return record.ᜟ();
        }
        return 0;
    }

    /// <summary>
    /// The value is dropped silently unless BlankTest.ᜏ(Info()) is true; when it passes, the
    /// builder is created if needed.
    /// </summary>
    public void Length(int value)
    {
        if (BlankTest.ᜏ(Info()))
        {
            Builder().ᜐ().Threshold(value);
        }
    }

    internal Boolean IsEmpty()
    {
        if (builder != null)
        {
            if (Builder().hzo() != null)
            {
                return false;
            }
        }

        if (record != null)
        {
            return record.utv();
        }

        return true;
    }

    /// <summary>
    /// Reads without creating the builder. With none yet, it answers from record.ᜈ() when
    /// record.ᜭ() is non-null, and false otherwise.
    /// </summary>
    public Boolean Visible()
    {
        if (builder == null)
        {
            if (record.ᜭ() != null)
            {
                return record.ᜈ().ᜑ();
            }

            return false;
        }

        return Builder().ᜑ();
    }

    public void Visible(bool value)
    {
        Builder().ᜂ(value);
    }

    internal bool IsPathEmpty()
    {
        if (builder == null)
        {
            return true;
        }

        return builder.ᜈ();
    }

    public CellFormat6 Source()
    {
        return Builder().ᜃ();
    }

    internal CellFormat6 PeekSource()
    {
        if (builder == null)
        {
            return null;
        }

        return Builder().ᜎ();
    }

    public BaseSettings Outline()
    {
        return Builder().ᜊ();
    }

    internal BaseSettings PeekOutline()
    {
        if (builder == null)
        {
            return null;
        }

        return Builder().ᜄ();
    }

    /// <summary>
    /// When no context exists yet and Model().utj() is non-null, the newly obtained context is
    /// seeded with Model().ᜉ() before it is returned.
    /// </summary>
    public sprẞ Context()
    {
        if (PeekContext() == null)
        {
            if (Model() != null)
            {
                if (Model().utj() != null)
                {
                    sprẞ context = Builder().hzp();
                    context.ᜀ(Model().ᜉ());
                }
            }
        }

        return Builder().hzp();
    }

    internal sprẞ PeekContext()
    {
        if (builder == null)
        {
            return null;
        }

        return Builder().hzq();
    }

    internal PercentSetting PeekHandle()
    {
        if (builder == null)
        {
            return null;
        }

        return Builder().hzo();
    }

    public PatternType Stroke()
    {
        return Context().ᜄ();
    }

    public void Stroke(PatternType value)
    {
        Context().ᜀ(value);
    }

    public int StrokeWidth()
    {
        return Context().ᜌ();
    }

    /// <summary>
    /// Widths outside 2 to 72 inclusive are ignored, so 1 or 73 leaves the current width unchanged.
    /// </summary>
    public void StrokeWidth(int value)
    {
        if (value >= 2 && value <= 72)
        {
            Context().ᜀ(value);
        }
    }

    public System.Drawing.Color FillColor()
    {
        return Context().ᜍ();
    }

    public void FillColor(System.Drawing.Color value)
    {
        Context().ᜀ(value);
    }

    public sprⱫ FillPattern()
    {
        return Context().ᜎ();
    }

    public void FillPattern(sprⱫ value)
    {
        Context().ᜀ(value);
    }

    public System.Drawing.Color StrokeColor()
    {
        return Context().ᜋ();
    }

    public void StrokeColor(System.Drawing.Color value)
    {
        Context().ᜁ(value);
    }

    public sprⱫ Appearance()
    {
        return Context().ᜈ();
    }

    public void StrokePattern(sprⱫ value)
    {
        Context().ᜂ(value);
    }

    /// <summary>
    /// Created once from record.ᝁ().ᜄ(). When record.ᝉ() is non-null, the brush then takes
    /// record.ᝋ() and has nvi cleared.
    /// </summary>
    public BrushStyle Brush()
    {
        if (brush == null)
        {
            brush = new BrushStyle(this, record.ᝁ().ᜄ());
            if (record.ᝉ() != null)
            {
                brush.ᜀ(record.ᝋ());
                brush.nvi = false;
            }
        }

        return brush;
    }

    internal BrushStyle PeekBrush()
    {
        return brush;
    }

    public Object Tag()
    {
        return tag;
    }

    public void Tag(Object value)
    {
        tag = value;
    }

    public Object Value()
    {
        return value;
    }

    public void Value(Object value)
    {
        this.value = value;
    }

    /// <summary>
    /// Copies Order, then gives this instance its own builder, brush and effect, built on its own
    /// record and filled from the source's, but only for those the source has. Helpers the source
    /// lacks keep their current value here, and tag, value, origin and extent are not copied.
    /// </summary>
    internal void CopyFrom(ShapeFormat source)
    {
        Order = source.Order;
        if (source.builder != null)
        {
            builder = new ItemWrapper(record);
            builder.ᜀ(source.builder);
        }

        if (source.brush != null)
        {
            brush = new BrushStyle(this, record.ᝁ().ᜄ());
            brush.ᜀ(source.brush);
        }

        if (source.effect != null)
        {
            effect = new LegendStyle(Model().uti().ᜐ().ᜀ(), this, CellKind2.ᜅ);
            effect.ᜀ(source.effect);
        }
    }

    public LegendStyle Effect()
    {
        if (effect == null)
        {
            effect = new LegendStyle(Model().uti().ᜐ().ᜀ(), this, CellKind2.ᜅ);
        }
        return effect;
    }

    internal LegendStyle PeekEffect()
    {
        return effect;
    }

    public int OriginX()
    {
        return originX;
    }

    public int OriginY()
    {
        return originY;
    }

    public int ExtentX()
    {
        return extentX;
    }

    public int ExtentY()
    {
        return extentY;
    }

    internal void SetOrigin(int x, int y)
    {
        originX = x;
        originY = y;
    }

    internal void SetExtent(int x, int y)
    {
        extentX = x;
        extentY = y;
    }
}
