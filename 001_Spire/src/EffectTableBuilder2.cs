internal partial class EffectTableBuilder2
{
    /// <summary>
    /// Private and empty, so only code within this class can create instances.
    /// </summary>
    private EffectTableBuilder2()
    {
    }
}
