/*
 * Wraps an owner object together with a fill that is created on first use, and exposes that fill's
 * colors, fill kind and transparency. Setters change the fill and then call ApplyTarget, which
 * passes null to the owner's update method when the owner is a ShapeTarget or an AnchorData.
 * Format creates the fill when it is first read, so reading a color or FillType allocates one.
 * IsFilled, RawOpacity, ApplyOpacity and CurrentFormat read the field directly and treat a missing
 * fill as empty or fully opaque.
 */
using System;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class BaseNode
{
    private WorkbookContext context;

    /// <summary>
    /// Owner that ApplyTarget notifies; it may be null, and other types are ignored.
    /// </summary>
    internal object target;

    private bool enabled;

    /// <summary>
    /// Stays null until Format or CopyFrom creates it.
    /// </summary>
    private FillInfo fill;

    internal WorkbookContext Workbook
    {
        get
        {
            return context;
        }
    }

    internal BaseNode(WorkbookContext workbook, object owner)
    {
        context = workbook;
        target = owner;
    }

    /// <summary>
    /// Reads the field, so it never creates a fill; solid fills count as not filled here.
    /// </summary>
    internal bool IsFilled
    {
        get
        {
            if (fill == null)
            {
                return false;
            }

            if (fill.azuu() == FillState.Pattern || fill.azuu() == FillState.Texture)
            {
                return true;
            }

            return fill.azuu() == FillState.Gradient;
        }
    }

    internal void ApplyTarget()
    {
        if (target == null)
        {
            return;
        }

        if (target is ShapeTarget)
        {
            ((ShapeTarget)target).ojy(null);
        }
        else if (target is AnchorData)
        {
            ((AnchorData)target).qzt(null);
        }
    }

    internal void Refresh()
    {
        ApplyTarget();
    }

    public Color ForeColor
    {
        get
        {
            if (Format.azuu() == FillState.Pattern)
            {
                return Format.azvc().aafs();
            }

            if (Format.azuu() == FillState.Solid)
            {
                return Format.azuv().aszz();
            }

            return Color.Empty;
        }
        // Setting FillType to Custom first turns a None or Automatic fill into Solid, so the color
        // has a place to go; for texture or gradient fills the value is dropped, but the owner is
        // still notified.
        set
        {
            FillType = ElementKind2.Custom;
            if (Format.azuu() == FillState.Pattern)
            {
                Format.azvc().aaft(value);
            }
            else if (Format.azuu() == FillState.Solid)
            {
                Format.azuv().aszy(value);
            }

            ApplyTarget();
        }
    }

    public Color BackColor
    {
        get
        {
            if (Format.azuu() == FillState.Solid)
            {
                return Format.azuv().aszw();
            }

            if (Format.azuu() == FillState.Pattern)
            {
                return Format.azvc().aafv();
            }

            return Color.Empty;
        }
        set
        {
            FillType = ElementKind2.Custom;
            if (Format.azuu() == FillState.Solid)
            {
                Format.azuv().aszx(value);
            }
            else if (Format.azuu() == FillState.Pattern)
            {
                Format.azvc().aafr(value);
            }

            ApplyTarget();
        }
    }

    /// <summary>
    /// Pattern, Solid, Texture and Gradient all report as Custom.
    /// </summary>
    public ElementKind2 FillType
    {
        get
        {
            if (Format.azuu() == FillState.None)
            {
                return ElementKind2.None;
            }

            if (Format.azuu() == FillState.Automatic)
            {
                return ElementKind2.Automatic;
            }

            return ElementKind2.Custom;
        }
        set
        {
            if (value == ElementKind2.None)
            {
                Format.azuv(FillState.None);
            }
            else if (value == ElementKind2.Automatic)
            {
                Format.azuv(FillState.Automatic);
            }
            else if (value == ElementKind2.Custom)
            {
                // An existing custom kind is kept; only None or Automatic is switched to Solid.
                if (Format.azuu() == FillState.None || Format.azuu() == FillState.Automatic)
                {
                    Format.azuv(FillState.Solid);
                }
            }

            ApplyTarget();
        }
    }

    public bool IsEnabled
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
        }
    }

    /// <summary>
    /// Every read notifies the owner, even when the caller only reads a value.
    /// </summary>
    public FillInfo Format
    {
        get
        {
            if (fill == null)
            {
                fill = new FillInfo(this, context.rfh().ssf());
            }

            ApplyTarget();
            return fill;
        }
    }

    /// <summary>
    /// Percent opacity, 100 when there is no fill or when its kind has no single opacity, such as a
    /// gradient.
    /// </summary>
    internal int RawOpacity
    {
        get
        {
            int opacity = 100;
            if (fill == null)
            {
                return opacity;
            }

            if (fill.azuu() == FillState.Solid)
            {
                opacity = fill.azuv().atab();
            }
            else if (fill.azuu() == FillState.Texture)
            {
                opacity = fill.azvb().afgx();
            }
            else if (fill.azuu() == FillState.Pattern)
            {
                opacity = fill.azvc().aafx();
            }

            return opacity;
        }
    }

    /// <summary>
    /// Does nothing without a fill and never creates one.
    /// </summary>
    internal void ApplyOpacity(int opacity)
    {
        if (fill == null)
        {
            return;
        }

        if (fill.azuu() == FillState.Solid)
        {
            fill.azuv().aszy(opacity);
        }
        else if (fill.azuu() == FillState.Texture)
        {
            fill.azvb().afgy(opacity);
        }
        else if (fill.azuu() == FillState.Pattern)
        {
            fill.azvc().aafr(opacity);
        }
    }

    public double Transparency
    {
        get
        {
            // For example, a raw opacity of 75 gives (100 - 75) / 100 = 0.25.
            return Math.Round((100 - RawOpacity) / 100.0, 2);
        }
        set
        {
            if (value < 0.0 || value > 1.0)
            {
                throw new FormulaException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("/p章悿憁쬃", 3));
            }

            // The cast truncates, so 0.333 gives 33.3, then 33, then an opacity of 67.
            int opacity = 100 - (int)(value * 100.0);
            ApplyOpacity(opacity);
            // ApplyOpacity does not change gradients, so the setter sets the same opacity on each
            // gradient entry below.
            if (fill == null || fill.azuu() != FillState.Gradient)
            {
                return;
            }

            TextRunList runs = fill.azva();
            // A missing or empty collection leaves the gradient unchanged.
            if (runs.tkl() == null || runs.tkl().Count <= 0)
            {
                return;
            }

            for (int i = 0; i < runs.tkl().Count; i++)
            {
                runs.tkl().aocr(i).mca(opacity);
            }
        }
    }

    internal FillInfo CurrentFormat()
    {
        return fill;
    }

    /// <summary>
    /// The new fill is bound to this node and this node's context, and then takes its state from
    /// the source; a source without a fill leaves this node without one.
    /// </summary>
    internal void CopyFrom(BaseNode source)
    {
        enabled = source.enabled;
        if (source.fill != null)
        {
            fill = new FillInfo(this, context.rfh().ssf());
            fill.azuv(source.fill);
            return;
        }

        fill = null;
    }
}
