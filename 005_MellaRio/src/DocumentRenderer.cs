/*
 * Holds the state of one data label: a ContentSource created with ContentKind.DataLabel, on/off
 * flags, alignments, text, a name, an item collection and layout geometry. HasPendingWork,
 * CanRender and CanAdvance combine the flags, and the last two weigh the closed and locked flags
 * only as the Series2 behind the source allows. That Series2 is found from the source's hka(),
 * either directly or through a DataPoint2. GetStartIndex and ComputeScale derive a size from the
 * source's font, and the angle methods sort the angle field into four categories. Dispose releases
 * the source and every item.
 */
using System;

internal class DocumentRenderer : IShapeWriter
{
    /// <summary>
    /// Created once in the constructor and disposed with this object; GetSource, GetFill, GetState,
    /// the series lookups and the font sizing all read it.
    /// </summary>
    private ContentSource source;

    /// <summary>
    /// These flags change only through their setters; the predicate methods combine them, and none
    /// of those methods reads isDirty.
    /// </summary>
    private bool isOpen;

    private bool isLoading;

    private bool isDirty;

    private bool isClosed;

    private bool isPaused;

    private bool isLocked;

    /// <summary>
    /// Stored as given, but GetState returns it only when both source checks pass.
    /// </summary>
    private LabelPosition2 state;

    private RenderMode mode;

    private int retryCount;

    private TextAlignment primaryAlign;

    private TextAlignment secondaryAlign;

    /// <summary>
    /// Starts empty while name starts null; HasPendingWork and CanRender treat a null name and an
    /// empty one alike.
    /// </summary>
    private string labelText = "";

    private bool isEnabled;

    private bool isVisible;

    private string name;

    private ItemCollection2 items;

    internal System.Drawing.RectangleF bounds;

    internal System.Drawing.PointF anchor = System.Drawing.PointF.Empty;

    internal System.Drawing.PointF origin = System.Drawing.PointF.Empty;

    internal System.Drawing.PointF position = System.Drawing.PointF.Empty;

    internal System.Drawing.RectangleF clipBounds;

    /// <summary>
    /// Compared against multiples of π by IsAngleInRange and IsAngleNearZero, so it holds radians.
    /// </summary>
    internal double angle;

    internal bool isRotated;

    private bool disposed;
    
