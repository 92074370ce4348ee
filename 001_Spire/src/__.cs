/*
 * Keeps an ordered list of czg items, each built with the shared context and this collection as
 * its parent, and hands back the owner and context through accessors; the add methods build an
 * item, set it up, then append it.
 */
using System.Collections;

internal class sprⷪ : CollectionBase, sprₗ
{
    private sprể owner;
    private awq context;

    #region 构造函数
    internal sprⷪ(awq context, sprể owner)
    {
        this.context = context;
        this.owner = owner;
    }
    internal awq ᜂ()
    {
return context;
    }
    #endregion
    #region 必须实现的方法
    public sprể ᜀ()
    {
    return owner;
    }
    public cfu ᜁ()
    {
return owner;
    }
    cfu sprₗ.ᜀ()
    {
    return ᜁ();
    }
    public sprᡏ ᜀ(int index)
    {
   return (czg)InnerList[index];
    }
    internal czg ᜁ(int index)
    {
    return (czg)InnerList[index];
    }
    #endregion
    #region 方法
    /// <summary> 
    /// 增加段
    /// </summary> 
    public int ᜀ(sprⷞ value)
    {
czg item = new czg(context, this);
item.ᜀ(value);
// Returns the new item's zero-based position, so the first add gives 0.
return InnerList.Add(item);
    }
    public int ᜀ(sprⷞ value, string text)
    {
czg chars = new czg(context, this);
chars.ᜀ(value);
chars.ᜀ(text);
int index = InnerList.Add(chars);
return index;
    }
    #endregion
}
