/// <summary>
/// Effect node holding one float fixed at construction and exposed read-only through Value.
/// </summary>
internal class ScalarEffectNode : Spire.Presentation.Drawing.EffectNode {
	private readonly float
	value;
    internal ScalarEffectNode(float value)
    {
        this.value = value;
    }
    public float Value
    {
        get
        {
            return value;
        }
    }
}
