/*
 * Wraps a shape's entry, label, title, page, header/footer, dirty, base and alignment values as
 * get/set pairs that forward to the object returned by Options(), while GetCurrentEntry, GetLabel
 * and GetTitle return null when Layout is unset. SaveEntry sends a write that covers the whole
 * label to Settings, and any other write to one GridCell. GetOptions builds a CacheOptions lazily,
 * and the two bounds methods map an angle to a four-int box.
 */
using System;
using System.Collections;

internal partial class ChartShape
{
    internal void RemoveAt(int A_0)
    {
        // Goes to Layout directly with no null check, so Layout must already be set before
        // removing.
        Layout.vxf(A_0);
    }

    internal CellData3 GetCurrentEntry()
    {
        // With no Layout these getters return null instead of consulting Options().
        if (Layout == null)
        {
            return null;
        }
        return Options().vxn();
    }

    public string GetLabel()
    {
        if (Layout == null)
        {
            return null;
        }
        return Options().vxl();
    }

    public void SetLabel(string A_0)
    {
        Options().vxd(A_0);
    }

    public string GetTitle()
    {
        if (Layout == null)
        {
            return null;
        }
        return Options().vxm();
    }

    public void RemoveByName(string A_0)
    {
        Options().vxh(A_0);
    }

    public void SaveEntry(int A_0, int A_1, CellData3 A_2)
    {
        // A range from 0 to the label's full length counts as a whole-label write, which goes to
        // Settings; e.g. label "abc" with (0,3) takes this path, while (1,2) writes one cell.
        if (A_0 == 0 && A_1 == GetLabel().Length)
        {
            Settings(A_2);
            // After a whole-label write, the list from Layout.vxr() is emptied whenever
            // Options().vxr(), the list GetPageList returns, is non-null.
            if (Options().vxr() != null)
            {
                Layout.vxr().Clear();
            }
            return;
        }
        // Any other range updates only the GridCell found by the same lookup FindPage uses.
        GridCell cell = Options().vxf(A_0, A_1);
        cell.SetCachedEntry(A_2);
    }

    public GridCell FindPage(int A_0, int A_1)
    {
        return Options().vxf(A_0, A_1);
    }

    public ArrayList GetPageList()
    {
        return Options().vxr();
    }

    public FlowDirection GetHeader()
    {
        return Options().vxe();
    }

    public void SetHeader(FlowDirection A_0)
    {
        Options().vxf(A_0);
    }

    public FlowDirection GetFooter()
    {
        return Options().vxg();
    }

    public void SetFooter(FlowDirection A_0)
    {
        Options().vxd(A_0);
    }

    public bool GetDirty()
    {
        return Options().vwx;
    }

    public void SetDirty(bool A_0)
    {
        Options().vwx = A_0;
    }

    public PageLayout2 GetBase()
    {
        return Options().vxi();
    }

    public void SetBase(PageLayout2 A_0)
    {
        Options().vxf(A_0);
    }

    public TextAlignment3 GetRoot()
    {
        return Options().vxj();
    }

    public void SetRoot(TextAlignment3 A_0)
    {
        Options().vxd(A_0);
    }

    public TextAlignment3 GetParent()
    {
        return Options().vxk();
    }

    public void SetParent(TextAlignment3 A_0)
    {
        Options().vxf(A_0);
    }

    internal string GetPageName()
    {
        return Caption;
    }

    internal void SetPageName(string A_0)
    {
        Caption = A_0;
    }

    /// <summary>
    /// 【描述】：格式
    /// </summary>
    /// <returns></returns>
    public CacheOptions GetOptions()
    {
        // Created on the first call and bound to this shape; later calls return the same instance.
        if (options == null)
        {
            options = new CacheOptions(this);
        }
        return options;
    }

    /// <summary>
    /// 【描述】：根據旋轉角度計算邊界坐標
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    internal int[] GetRotatedBounds(double A_0)
    {
        int[] bounds = new int[4];
        // Only one 360 is added, so -90 becomes 270, but an angle at or below -360, or at or above
        // 360, misses both quarter ranges and takes the upright branch.
        if (A_0 < 0d)
        {
            A_0 += 360d;
        }
        int gap = Math.Abs(Size() - Offset());
        bool sideways = (A_0 >= 45d && A_0 < 135d) || (A_0 >= 225d && A_0 < 315d);
        if (!sideways)
        {
            bounds[0] = get_Width();
            bounds[1] = get_Height();
            bounds[2] = Size();
            bounds[3] = Offset();
        }
        else if (Size() > Offset())
        {
            // Example: Size 100, Offset 60 at 90 degrees gives gap 40 and bounds {Width+20,
            // Height-20, 60, 100}; integer division drops the remainder of an odd gap.
            bounds[0] = get_Width() + gap / 2;
            bounds[1] = get_Height() - gap / 2;
            bounds[2] = Offset();
            bounds[3] = Size();
        }
        else
        {
            bounds[0] = get_Width() - gap / 2;
            bounds[1] = get_Height() + gap / 2;
            bounds[2] = Offset();
            bounds[3] = Size();
        }
        return bounds;
    }

    /// <summary>
    /// 【描述】：根據旋轉角度計算鏡像邊界坐標
    /// </summary>
    /// <param name="A_0"></param>
    /// <returns></returns>
    internal int[] GetMirroredBounds(double A_0)
    {
        int[] bounds = new int[4];
        if (A_0 < 0d)
        {
            A_0 += 360d;
        }
        int gap = Math.Abs(Size() - Offset());
        bool sideways = (A_0 >= 45d && A_0 < 135d) || (A_0 >= 225d && A_0 < 315d);
        if (!sideways)
        {
            bounds[0] = get_Width();
            bounds[1] = get_Height();
            bounds[2] = Size();
            bounds[3] = Offset();
        }
        else if (Size() >= Offset())
        {
            bounds[0] = get_Width() + gap / 2;
            bounds[1] = get_Height() - gap / 2;
            bounds[2] = Offset();
            bounds[3] = Size();
        }
        else
        {
            bounds[0] = get_Width() - gap / 2;
            bounds[1] = get_Height() + gap / 2;
            bounds[2] = Offset();
            bounds[3] = Size();
        }
        return bounds;
    }
}
