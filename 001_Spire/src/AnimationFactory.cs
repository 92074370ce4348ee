/*
 * Creates fresh, unconfigured animation behavior objects on request: each Create method returns a
 * new instance of one behavior type (color, command, filter, motion, property, rotation, scale or
 * set) and the factory keeps no state between calls.
 */
using Spire.Presentation.Drawing.Animation;
using Spire.Presentation.Collections;

internal sealed partial class AnimationFactory
{

    public AnimationFactory()
    {
    }


    /// <summary>
    /// Every call allocates a new object, and the caller owns and configures it.
    /// </summary>
    public AnimationColorBehavior CreateColorBehavior()
    {
        return new AnimationColorBehavior();
    }
    public AnimationCommandBehavior CreateCommandBehavior()
    {
        return new AnimationCommandBehavior();
    }
    public AnimationFilterEffect CreateFilterEffect()
    {
        return new AnimationFilterEffect();
    }
    public AnimationMotion CreateMotion()
    {
        return new AnimationMotion();
    }
    public AnimationProperty CreateProperty()
    {
        return new AnimationProperty();
    }
    public AnimationRotation CreateRotation()
    {
        return new AnimationRotation();
    }
    public AnimationScale CreateScale()
    {
        return new AnimationScale();
    }
    public AnimationSet CreateSet()
    {
        return new AnimationSet();
    }

}
