/// <summary>
/// Creates one ColorPalette2 when constructed and returns that same instance from every GetStore
/// call.
/// </summary>
internal class StoreHolder
{
    private ColorPalette2 store;


    /// <summary>
    /// 中性类构造函数。
    /// </summary>
    internal StoreHolder()
    {
        store = new ColorPalette2();
    }


    internal ColorPalette2 GetStore()
    {
        return store;
    }
}