    /// <summary>
    /// Both alignments start centered and isEnabled starts true, while isVisible keeps its default
    /// of false.
    /// </summary>
    internal DocumentRenderer(PlotArea2 A_0, object A_1, ResourceOptions A_2)
    {
        source = new ContentSource(A_0, A_1, A_2, ContentKind.DataLabel);
        isOpen = false;
        isLoading = false;
        isDirty = false;
        isClosed = false;
        isPaused = false;
        isLocked = false;
        state = default(LabelPosition2);
        mode = default(RenderMode);
        retryCount = 0;
        primaryAlign = TextAlignment.Center;
        secondaryAlign = TextAlignment.Center;
        name = null;
        isEnabled = true;
        items = new ItemCollection2();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ContentSource GetSource()
    {
        return source;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CellFill GetFill()
    {
        // Returns the same source object as GetSource, typed as CellFill.
        return source;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasPendingWork()
    {

        // True when the name is non-empty or any of open, closed, loading, paused or locked is
        // set; here closed and locked count without regard to the series.
        if (GetName() != null)
        {
            if (GetName().Length > 0)
            {
                return true;
            }
        }
        if (GetIsOpen())
        {
            return true;
        }
        if (GetIsClosed())
        {
            return true;
        }
        if (GetIsLoading())
        {
            return true;
        }
        if (GetIsPaused())
        {
            return true;
        }
        if (GetIsLocked())
        {
            return true;
        }
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsLoading()
    {
        return isLoading;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsLoading(bool A_0)
    {
        isLoading = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsDirty()
    {
        return isDirty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsDirty(bool A_0)
    {
        isDirty = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsClosed()
    {
        return isClosed;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsClosed(bool A_0)
    {
        isClosed = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsPaused()
    {
        return isPaused;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsPaused(bool A_0)
    {
        isPaused = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsOpen()
    {
        return isOpen;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsOpen(bool A_0)
    {
        isOpen = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsLocked()
    {
        return isLocked;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsLocked(bool A_0)
    {
        isLocked = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LabelPosition2 GetState()
    {

        // Both source checks must hold for the stored state to be returned; otherwise callers get
        // LabelPosition2.None, whatever SetState stored.
        if (GetSource().__n19581e27de7ced00ff1ce50b())
        {
            if (GetSource().__nc6f3ac57944a531490cd3990())
            {
                return state;
            }
        }
        return LabelPosition2.None;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetState(LabelPosition2 A_0)
    {
        state = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public RenderMode GetMode()
    {
        return mode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetMode(RenderMode A_0)
    {
        mode = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetRetryCount()
    {
        return retryCount;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetRetryCount(int A_0)
    {
        retryCount = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TextAlignment GetPrimaryAlign()
    {
        return primaryAlign;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPrimaryAlign(TextAlignment A_0)
    {
        primaryAlign = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TextAlignment GetSecondaryAlign()
    {
        return secondaryAlign;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetSecondaryAlign(TextAlignment A_0)
    {
        secondaryAlign = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetLabelText()
    {
        return labelText;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLabelText(string A_0)
    {
        labelText = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsEnabled()
    {
        return isEnabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsEnabled(bool A_0)
    {
        isEnabled = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsVisible()
    {
        return isVisible;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsVisible(bool A_0)
    {
        isVisible = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetName()
    {
        return name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetName(string A_0)
    {
        name = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool CanRender()
    {
        // Name, open, loading and paused decide at once, as in HasPendingWork; closed and locked
        // count only after the series checks below.
        Series2 text = null;

        if (GetName() != null && GetName() != "")
        {
            return true;
        }
        if (GetIsOpen())
        {
            return true;
        }
        if (GetIsLoading())
        {
            return true;
        }
        if (GetIsPaused())
        {
            return true;
        }
        // A DataPoint2 leads to its Series2 through arrn().hiy(); any other kind of owner leaves
        // text null, so closed and locked are never counted.
        if (source.hka() is Series2)
        {
            text = (Series2)source.hka();
        }
        else if (source.hka() is DataPoint2)
        {
            text = ((DataPoint2)source.hka()).arrn().hiy();
        }
        if (text != null)
        {
            // Closed counts only when agxk() is true and locked only when agxm() is true; for
            // example, locked set on a series whose agxm() is false gives false.
            if (text.agxk())
            {
                if (GetIsClosed())
                {
                    return true;
                }
            }
            if (text.agxm())
            {
                if (GetIsLocked())
                {
                    return true;
                }
            }
        }
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CellCollection4 GetItems()
    {
        return items;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasItems()
    {
        return items.Count > 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool CanAdvance()
    {
        Series2 text = null;

        // Requires open and neither loading nor paused; the order means a closed label that is not
        // open is already refused here.
        if (!GetIsOpen())
        {
            return false;
        }
        if (GetIsLoading())
        {
            return false;
        }
        if (GetIsPaused())
        {
            return false;
        }
        if (source.hka() is Series2)
        {
            text = (Series2)source.hka();
        }
        else if (source.hka() is DataPoint2)
        {
            text = ((DataPoint2)source.hka()).arrn().hiy();
        }
        // With no resolvable series the closed and locked flags cannot block, so an open, idle
        // label advances.
        if (text == null)
        {
            return true;
        }
        // Closed blocks only when agxk() holds and locked only when agxm() holds, mirroring the
        // checks in CanRender.
        if (text.agxk())
        {
            if (GetIsClosed())
            {
                return false;
            }
        }
        if (text.agxm())
        {
            if (GetIsLocked())
            {
                return false;
            }
        }
        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetStartIndex()
    {
        Series2 text = null;

        // Resolves the Series2 the same way as CanRender and CanAdvance.
        if (GetSource().hka() is Series2)
        {
            text = (Series2)GetSource().hka();
        }
        else
        {
            if (GetSource().hka() is DataPoint2)
            {
                text = ((DataPoint2)GetSource().hka()).arrn().hiy();
            }
        }
        // Only a found series with agxe() false uses the font-based value; a null series or one
        // with agxe() true gets the fixed 27.
        if (text != null && !text.agxe())
        {
            return ComputeScale();
        }
        return 27;
    }

    /// <summary>
    /// Scales the source's hkm() by a factor chosen from font size and passes the product to
    /// MathHelper.aevp.
    /// </summary>
    internal int ComputeScale()
    {
        int num;
        float num2;
        // Font sizes of 6 or below use a factor of 0.6 and larger fonts use 0.465. A null font
        // skips the size test here and reaches the return 0 branch.
        if (GetSource().__n4ec9599fc203d176a301536c() != null && GetSource().__n4ec9599fc203d176a301536c().Size <= 6f)
        {
            num2 = 0.6f;
        }
        else
        {
            num2 = 0.465f;
        }
        // With a font present the result is at least 3: a font of size 12 with hkm() at 20 gives
        // aevp(9.3), and any result under 3 becomes 3. A null font gives 0.
        if (GetSource().__n4ec9599fc203d176a301536c() != null)
        {
            num = MathHelper.aevp(GetSource().hkm() * num2);
            if (num >= 3)
            {
                return num;
            }
            return 3;
        }
        return 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetRotationQuarter()
    {
        int num;
        // Same as ComputeScale but without the size factor and without the minimum of 3; a null
        // font still yields 0.
        if (GetSource().__n4ec9599fc203d176a301536c() != null)
        {
            num = MathHelper.aevp(GetSource().hkm());
            return num;
        }
        return 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsAngleInRange()
    {
        // Open interval from -3π/2 to -π/2: -π gives true, while exactly -π/2 or -3π/2 gives
        // false.
        if (this.angle < -1.5707963267948966 && this.angle > -4.71238898038469)
        {
            return true;
        }
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsAngleNearZero()
    {
        // True for angles above -π and below this small margin, or below -2π plus the margin; for
        // example 0 and -π/2 give true, -3π/2 gives false.
        double num = 0.008697830681563268;
        if ((this.angle < num && this.angle > -3.141592653589793) || this.angle < -6.283185307179586 + num)
        {
            return true;
        }
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetRotationCategory()
    {
        // The two tests give four cases: 1.0 or -5.0 gives 1, 0 gives 2, -2.0 (above -π) gives 3,
        // and -4.0 gives 4.
        if (!IsAngleInRange())
        {
            if (!IsAngleNearZero())
            {
                return 1;
            }
            return 2;
        }
        if (IsAngleNearZero())
        {
            return 3;
        }
        return 4;
    }

    ~DocumentRenderer()
    {
        // Runs only if Dispose was never called; passing false skips the managed cleanup and just
        // marks the object disposed.
        Dispose(false);
    }

    public void Dispose()
    {
        Dispose(true);
        // Stops the finalizer from running later, since the cleanup is already done.
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool A_0)
    {
        // The flag makes repeated Dispose calls do nothing, so the source and the items are
        // released at most once.
        if (!this.disposed)
        {
            if (A_0)
            {
                if (this.source != null)
                {
                    this.source.Dispose();
                }

                if (this.items != null)
                {
                    // Each item fetched through bbiu is disposed; a null entry is skipped.
                    for (int i = 0; i < this.items.Count; i++)
                    {
                        ItemHandle item = this.items.bbiu(i);
                        if (item != null)
                        {
                            item.Dispose();
                        }
                    }
                }
            }

            this.disposed = true;
        }
    }
}
