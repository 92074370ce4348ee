/// <summary>
/// Context that passes the theme to its base and keeps a registry result.
/// </summary>
internal class ContextRegistryBinding : ContextBase
{
    internal FormulaResult Registry;

    internal ContextRegistryBinding(ArrowTheme theme, FormulaResult registry)
        : base(theme)
    {
        // Stored as given, with no null check.
        this.Registry = registry;
    }
}
