/*
 * Writes an animation reference and then its target. Both walk methods first check that the
 * reference and the container it yields are present. They then pass the reference, with three
 * values drawn from effect.bagf().ajfs(), to a writer, and then send the container through
 * ApplyTargetNode.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

internal class AnimationWalker
{
	public static void WalkBehaviors(AnimationContext effect, TimeNode2 effectReference, BuildOptions options)
	{
		// Both checks run before BehaviorWriter is called, so a missing reference or container
		// throws with nothing written.
		if (effectReference == null || effectReference.aybv() == null) {
			throw new InvalidOperationException();
		}
		BehaviorWriter.bcdt(effect.bagf().ajfs(), effect.bagf().ajfs().axby(), effect.bagf().ajfs().axcb(), effectReference, options);
		var container = effectReference.aybv();
		AnimationWalker.ApplyTargetNode(effect.bagf(), container, options);
	}

	public static void WalkEffects(AnimationContext effect, EffectNode2 effectReference, BuildOptions options)
	{
		if (effectReference == null || effectReference.arxl() == null) {
			throw new InvalidOperationException();
		}
		TimingWriter.WriteAnimation(effect.bagf().ajfs(), effect.bagf().ajfs().axby(), effect.bagf().ajfs().axcb(), effectReference, options);
		var container = effectReference.arxl();
		AnimationWalker.ApplyTargetNode(effect.bagf(), container, options);
	}

    public static void ApplyTargetNode(TargetContext effect, TargetNode container, BuildOptions options)
	{
		if (container == null) {
			throw new InvalidOperationException();
		}
		TargetWriter.ahis(effect.ajft(), container.soc(), options);
	}
}
