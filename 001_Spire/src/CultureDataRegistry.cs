/*
 * Adds one culture's DateTimeFormatter to a dictionary supplied by the caller. The class has only
 * a private constructor, so it is used through its static method.
 */
using Spire.Presentation.Collections;
using System.Collections;

internal class CultureDataRegistry
{
    // Methods
    private CultureDataRegistry()
    {
    }

    public static void RegisterCultures(IDictionary dic)
    {
        int num = 11;
        // Both CultureCalendarInfo objects get null for every name array, so their fields take the
        // constructor's fallbacks, and each one throws AppException if its name is not in the
        // calendar table. Add on a Hashtable or Dictionary throws for a key already present, so
        // this can run once per dictionary.
        dic.Add(AnimationEffectCollection.b("", num), new DateTimeFormatter(AnimationEffectCollection.b("", num), new CultureCalendarInfo[] { new CultureCalendarInfo(AnimationEffectCollection.b("", num), null, null, null, null, null, null, null), new CultureCalendarInfo(AnimationEffectCollection.b("", num), null, null, null, null, null, null, null) }, ChineseNumberFormatter.Instance, new string[] { AnimationEffectCollection.b("", num), AnimationEffectCollection.b("", num), AnimationEffectCollection.b("", num), AnimationEffectCollection.b("", num), AnimationEffectCollection.b("", num), AnimationEffectCollection.b("", num), AnimationEffectCollection.b("", num), AnimationEffectCollection.b("", num), AnimationEffectCollection.b("", num), AnimationEffectCollection.b("", num), AnimationEffectCollection.b("", num), AnimationEffectCollection.b("", num), AnimationEffectCollection.b("", num) }));
    }
}
