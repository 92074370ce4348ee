internal partial class LocaleTableBuilder
{
    /// <summary>
    /// Private and empty, so instances can only be created within the class itself.
    /// </summary>
    private LocaleTableBuilder()
    {
    }
}
