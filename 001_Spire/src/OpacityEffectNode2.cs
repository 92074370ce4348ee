// OpacityEffectNode2: the effect node of a picture's alpha-scale effect (OpacityTransform3): its one amount, the
// percentage the alpha channel is scaled by. Written from its caller.
internal class OpacityEffectNode2 : EffectAmountNode
{
	internal OpacityEffectNode2(float amount)
		: base(amount)
	{
	}
}
