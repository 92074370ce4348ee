/*
 * Holds a cell's eight border slots: six fixed ones created up front and two optional ones (slots
 * 6 and 7) that stay null until set or first requested through GetSlot. Callers reach individual
 * borders either by position or by a PermissionFlags2 kind, which GetSlot maps onto the same array
 * indexes the constructor used. Slots 1 and 2 form a pair: the primary color, decoration and
 * intensity accessors read slot 2 when its intensity is nonzero and otherwise fall back to slot 1,
 * while the setters write both.
 */
using System;
using System.Drawing;
using System.Reflection;

[Serializable]
[DefaultMember("Item")]
internal class BordersFormat
{
    internal bool Modified;
    private CellFormat5 owner;
    /// <summary>
    /// Indexes 0 to 5 are always filled by the constructor; indexes 6 and 7 may be null, so code
    /// touching them checks first.
    /// </summary>
    internal BorderFormat[] slots;

    internal BordersFormat(CellFormat5 owner)
    {
        this.owner = owner;
        this.slots = new BorderFormat[8];
        // Only the first six slots are created here, so the hover and selected slots start out
        // null.
        for (int i = 0; i < 6; i++)
        {
            BorderFormat item = new BorderFormat(this);
            switch (i)
            {
                case 0:
                    item.SetKind(PermissionFlags2.Code8);
                    break;

                case 1:
                    item.SetKind(PermissionFlags2.Code16);
                    break;

                case 2:
                    item.SetKind(PermissionFlags2.Code32);
                    break;

                case 3:
                    item.SetKind(PermissionFlags2.Code1);
                    break;

                case 4:
                    item.SetKind(PermissionFlags2.Code2);
                    break;

                case 5:
                    item.SetKind(PermissionFlags2.Code4);
                    break;
            }
            this.slots[i] = item;
        }
    }

    internal CellFormat5 GetOwner()
    {
        return this.owner;
    }

    internal BorderFormat GetHoverSlot()
    {
        return this.slots[6];
    }

    internal void SetHoverSlot(BorderFormat border)
    {
        this.slots[6] = border;
    }

    internal BorderFormat GetSelectedSlot()
    {
        return this.slots[7];
    }

    internal void SetSelectedSlot(BorderFormat border)
    {
        this.slots[7] = border;
    }

    public BorderFormat GetSlot(PermissionFlags2 kind)
    {
        switch (kind)
        {
            case PermissionFlags2.Code8:
                return this.slots[0];

            case PermissionFlags2.Code16:
                return this.slots[1];

            case PermissionFlags2.Code32:
                return this.slots[2];

            case PermissionFlags2.Code1:
                return this.slots[3];

            case PermissionFlags2.Code2:
                return this.slots[4];

            case PermissionFlags2.Code4:
                return this.slots[5];

            // The optional slots are created lazily, so asking for Code63 or Code64 always returns
            // a border and leaves it stored for later calls.
            case PermissionFlags2.Code63:
                if (this.slots[6] == null)
                {
                    this.slots[6] = new BorderFormat(this, PermissionFlags2.Code63);
                }
                return this.slots[6];

            case PermissionFlags2.Code64:
                if (this.slots[7] == null)
                {
                    this.slots[7] = new BorderFormat(this, PermissionFlags2.Code64);
                }
                return this.slots[7];
        }
        // Any kind not listed above yields null rather than a default border.
        return null;
    }

    internal bool IsActive()
    {
        // True when any of the six fixed slots, or either optional slot that exists, has a nonzero
        // intensity.
        return ((((((this.slots[0].GetIntensity() != 0) || (this.slots[1].GetIntensity() != 0)) || ((this.slots[2].GetIntensity() != 0) || (this.slots[3].GetIntensity() != 0))) || (this.slots[4].GetIntensity() != 0)) || (this.slots[5].GetIntensity() != 0)) || (((this.slots[6] != null) && (this.slots[6].GetIntensity() != 0)) || ((this.slots[7] != null) && (this.slots[7].GetIntensity() != 0))));
    }

