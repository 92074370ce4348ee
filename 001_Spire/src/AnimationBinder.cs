/// <summary>
/// Copies timeline data between an animation set's To value and a TimelineSource target through
/// TimelineConverter, in either direction.
/// </summary>
internal class AnimationBinder
{
	public static void BindTimeline(Spire.Presentation.Drawing.Animation.AnimationSet animationSet, TimelineSource source)
	{
		if (source.GetTarget() != null)
		{
			animationSet.To = TimelineConverter.Convert(source.GetTarget());
		}
	}

	public static void BindTimelineFromFactory(Spire.Presentation.Drawing.Animation.AnimationSet animationSet, ChoiceContainer.ChangeHandler handler, ref EffectHandle effect)
	{
		// The cast throws InvalidCastException if the handler's "timeline" content is not a
		// TimelineSource.
		TimelineSource source = (TimelineSource)handler("timeline").GetContent();
		effect = source.GetEffect();
		if (animationSet.To != null)
		{
			// The source is reset before To is converted into its target; when To is null, only
			// the effect is returned.
			source.GetResetAction()();
			TimelineConverter.Convert(animationSet.To, source.GetTarget());
		}
	}
}
