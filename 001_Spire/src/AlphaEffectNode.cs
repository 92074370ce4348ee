// AlphaEffectNode: the effect node of a picture's alpha-replace effect (OpacityTransform2): its one amount, the
// opacity in percent. Written from its caller.
internal class AlphaEffectNode : EffectAmountNode
{
	internal AlphaEffectNode(float amount)
		: base(amount)
	{
	}
}
