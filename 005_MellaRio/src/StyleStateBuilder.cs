/*
 * Builds a 16-byte payload of foreground color, background color and fill flags for a formatting
 * packet. The constructor writes defaults, and the Set*State and ApplyDisplayMode methods
 * overwrite chosen bytes. Assigning Descriptor runs Refresh, which rebuilds most bytes from the
 * descriptor's colors and fill type, using colorMapper to turn colors into palette indexes.
 * Because Refresh rewrites bytes 0–2, 4–6, 12, 14 and usually 10, any preset applied before
 * Descriptor is assigned loses those bytes. ApplyImageKind then sets byte 8 from the descriptor's
 * pattern kind.
 */
using System.Drawing;

/// <summary>
/// Represents default area formatting record.
/// </summary>
internal class StyleStateBuilder : PacketBase
{
    /// <summary>
    /// Turns colors into palette indexes; every call site here treats -1 as "not found".
    /// </summary>
    private ColorMapper2 colorMapper;
    /// <summary>
    /// Only Refresh writes this, and only ever to true, so once a lookup misses it stays true for
    /// the life of the instance.
    /// </summary>
    private bool usesFallback;
    private CellReference descriptor;

    /// <summary>
    /// The header calls come first, and then a fresh 16-byte buffer replaces the payload, so all
    /// bytes not set here start at zero.
    /// </summary>
    internal StyleStateBuilder(CellFormat5 format, ColorMapper2 colorMapper)
    {
        this.colorMapper = colorMapper;
        foq(4106);
        foh = format;
        fom(16);
        foi = new byte[16];
        foi[0] = 255;
        foi[1] = 255;
        foi[2] = 255;
        foi[8] = 1;
        foi[10] = 1;
        foi[12] = 78;
        foi[14] = 77;
    }

    /// <summary>
    /// Changes only the foreground bytes, byte 8 and byte 12, and leaves the background bytes and
    /// byte 10 as they were.
    /// </summary>
    internal void SetDarkState()
    {
        foi[0] = 0;
        foi[1] = 0;
        foi[2] = 0;
        foi[8] = 0;
        foi[12] = 77;
    }

    /// <summary>
    /// Writes only bytes 0 and 1 of the foreground, so byte 2 keeps whatever value it had before.
    /// </summary>
    internal void SetHighlightState()
    {
        foi[0] = 153;
        foi[1] = 153;
        foi[4] = 255;
        foi[5] = 255;
        foi[6] = 255;
        foi[12] = 24;
        foi[14] = 9;
    }

    /// <summary>
    /// Zeroes the foreground and sets byte 10 back to 1, which drops bit 1 if ApplyDisplayMode had
    /// set it.
    /// </summary>
    internal void SetShadowState()
    {
        foi[0] = 0;
        foi[1] = 0;
        foi[2] = 0;
        foi[10] = 1;
    }

    /// <summary>
    /// Only mode 1 has any effect, and it ORs in bit 1 so other bits survive; for example, byte 10
    /// of 1 becomes 3.
    /// </summary>
    internal void ApplyDisplayMode(int mode)
    {
        if (mode == 1)
        {
            foi[10] |= 2;
        }
    }

    internal CellReference Descriptor
    {
        get
        {
            return descriptor;
        }
        // Every assignment rebuilds the payload right away through Refresh.
        set
        {
            descriptor = value;
            Refresh();
        }
    }

    internal bool UsesFallback
    {
        get
        {
            return usesFallback;
        }
    }

