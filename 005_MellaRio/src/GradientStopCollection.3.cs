using System;
using System.Drawing;
using System.Collections;

/// <summary>
/// 一个渐变颜色停点的集合。
/// </summary>
internal partial class GradientStopCollection : CollectionBase, IStopList
{
    /// <summary>
    /// 获取此集合中指定索引处的颜色停点。
    /// </summary>
    /// <param name="A_0">颜色停点的从零开始的索引。</param>
    /// <returns>指定索引处的颜色停点。</returns>
    public GradientStopItem this[int A_0]
    {
        get { return (GradientStopItem)InnerList[A_0]; }
    }

    /// <summary>
    /// 用提供的颜色和位置添加一个新的颜色停点到此集合中。
    /// </summary>
    /// <param name="A_0">颜色停点的颜色。</param>
    /// <param name="A_1">范围从 0.0F 到 1.0F 的颜色停点的位置。</param>
    public void Add(Color A_0, float A_1)
    {
        // Colour and position go through two overloads of the same setter, so the order of these
        // calls does not matter.
        GradientStop LS_1 = new GradientStop();
        LS_1.__n5feceb66ffc86f38d952786c(A_0);
        LS_1.__n5feceb66ffc86f38d952786c(A_1);
        InnerList.Add(LS_1);
    }

    /// <summary>
    /// 获取此集合中指定索引处的颜色停点。
    /// </summary>
    /// <param name="A_0">颜色停点的从零开始的索引。</param>
    /// <returns>指定索引处的颜色停点。</returns>
    internal GradientStop GetStop(int A_0)
    {
        return (GradientStop)InnerList[A_0];
    }


    /// <summary>
    ///  确定指定的对象是否等于当前的对象。
    /// </summary>
    /// <param name="A_0">对象。</param>
    /// <returns>如果对应的元素相等那么就返回 true，否则返回 false。</returns>
    internal bool IsEqual(GradientStopCollection A_0)
    {
        //比较数量
        if (Count != A_0.Count) return false;

        // Counts already match, so stops are compared pairwise by index; the same stops in a
        // different order are not equal.
        for (int LV_0 = 0; LV_0 < InnerList.Count; LV_0++)
        {
            //比较每个节点
            if (!GetStop(LV_0).__n5feceb66ffc86f38d952786c(A_0.GetStop(LV_0)))
                return false;
        }

        return true;
    }

}
