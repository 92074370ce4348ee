/*
 * Keeps LayoutNode objects in an ArrayList in the order they were added and finds them by
 * position, by layout type or by a name string; both searches walk the list through GetEnumerator
 * and return the first match, or null.
 */
using System.Collections;
using Spire.Presentation.Diagrams;

/// <summary>
/// SmartArt 布局集合，内部以 ArrayList 保存，可按索引、布局类型或名称查找
/// </summary>
internal partial class LayoutCollection : IEnumerable
{
    private ArrayList items = new ArrayList();

    #region 属性

    public int Count => items.Count;

    /// <summary>
    /// The index must lie in 0 to Count-1, otherwise ArrayList throws ArgumentOutOfRangeException.
    /// </summary>
    public LayoutNode this[int index]
    {
        get
        {
            // 按索引直接访问
            return (LayoutNode)items[index];
        }
    }

    #endregion
    
    
    
    /// <summary>
    /// 按布局类型查找
    /// </summary>
    public LayoutNode this[SmartArtLayoutType layoutType]
    {
        get
        {
            // 遍历集合，匹配布局类型
            foreach (LayoutNode item in this)
            {
                // First match wins, so if two items share a type the earlier added one is
                // returned.
                if (item.awka == layoutType)
                {
                    return item;
                }
            }
            
            // 未找到返回null
            return null;
        }
    }

    /// <summary>
    /// 按名称查找
    /// </summary>
    public LayoutNode FindByName(string name)
    {
        // 遍历集合，匹配名称字符串
        foreach (LayoutNode item in this)
        {
            // String equality here is ordinal and case-sensitive.
            if (item.awjy == name)
            {
                return item;
            }
        }
        
        // 未找到返回null
        return null;
    }

    
    /// <summary>
    /// 添加布局到集合（Add方法）
    /// </summary>
    internal int Add(LayoutNode layout)
    {
        // Returns the new item's zero-based index, e.g. 0 for the first add.
        return items.Add(layout);
    }

    /// <summary>
    /// 获取枚举器（GetEnumerator方法）
    /// </summary>
    public System.Collections.IEnumerator GetEnumerator()
    {
        return items.GetEnumerator();
    }
}