    /// <summary>
    /// Returns false at the first of the six fixed slots whose intensity differs, or whose
    /// decorations compare as different while the intensity is nonzero; otherwise true. Optional
    /// slots 6 and 7 are not compared. A null other returns true only when this object has no
    /// active border.
    /// </summary>
    internal bool IsDifferentFrom(BordersFormat other, Workbook2 workbook, Workbook2 otherWorkbook)
    {
        if (other == null)
        {
            return !this.IsActive();
        }
        for (int i = 0; i < 6; i++)
        {
            BorderFormat border = this.slots[i];
            BorderFormat otherBorder = other.slots[i];
            if (border.GetIntensity() != otherBorder.GetIntensity())
            {
                return false;
            }
            if ((border.GetIntensity() != 0) && border.decoration.IsDifferentFrom(otherBorder.decoration, workbook, otherWorkbook))
            {
                return false;
            }
        }
        return true;
    }

    internal void ApplyStyle(ModifierKey intensity, Color color)
    {
        for (int i = 0; i < 6; i++)
        {
            // Slots 1 and 2 are skipped, so this leaves the primary pair untouched; SetIntensity
            // and SetPrimaryColor handle those.
            if ((i != 1) && (i != 2))
            {
                BorderFormat border = this.slots[i];
                border.SetIntensity(intensity);
                border.SetColor(color);
            }
        }
    }

    public void SetColorAll(Color color)
    {
        for (int i = 0; i < 6; i++)
        {
            this.slots[i].SetColor(color);
        }
    }

    public void SetIntensityAll(ModifierKey intensity)
    {
        for (int i = 0; i < 6; i++)
        {
            this.slots[i].SetIntensity(intensity);
        }
    }

    public Color GetPrimaryColor()
    {
        if (this.slots[2].GetIntensity() == 0)
        {
            return this.slots[1].GetColor();
        }
        return this.slots[2].GetColor();
    }

    public void SetPrimaryColor(Color color)
    {
        ColorChoice choice = new ColorChoice(false);
        // An empty color or plain black is stored as an automatic choice rather than an explicit
        // ARGB value.
        if (ColorHelper.IsEmptyColor(color) || (color == Color.Black))
        {
            choice.SetAutomatic(true);
        }
        else
        {
            choice.SetValue(ThicknessLevel.Code2, color.ToArgb());
        }
        // Both slots receive the same ColorChoice instance, so a later change made through one
        // slot's decoration is seen by the other.
        this.slots[1].decoration = choice;
        this.slots[2].decoration = choice;
    }

    internal ColorChoice GetPrimaryDecoration()
    {
        if (this.slots[2].GetIntensity() == 0)
        {
            return this.slots[1].decoration;
        }
        return this.slots[2].decoration;
    }

    public ModifierKey GetIntensity()
    {
        if (this.slots[2].GetIntensity() == 0)
        {
            return this.slots[1].GetIntensity();
        }
        return this.slots[2].GetIntensity();
    }

    public void SetIntensity(ModifierKey intensity)
    {
        this.slots[1].SetIntensity(intensity);
        this.slots[2].SetIntensity(intensity);
    }

    /// <summary>
    /// Bit 1 marks a nonzero intensity in the Code16 slot and bit 2 in the Code32 slot; for
    /// example, Code16 set and Code32 zero gives 1, and both set gives 3.
    /// </summary>
    internal byte GetActiveMask()
    {
        BorderFormat first = this.GetSlot(PermissionFlags2.Code16);
        BorderFormat second = this.GetSlot(PermissionFlags2.Code32);
        if (first.GetIntensity() != 0)
        {
            if (second.GetIntensity() != 0)
            {
                return 3;
            }
            return 1;
        }
        if (second.GetIntensity() != 0)
        {
            return 2;
        }
        return 0;
    }

    internal void CopyFrom(BordersFormat source)
    {
        // The six fixed slots are copied into the existing objects, keeping their owner link to
        // this instance.
        for (int i = 0; i < 6; i++)
        {
            BorderFormat border = source.slots[i];
            this.slots[i].CopyFrom(border);
        }
        for (int j = 6; j < 8; j++)
        {
            // An optional slot is replaced by a fresh border only when the source has one; if the
            // source slot is null, this object's current slot is kept as it was.
            if (source.slots[j] != null)
            {
                this.slots[j] = new BorderFormat(this);
                this.slots[j].CopyFrom(source.slots[j]);
            }
        }
    }
}
