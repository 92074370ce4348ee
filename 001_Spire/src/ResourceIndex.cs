/// <summary>
/// A component container with two typed lookups; each asks FindByType for a child of the given type
/// and casts it with as, so a missing or mismatched result comes back as null.
/// </summary>
internal class ResourceIndex : ComponentContainer
{
    #region 构造函数

    internal ResourceIndex() : base(61440)
    {
    }
    #endregion 构造函数

    #region 非公开属性

    [System.Runtime.CompilerServices.SpecialName]
    internal ListRecord Style()
    {
        return FindByType(typeof(ListRecord)) as ListRecord;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal EffectTable Color()
    {
        return FindByType(typeof(EffectTable)) as EffectTable;
    }

    #endregion 非公开属性
}
