/*
 * Exposes a Document's formatting values as typed properties over its PropertyStore, each tied to
 * a numeric property id. Getters pass a default for absent ids, and enum properties translate
 * between public values and stored integer codes. A stored code of zero is usually expressed by
 * removing the entry. Several setters first call document.fpp with a StoreFlags value, and some
 * properties build on others: Opacity is derived from Alpha, and setting Background also sets
 * Visible.
 */
using System;
using System.Drawing;

internal partial class FormatSettings
{
    private Document document;
    private Style2 baseStyle;
    private ColorScheme scheme;

    internal FormatSettings(Document document)
    {
        this.document = document;
    }

    internal ColorScheme Scheme
    {
        get { return scheme; }
        set { scheme = value; }
    }

    internal PropertyStore Store
    {
        get { return document.fqz().avnd(); }
    }

    internal Style2 BaseStyle
    {
        get
        {
            // Property 453 is absent when unset, giving null; otherwise its iyy() result is cast
            // to Style2.
            if (Store.azco(453) != null)
            {
                return (Style2)Store.azco(453).iyy();
            }
            return null;
        }
        set
        {
            // A null assignment is ignored, so this setter cannot clear the style.
            if (value != null)
            {
                baseStyle = value;
                Store.azck(453, AccessMode.Object, baseStyle);
            }
        }
    }

    public bool Visible
    {
        get
        {
            bool visible = true;
            if (document != null)
            {
                // visible starts true and becomes false for the Chart and Comment states; it is
                // then passed with 511 and 3 to the store, whose result is returned.
                ValueState state = document.frr();
                if (state == ValueState.Chart || state == ValueState.Comment)
                {
                    visible = false;
                }
            }
            return Store.azck(511, 3, visible);
        }
        set
        {
            Store.azcj(511, 3, value);
        }
    }

    public Alignment2 ParagraphAlign
    {
        get
        {
            // Stored codes are 0 Left, 1 Distributed, 2 Justify, 3 Right and 4 Center, and any
            // other code reads as Left.
            switch (Store.azcj(461, 0))
            {
                case 0:
                    return Alignment2.Left;
                case 1:
                    return Alignment2.Distributed;
                case 2:
                    return Alignment2.Justify;
                case 3:
                    return Alignment2.Right;
                case 4:
                    return Alignment2.Center;
                default:
                    return Alignment2.Left;
            }
        }
        set
        {
            document.fpp(StoreFlags.TextAlign);
            int stored = 0;
            switch (value)
            {
                case Alignment2.Left:
                    stored = 0;
                    break;
                case Alignment2.Center:
                    stored = 4;
                    break;
                case Alignment2.Right:
                    stored = 3;
                    break;
                case Alignment2.Justify:
                    stored = 2;
                    break;
                case Alignment2.Distributed:
                    stored = 1;
                    break;
            }
            // Left maps to 0, which removes property 461 instead of storing it; the getter then
            // falls back to 0 and returns Left again.
            if (stored != 0)
            {
                Store.azck(461, AccessMode.Integer, stored);
            }
            else
            {
                Store.azci(461);
            }
        }
    }

    internal bool HasColor
    {
        get { return Store.azcn(448); }
    }

    public Color Background
    {
        get
        {
            Color color = Store.azck(448, Color.Black);
            // An unset 448, and any colour for which ColorHelper.aewy returns true, is reported as
            // Black.
            if (ColorHelper.aewy(color))
            {
                return Color.Black;
            }
            return color;
        }
        set
        {
            document.fpp(StoreFlags.Fill);
            Store.azck(448, AccessMode.Color, value);
            // Assigning a fill colour also turns Visible on through its setter.
            Visible = true;
        }
    }

    public Color Foreground
    {
        get { return Store.azck(450, Color.White); }
        set { Store.azck(450, AccessMode.Color, value); }
    }

