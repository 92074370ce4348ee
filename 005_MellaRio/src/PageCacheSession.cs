/// <summary>
/// Chart shape of element kind 14 that installs a CellValueSource as its Layout; CopyFrom copies
/// base shape state, then passes the source's Layout to Options().vxf when present.
/// </summary>
internal class PageCacheSession : ChartShape
{
    /// <summary>
    /// 【描述】：建構方法
    /// </summary>
    internal PageCacheSession(ShapeCollection A_0) : base(A_0, (ElementKind4)14, A_0)
    {
        Layout = new CellValueSource(this);
    }

    /// <summary>
    /// 輔助方法：複製形狀屬性
    /// </summary>
    /// <param name="A_0"></param>
    /// <param name="A_1"></param>
    internal void CopyFrom(PageCacheSession A_0, CopyOptions A_1)
    {
        CopyFrom((ChartShape)A_0, A_1);
        if (A_0.Layout == null)
        {
            return;
        }
        Options().vxf(A_0.Layout);
    }
}
