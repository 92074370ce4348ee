/*
 * Adds one Animation2 per item element under a single child time node, passing each element with
 * the options to AnimationSerializer.awwu.
 */
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;

internal sealed class ArrayProcessor
{

    public static void ProcessElements(ChildTimeNode.ChildEnterHandler handler, ItemElement[] elements, BuildOptions options)
    {
        if (elements == null)
        {
            return;
        }
        if (elements.Length == 0)
        {
            return;
        }
        // Runs only for a non-empty array, so null or empty input creates no node.
        ChildTimeNode node = handler();
        ItemElement[] array = elements;
        for (int i = 0; i < array.Length; i++)
        {
            ItemElement element = array[i];
            Animation2 animation = node.sru().Invoke();
            AnimationSerializer.awwu(animation, element, options);
        }
    }
}
