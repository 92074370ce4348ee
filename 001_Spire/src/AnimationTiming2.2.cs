/*
 * Holds an integer Level and a float Weight, which are read from and written back to an
 * ElementNode through calls whose first argument comes from AnimationEffectCollection.b.
 */
using Spire.Presentation.Collections;

internal partial class AnimationTiming2
{
    // Fields
    internal float Weight;
    internal int Level = 1;

    // Methods
    internal AnimationTiming2(ElementNode element)
    {
        // Loading in the constructor replaces Level's initializer value of 1 with whatever the
        // element read returns.
        this.LoadSettings(element);
    }

    internal void LoadSettings(ElementNode element)
    {
        int num = 9;
        this.Level = element.bbi(AnimationEffectCollection.b("", num), "", 0);
        this.Weight = element.__n4b227777d4dd1fc61c6f884f(AnimationEffectCollection.b("", num), "", 0f);
    }

    internal void SaveSettings(ElementNode element)
    {
        int num = 7;
        element.bbg(AnimationEffectCollection.b("", num), "", this.Level);
        element.bbi(AnimationEffectCollection.b("", num), "", this.Weight, float.NaN);
    }
}