    /// <summary>
    /// Builds the foreground bytes first, then the background bytes, then overwrites byte 10 by
    /// fill type, and last adds pattern and display bits, so later steps win over earlier ones.
    /// </summary>
    private void Refresh()
    {
        bool isPicture = descriptor.nwe() == FillType.Picture;
        Color foreColor = descriptor.nwc();
        Color backColor = descriptor.nwa();
        int index;

        // A foreground that fails the check is replaced with white only when the background
        // passes, and this happens before both checks below.
        if (ColorUtil2.aeki(foreColor) && !ColorUtil2.aeki(backColor))
        {
            foreColor = Color.White;
        }

        // A picture fill or an unusable foreground resets the foreground to the same values the
        // constructor writes.
        if (isPicture || ColorUtil2.aeki(foreColor))
        {
            foi[0] = 255;
            foi[1] = 255;
            foi[2] = 255;
            foi[12] = 78;
        }
        else
        {
            // The exact color lookup comes first, and a miss falls back to a lookup by R, G and B
            // that also marks usesFallback.
            index = colorMapper.qgh(foreColor);
            if (index == -1)
            {
                usesFallback = true;
                index = colorMapper.qgh(foreColor.R, foreColor.G, foreColor.B);
                if (index == -1)
                {
                    foi[0] = 255;
                    foi[1] = 255;
                    foi[2] = 255;
                    foi[12] = 78;
                }
                else
                {
                    foi[0] = foreColor.R;
                    foi[1] = foreColor.G;
                    foi[2] = foreColor.B;
                    foi[12] = (byte)index;
                    // Clears only bit 0, so a byte of 3 becomes 2.
                    foi[10] &= unchecked((byte)~1);
                }
            }
            else
            {
                foi[0] = foreColor.R;
                foi[1] = foreColor.G;
                foi[2] = foreColor.B;
                foi[12] = (byte)index;
                foi[10] &= unchecked((byte)~1);
                // Even a successful lookup counts as fallback when the index is low; for example,
                // index 5 sets the flag and index 12 does not.
                if (index < 9)
                {
                    usesFallback = true;
                }
            }
        }

        if (isPicture || ColorUtil2.aeki(backColor))
        {
            foi[4] = 0;
            foi[5] = 0;
            foi[6] = 0;
            foi[14] = 77;
        }
        else
        {
            // Unlike the foreground, the background gets no second lookup: a miss goes straight to
            // the default bytes.
            index = colorMapper.qgh(backColor);
            if (index == -1)
            {
                usesFallback = true;
                foi[4] = 0;
                foi[5] = 0;
                foi[6] = 0;
                foi[14] = 77;
            }
            else
            {
                foi[4] = backColor.R;
                foi[5] = backColor.G;
                foi[6] = backColor.B;
                foi[14] = (byte)index;
                foi[10] &= unchecked((byte)~1);
            }
        }

        // These cases assign byte 10 outright, which discards the bit-0 clears above, and any
        // other fill type leaves byte 10 untouched.
        switch (descriptor.nwe())
        {
            case FillType.Normal:
                foi[10] = 1;
                break;
            case FillType.Picture:
                foi[8] = 0;
                foi[10] = 0;
                break;
            case FillType.Tile:
                foi[8] |= 1;
                foi[10] = 0;
                break;
        }

        // These are the same guards ApplyImageKind checks itself, so the method can also be called
        // on its own.
        if (descriptor.nwk() != null && descriptor.nwg().azev() == BorderStyle5.Other)
        {
            ApplyImageKind();
        }

        // This comes after the switch so that bit 1 is not wiped out by the assignments above.
        if (descriptor.nwf())
        {
            foi[10] |= 2;
        }
    }

    /// <summary>
    /// Returns without change when there is no value from nwk() or the style is not Other.
    /// </summary>
    internal void ApplyImageKind()
    {
        if (descriptor.nwk() == null)
        {
            return;
        }
        if (descriptor.nwg().azev() != BorderStyle5.Other)
        {
            return;
        }

        FormulaKind kind = descriptor.nwg().azfj();
        // Kinds not listed here leave byte 8 as it was, for example the value set by the fill-type
        // switch.
        switch (kind)
        {
            case FormulaKind.Diagonal_Gray_10:
            case FormulaKind.Diagonal_Gray_20:
                foi[8] = 18;
                return;
            case FormulaKind.Horizontal_Stripe:
            case FormulaKind.Stripe_1:
            case FormulaKind.Medium_Wood:
                foi[8] = 17;
                return;
            case FormulaKind.Horizontal_Stripe_Light:
            case FormulaKind.Horizontal_Stripe_Medium:
            case FormulaKind.Stripe_2:
                foi[8] = 16;
                return;
            case FormulaKind.Light_Gray_10:
                foi[8] = 2;
                return;
            case FormulaKind.Light_Gray_20:
            case FormulaKind.Small_Grid:
            case FormulaKind.Narrow_Horizontal:
            case FormulaKind.Narrow_Vertical:
            case FormulaKind.Wide_Downward:
                foi[8] = 3;
                return;
            case FormulaKind.Water_Droplet:
                foi[8] = 4;
                return;
            case FormulaKind.Brick_Vertical:
            case FormulaKind.Grid_5:
            case FormulaKind.Stripe_3:
            case FormulaKind.Wide_Diagonal:
            case FormulaKind.Vertical:
            case FormulaKind.Granite:
            case FormulaKind.Roman_L:
            case FormulaKind.Large_Grid:
                foi[8] = 13;
                return;
            case FormulaKind.Trellis:
            case FormulaKind.Grid_10:
            case FormulaKind.Big_Diagonal_1:
            case FormulaKind.Marble:
                foi[8] = 14;
                return;
            case FormulaKind.Light_Diagonal_Up:
            case FormulaKind.Light_Vertical:
                foi[8] = 7;
                return;
            case FormulaKind.Light_Downward_Diagonal:
            case FormulaKind.Wide_Upward_Diagonal:
                foi[8] = 8;
                return;
            case FormulaKind.Weave:
            case FormulaKind.Dotted_5:
            case FormulaKind.Weave_1:
                foi[8] = 12;
                return;
            case FormulaKind.Dotted_3:
            case FormulaKind.Dotted_10:
            case FormulaKind.Weave_2:
                foi[8] = 11;
                return;
            case FormulaKind.Grid_2:
                foi[8] = 6;
                return;
            case FormulaKind.Grid_3:
                foi[8] = 5;
                return;
            case FormulaKind.Horizontal:
            case FormulaKind.Small_File:
            case FormulaKind.Big_File:
                foi[8] = 15;
                return;
            case FormulaKind.Big_Diagonal_2:
            case FormulaKind.Big_Sphere:
            case FormulaKind.Small_Weave:
            case FormulaKind.Large_Weave:
            case FormulaKind.Dotted_Diamond:
                foi[8] = 9;
                return;
            case FormulaKind.Roman_S:
                foi[8] = 10;
                return;
        }
    }
}
