/// <summary>
/// Fetches two components by type through the inherited ResolveComponent, returning each as its own
/// type.
/// </summary>
internal class ComponentResolver : ResolverBase
{
    internal ComponentResolver ()
        : base(61440)
    {
    }
    internal PropertyTable GetPropertyTable ()
    {
        // The as cast yields null, not an exception, on mismatch.
        return ResolveComponent(typeof(PropertyTable)) as PropertyTable;
    }
    internal ProviderTwo GetProviderTwo ()
    {
        return ResolveComponent(typeof(ProviderTwo)) as ProviderTwo;
    }
}
