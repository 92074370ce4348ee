/*
 * Exposes typed properties over a Datapoint found beneath a PathRenderer, reading and writing its
 * fields and single flag bits. Each getter and most setters look up the Datapoint again through
 * getOriginalFontTextRangeCF and return a default or do nothing when it is missing, so those
 * setters never create structure. Only the Identifier setter builds the span, entry and Datapoint
 * chain on demand through getTextRangeCFInContinueFormatting. Setting Identifier to the invalid
 * value calls RemoveOriginalCharFormat instead, which deletes the Datapoint and prunes any
 * containers left empty. No state is held besides the renderer, so tree changes made elsewhere
 * show up on the next access.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 0067
#pragma warning disable 1591

internal class ChannelAccessor
{
    #region Fields

    /// <summary>
    /// Sentinel used both ways by Identifier: the getter returns it when no Datapoint exists, and
    /// assigning it makes the setter remove the Datapoint rather than store -1.
    /// </summary>
    private const int INVALID_LCID = -1;

    private PathRenderer renderer;

    #endregion

    #region Constructors

    /// <summary>
    /// Only code inside this class can call this constructor, so outside code must pass a renderer.
    /// </summary>
    private ChannelAccessor()
    {
    }

    /// <summary>
    /// The renderer is the only state kept; every property walks down from it again on each access.
    /// </summary>
    internal ChannelAccessor(PathRenderer ownerTextRange)
    {
        renderer = ownerTextRange;
    }

    #endregion

    #region Properties

    public Address Identifier
    {
        get
        {
            // Packs two fields into one number as high part times 100 plus low part: with bbbe()
            // at 12 and bbax() at 34 the result is 1234. A missing Datapoint yields the sentinel.
            Datapoint tcFont = getOriginalFontTextRangeCF();
            if (tcFont != null)
                return (Address)(tcFont.bbbe() * 100 + tcFont.bbax());
            else
                return (Address)INVALID_LCID;
        }
        set
        {
            // The sentinel deletes the stored Datapoint and prunes emptied containers instead of
            // writing a value.
            if (value == (Address)INVALID_LCID)
            {
                RemoveOriginalCharFormat();
                return;
            }

            // Unlike the other setters, this one creates any missing span, entry and Datapoint
            // first, so a value is always stored.
            Datapoint tcFont = getTextRangeCFInContinueFormatting();
            // Splits the value back the way the getter joins it: 1234 gives 12 and 34. Each part
            // is cast to a byte, so a quotient above 255 keeps only its low eight bits.
            tcFont.bbbf((byte)((int)value / 100));
            tcFont.__n4b227777d4dd1fc61c6f884f((byte)((int)value % 100));
        }
    }

    public int Level
    {
        get
        {
            // Level reads 0 and Scale reads 1 when no Datapoint exists; in that case their setters
            // do nothing.
            Datapoint tcFont = getOriginalFontTextRangeCF();
            if (tcFont != null)
                return tcFont.bbbb();
            else
                return 0;
        }
        set
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            if (tcFont == null)
                return;
            tcFont.__n5feceb66ffc86f38d952786c((short)(value));
        }
    }

    public int Scale
    {
        get
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            if (tcFont != null)
                return tcFont.bbbc();
            else
                return 1;
        }
        set
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            if (tcFont == null)
            {
                return;
            }
            tcFont.__n5feceb66ffc86f38d952786c((ushort)(value));
        }
    }

    public double Timeout
    {
        get
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            if (tcFont == null)
            {
                return 0d;
            }

            // Stored as whole thousandths: a stored 2500 reads as 2.5.
            return tcFont.bbba() / 1000d;
        }
        set
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            if (tcFont == null)
            {
                return;
            }
            // The product is cast to int, which drops any fraction toward zero: 1.2345 stores
            // 1234.
            tcFont.__n5feceb66ffc86f38d952786c((int)(value * 1000d));
        }
    }

    public Mode Mode
    {
        get
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            if (tcFont != null)
            {
                // Mode lives in the bit with value 4 of the bbay() flags; the other bits do not
                // affect it.
                if ((tcFont.bbay() & 4u) != 0u)
                    return Mode.SINGLE;
                else
                    return Mode.NONE;
            }
            else
                return Mode.NONE;
        }
        set
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            if (tcFont == null)
                return;
            // Setting ORs the bit in and clearing ANDs with its complement, so the other flag bits
            // are kept.
            if (value == Mode.SINGLE)
                tcFont.__n5feceb66ffc86f38d952786c(tcFont.bbay() | 4u);
            else
                tcFont.__n5feceb66ffc86f38d952786c(tcFont.bbay() & ~4u);
        }
    }

    public Severity Priority
    {
        get
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            // With no Datapoint, Priority and Quality read as their enum's zero value.
            if (tcFont != null)
                return (Severity)tcFont.bbbg();
            else
                return 0;
        }
        set
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            if (tcFont == null)
            {
                return;
            }

            tcFont.__n5feceb66ffc86f38d952786c((byte)(int)value);
        }
    }

    public Quality Quality
    {
        get
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            if (tcFont != null)
                return (Quality)tcFont.bbbh();
            else
                return 0;
        }
        set
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            if (tcFont == null)
            {
                return;
            }

            tcFont.bbba((byte)(int)value);
        }
    }

    public Source Source
    {
        get
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            if (tcFont != null)
                return (Source)tcFont.bbbd();
            else
                return Source.Default;
        }
        set
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            if (tcFont == null)
            {
                return;
            }

            tcFont.bbay((byte)(int)value);
        }
    }

    public SparseCode Kind
    {
        get
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            if (tcFont != null)
                return (SparseCode)tcFont.bbbd();
            else
                return SparseCode.Default;
        }
        set
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            if (tcFont == null)
            {
                return;
            }

            tcFont.bbay((byte)(int)value);
        }
    }

    public bool IsEnabled
    {
        get
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            // Reads the bit with value 1; a missing Datapoint reads as false.
            return tcFont != null && (tcFont.bbay() & 1u) != 0u;
        }
        set
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            if (tcFont == null)
                return;
            if (value)
                tcFont.__n5feceb66ffc86f38d952786c(tcFont.bbay() | 1u);
            else
                tcFont.__n5feceb66ffc86f38d952786c(tcFont.bbay() & ~1u);
        }
    }

    public bool IsInverted
    {
        get
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            // Uses the bit with value 16384, set and cleared the same way as IsEnabled.
            return tcFont != null && (tcFont.bbay() & 16384u) != 0u;
        }
        set
        {
            Datapoint tcFont = getOriginalFontTextRangeCF();
            if (tcFont == null)
                return;
            if (value)
                tcFont.__n5feceb66ffc86f38d952786c(tcFont.bbay() | 16384u);
            else
                tcFont.__n5feceb66ffc86f38d952786c(tcFont.bbay() & ~16384u);
        }
    }

    #endregion

    /// <summary>
    /// Walks the renderer's tree down to its Datapoint without creating anything.
    /// </summary>
    private Datapoint getOriginalFontTextRangeCF()
    {
        try
        {
            // Only a readable renderer is reached through IReadable; any other renderer goes
            // through its owner.
            if (renderer is IReadable)
            {
                return ((IReadable)renderer).aioe().bbmg().atzg().tlk();
            }

            return renderer.Owner().atyt().atzg().tlk();
        }
        catch (Exception ex)
        {
            // Any exception in the chain, such as a NullReferenceException when an intermediate
            // step returns null, is logged and turned into a null result, which callers treat as
            // no Datapoint.
            ErrorLogger.aepy(ex);
        }

        return null;
    }

    /// <summary>
    /// Returns the same Datapoint the getter path reaches, creating each missing level on the way
    /// down: span, then entry, then Datapoint. There is no try/catch here, so failures propagate to
    /// the Identifier setter.
    /// </summary>
    private Datapoint getTextRangeCFInContinueFormatting()
    {
        ParagraphSpan span;
        if (renderer is IReadable)
        {
            GroupNode2 group = ((IReadable)renderer).aioe();
            span = group.bbmg();
            if (span == null)
            {
                // A new span takes fzw from its parent node, and a new entry and Datapoint copy it
                // further down through dhy, so each created level carries the same value as the
                // node it hangs under.
                span = new ParagraphSpan();
                span.dyw().gab(true);
                span.dyw().gad(15);
                span.dyw().fzw = group.dyw().fzw;
                group.ptz().Add(span);
            }
        }
        else
        {
            LeafNode leaf = renderer.Owner();
            span = leaf.atyt();
            if (span == null)
            {
                span = new ParagraphSpan();
                span.dyw().gab(true);
                span.dyw().gad(15);
                span.dyw().fzw = leaf.dyw().fzw;
                leaf.ptz().Add(span);
            }
        }

        Entry entry = span.atzg();
        if (entry == null)
        {
            entry = new Entry();
            entry.dik(15);
            entry.dhy = span.dyw().fzw;
            span.atze().Add(entry);
        }

        Datapoint tcFont = entry.tlk();
        if (tcFont == null)
        {
            // A new Datapoint is added to the entry and then given a fixed set of initial field
            // values; an existing one is returned unchanged.
            tcFont = new Datapoint();
            tcFont.dik(1);
            tcFont.dhy = entry.dhy;
            entry.dke.Add(tcFont);
            tcFont.__n5feceb66ffc86f38d952786c((byte)0);
            tcFont.bbay((byte)1);
            tcFont.__n5feceb66ffc86f38d952786c(0);
            tcFont.bbax(117440512u);
            tcFont.__n5feceb66ffc86f38d952786c(17408u);
            tcFont.bbaz((byte)0);
            tcFont.__n5feceb66ffc86f38d952786c((ushort)1);
            tcFont.bbaz(0u);
            tcFont.bbba((byte)0);
            tcFont.bbax((byte)10);
            tcFont.bbbj((byte)48);
        }

        return tcFont;
    }

    /// <summary>
    /// Removes bottom-up so that only containers the removal leaves empty are deleted: the
    /// Datapoint, then its entry if dke is now empty, then the span if it has no entries left.
    /// </summary>
    private void RemoveOriginalCharFormat()
    {
        ParagraphSpan span;
        if (renderer is IReadable || renderer is IWritable)
        {
            span = ((IReadable)renderer).aioe().bbmg();
        }
        else
        {
            span = renderer.Owner().atyt();
        }

        if (span == null)
        {
            // With no span there is nothing to remove.
            return;
        }

        Entry entry = span.atzg();
        if (entry != null)
        {
            Datapoint tcFont = entry.tlk();
            if (tcFont != null)
            {
                entry.dke.Remove(tcFont);
            }

            if (entry.dke.Count == 0)
            {
                span.atze().Remove(entry);
            }
        }

        // A span that still holds other entries stays in place.
        if (span.atze().Count != 0)
        {
            return;
        }

        if (renderer is IReadable || renderer is IWritable)
        {
            ((IReadable)renderer).aioe().ptz().Remove(span);
            return;
        }

        renderer.Owner().ptz().Remove(span);
    }
}