    public ShapeKind2 Kind
    {
        get
        {
            // Code 2 is split by property 471: 1 means Preset and anything else Shade. Codes 1 and
            // 3 to 6, and unknown codes, read as Solid.
            switch (Store.azcj(462, 0))
            {
                case 0:
                    return ShapeKind2.None;
                case 1:
                    return ShapeKind2.Solid;
                case 2:
                    if (Store.azcj(471, 0) != 1)
                    {
                        return ShapeKind2.Shade;
                    }
                    return ShapeKind2.Preset;
                case 3:
                case 4:
                case 5:
                    return ShapeKind2.Solid;
                case 6:
                    return ShapeKind2.Solid;
                case 7:
                    return ShapeKind2.Picture;
                case 8:
                    return ShapeKind2.Pattern;
                case 9:
                    return ShapeKind2.Gradient;
                case 10:
                    return ShapeKind2.Texture;
                default:
                    return ShapeKind2.Solid;
            }
        }
        set
        {
            document.fpp(StoreFlags.FillKind);
            int stored = 0;
            // Property 471 is cleared on every assignment so that only Preset leaves it at 1; a
            // leftover 1 would make a later Shade read back as Preset.
            Store.azci(471);
            switch (value)
            {
                case ShapeKind2.Solid:
                    stored = 6;
                    break;
                case ShapeKind2.Pattern:
                    stored = 8;
                    break;
                case ShapeKind2.Texture:
                    stored = 10;
                    break;
                case ShapeKind2.Picture:
                    stored = 7;
                    break;
                case ShapeKind2.Gradient:
                    stored = 9;
                    break;
                case ShapeKind2.Preset:
                    Store.azck(471, AccessMode.Integer, 1);
                    stored = 2;
                    break;
                case ShapeKind2.None:
                    stored = 0;
                    break;
                case ShapeKind2.Shade:
                    stored = 2;
                    break;
            }
            // None removes 462, which reads back as code 0, None.
            if (stored != 0)
            {
                Store.azck(462, AccessMode.Integer, stored);
            }
            else
            {
                Store.azci(462);
            }
        }
    }

    public double Opacity
    {
        // Opacity is the complement of Alpha: Opacity 0.25 stores Alpha 0.75, and an unset Alpha
        // of 1 reads as Opacity 0.
        get { return 1d - Alpha; }
        set
        {
            document.fpp(StoreFlags.Fill);
            Alpha = 1d - value;
        }
    }

    internal double Alpha
    {
        get { return Store.azck(449, 1f); }
        set { Store.azcj(449, (float)value); }
    }

    internal bool IsSet(Option option)
    {
        return Store.azcj((ushort)option);
    }

    internal PageLayout Layout
    {
        // Always Default; assignments are discarded.
        get { return PageLayout.Default; }
        set { }
    }

    public double Indent
    {
        get
        {
            // The default is 9525 units, 0.75 after dividing by 12700, unless fqx().sqt().aemy()
            // holds and fpn() exists, in which case fpn().arsp supplies it.
            int indent = 9525;
            if (document.fqx().sqt().aemy() && document.fpn() != null)
            {
                indent = document.fpn().arsp(document);
            }
            return Store.azcj(459, indent) / 12700f;
        }
        set
        {
            document.fpp(StoreFlags.Indent);
            // Converted to units with 0.5 added before truncation: 0.75 gives 9525.5, stored as
            // 9525. Negative values truncate toward zero.
            Store.azck(459, AccessMode.Integer, (int)(value * 12700d + 0.5));
        }
    }

    internal Measure Margin
    {
        // Ids 464 to 469 hold these enums as plain integers defaulting to 0. Unlike the setters
        // above, 0 is written rather than removed, and no fpp flag is recorded.
        get { return (Measure)Store.azcj(464, 0); }
        set { Store.azck(464, AccessMode.Integer, (int)value); }
    }

    internal Wrapping TextWrap
    {
        get { return (Wrapping)Store.azcj(466, 0); }
        set { Store.azck(466, AccessMode.Integer, (int)value); }
    }

    internal Anchoring Anchor
    {
        get { return (Anchoring)Store.azcj(467, 0); }
        set { Store.azck(467, AccessMode.Integer, (int)value); }
    }

    internal Measure Padding
    {
        get { return (Measure)Store.azcj(465, 0); }
        set { Store.azck(465, AccessMode.Integer, (int)value); }
    }

    internal Wrapping Orientation
    {
        get { return (Wrapping)Store.azcj(468, 0); }
        set { Store.azck(468, AccessMode.Integer, (int)value); }
    }

    internal Anchoring Justification
    {
        get { return (Anchoring)Store.azcj(469, 0); }
        set { Store.azck(469, AccessMode.Integer, (int)value); }
    }
}
