/*
 * Holds the display state of one item in a LayoutContext: its tag object, index, selection, label
 * and several attached records. The font and fore color fall back to the tag when it is a Canvas
 * or FontSource, otherwise to the owner, unless set explicitly. The object also disposes the font
 * it holds.
 */
using System;
using System.Drawing;

internal class StyledText : StyleHostBase
{
    private object tag;
    private bool selected = false;
    private LayoutContext owner;
    private Font font;
    private Color foreColor;
    private int index;
    private string label;
    private EntryTag entryTag;
    private CellRecord5 record;
    private ColorScheme theme;
    private bool disposed;
    /// <summary>
    /// True until SetForeColor is called. Nothing in this class sets it back, so the fallback
    /// lookup stops for good after that.
    /// </summary>
    private bool useDefaultColor = true;

    internal StyledText(LayoutContext A_0, object A_1, int A_2)
    {
        this.owner = A_0;
        this.tag = A_1;
        this.index = A_2;
        this.selected = false;
        this.useDefaultColor = true;
    }

    internal LayoutContext GetOwner() => 
        this.owner;

    internal object GetTag() => 
        this.tag;

    public bool IsSelected() => 
        this.selected;

    public void SetSelected(bool A_0)
    {
        this.selected = A_0;
    }

    public Font GetTextFont()
    {
        // The resolved font is cached after the first call, so later changes in the tag or owner
        // are not picked up. Calling SetTextFont(null) restores the lookup.
        if (this.font != null)
        {
            return this.font;
        }
        // Canvas is tested before FontSource, so a tag matching both takes the Canvas path.
        if (this.tag is Canvas)
        {
            this.font = ((Canvas) this.tag).pzk().__n670671cd97404156226e5079();
        }
        else if (this.tag is FontSource)
        {
            this.font = ((FontSource) this.tag).__n5feceb66ffc86f38d952786c();
        }
        else
        {
            this.font = RoundingHelper.acdx(this.owner.aila());
        }
        return this.font;
    }

    public void SetTextFont(Font A_0)
    {
        this.font = A_0;
    }

    public Color GetForeColor()
    {
        if (!this.useDefaultColor)
        {
            return this.foreColor;
        }
        // Unlike the font, the default color is not cached and is looked up again on every call.
        if (this.tag is Canvas)
        {
            return ((Canvas) this.tag).pzk().__n4e07408562bedb8b60ce05c1();
        }
        if (this.tag is FontSource)
        {
            return ((FontSource) this.tag).__n6b86b273ff34fce19d6b804e();
        }
        return this.owner.ailb();
    }

    public void SetForeColor(Color A_0)
    {
        this.useDefaultColor = false;
        this.foreColor = A_0;
    }

    public int GetIndex() => 
        this.index;

    public void SetIndex(int A_0)
    {
        this.index = A_0;
    }

    internal string GetLabel() => 
        this.label;

    internal void SetLabel(string A_0)
    {
        this.label = A_0;
    }

    internal EntryTag GetLayout() => 
        this.entryTag;

    internal void SetLayout(EntryTag A_0)
    {
        this.entryTag = A_0;
    }

    internal CellRecord5 GetRecord() => 
        this.record;

    internal void SetRecord(CellRecord5 A_0)
    {
        this.record = A_0;
    }

    internal ColorScheme GetTheme() => 
        this.theme;

    internal void SetTheme(ColorScheme A_0)
    {
        this.theme = A_0;
    }

    ~StyledText()
    {
        this.Dispose(false);
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool A_0)
    {
        if (this.disposed)
        {
            return;
        }
        // Whatever font is held is disposed, whether it was passed to SetTextFont or fetched in
        // GetTextFont. A Font handed in is therefore owned by this object. The finalizer passes
        // false, so it never touches the font.
        if (A_0 && (this.font != null))
        {
            this.font.Dispose();
        }
        this.disposed = true;
    }
}
