/*
 * Holds one spr8796 value behind a setter that rejects null; Clone wraps the held value in a new
 * instance, so the copy passes through that setter again.
 */
using System;

using Spire.Presentation.Collections;

internal sealed partial class CloneableValue : spr13224
{
    public spr8796 Value
    {
        get
        {
            return this.gst;
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(TextLineFormatCollection.b("", 14));
            if ((object)value == (object)this.gst)
                return;
            // Keeps the result of this call, not the argument itself; assigning the instance
            // already held returns before reaching it.
            this.gst = value.__n5feceb66ffc86f38d952786c();
        }
    }

    public CloneableValue(spr8796 value)
    {
        this.Value = value;
    }

    public override spr13224 Clone()
    {
        return new CloneableValue(this.gst);
    }
}
